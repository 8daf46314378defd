/*
 * Runs the attribute, colour, base-plate, judgement, brace-join, grid and family-load commands by
 * class name behind the licence gate. It uses a document holding a column, a post, a girder, a
 * beam and a brace. The constructor binds the member-use parameter, creates two levels and places
 * the members. It also keeps the add-in settings file's text so Dispose can write it back, because
 * several commands save parameters into that file. Each test installs a dialog handler, optionally
 * queues picks, runs a command, then reads parameters, view overrides, extension storage or
 * settings back.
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
using RvCommon;
using Xunit;
using static CreateSteelDetail.Tests.TestHost;

namespace CreateSteelDetail.Tests
{
    /// <summary>
    /// The attribute, base-placement, judgement-colour and brace-join jobs, each through its command
    /// class behind the licence gate, on a model of a column, a post, a girder, a beam and a brace.
    /// </summary>
    public class SetterJobTests : IDisposable
    {
        private readonly string m_dir = Path.Combine(Path.GetTempPath(), "setter-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The add-in settings file's text when the test began. Commands such as the post,
        /// middle-beam and family-load settings write into that file, and Dispose restores this
        /// text and reloads it.
        /// </summary>
        private readonly string m_settings;
        private readonly List<string> m_messages = new List<string>();
        private Document m_doc;
        /// <summary>
        /// The post is a column whose member use is set to the post value in the constructor. Both
        /// beams lie 12 ft above the lower level, and the brace rises from the origin to the
        /// girder's far end.
        /// </summary>
        private FamilyInstance m_column, m_post, m_girder, m_beam, m_brace;

        public SetterJobTests()
        {
            Directory.CreateDirectory(m_dir);
            // The mapping file loaded here supplies the family list that the family-load test
            // compares against.
            SteelDefine.Instance.LoadXml(TestHost.AddInFolder, "SteelDefine_RUG.xml");
            m_doc = TestHost.Session.OpenDocument("Setter");
            m_settings = File.ReadAllText(Path.Combine(TestHost.AddInFolder, SteelSystemCommon.XmlFileName));
            using (Transaction tr = new Transaction(m_doc, "model"))
            {
                tr.Start();
                BindShared(m_doc, m_dir, ("部材用途", SpecTypeId.String.Text, true));
                // The levels sit at 0 and 12 ft. Members are placed on the lower level, so the
                // beams' ends stand 12 × 304.8 = 3657.6 mm above it, the height the offset and
                // middle-beam tests rely on.
                Level level1 = Level.Create(m_doc, 0.0);
                Level.Create(m_doc, 12.0);
                m_column = m_doc.Create.NewFamilyInstance(XYZ.Zero, Column("S柱_H形鋼"), level1, StructuralType.Column);
                m_post = m_doc.Create.NewFamilyInstance(new XYZ(10, 0, 0), Column("S柱_角形鋼管"), level1, StructuralType.Column);
                m_girder = Frame("S梁_H形鋼", new XYZ(0, 0, 12), new XYZ(20, 0, 12), level1, StructuralType.Beam);
                m_beam = Frame("S小梁_H形鋼", new XYZ(0, 10, 12), new XYZ(20, 10, 12), level1, StructuralType.Beam);
                m_brace = Frame("Sブレース_山形鋼", new XYZ(0, 0, 0), new XYZ(20, 0, 12), level1, StructuralType.Brace);
                // The post is marked by its member use rather than its family, so it is coloured
                // without being picked.
                m_post.LookupParameter("部材用途").Set(SteelCommonConst.SharedParamValue.BUZAI_USE_POST);
                tr.Commit();
            }
            DialogDriver.Start();
        }

        public void Dispose()
        {
            // Undoes what outlives the test: the handler, the shared parameter file and the add-in
            // settings file, which is rewritten and reloaded.
            DialogDriver.Handler = null;
            TestHost.Session.Application.SharedParametersFilename = string.Empty;
            File.WriteAllText(Path.Combine(TestHost.AddInFolder, SteelSystemCommon.XmlFileName), m_settings);
            SteelSystemCommon.Instance.LoadXml(TestHost.AddInFolder);
            Directory.Delete(m_dir, true);
        }

        /// <summary>The stand-in column family's type, its geometry a 1 ft square shaft 12 ft tall, standing on its origin.</summary>
        private FamilySymbol Column(string family)
        {
            // Loads the family file of that name from the detailing program's steel family folder,
            // and the load must succeed.
            Assert.True(m_doc.LoadFamily(Path.Combine(TestHost.SfxHome, "Family", "鉄骨", family + ".rfa"), out Family loaded));
            FamilySymbol symbol = (FamilySymbol)m_doc.GetElement(loaded.GetFamilySymbolIds().First());
            // A type must be activated before instances of it are placed.
            symbol.Activate();
            XYZ[] corners = { new XYZ(-0.5, -0.5, 0), new XYZ(0.5, -0.5, 0), new XYZ(0.5, 0.5, 0), new XYZ(-0.5, 0.5, 0) };
            symbol.SetGeometry(new List<GeometryObject> { Prism(corners, XYZ.BasisZ, 12.0) });
            return symbol;
        }

        private FamilyInstance Frame(string family, XYZ start, XYZ end, Level level, StructuralType type)
        {
            // Beams and braces get a type named T1 from TestHost.Symbol in the structural framing
            // category.
            return m_doc.Create.NewFamilyInstance(Line.CreateBound(start, end), Symbol(m_doc, m_dir, family, "T1", BuiltInCategory.OST_StructuralFraming), level, type);
        }

        /// <summary>The dialog of type TForm is filled and its button pressed; message boxes are noted and answered with the first of answers.</summary>
        private void Answer<TForm>(Action<TForm> fill, string button, params DialogResult[] answers) where TForm : Form
        {
            // The answers go to the message boxes in the order they appear, as the family-load
            // test relies on.
            DialogDriver.Handler = TestHost.Answer(m_messages, fill, button, answers);
        }

        private Result Run<T>(params Element[] picks) where T : SteelCommandBase
        {
            if (picks.Length > 0)
            {
                // Picks are queued before the command starts. With none queued, the command finds
                // nothing selected, which the first test expects to end in Cancelled.
                TestHost.Session.UIApplication.ActiveUIDocument.Selection.QueuePick(picks.Select(e => e.Id).ToArray());
            }
            return RunInternal(typeof(T).Name);
        }

        private static string Use(FamilyInstance fi)
        {
            // An unset text parameter reads as null, so it is mapped to the empty string that the
            // tests compare against.
            return fi.LookupParameter("部材用途").AsString() ?? string.Empty;
        }

        [Fact]
        public void ExclusionThenClear_WritesAndRemovesTheMemberUse_AndNothingPickedStops()
        {
            Answer<Form>(f => { }, "btnOK");
            // Exclusion is written on the three picked members only, and the unpicked beam keeps
            // an empty member use.
            Assert.Equal(Result.Succeeded, Run<SteelInputExclusionSetting>(m_girder, m_brace, m_column));
            Assert.All(new[] { m_girder, m_brace, m_column }, fi => Assert.Equal("Exclusion", Use(fi)));
            Assert.Equal(string.Empty, Use(m_beam));
            Answer<SteelFamilyColorSetDlg>(f => { }, "btnOK");
            Assert.Equal(Result.Succeeded, Run<SteelInputFamilyColorSetting>());
            // The confirmation colour depends on the member's kind: 128 grey for the girder and 80
            // grey for the brace.
            Assert.Equal(new Color(128, 128, 128), Shown(m_girder));
            Assert.Equal(new Color(80, 80, 80), Shown(m_brace));

            // clearing the attribute takes the confirmation colour off too
            Answer<SteelInitBuzaiUseParamDlg>(f => Control<CheckBox>(f, "chkExclusion").Checked = true, "btnOK");
            // Only the girder and brace are picked. The column keeps "Exclusion", showing that
            // clearing acts only on the selection.
            Assert.Equal(Result.Succeeded, Run<SteelInputInitBuzaiUseParameter>(m_girder, m_brace));
            Assert.Equal(string.Empty, Use(m_girder));
            Assert.Equal(string.Empty, Use(m_brace));
            // An invalid Color means the view carries no projection line override for the element.
            Assert.False(Shown(m_girder).IsValid);
            Assert.False(Shown(m_brace).IsValid);
            Assert.Equal("Exclusion", Use(m_column));

            m_messages.Clear();
            // With no picks the command returns Cancelled and shows exactly one message.
            Assert.Equal(Result.Cancelled, Run<SteelInputExclusionSetting>());
            Assert.Contains("選択されていません", Assert.Single(m_messages));
        }

        private Result RunInternal(string className)
        {
            return TestHost.Run(TestHost.Behind(className, m_doc));
        }

        private Color Shown(Element elem)
        {
            // Reads the projection line colour overridden for the element in the active view,
            // which is invalid when none is set.
            return m_doc.ActiveView.GetElementOverrides(elem.Id).ProjectionLineColor;
        }

        [Fact]
        public void PostColumnSetting_MakesAPostWithAutoLevel_AndTheColourCheckShowsAttributes()
        {
            Answer<SteelColumnSetDlg>(f =>
            {
                // Every check box of the dialog is ticked, so the column gets both the post member
                // use and the auto-level flag.
                foreach (CheckBox check in DialogDriver.Controls(f).OfType<CheckBox>())
                {
                    check.Checked = true;
                }
            }, "btnOK");
            Assert.Equal(Result.Succeeded, Run<SteelInputPostColumnSetting>(m_column));
            Assert.Equal("Post", Use(m_column));
            int nAutoLevel = 0;
            // The auto-level flag is kept in the element's extension storage, and 1 means on.
            Assert.True(SteelExtensionStorage.Instance.GetElementMainExtStorage01(ref nAutoLevel, m_doc, m_column.Id));
            Assert.Equal(1, nAutoLevel);
            // Reloading the settings file shows the dialog's choice was saved there as "1".
            SteelSystemCommon.Instance.LoadXml(TestHost.AddInFolder);
            Assert.Equal("1", SteelSystemCommon.Instance.GetParamValue(SteelSystemCommon.ParamKey.SETATR_COLM_AUTOLEVEL));

            // auto level comes before the post colour; a member with no attribute keeps no colour
            Answer<SteelFamilyColorSetDlg>(f => Control<CheckBox>(f, "chkAutoLevel").Checked = true, "btnOK");
            // With auto level checked, the column is blue rather than the post's red. The girder
            // has no member use and stays without a colour.
            Assert.Equal(Result.Succeeded, Run<SteelInputFamilyColorSetting>());
            Assert.Equal(new Color(0, 0, 255), Shown(m_column));
            Assert.Equal(new Color(255, 0, 0), Shown(m_post));
            Assert.False(Shown(m_girder).IsValid);

            // Pressing btnDel removes the colours, so the post's override becomes invalid again.
            Answer<SteelFamilyColorSetDlg>(f => { }, "btnDel");
            Assert.Equal(Result.Succeeded, Run<SteelInputFamilyColorSetting>());
            Assert.False(Shown(m_post).IsValid);
        }

        [Fact]
        public void PostColumnSetting_WithoutTheMemberUse_MarksThePostByItsColumnKind()
        {
            // Only chkPost is ticked. The column kind parameter is written, while the member use
            // stays empty.
            Answer<SteelColumnSetDlg>(f => DialogDriver.Controls(f).OfType<CheckBox>().ToList().ForEach(c => c.Checked = c.Name == "chkPost"), "btnOK");
            Assert.Equal(Result.Succeeded, Run<SteelInputPostColumnSetting>(m_column));
            Assert.Equal("ポスト", m_column.LookupParameter("柱種別").AsString());
            Assert.Equal(string.Empty, Use(m_column));
        }

        [Fact]
        public void SetGirderLevelOffset_SetsBothEndsOfABeamWithAnAnalyticalMember()
        {
            using (Transaction tr = new Transaction(m_doc, "analytical"))
            {
                tr.Start();
                // The analytical member follows the girder's own curve and is associated with it
                // before the command runs.
                AnalyticalMember member = AnalyticalMember.Create(m_doc, ((LocationCurve)m_girder.Location).Curve);
                AnalyticalToPhysicalAssociationManager.GetAnalyticalToPhysicalAssociationManager(m_doc).AddAssociation(member.Id, m_girder.Id);
                tr.Commit();
            }
            string shown = null;
            Answer<SetGirderLevelOffsetDlg>(f =>
            {
                // The start field's text is captured before it is overwritten. It shows 3657.6,
                // the girder's 12 ft height above its level in mm.
                shown = Control<TextBox>(f, "txtStart").Text;
                Control<TextBox>(f, "txtStart").Text = "100";
                Control<TextBox>(f, "txtEnd").Text = "-50";
            }, "btnOK");
            Assert.Equal(Result.Succeeded, Run<SetGirderLevelOffset>(m_girder));
            Assert.Equal("3657.6", shown);
            // The end elevations are stored in feet, so 100 and -50 mm come back from FeetToMm.
            Assert.Equal(100.0, RvGeom.RvGeomFuncs.FeetToMm(m_girder.get_Parameter(BuiltInParameter.STRUCTURAL_BEAM_END0_ELEVATION).AsDouble()), 6);
            Assert.Equal(-50.0, RvGeom.RvGeomFuncs.FeetToMm(m_girder.get_Parameter(BuiltInParameter.STRUCTURAL_BEAM_END1_ELEVATION).AsDouble()), 6);
        }

        [Fact]
        public void PriorityGrid_StoresTheCheckedGridsInTheDocument()
        {
            Grid gridA;
            Grid gridB;
            using (Transaction tr = new Transaction(m_doc, "grids"))
            {
                tr.Start();
                gridA = Grid.Create(m_doc, Line.CreateBound(new XYZ(0, -5, 0), new XYZ(0, 20, 0)));
                gridB = Grid.Create(m_doc, Line.CreateBound(new XYZ(20, -5, 0), new XYZ(20, 20, 0)));
                tr.Commit();
            }
            // Ticking item index 1 of the list must store gridB alone as the priority grid.
            Answer<SteelPriorityGridDlg>(f => Control<CheckedListBox>(f, "lstGrid").SetItemChecked(1, true), "btnOK");
            Assert.Equal(Result.Succeeded, Run<SteelInputPriorityGrid>());
            var data = new SteelCreateDataStorage.CommonData01();
            // The checked grids are read back from the document's common data storage.
            Assert.True(SteelCreateDataStorage.Instance.GetCommonData01(ref data, m_doc));
            Assert.Equal(new[] { gridB.Id }, data.vLinkPriorityGridIds);
        }

        private List<FamilyInstance> TempBases()
        {
            // Base plates are found by family name, regardless of which column hosts them.
            return new FilteredElementCollector(m_doc).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>()
                .Where(fi => fi.Symbol.FamilyName == "Sベースプレート").ToList();
        }

        [Fact]
        public void CreatePriBase_PlacesA610PlateAtEachFreeColumnEnd_AndNoneTwice()
        {
            // a column gets its lower end; the post the ends chosen in the dialog
            Answer<SteelCreatePriBaseDlg>(f => { Control<CheckBox>(f, "chkTop").Checked = true; Control<CheckBox>(f, "chkBase").Checked = false; }, "btnOK");
            // Both the column and the post receive a plate, each hosted on its member.
            Assert.Equal(Result.Succeeded, Run<SteelCreatePriBase>(m_column, m_post));
            List<FamilyInstance> bases = TempBases();
            Assert.Equal(2, bases.Count);
            // The column's plate sits at its foot, z = 0. The post's plate, with only the top end
            // chosen, sits at z = 12 ft.
            Assert.Equal(0.0, ((LocationPoint)bases.Single(b => b.Host.Id == m_column.Id).Location).Point.Z, 6);
            Assert.Equal(12.0, ((LocationPoint)bases.Single(b => b.Host.Id == m_post.Id).Location).Point.Z, 6);
            // B reads back as 610 mm after conversion from feet.
            Assert.Equal(610.0, RvGeom.RvGeomFuncs.FeetToMm(bases[0].Symbol.LookupParameter("B").AsDouble()), 6);
            string sGroup, sParts;
            int nPos, nFlag;
            // Each plate carries detail storage whose group is "TempBase".
            Assert.True(SteelCommonFuncs.GetDetailStorage(m_doc, bases[0].Id, out sGroup, out sParts, out nPos, out nFlag));
            Assert.Equal("TempBase", sGroup);

            // Running again on the same members leaves the count at two, so no plate is placed
            // twice.
            Assert.Equal(Result.Succeeded, Run<SteelCreatePriBase>(m_column, m_post));
            Assert.Equal(2, TempBases().Count);
        }

        [Fact]
        public void JudgeResultColor_ColoursTheMarkedElements_AfterTheProjectIsSaved()
        {
            Answer<SteelCreateJudgeResultColorDlg>(f => { }, "btnOK");
            // An unsaved project has no path for the result file, so the command returns Failed
            // with one message.
            Assert.Equal(Result.Failed, Run<SteelCreateJudgeResultColor>());
            Assert.Contains("保存されていません", Assert.Single(m_messages));

            m_doc.PathName = Path.Combine(m_dir, "Setter.rvt");
            string csv = Path.Combine(m_dir, "Setter_連携判定結果.csv");
            // The file is the project name plus a suffix, in Shift_JIS, with a header line. Each
            // row holds a judgement and element ids, and the "×" row lists two ids.
            File.WriteAllText(csv, string.Format("判定,要素ID\r\n△,{0}\r\n×,{1},{2}\r\n連携NG,{3}\r\n", m_girder.Id, m_beam.Id, m_brace.Id, m_column.Id),
                System.Text.Encoding.GetEncoding("Shift_JIS"));
            m_messages.Clear();
            Assert.Equal(Result.Succeeded, Run<SteelCreateJudgeResultColor>());
            // Each judgement gets its own colour: (255, 200, 0) for △, red for ×, and blue for
            // 連携NG. The unlisted post gets none.
            Assert.Equal(new Color(255, 200, 0), Shown(m_girder));
            Assert.Equal(new Color(255, 0, 0), Shown(m_brace));
            Assert.Equal(new Color(0, 0, 255), Shown(m_column));
            Assert.False(Shown(m_post).IsValid);
            string message = Assert.Single(m_messages);
            Assert.Contains("△: 1個", message);
            // The count for "×" is 2, one per id on its row.
            Assert.Contains("×: 2個", message);
            Assert.Contains("連携NG: 1個", message);

            File.Delete(csv);
            // Once the file is gone the command returns Failed again.
            Assert.Equal(Result.Failed, Run<SteelCreateJudgeResultColor>());
        }

        [Fact]
        public void BraceJoins_AreDisallowedAndAllowedOnEveryBrace()
        {
            Assert.Equal(Result.Succeeded, RunInternal("BraceDisallowJoint"));
            // Joins are turned off at both ends of every brace, while the girder keeps its join.
            Assert.False(StructuralFramingUtils.IsJoinAllowedAtEnd(m_brace, 0));
            Assert.False(StructuralFramingUtils.IsJoinAllowedAtEnd(m_brace, 1));
            Assert.True(StructuralFramingUtils.IsJoinAllowedAtEnd(m_girder, 0));

            Assert.Equal(Result.Succeeded, RunInternal("BraceAllowJoint"));
            Assert.True(StructuralFramingUtils.IsJoinAllowedAtEnd(m_brace, 0));
            Assert.True(StructuralFramingUtils.IsJoinAllowedAtEnd(m_brace, 1));
        }

        [Fact]
        public void ImportDefineFamilyLoad_AsksThenReportsFromTheMappingsFamilyList()
        {
            // Answering No to the first question returns Cancelled, and the only message names the
            // mapping file.
            Answer<Form>(f => { }, "btnOK", DialogResult.No);
            Assert.Equal(Result.Cancelled, RunInternal("ImportDefineFamilyLoad"));
            Assert.Contains("SteelDefine_RUG.xml", Assert.Single(m_messages));

            // a family folder that can't be searched stops the load
            SteelSystemCommon.Instance.SaveParam(TestHost.AddInFolder, SteelSystemCommon.ParamKey.FAMILY_PATH, Path.Combine(m_dir, "none"), false, null);
            Answer<Form>(f => { }, "btnOK", DialogResult.Yes, DialogResult.OK);
            // With a family folder that does not exist, the command returns Cancelled and its last
            // message ends with the return value -1.
            Assert.Equal(Result.Cancelled, RunInternal("ImportDefineFamilyLoad"));
            Assert.EndsWith("戻り値[-1]", m_messages.Last());
            // Only the five families loaded by the constructor remain, so nothing was loaded.
            Assert.Equal(5, Families().Count);
            // The family folder is set back before the runs that load.
            SteelSystemCommon.Instance.SaveParam(TestHost.AddInFolder, SteelSystemCommon.ParamKey.FAMILY_PATH, Path.Combine(TestHost.SfxHome, "Family"), false, null);

            // the mapping's other seven families have a stand-in file; a second run finds nothing to load
            for (int run = 0; run < 2; run++)
            {
                m_messages.Clear();
                Answer<Form>(f => { }, "btnOK", DialogResult.Yes, DialogResult.OK);
                // Both runs succeed with the same final message, and afterwards the document's
                // families equal the mapping's family list.
                Assert.Equal(Result.Succeeded, RunInternal("ImportDefineFamilyLoad"));
                Assert.Equal("インポート定義より必要なファミリをロードしました。", m_messages.Last());
                Assert.Equal(SteelDefine.Instance.GetFamilyList().OrderBy(n => n), Families().OrderBy(n => n));
            }
        }

        private List<string> Families()
        {
            // Lists the names of all families loaded in the document.
            return new FilteredElementCollector(m_doc).OfClass(typeof(Family)).Select(f => f.Name).ToList();
        }
    

        [Fact]
        public void MiddleBeamSetting_MarksThePickedBeam()
        {
            Answer<SteelGirderSetDlg>(f => Control<CheckBox>(f, "chkBuzaiUse").Checked = true, "btnOK");
            // With chkBuzaiUse ticked, the picked beam's member use becomes "Middle".
            Assert.Equal(Result.Succeeded, Run<SteelInputMiddleBeamSetting>(m_beam));
            Assert.Equal("Middle", Use(m_beam));
            SteelSystemCommon.Instance.LoadXml(TestHost.AddInFolder);
            // The dialog's choice is saved to the settings file as "1".
            Assert.Equal("1", SteelSystemCommon.Instance.GetParamValue(SteelSystemCommon.ParamKey.MIDDLE_PARAM));
        }

        [Fact]
        public void MiddleBeamAutoSetting_MarksTheCheckedKindWhoseEndsStandAboveTheTolerance()
        {
            // both beams' ends stand 3657.6 above their level: over 1000, under 4000
            Answer<SteelMiddleBeamAutoDlg>(f =>
            {
                Control<TextBox>(f, "txtAlwH").Text = "1000";
                // With chkBeam unticked, only the girder is marked and the beam keeps an empty
                // member use.
                Control<CheckBox>(f, "chkBeam").Checked = false;
                Control<RadioButton>(f, "rdoBuzaiUse").Checked = true;
            }, "btnOK");
            Assert.Equal(Result.Succeeded, Run<SteelInputMiddleBeamAutoSetting>(m_girder, m_beam));
            Assert.Equal("Middle", Use(m_girder));
            Assert.Equal(string.Empty, Use(m_beam));
            Assert.EndsWith("梁 (1本)を中間梁にしました。", m_messages.Last());

            Answer<SteelMiddleBeamAutoDlg>(f => Control<TextBox>(f, "txtAlwH").Text = "4000", "btnOK");
            // A limit of 4000 exceeds the beam's 3657.6, so no beam qualifies and the command
            // returns Cancelled.
            Assert.Equal(Result.Cancelled, Run<SteelInputMiddleBeamAutoSetting>(m_beam));
            Assert.Contains("条件を満たす梁がありませんでした", m_messages.Last());
        }

        [Fact]
        public void BeamStudSetting_WritesTheStudsInFeet()
        {
            Answer<SteelGirderStudSetDlg>(f =>
            {
                // The fields give diameter, length and pitch in mm and the number of rows.
                Control<TextBox>(f, "txtD").Text = "19";
                Control<TextBox>(f, "txtLen").Text = "100";
                Control<TextBox>(f, "txtPit").Text = "200";
                Control<TextBox>(f, "txtCol").Text = "2";
            }, "btnOK");
            Assert.Equal(Result.Succeeded, Run<SteelInputBeamStudSetting>(m_beam));
            Parameter pitch;
            // GetParameter returns 0 when it finds the parameter. The pitch comes back in feet, so
            // 200 mm is stored as about 0.656 ft.
            Assert.Equal(0, RvSharedParameter.Instance.GetParameter(m_beam, RvSharedParameter.ParameterKey.StudPit, out pitch));
            Assert.Equal(200.0, RvGeom.RvGeomFuncs.FeetToMm(pitch.AsDouble()), 6);
            Parameter rows;
            Assert.Equal(0, RvSharedParameter.Instance.GetParameter(m_beam, RvSharedParameter.ParameterKey.StudCol, out rows));
            // The row count is stored as an integer, not a length.
            Assert.Equal(2, rows.AsInteger());
        }
    }
}
