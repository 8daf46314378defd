/*
 * Runs the import into Revit behind an options dialog. After a saved-project check, the
 * DETAIL_CREATE_TYPE setting chooses between SteelImport and SteelImportDS and adjusts the dialog.
 * The dialog's choices are written back into the shared SteelDetailOption singleton. The import
 * then reads the project's import file, and the view is zoomed to fit. Closing the dialog without
 * OK ends the command as Succeeded without importing.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.Attributes;

namespace CreateSteelDetail
{
    [Autodesk.Revit.Attributes.Transaction(TransactionMode.Manual)]
    internal class ImportEditTest : SteelCommandBase
    {
        public override Result ExecuteMain(ExternalCommandData cmdData, ref string msg, ElementSet elems)
        {
            #region 共通チェック
            //#D20211230
            if (false == SteelCommonFuncs.IsProjectSave(DbDoc, true))
                return Result.Failed;
            #endregion

            int nCreateType = 0;

            // int.Parse throws if the stored setting is not a number. A value of 0 selects
            // SteelImport with the second argument false; any other value selects SteelImportDS
            // with it true.
            nCreateType = int.Parse(SystemCommon.GetParamValue(SteelSystemCommon.ParamKey.DETAIL_CREATE_TYPE));

            SteelImport oImport;
            if (nCreateType == 0)
                oImport = new SteelImport(SteelImport.enProcessMode.AutoCreate, false);
            else
                oImport = new SteelImportDS(SteelImport.enProcessMode.AutoCreate, true);

            string MsgSteelFile;
            bool isView = true;
            // The returned flag becomes the dialog's last argument, and MsgSteelFile is passed to
            // the dialog as part of its start-up info.
            bool isEnableShowAsAssemblyView = SteelDetailOption.Instance.SetSystemCommonInit(SteelSystemCommon.Instance, DbDoc, out MsgSteelFile);
            // With create type 0, joint bolts are forced to the family form and isView becomes
            // false before both reach the dialog.
            if (nCreateType == 0)
            {
                SteelDetailOption.Instance.JointBolt = SteelDetailOption.enJointBolt.BoltFamily;
                isView = false;
            }

            SteelDetailOptionDlg dlgOption = new SteelDetailOptionDlg();
            dlgOption.SetStartUpInfo(SteelDetailOptionDlg.StartUpMode.StartImport, MsgSteelFile,
                                     SteelDetailOption.Instance, AssemblyPath, DbDoc,
                false, isView, false, isEnableShowAsAssemblyView);
            dlgOption.ShowDialog();
            if (dlgOption.ResultStatus == SteelDetailOptionDlg.ResultStatusValue.Result_OK)
            {
                // The bolt choice stays BoltNone unless the dialog's radio group is on the family
                // or the direct-shape option.
                SteelDetailOption.enJointBolt enJointBolt = SteelDetailOption.enJointBolt.BoltNone;

                if (dlgOption.RadioJointBolt == SteelDetailOptionDlg.GroupJointBoltValue.BoltFamily)
                {
                    enJointBolt = SteelDetailOption.enJointBolt.BoltFamily;
                }
                else if (dlgOption.RadioJointBolt == SteelDetailOptionDlg.GroupJointBoltValue.BoltDirectShape)
                {
                    enJointBolt = SteelDetailOption.enJointBolt.BoltDirectShape;
                }

                bool IsExclusionAnalytical = false;
                // Only the Analytical exclusion choice becomes true for the Set call; every other
                // enExclusion value gives false.
                if (SteelDetailOption.Instance.ExclustionBuzai == SteelDetailOption.enExclusion.Analytical)
                {
                    IsExclusionAnalytical = true;
                }

                // Most arguments are the singleton's own current values passed back unchanged.
                // Only the dialog values, the bolt choice, the exclusion flag and the literal
                // false change anything here.
                SteelDetailOption.Instance.Set(
                    SteelDetailOption.Instance.GridAlw, SteelDetailOption.Instance.LevelAlw,
                    SteelDetailOption.Instance.AutoAnalysis, SteelDetailOption.Instance.AutoBracePos,
                    SteelDetailOption.Instance.AnalysisOffNoLink, SteelDetailOption.Instance.LevelPriority,
                    SteelDetailOption.Instance.GirderUseLevelAlw, SteelDetailOption.Instance.AutoMidBeam,
                    SteelDetailOption.Instance.CreateDumGrid, SteelDetailOption.Instance.CreateBraceGrid, SteelDetailOption.Instance.CreateDumLevel,
                    IsExclusionAnalytical, SteelDetailOption.Instance.JudgeBeamMiddle,
                    false,
                    dlgOption.IsCheckEditColm,
                    dlgOption.IsCheckEditGirder,
                    dlgOption.IsCheckEditBrace,
                    enJointBolt,
                    dlgOption.IsCheckBrace, dlgOption.BraceAlw,
                    dlgOption.IsCheckAssembly,
                    dlgOption.IsCheckPlanLink, dlgOption.PlanLinkPath, dlgOption.PlanLinkList,
                    dlgOption.ViewOrgName, dlgOption.ViewNewName,
                    dlgOption.BplViewName, dlgOption.BplSelViewName
                    );
            }
            else
            {
                // Closing the dialog without OK is not treated as an error.
                return Result.Succeeded;
            }

            // GetProjectPath is given the IMPORT name and EXT extension constants to locate the
            // file the import reads.
            string sImportFile = GetProjectPath(SteelCommonConst.System.IMPORT, SteelCommonConst.System.EXT);

            oImport.ExecuteInitial(cmdData, ref msg, elems);
            // The option singleton has already been updated when the import starts. Any error code
            // other than Success ends as Cancelled with a notice, and ZoomToFit runs only on
            // success.
            if (oImport.Process_DoWork(sImportFile, false, SteelSystemCommon.ExecuteMode.None) != SteelImport.ErrorCode.Success)
            {
                RvCommon.RvMessageBox.Info("【鉄骨詳細自動生成】すけるTON ⇒ Revitインポートで処理を中止しました。");
                return Result.Cancelled;
            }

            ZoomToFit();

            return Result.Succeeded;
        }
    }
}
