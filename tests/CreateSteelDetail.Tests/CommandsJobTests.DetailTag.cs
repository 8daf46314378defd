/*
 * Tests the automatic detail tagging command and its settings dialog. A helper builds a plan-view
 * model: a girder, a girder splice assembly, a diaphragm inside a panel zone assembly, a base
 * plate assembly and a loose plate, each classified through detail storage. The main test drives
 * the tag dialog and its nested setting dialog through DialogDriver and runs the command behind
 * the licence gate. It then checks which parts got tags, where the splice tag's head landed, and
 * that the settings were written to the settings file, which is restored afterwards. Two smaller
 * tests cover typed combo text and 3D views.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using RevitHost;
using Xunit;
using static CreateSteelDetail.Tests.TestHost;

namespace CreateSteelDetail.Tests
{
    /// <summary>The automatic detail tags (AutoDetailTag with DetailTagDlg and DetailTagSettingDlg).</summary>
    public partial class CommandsJobTests
    {
        /// <summary>A plan view of a girder with a splice near its end, a panel zone's diaphragm, a base plate and a rib plate.</summary>
        private static Document DetailModel(out Dictionary<string, Element> parts)
        {
            // Each call opens its own document. The temporary folder is passed to Symbol and
            // removed once the model is committed.
            Document doc = TestHost.Session.OpenDocument("DetailTag");
            string dir = Path.Combine(Path.GetTempPath(), "tag-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            parts = new Dictionary<string, Element>();
            using (Transaction tr = new Transaction(doc, "model"))
            {
                tr.Start();
                Level level = Level.Create(doc, 0.0);
                // The active view must be a structural plan, because the command refuses 3D views,
                // as the last test shows.
                ViewFamilyType planType = new FilteredElementCollector(doc).OfClass(typeof(ViewFamilyType)).Cast<ViewFamilyType>().First(t => t.ViewFamily == ViewFamily.StructuralPlan);
                doc.ActiveView = ViewPlan.Create(doc, planType.Id, level.Id);
                FamilyInstance girder = doc.Create.NewFamilyInstance(Line.CreateBound(XYZ.Zero, new XYZ(20, 0, 0)), Symbol(doc, dir, "S梁_H形鋼", "H-400x200", BuiltInCategory.OST_StructuralFraming), level, Autodesk.Revit.DB.Structure.StructuralType.Beam);
                // a plate type 1 ft by 0.5 ft, placed by its centre
                ElementId category = new ElementId(BuiltInCategory.OST_StructConnectionPlates);
                // One shared type serves every plate, so each instance is that rectangle moved by
                // its translation. For example, a plate at (18, 0.5) spans x 17.5 to 18.5 and y
                // 0.25 to 0.75.
                DirectShapeType plateType = DirectShapeType.Create(doc, "PL", category);
                XYZ[] corners = { new XYZ(-0.5, -0.25, 0), new XYZ(0.5, -0.25, 0), new XYZ(0.5, 0.25, 0), new XYZ(-0.5, 0.25, 0) };
                plateType.SetShape(new List<GeometryObject> { Prism(corners, XYZ.BasisZ, 0.05) });
                Func<string, string, XYZ, DirectShape> plate = (group, kind, at) =>
                {
                    DirectShape shape = DirectShape.CreateElementInstance(doc, plateType.Id, category, "PL", Transform.CreateTranslation(at));
                    // Every plate gets a group and a kind in detail storage, which is how the
                    // parts are classified. The trailing arguments are the same 1 and 0 for all of
                    // them.
                    SteelCommonFuncs.SetDetailStorage(doc, shape.Id, group, kind, 1, 0);
                    return shape;
                };
                Func<string, Element[], AssemblyInstance> assembly = (name, members) =>
                {
                    AssemblyInstance asm = AssemblyInstance.Create(doc, members.Select(m => m.Id).ToList(), category);
                    asm.AssemblyTypeName = name;
                    // The group stored on an assembly is its type name with trailing '1'
                    // characters removed: GJ1 gives GJ, PZ1 gives PZ, BPL1 gives BPL.
                    SteelCommonFuncs.SetDetailStorage(doc, asm.Id, name.TrimEnd('1'), "Assembly", 1, 0);
                    return asm;
                };
                // Two splice plates sit above and below the girder axis at x = 18. Together they
                // span x 17.5 to 18.5 and y -0.75 to 0.75.
                parts["GJ"] = assembly("GJ1", new Element[] { plate("GJ", "CHPL", new XYZ(18, 0.5, 0)), plate("GJ", "CHPL", new XYZ(18, -0.5, 0)) });
                // Ties the splice assembly to the girder. The expected tag position below assumes
                // the splice is seen at that girder's far end.
                SteelExtensionStorage.Instance.SetElementExtStorage01(doc, parts["GJ"].Id, girder.Id);
                // a diaphragm stored under the name the panel zone gives it
                parts["DIA"] = plate("PZ", SteelSystemCommon.Instance.GetParamValue(SteelSystemCommon.ParamKey.NAMING_DIA), new XYZ(0, 0, 0));
                // The panel zone assembly is not kept in parts, since only the diaphragm inside it
                // is expected to be tagged.
                assembly("PZ1", new Element[] { parts["DIA"] });
                parts["BPL"] = assembly("BPL1", new Element[] { plate("BPL", "BPL", new XYZ(0, 5, 0)) });
                // A loose plate in the Etc group with no assembly, expected to stay untagged.
                parts["DUMPL"] = plate("Etc", "DUMPL", new XYZ(10, 0, 0));
                tr.Commit();
            }
            Directory.Delete(dir, true);
            // Loads the RUG mapping after the model is built, so the command works with that
            // definition file.
            SteelDefine.Instance.LoadXml(TestHost.AddInFolder, "SteelDefine_RUG.xml");
            return doc;
        }

        private static List<IndependentTag> Tags(Document doc)
        {
            return new FilteredElementCollector(doc).OfClass(typeof(IndependentTag)).Cast<IndependentTag>().ToList();
        }

        [Fact]
        public void AutoDetailTag_TagsTheChosenKindsOfDetailParts_AtTheSetOffsets()
        {
            Dictionary<string, Element> parts;
            Document doc = DetailModel(out parts);
            // The setting dialog writes its choices to this file, as the read-back below checks.
            // Its text is therefore saved here and written back in finally.
            string settings = Path.Combine(TestHost.AddInFolder, SteelSystemCommon.XmlFileName);
            string saved = File.ReadAllText(settings);
            var messages = new List<string>();
            // One handler answers every form in turn: message boxes are recorded, while the
            // setting dialog and the tag dialog are filled in and confirmed.
            DialogDriver.Handler = form =>
            {
                if (DialogDriver.IsMessageBox(form))
                {
                    messages.Add(DialogDriver.MessageBoxText(form));
                    DialogDriver.Press(form, DialogResult.OK);
                }
                else if (form is DetailTagSettingDlg)
                {
                    // girder splices: from the top right of the splice, elbow 300 left and 200 up, text 100 further
                    Control<ComboBox>(form, "cmbPos").SelectedIndex = 2;
                    // Offsets are typed in millimetres and become feet when the tag is placed, as
                    // the head check below works out.
                    Control<TextBox>(form, "txtElbX").Text = "300";
                    Control<TextBox>(form, "txtElbY").Text = "200";
                    Control<TextBox>(form, "txtTextX").Text = "100";
                    Control<Button>(form, "btnOK").PerformClick();
                }
                else if (form is DetailTagDlg)
                {
                    Control<Button>(form, "btnDefLoad").PerformClick();
                    DataGridView grid = Control<DataGridView>(form, "gridTag");
                    // diaphragms and girder splices; other plates are not chosen
                    foreach (int row in new[] { (int)DetailTagDlg.GridRowInfo.ROW_C_DIA, (int)DetailTagDlg.GridRowInfo.ROW_G_SPL, (int)DetailTagDlg.GridRowInfo.ROW_PL })
                    {
                        // Column 2 takes the tag type name and column 0 the tick. The plate row
                        // gets a type but stays unticked, so only diaphragms and girder splices
                        // are chosen.
                        grid.Rows[row].Cells[2].Value = row == (int)DetailTagDlg.GridRowInfo.ROW_G_SPL ? "詳細部材タグ_継手 : 標準" : "詳細部材タグ_PL : 標準";
                        grid.Rows[row].Cells[0].Value = row != (int)DetailTagDlg.GridRowInfo.ROW_PL;
                    }
                    // the setting button of the girder splice row opens its own dialog: pressed from
                    // the dialog's message loop, so that the driver answers the nested dialog
                    form.BeginInvoke(new MethodInvoker(() =>
                    {
                        // OnCellContentClick is protected, so reflection raises a click on column
                        // 3 of the splice row. OK is pressed only after the nested dialog has
                        // returned.
                        typeof(DataGridView).GetMethod("OnCellContentClick", BindingFlags.NonPublic | BindingFlags.Instance)
                            .Invoke(grid, new object[] { new DataGridViewCellEventArgs(3, (int)DetailTagDlg.GridRowInfo.ROW_G_SPL) });
                        Control<Button>(form, "btnOK").PerformClick();
                    }));
                }
            };
            try
            {
                AutoDetailTag command = Behind<AutoDetailTag>(doc);
                // Behind prepares the command past the licence gate; UiApp is additionally set by
                // hand.
                command.UiApp = TestHost.Session.UIApplication;
                Assert.Equal(Result.Succeeded, Run(command));
                // No message box was shown at all, since any warning or error box would have
                // landed in messages.
                Assert.Empty(messages);

                // one tag for the girder splice and one for the diaphragm; none for the base plate or the rib plate
                List<IndependentTag> tags = Tags(doc);
                // Compared as sorted id lists, so this demands exactly one tag per expected part
                // and no others.
                Assert.Equal(new[] { parts["GJ"].Id, parts["DIA"].Id }.OrderBy(id => id.Value), tags.Select(t => t.TaggedElementId).OrderBy(id => id.Value));
                IndependentTag splice = tags.Single(t => t.TaggedElementId == parts["GJ"].Id);
                Assert.Equal("詳細部材タグ_継手", ((FamilySymbol)doc.GetElement(splice.GetTypeId())).FamilyName);
                // the splice is at the girder's far end, so its leader goes left, away from the girder
                XYZ head = new XYZ(18.5 - 400 / 304.8, 0.75 + 200 / 304.8, 0);
                Assert.True(head.IsAlmostEqualTo(splice.TagHeadPosition), splice.TagHeadPosition.ToString());

                // the setting dialog's choices are kept for plan views
                var info = new SteelCommonFuncs.DetailTagSettingInfo();
                // Reloaded from disk first, so the values checked come from the saved file and not
                // from memory.
                SteelSystemCommon.Instance.LoadXml(TestHost.AddInFolder);
                SteelSystemCommon.Instance.ParamDetailTagIO((int)SteelSystemCommon.eIOAct.READ, 0, 1, 0, TestHost.AddInFolder, ref info, doc, false);
                // 2 and 300 are the combo index and the elbow X typed into the setting dialog
                // above.
                Assert.Equal(2, info.nLeaderBasePos);
                Assert.Equal(300.0, info.dLeaderElbowOfsX);
                Assert.True(info.bCreate);
            }
            finally
            {
                // Restores the file text and reloads it, so later tests start from the same
                // settings.
                File.WriteAllText(settings, saved);
                SteelSystemCommon.Instance.LoadXml(TestHost.AddInFolder);
            }
        }

        [Fact]
        public void DetailTagSettingDlg_KeepsThePositionWhenTheComboHoldsTypedText()
        {
            // The position starts at 1, and the dialog is shown directly, without any command.
            var info = new SteelCommonFuncs.DetailTagSettingInfo();
            info.nLeaderBasePos = 1;
            DialogDriver.Start();
            DialogDriver.Handler = form =>
            {
                // typed into the editable list rather than chosen from it: no item is selected
                Control<ComboBox>(form, "cmbPos").SelectedIndex = -1;
                Control<ComboBox>(form, "cmbPos").Text = "x";
                Control<Button>(form, "btnOK").PerformClick();
            };
            var dlg = new DetailTagSettingDlg(info, TestHost.AddInFolder);
            dlg.ShowDialog();
            // OK still succeeds, and with no item selected the incoming position 1 is kept instead
            // of taking -1.
            Assert.Equal(DetailTagSettingDlg.ResultStatusValue.Result_OK, dlg.ResultStatus);
            Assert.Equal(1, dlg.SettingInfo.nLeaderBasePos);
        }

        [Fact]
        public void AutoDetailTag_Refuses3DViews()
        {
            // This document opens in a 3D view. The command fails before tagging and shows exactly
            // one box saying 3D views are not supported.
            Document doc = TestHost.Session.OpenDocument("DetailTag3D");
            var messages = new List<string>();
            DialogDriver.Handler = Answer<Form>(messages, f => { }, "btnCancel");
            Assert.Equal(Result.Failed, Run(Behind<AutoDetailTag>(doc)));
            Assert.Equal("３Ｄビューには対応していません。", Assert.Single(messages));
        }
    }
}
