/*
 * Runs the add-in's commands one at a time and checks what each leaves behind: choices saved to
 * the settings file or to document storage, ribbon button labels, hidden elements and message
 * texts. Gated commands go through Behind and Run, while the ungated ones are pressed through the
 * session by name. Each test first sets a DialogDriver handler that fills in and closes the dialog
 * it expects. Afterwards it puts back what it changed outside the document, such as the settings
 * file, a moved mapping file, an environment variable, the shared parameter file and button
 * labels, so later tests see the earlier state.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using RevitHost;
using RvCommon;
using Xunit;
using static CreateSteelDetail.Tests.TestHost;

namespace CreateSteelDetail.Tests
{
    /// <summary>
    /// The jobs of Commands.cs, each through its command class with its dialog driven from here.
    /// Gated commands are tried behind the licence gate (document and paths set, ExecuteMain called).
    /// </summary>
    public partial class CommandsJobTests
    {
        private static T Behind<T>(Document doc) where T : SteelCommandBase
        {
            // Looks the command up in TestHost by its class name and casts it back, so a
            // mismatched T fails with an invalid cast.
            return (T)TestHost.Behind(typeof(T).Name, doc);
        }

        [Fact]
        public void EditMappingFile_ChoosesRug2022_AndRefusesAMissingFile()
        {
            Document doc = TestHost.Session.OpenDocument("EditMapping");
            var messages = new System.Collections.Generic.List<string>();
            // The handler picks the RUG2022 radio button and presses OK; any message box text
            // lands in messages.
            DialogDriver.Handler = Answer<EditMappingFileDlg>(messages, f => Control<RadioButton>(f, "rdoRug2022").Checked = true, "btnOK");
            string rug2022 = Path.Combine(TestHost.AddInFolder, "SteelDefine_RUG2022.xml");
            try
            {
                Assert.Equal(Result.Succeeded, Run(Behind<EditMappingFile>(doc)));
                // The choice shows up in three places: the mode in memory, the ribbon label, and,
                // after the settings file is reloaded, the saved definition file name.
                Assert.Equal(SteelSystemCommon.UseFamilyTypeMode.RUG2022, SteelSystemCommon.Instance.UseFamilyType);
                Assert.EndsWith("[RUG2022準拠]", App.CmdButtonEditMapFile.ItemText);
                SteelSystemCommon.Instance.LoadXml(TestHost.AddInFolder);
                Assert.Equal("SteelDefine_RUG2022.xml", SteelSystemCommon.Instance.GetParamValue(SteelSystemCommon.ParamKey.STEEL_DEFINE_XML));

                // With the RUG2022 file moved away, the same choice is refused with a Failed
                // result and a single message.
                File.Move(rug2022, rug2022 + ".away");
                Assert.Equal(Result.Failed, Run(Behind<EditMappingFile>(doc)));
                Assert.Contains("使用するマッピングファイルがないため変更できません", Assert.Single(messages));
            }
            finally
            {
                // Puts the mapping file back before the RUG setting is saved and the button
                // relabelled, so later tests find the files and the default label.
                if (File.Exists(rug2022 + ".away"))
                {
                    File.Move(rug2022 + ".away", rug2022);
                }
                SteelSystemCommon.Instance.SaveParam(TestHost.AddInFolder, SteelSystemCommon.ParamKey.STEEL_DEFINE_XML, "SteelDefine_RUG.xml", false, null);
                SteelSystemCommon.Instance.LoadXml(TestHost.AddInFolder);
                App.SetCmdButtonEditMappingLabel(0);
            }
        }

        [Fact]
        public void FamilyMappingCheck_AsksAgainAfterAWrongPick_AndRatesEachMapping()
        {
            Document doc = TestHost.Session.OpenDocument("MappingCheck");
            string dir = Path.Combine(Path.GetTempPath(), "fmc-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            FamilyInstance column;
            FamilyInstance beam;
            using (Transaction tr = new Transaction(doc, "members"))
            {
                tr.Start();
                // The shared parameter file name set up here is cleared in finally, before the
                // temporary folder is deleted.
                BindShared(doc, dir, ("H", SpecTypeId.Length, false), ("B", SpecTypeId.Length, false), ("t1", SpecTypeId.Length, false), ("t2", SpecTypeId.Length, false));
                Level level = Level.Create(doc, 0.0);
                column = doc.Create.NewFamilyInstance(XYZ.Zero, Symbol(doc, dir, "RUG2022_S柱_H形鋼", "H-400x200", BuiltInCategory.OST_StructuralColumns), level, Autodesk.Revit.DB.Structure.StructuralType.Column);
                beam = doc.Create.NewFamilyInstance(Line.CreateBound(XYZ.Zero, new XYZ(20, 0, 0)), Symbol(doc, dir, "RUG2022_S梁_H形鋼", "H-400x200", BuiltInCategory.OST_StructuralFraming), level, Autodesk.Revit.DB.Structure.StructuralType.Beam);
                tr.Commit();
            }
            var messages = new System.Collections.Generic.List<string>();
            DialogDriver.Handler = Answer<Form>(messages, f => { }, "btnOK");
            FamilyMappingCheck command = Behind<FamilyMappingCheck>(doc);
            // the beam picked where a column is asked for is refused, and the column asked again
            command.UiDoc.Selection.QueuePick(beam.Id);
            command.UiDoc.Selection.QueuePick(column.Id);
            // The third pick answers the beam prompt that follows the accepted column.
            command.UiDoc.Selection.QueuePick(beam.Id);
            try
            {
                Assert.Equal(Result.Succeeded, Run(command));
            }
            finally
            {
                TestHost.Session.Application.SharedParametersFilename = string.Empty;
                Directory.Delete(dir, true);
            }
            // Checked after cleanup. There are two boxes: the refusal of the first pick, then one
            // report rating each family specification.
            Assert.Equal(2, messages.Count);
            Assert.Equal("S造の構造柱ファミリを選択してください。", messages[0]);
            Assert.Contains("〇 【RUG2022準拠】： 柱=一致(ColumnH) 梁=一致(BeamH)", messages[1]);
            Assert.Contains("Ｘ 【旧ファミリ仕様】： 柱=不一致 梁=不一致", messages[1]);
            // Rating the mappings leaves the family mode in use at RUG2018.
            Assert.Equal(SteelSystemCommon.UseFamilyTypeMode.RUG2018, SteelSystemCommon.Instance.UseFamilyType);
        }

        [Fact]
        public void SelectSkeletonMaster_NeedsASavedProject_ThenLabelsTheChosenMaster()
        {
            Document doc = TestHost.Session.OpenDocument("Master");
            var messages = new System.Collections.Generic.List<string>();
            DialogDriver.Handler = Answer<Form>(messages, f => { }, "btnOK");
            // The document has no path yet, so the command fails with a single message about
            // saving.
            Assert.Equal(Result.Failed, Run(Behind<SelectSkeletonMaster>(doc)));
            Assert.Contains("保存", Assert.Single(messages));

            doc.PathName = Path.Combine(Path.GetTempPath(), "Master.rvt");
            // SFX_MASTER names the master the run takes, and it is cleared again in finally.
            Environment.SetEnvironmentVariable("SFX_MASTER", "S造_RCS");
            try
            {
                Assert.Equal(Result.Succeeded, Run(Behind<SelectSkeletonMaster>(doc)));
                // a master the detailing program does not know ends as cancelled, the stored one stays
                Environment.SetEnvironmentVariable("SFX_MASTER", "存在しないマスター");
                Assert.Equal(Result.Cancelled, Run(Behind<SelectSkeletonMaster>(doc)));
            }
            finally
            {
                Environment.SetEnvironmentVariable("SFX_MASTER", null);
            }
            // Checked after both runs: the label and stored data still hold S造_RCS, so the
            // cancelled run changed neither.
            Assert.Equal(RvCommonFuncs.RbnBtnSkeMasterText + "\n[S造_RCS]", App.CmdButtonSelSkeletonMaster.ItemText);
            // The stored data also turns on skeleton creation and keeps the master name first in
            // its array.
            var data = new SteelCreateDataStorage.CommonData01();
            Assert.True(SteelCreateDataStorage.Instance.GetCommonData01(ref data, doc));
            Assert.True(data.isSkeletonCreate);
            Assert.Equal("S造_RCS", data.sSkeletonNameAry[0]);
            // Resets the label so later tests see the unlabelled button.
            App.SetCmdButtonSelSkeletonMasterLabel(string.Empty);
        }

        [Fact]
        public void SetRCSJointStructure_StoresTheFlagInTheDocument()
        {
            Document doc = TestHost.Session.OpenDocument("Rcs");
            var messages = new System.Collections.Generic.List<string>();
            DialogDriver.Handler = Answer<SteelColumnRCDlg>(messages, f => Control<CheckBox>(f, "chkRcs").Checked = true, "btnOK");
            // The flag lands in the document's common data, and the ribbon label gains the present
            // mark. The label is reset at the end.
            Assert.Equal(Result.Succeeded, Run(Behind<SetRCSJointStructure>(doc)));
            var data = new SteelCreateDataStorage.CommonData01();
            Assert.True(SteelCreateDataStorage.Instance.GetCommonData01(ref data, doc));
            Assert.True(data.isRcSFlg);
            Assert.EndsWith("[あり]", App.CmdButtonRCSJointStruct.ItemText);
            App.SetCmdButtonRCSJointStructureLabel(false);
        }

        [Fact]
        public void HideDetailShape_HidesTheCheckedPartsOfAnAssembly_AndShowsThemAgain()
        {
            Document doc = TestHost.Session.OpenDocument("HideDetail");
            DirectShape plate;
            DirectShape bolt;
            DirectShape anchor;
            DirectShape dia;
            AssemblyInstance assembly;
            using (Transaction tr = new Transaction(doc, "detail"))
            {
                tr.Start();
                ElementId category = new ElementId(BuiltInCategory.OST_StructConnectionPlates);
                // The shapes carry no geometry. Only their detail storage and their assembly
                // membership set them apart.
                plate = DirectShape.CreateElement(doc, category);
                bolt = DirectShape.CreateElement(doc, category);
                anchor = DirectShape.CreateElement(doc, category);
                dia = DirectShape.CreateElement(doc, category);
                // a column splice (CJ) of a plate and a bolt, and an anchor bolt of a base outside any assembly
                SteelCommonFuncs.SetDetailStorage(doc, plate.Id, "CJ", "CHPL", 1, 0);
                SteelCommonFuncs.SetDetailStorage(doc, bolt.Id, "CJ", "Bh", 1, 0);
                SteelCommonFuncs.SetDetailStorage(doc, anchor.Id, "BPL", "WPL", 1, 0);
                assembly = AssemblyInstance.Create(doc, new System.Collections.Generic.List<ElementId> { plate.Id, bolt.Id }, category);
                assembly.AssemblyTypeName = "CJ1";
                // a panel zone's diaphragm, stored under the name the panel zone gives it
                SteelCommonFuncs.SetDetailStorage(doc, dia.Id, "PZ", SteelSystemCommon.Instance.GetParamValue(SteelSystemCommon.ParamKey.NAMING_DIA), 1, 0);
                AssemblyInstance.Create(doc, new System.Collections.Generic.List<ElementId> { dia.Id }, category).AssemblyTypeName = "PZ1";
                tr.Commit();
            }
            // Visibility is checked in the document's active view.
            Autodesk.Revit.DB.View view = doc.ActiveView;
            string settings = Path.Combine(TestHost.AddInFolder, SteelSystemCommon.XmlFileName);
            // The same save, write back and reload of the settings file as in the tag test keeps
            // the file unchanged for later tests.
            string saved = File.ReadAllText(settings);
            var messages = new System.Collections.Generic.List<string>();
            Action<HideDetailShapeDlg> fill = form =>
            {
                // only the splice plates of column splices and the diaphragms; the bolts and every other group stay shown
                foreach (CheckBox check in DialogDriver.Controls(form).OfType<CheckBox>())
                {
                    // Every box is cleared first, so only the four set below are ticked, whatever
                    // state the dialog opened with.
                    check.Checked = false;
                }
                Control<CheckBox>(form, "chkColmSplJnt").Checked = true;
                Control<CheckBox>(form, "chkColmSPL").Checked = true;
                Control<CheckBox>(form, "chkPanelZone").Checked = true;
                Control<CheckBox>(form, "chkPanelZoneDia").Checked = true;
            };
            DialogDriver.Handler = Answer(messages, fill, "btnHide");
            try
            {
                Assert.Equal(Result.Succeeded, Run(Behind<HideDetailShape>(doc)));
                // The assembly and its ticked plate are hidden, while the bolt in the same
                // assembly stays shown. The anchor, in an unticked group and outside any assembly,
                // is untouched.
                Assert.True(assembly.IsHidden(view));
                Assert.True(plate.IsHidden(view));
                Assert.True(dia.IsHidden(view));
                Assert.False(bolt.IsHidden(view));
                Assert.False(anchor.IsHidden(view));

                // The same ticks with the reset button bring the hidden elements back.
                DialogDriver.Handler = Answer(messages, fill, "btnHideReset");
                Assert.Equal(Result.Succeeded, Run(Behind<HideDetailShape>(doc)));
                Assert.False(assembly.IsHidden(view));
                Assert.False(plate.IsHidden(view));
                Assert.False(dia.IsHidden(view));
                // each run ends with its end message and the time it took
                Assert.Equal(2, messages.Count);
                Assert.All(messages, m => Assert.StartsWith("処理が終了しました。", m));
            }
            finally
            {
                File.WriteAllText(settings, saved);
                SteelSystemCommon.Instance.LoadXml(TestHost.AddInFolder);
            }
        }

        [Fact]
        public void DispVerInfo_ShowsTheHistory_AndSavesThePopupChoice()
        {
            DialogDriver.Start();
            string shown = null;
            var messages = new System.Collections.Generic.List<string>();
            DialogDriver.Handler = Answer<SteelDetailVerInfo>(messages, f =>
            {
                shown = Control<TextBox>(f, "txtVerInfo").Text;
                Control<CheckBox>(f, "chkPopup").Checked = false;
            }, "btnClose");
            string msg;
            try
            {
                // Pressed by command name through the session, not through Behind.
                Assert.Equal(Result.Succeeded, TestHost.Session.Press("DispVerInfo", out msg));
                Assert.Contains("Ver 1.0.0", shown);
                // Reloaded so the popup flag is read from the saved file. Unticking chkPopup
                // stored 0, and finally saves 1 again.
                SteelSystemCommon.Instance.LoadXml(TestHost.AddInFolder);
                Assert.Equal("0", SteelSystemCommon.Instance.GetParamValue(SteelSystemCommon.ParamKey.UPDATE_POPUP));
            }
            finally
            {
                SteelSystemCommon.Instance.SaveParam<int>(TestHost.AddInFolder, SteelSystemCommon.ParamKey.UPDATE_POPUP, SteelSystemCommon.SectionName.Common, 1);
            }
        }

        [Fact]
        public void LicenseManager_PermissionCodeIsRefusedByTheTool()
        {
            DialogDriver.Start();
            var messages = new System.Collections.Generic.List<string>();
            // The A-code button is pressed with the dialog left as it opened. The code is refused
            // with one message and a Failed result.
            DialogDriver.Handler = Answer<LicenseManagerDlg>(messages, f => { }, "btnACode");
            string msg;
            Assert.Equal(Result.Failed, TestHost.Session.Press("LicenseManager", out msg));
            Assert.Contains("許可コード(Aコード)が正しくありません", Assert.Single(messages));
        }

        [Fact]
        public void PathInfo_ListsTheModulePaths()
        {
            DialogDriver.Start();
            string shown = null;
            var messages = new System.Collections.Generic.List<string>();
            DialogDriver.Handler = Answer<SteelDetailPathInfo>(messages, f => shown = Control<TextBox>(f, "txtPathInfo").Text, "btnClose");
            string msg;
            Assert.Equal(Result.Succeeded, TestHost.Session.Press("PathInfo", out msg));
            // The path text names both the add-in assembly and the mapping file in use.
            Assert.Contains("CreateSteelDetail.dll", shown);
            Assert.Contains("SteelDefine_RUG.xml", shown);
        }
    }
}
