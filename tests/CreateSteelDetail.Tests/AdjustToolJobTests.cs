/*
 * Each test here drives one adjustment or tool command from start to finish. It opens a named
 * document, builds girders, columns, types or files in it, installs a dialog handler, runs the
 * command, and then checks parameters, end points, view overrides, files and the last noted
 * message. xUnit makes a new instance for every test, so the constructor gives each test its own
 * temp folder and a freshly loaded steel definition, and Dispose removes that folder. Dispose also
 * drops the handler so a later test is not answered by this one's. The Beam and Set helpers commit
 * their own transactions, so a test needs none open when it calls them. Tests that change shared
 * add-in settings write them back in finally blocks, so a failed assert does not leak the change
 * into other tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using RevitHost;
using RvGeom;
using Xunit;
using static CreateSteelDetail.Tests.TestHost;

namespace CreateSteelDetail.Tests
{
    /// <summary>
    /// The adjustment and tool commands, each through its command class on a model built in the
    /// stand-in document, behind the licence gate; dialogs are driven from here.
    /// </summary>
    public class AdjustToolJobTests : IDisposable
    {
        /// <summary>
        /// The "N" format gives 32 hex digits with no hyphens, so every test instance gets a fresh
        /// folder that no other test shares.
        /// </summary>
        private readonly string m_dir = Path.Combine(Path.GetTempPath(), "adj-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Filled in order by the dialog handler with the text of each message box. Tests read
        /// Last() or an index, so the order of boxes within a run matters.
        /// </summary>
        private readonly List<string> m_messages = new List<string>();

        public AdjustToolJobTests()
        {
            Directory.CreateDirectory(m_dir);
            // The same definition file is loaded before each test, so commands see the same girder
            // and column families whatever a test run earlier had loaded.
            SteelDefine.Instance.LoadXml(TestHost.AddInFolder, "SteelDefine_RUG.xml");
        }

        public void Dispose()
        {
            // The handler is cleared first. The recursive delete is needed because several tests
            // create subfolders under m_dir.
            DialogDriver.Handler = null;
            Directory.Delete(m_dir, true);
        }

        /// <summary>Message boxes are noted and answered Yes/OK; the dialog of type TForm is filled and its button pressed.</summary>
        private void Answer<TForm>(Action<TForm> fill, string button) where TForm : Form
        {
            DialogDriver.Handler = TestHost.Answer(m_messages, fill, button, DialogResult.Yes, DialogResult.OK);
        }

        private FamilySymbol Symbol(Document doc, string family, BuiltInCategory category)
        {
            // The first type of the family already in the document is reused, so repeated calls in
            // one document do not load a second type. Only when none exists is a type named
            // "H-200" made in the test folder, which is why the replacement grid is given "S柱_H形鋼
            // : H-200".
            FamilySymbol symbol = new FilteredElementCollector(doc).OfClass(typeof(FamilySymbol)).Cast<FamilySymbol>().FirstOrDefault(s => s.FamilyName == family);
            return symbol ?? TestHost.Symbol(doc, m_dir, family, "H-200", category);
        }

        private static Level Level(Document doc, int n)
        {
            // Levels are ordered by rising elevation, so n = 0 is the lowest. ElementAt throws
            // when the document holds fewer than n + 1 levels, and these tests index up to 1.
            return new FilteredElementCollector(doc).OfClass(typeof(Level)).Cast<Level>().OrderBy(l => l.Elevation).ElementAt(n);
        }

        private static XYZ Mm(double x, double y, double z)
        {
            // Revit stores lengths in feet, so positions written in millimetres are converted
            // before any API call.
            return RvGeomFuncs.MmToFeet(new XYZ(x, y, z));
        }

        private static double MmOf(Element elem, BuiltInParameter id)
        {
            // Reading back in millimetres lets the asserts compare against whole-mm values at six
            // decimals.
            return RvGeomFuncs.FeetToMm(elem.get_Parameter(id).AsDouble());
        }

        private static XYZ EndMm(FamilyInstance inst, int end)
        {
            // End 0 is the curve's start and end 1 its end. The cast only holds for curve-driven
            // members such as beams and line-placed columns.
            return RvGeomFuncs.FeetToMm(((LocationCurve)inst.Location).Curve.GetEndPoint(end));
        }

        /// <summary>A girder (or small beam) along X on level 1 at the height given, in one transaction.</summary>
        private FamilyInstance Beam(Document doc, string family, XYZ start, XYZ end)
        {
            using (Transaction tr = new Transaction(doc, "beam"))
            {
                tr.Start();
                FamilyInstance beam = doc.Create.NewFamilyInstance(Line.CreateBound(start, end), Symbol(doc, family, BuiltInCategory.OST_StructuralFraming), Level(doc, 0), StructuralType.Beam);
                tr.Commit();
                return beam;
            }
        }

        private static void Set(Document doc, Element elem, BuiltInParameter id, double value)
        {
            using (Transaction tr = new Transaction(doc, "set"))
            {
                tr.Start();
                // Values go in Revit's internal units (feet, radians), and each call is its own
                // committed transaction.
                elem.get_Parameter(id).Set(value);
                tr.Commit();
            }
        }

        [Fact]
        public void ZOffset_BecomesLevelOffset_YOffset_AMove_WithTheGirderWhereItWas_AndTheirColourIsReset()
        {
            Document doc = TestHost.Session.OpenDocument("Offsets");
            FamilyInstance girder = Beam(doc, "S梁_H形鋼", Mm(0, 0, 4000), Mm(6000, 0, 4000));
            FamilyInstance sideways = Beam(doc, "S梁_H形鋼", Mm(0, 3000, 4000), Mm(6000, 3000, 4000));
            // The upright girder gets a 100 mm z offset and a 50 mm y offset; the sideways one,
            // below, only a y offset.
            Set(doc, girder, BuiltInParameter.Z_OFFSET_VALUE, RvGeomFuncs.MmToFeet(100));
            Set(doc, girder, BuiltInParameter.Y_OFFSET_VALUE, RvGeomFuncs.MmToFeet(50));
            // turned on its side: its section's y axis points up, so its y offset is the vertical one
            Set(doc, sideways, BuiltInParameter.STRUCTURAL_BEND_DIR_ANGLE, Math.PI / 2);
            // Because of the 90° bend angle set above, this 30 mm acts as a vertical shift.
            Set(doc, sideways, BuiltInParameter.Y_OFFSET_VALUE, RvGeomFuncs.MmToFeet(30));
            // Any dialog is accepted unchanged through btnOK; message boxes are noted and
            // answered.
            Answer<Form>(f => { }, "btnOK");

            Assert.Equal(Result.Succeeded, Run(Behind("ZOffsetConvertLevelOffset", doc)));
            // The 100 mm z offset is folded into the end elevation: 4000 + 100 = 4100. The curve
            // end moves there too, and the offset drops to 0.
            Assert.Equal(4100.0, MmOf(girder, BuiltInParameter.STRUCTURAL_BEAM_END0_ELEVATION), 6);
            Assert.Equal(4100.0, EndMm(girder, 1).Z, 6);
            Assert.Equal(0.0, girder.get_Parameter(BuiltInParameter.Z_OFFSET_VALUE).AsDouble());
            // The sideways beam's 30 mm y offset is vertical, so its end rises to 4000 + 30 =
            // 4030. That makes two changed members, which the message's count confirms.
            Assert.Equal(4030.0, EndMm(sideways, 0).Z, 6);
            Assert.Equal(0.0, sideways.get_Parameter(BuiltInParameter.Y_OFFSET_VALUE).AsDouble());
            Assert.EndsWith("変更部材数：2", m_messages.Last());

            // The girder's 50 mm y offset becomes a real move of 50 in Y, putting its start at (0,
            // 50, 4100). Only one member counts, because the sideways beam's y offset was already
            // zeroed by the first command.
            Assert.Equal(Result.Succeeded, Run(Behind("YOffsetConvertElementMove", doc)));
            Assert.True(EndMm(girder, 0).IsAlmostEqualTo(new XYZ(0, 50, 4100)));
            Assert.Equal(0.0, girder.get_Parameter(BuiltInParameter.Y_OFFSET_VALUE).AsDouble());
            Assert.EndsWith("変更部材数：1", m_messages.Last());

            // the converted girders are marked with a temporary colour, which ResetElementColor clears
            Assert.True(doc.ActiveView.GetElementOverrides(sideways.Id).ProjectionLineColor.IsValid);
            Assert.Equal(Result.Succeeded, Run(Behind("ResetElementColor", doc)));
            Assert.False(doc.ActiveView.GetElementOverrides(sideways.Id).ProjectionLineColor.IsValid);
        }

        [Fact]
        public void ChangeElementReferenceLevel_TakesTheNearestLevel_AndRefusesAnEmptyPick()
        {
            Document doc = TestHost.Session.OpenDocument("RefLevel");
            // The girder sits at 3950 mm. The asserts below imply level 1 is at 4000, so level 1
            // is the nearest level.
            FamilyInstance girder = Beam(doc, "S梁_H形鋼", Mm(0, 0, 3950), Mm(6000, 0, 3950));
            FamilyInstance column;
            using (Transaction tr = new Transaction(doc, "column"))
            {
                tr.Start();
                column = doc.Create.NewFamilyInstance(Line.CreateBound(Mm(0, 0, 0), Mm(0, 0, 3950)), Symbol(doc, "S柱_H形鋼", BuiltInCategory.OST_StructuralColumns), Level(doc, 0), StructuralType.Column);
                tr.Commit();
            }
            Answer<ChangeElementReferenceLevelDlg>(f => { }, "btnOK");
            SteelCommandBase command = Behind("ChangeElementReferenceLevel", doc);
            // Both members are queued for the command's pick, so it processes two elements.
            command.UiDoc.Selection.QueuePick(girder.Id, column.Id);

            Assert.Equal(Result.Succeeded, Run(command));
            // The reference level becomes level 1, and the end elevation becomes 3950 − 4000 =
            // −50, so the girder's geometry stays at 3950.
            Assert.Equal(Level(doc, 1).Id, girder.get_Parameter(BuiltInParameter.INSTANCE_REFERENCE_LEVEL_PARAM).AsElementId());
            Assert.Equal(-50.0, MmOf(girder, BuiltInParameter.STRUCTURAL_BEAM_END1_ELEVATION), 6);
            Assert.Equal(3950.0, EndMm(girder, 1).Z, 6);
            // For the column it is the top level that changes, and its top stays at 3950.
            Assert.Equal(Level(doc, 1).Id, column.get_Parameter(BuiltInParameter.FAMILY_TOP_LEVEL_PARAM).AsElementId());
            Assert.Equal(3950.0, EndMm(column, 1).Z, 6);
            Assert.EndsWith("処理部材数：2", m_messages.Last());

            // nothing picked (Esc)
            Assert.Equal(Result.Cancelled, Run(Behind("ChangeElementReferenceLevel", doc)));
            Assert.StartsWith("調整する部材が選択されていません。", m_messages.Last());
        }

        [Fact]
        public void ColumnDiarhragmFlagOff_ClearsTheFlagOfTheColumns()
        {
            Document doc = TestHost.Session.OpenDocument("Diaphragm");
            string sharedFile = Path.Combine(m_dir, "shared.txt");
            // OpenSharedParameterFile needs an existing file, so an empty one is written and the
            // application pointed at it.
            File.WriteAllText(sharedFile, string.Empty);
            TestHost.Session.Application.SharedParametersFilename = sharedFile;
            CategorySet cats = new CategorySet();
            cats.Insert(Category.GetCategory(doc, BuiltInCategory.OST_StructuralColumns));
            FamilyInstance column;
            using (Transaction tr = new Transaction(doc, "column"))
            {
                tr.Start();
                // An integer definition is created in a new group "S" of that file.
                Definition flag = TestHost.Session.Application.OpenSharedParameterFile().Groups.Create("S").Definitions.Create(new ExternalDefinitionCreationOptions("ダイアフラム表示", SpecTypeId.Int.Integer));
                // An instance binding to structural columns is what gives the column below its
                // flag parameter.
                doc.ParameterBindings.Insert(flag, new InstanceBinding(cats));
                column = doc.Create.NewFamilyInstance(Mm(0, 0, 0), Symbol(doc, "S柱_H形鋼", BuiltInCategory.OST_StructuralColumns), Level(doc, 0), StructuralType.Column);
                column.LookupParameter("ダイアフラム表示").Set(1);
                tr.Commit();
            }
            // After the binding the file path is cleared, so when the command runs the parameter
            // reaches it only through the document's binding.
            TestHost.Session.Application.SharedParametersFilename = string.Empty;
            Answer<Form>(f => { }, "btnOK");

            Assert.Equal(Result.Succeeded, Run(Behind("ColumnDiarhragmFlagOff", doc)));
            // The first box names the parameter to be cleared; the second reports how many columns
            // were processed.
            Assert.Contains("パラメータ名：ダイアフラム表示", m_messages[0]);
            Assert.Equal(0, column.LookupParameter("ダイアフラム表示").AsInteger());
            Assert.Contains("処理した柱数：1", m_messages[1]);
        }

        [Fact]
        public void FamilyReplacement_RecreatesTheStrutAsAPostBetweenItsLevels()
        {
            Document doc = TestHost.Session.OpenDocument("Replace");
            // The strut is placed as a beam running vertically from 3900 mm down to 100 mm at x =
            // 1000.
            FamilyInstance strut = Beam(doc, "S小梁_H形鋼", Mm(1000, 0, 3900), Mm(1000, 0, 100));
            FamilySymbol post;
            using (Transaction tr = new Transaction(doc, "post type"))
            {
                tr.Start();
                // Getting the post type may load or create it, so this is done inside a
                // transaction.
                post = Symbol(doc, "S柱_H形鋼", BuiltInCategory.OST_StructuralColumns);
                tr.Commit();
            }
            // Cell 1 of the grid's first row takes "family : type" text, the target type for the
            // strut's family.
            Answer<ChangeFamilyDlg>(f => Control<DataGridView>(f, "gridFamily").Rows[0].Cells[1].Value = "S柱_H形鋼 : H-200", "btnOK");
            SteelCommandBase command = Behind("FamilyReplacement", doc);
            command.UiDoc.Selection.QueuePick(strut.Id);

            Assert.Equal(Result.Succeeded, Run(command));
            Assert.Null(doc.GetElement(strut.Id));
            // Single also checks that exactly one instance of the post type exists after the
            // replacement.
            FamilyInstance newPost = new FilteredElementCollector(doc).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().Single(i => i.Symbol.Id == post.Id);
            Assert.Equal(Level(doc, 0).Id, newPost.get_Parameter(BuiltInParameter.FAMILY_BASE_LEVEL_PARAM).AsElementId());
            Assert.Equal(Level(doc, 1).Id, newPost.get_Parameter(BuiltInParameter.FAMILY_TOP_LEVEL_PARAM).AsElementId());
            // The base is level 0 plus 100. The top offset of −100 below level 1 (4000) gives
            // 3900, the strut's upper end.
            Assert.Equal(100.0, EndMm(newPost, 0).Z, 3);
            Assert.Equal(-100.0, MmOf(newPost, BuiltInParameter.FAMILY_TOP_LEVEL_OFFSET_PARAM), 3);
        }

        [Fact]
        public void DeleteUnusedDirectShapeType_KeepsTheUsedType()
        {
            Document doc = TestHost.Session.OpenDocument("DsTypes");
            ElementId category = new ElementId(BuiltInCategory.OST_GenericModel);
            DirectShapeType used, unused;
            using (Transaction tr = new Transaction(doc, "types"))
            {
                tr.Start();
                used = DirectShapeType.Create(doc, "used", category);
                unused = DirectShapeType.Create(doc, "unused", category);
                // Only one of the two new types is given to an element, so exactly one counts as
                // unused.
                DirectShape.CreateElement(doc, category).SetTypeId(used.Id);
                tr.Commit();
            }
            Answer<Form>(f => { }, "btnOK");

            Assert.Equal(Result.Succeeded, Run(Behind("DeleteUnusedDirectShapeType", doc)));
            Assert.Null(doc.GetElement(unused.Id));
            Assert.NotNull(doc.GetElement(used.Id));
            Assert.Equal("未使用DirectShapeType(1)個を削除しました。", m_messages.Last());
            // The second run finds nothing to delete and returns Cancelled rather than Succeeded.
            Assert.Equal(Result.Cancelled, Run(Behind("DeleteUnusedDirectShapeType", doc)));
            Assert.Equal("未使用のDirectShapeTypeはありませんでした。", m_messages.Last());
        }

        [Fact]
        public void MappingFileSetting_StoresTheXmlChosenFromTheList()
        {
            Document doc = TestHost.Session.OpenDocument("MapFile");
            // The list is captured inside the handler because the combo box exists only while the
            // dialog is open.
            List<string> listed = null;
            Answer<SteelDetailMappingFileSetDlg>(f =>
            {
                ComboBox files = Control<ComboBox>(f, "cmbFile");
                listed = files.Items.Cast<string>().ToList();
                // SelectedItem must equal an item's text exactly for the selection to take.
                files.SelectedItem = "SteelDefine_RUG2022.xml";
            }, "btnOK");
            try
            {
                Assert.Equal(Result.Succeeded, Run(Behind("MappingFileSetting", doc)));
                Assert.Contains("SteelDefine_BIMSummit.xml", listed);
                // Reloading from disk shows that the choice was written to the settings file, not
                // only held in memory.
                SteelSystemCommon.Instance.LoadXml(TestHost.AddInFolder);
                Assert.Equal("SteelDefine_RUG2022.xml", SteelSystemCommon.Instance.GetParamValue(SteelSystemCommon.ParamKey.STEEL_DEFINE_XML));
            }
            finally
            {
                // The shared add-in setting is written back and reloaded even when an assert
                // fails, so other tests keep reading the RUG definition.
                SteelSystemCommon.Instance.SaveParam(TestHost.AddInFolder, SteelSystemCommon.ParamKey.STEEL_DEFINE_XML, "SteelDefine_RUG.xml", false, null);
                SteelSystemCommon.Instance.LoadXml(TestHost.AddInFolder);
            }
        }

        [Fact]
        public void LinkDwgToDraftingView_MakesADraftingViewPerDwg_AndRefusesAnEmptyFolder()
        {
            Document doc = TestHost.Session.OpenDocument("Dwg");
            Directory.CreateDirectory(Path.Combine(m_dir, "sub"));
            File.WriteAllText(Path.Combine(m_dir, "plan1.dwg"), "dwg");
            File.WriteAllText(Path.Combine(m_dir, "sub", "plan2.dwg"), "dwg");
            // The handler reads this variable each time the dialog opens, so changing it below
            // makes the second run type the empty folder.
            string folder = m_dir;
            Answer<LinkDwgToDraftingViewDlg>(f => Control<TextBox>(f, "txtFolder").Text = folder, "btnOK");

            Assert.Equal(Result.Succeeded, Run(Behind("LinkDwgToDraftingView", doc)));
            List<ViewDrafting> views = new FilteredElementCollector(doc).OfClass(typeof(ViewDrafting)).Cast<ViewDrafting>().ToList();
            Assert.Equal(new[] { "plan1", "plan2" }, views.Select(v => v.Name).OrderBy(n => n));
            foreach (ViewDrafting view in views)
            {
                // Each drafting view must own exactly one linked import.
                ImportInstance link = new FilteredElementCollector(doc).OfClass(typeof(ImportInstance)).Cast<ImportInstance>().Single(l => l.OwnerViewId == view.Id);
                Assert.True(link.IsLinked);
                Assert.Equal(view.Name + ".dwg", Path.GetFileName(link.LinkedFile));
                // the views take the drafting type duplicated from the one chosen
                Assert.NotEqual("製図ビュー", doc.GetElement(view.GetTypeId()).Name);
            }

            folder = Path.Combine(m_dir, "empty");
            Directory.CreateDirectory(folder);
            // A folder with no .dwg files gives Failed, not Cancelled.
            Assert.Equal(Result.Failed, Run(Behind("LinkDwgToDraftingView", doc)));
            Assert.Contains("DWGファイルがありません", m_messages.Last());
        }
        [Fact]
        public void FamilyUpgrade_SavesEveryFamilyUnderTheFolder_AndLeavesNoBackup()
        {
            DialogDriver.Start();
            Directory.CreateDirectory(Path.Combine(m_dir, "sub"));
            string[] families = { Path.Combine(m_dir, "a.rfa"), Path.Combine(m_dir, "sub", "b.rfa") };
            foreach (string family in families)
            {
                // Empty files get an old write time, so a save by the command shows up as a later
                // year.
                File.WriteAllBytes(family, new byte[0]);
                File.SetLastWriteTime(family, new DateTime(2020, 1, 1));
            }
            DialogDriver.Handler = form =>
            {
                if (DialogDriver.IsMessageBox(form))
                {
                    m_messages.Add(DialogDriver.MessageBoxText(form));
                    DialogDriver.Press(form, DialogResult.OK);
                    return;
                }
                // the folder browser: the folder chosen, then OK
                object browser = form.GetType().GetField("owner", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(form);
                typeof(FolderBrowserDialog).GetField("selectedPath", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(browser, m_dir);
                form.DialogResult = DialogResult.OK;
            };

            Assert.Equal(Result.Succeeded, Start("FamilyUpgrade"));
            Assert.All(families, f => Assert.True(File.GetLastWriteTime(f).Year > 2020));
            // Only the two family files remain in the whole tree, so no backup copies were left
            // next to them.
            Assert.Equal(2, Directory.GetFiles(m_dir, "*", SearchOption.AllDirectories).Length);
            Assert.Equal("【ファミリ アップグレート】処理が完了しました。", m_messages.Last());
        }
        [Fact]
        public void OutputSetting_NeedsASavedProject_ThenWritesTheInputScreenSettings()
        {
            Document doc = TestHost.Session.OpenDocument("Tower");
            string settings = Path.Combine(TestHost.AddInFolder, SteelSystemCommon.XmlFileName);
            // The settings text is kept so the finally block can restore the add-in folder's file
            // byte for byte.
            string saved = File.ReadAllText(settings);
            Answer<OutputSettingDlg>(f => { }, "btnOK");
            try
            {
                // The document has no path yet, so the command fails and reports that the project
                // is not saved.
                Assert.Equal(Result.Failed, Run(Behind("OutputSetting", doc)));
                Assert.Contains("保存されていません", m_messages.Last());

                // With a path set, the CSV is written beside the project as "<name>_入力画面設定値.csv"
                // in m_dir.
                doc.PathName = Path.Combine(m_dir, "Tower.rvt");
                // a master chosen, as the master selection stores it, and drawings to link
                var data = new SteelCreateDataStorage.CommonData01 { isSkeletonCreate = true };
                data.sSkeletonNameAry[0] = "S造_RCS";
                Assert.True(SteelCreateDataStorage.Instance.SetCommonData01(data, doc, null, "master"));
                // PlanLinkList lives on a shared instance, so the finally block resets it to an
                // empty list.
                SteelDetailOption.Instance.PlanLinkList = new List<string> { "1F.dwg", "2F.dwg" };
                Assert.Equal(Result.Succeeded, Run(Behind("OutputSetting", doc)));
            }
            finally
            {
                SteelDetailOption.Instance.PlanLinkList = new List<string>();
                File.WriteAllText(settings, saved);
                SteelSystemCommon.Instance.LoadXml(TestHost.AddInFolder);
            }
            // The CSV is read as Shift_JIS; the rows checked below are section headers and
            // comma-separated key and value lists.
            string csv = File.ReadAllText(Path.Combine(m_dir, "Tower_入力画面設定値.csv"), System.Text.Encoding.GetEncoding("Shift_JIS"));
            Assert.Contains("■■■■鉄骨詳細自動生成 - マスタ・変換仕様", csv);
            Assert.Contains("使用マスター,S造_RCS", csv);
            Assert.Contains("PlanLinkList,1F.dwg,2F.dwg", csv);
            Assert.Contains("■■■■解析 全部材自動接続,", csv);
            Assert.Contains("■■■■通芯丸め優先,", csv);
            Assert.Contains("TOOL_AUTOCONNECT_TARGET,1,1,1,1,1,0", csv);
            Assert.Contains("TOOL_RELEASE_TYPE,0,0,1,1,1,0,0", csv);
            Assert.Contains("Tower_入力画面設定値.csv", m_messages.Last());
        }
    }
}
