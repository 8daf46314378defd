/*
 * Runs the skeleton import command. A dialog, prefilled from the paths held on m_App, picks a CST
 * file and a CBR file. On OK, both imports run inside one Revit transaction group, which is kept
 * when Process_DoWork returns 0 and rolled back otherwise. Process_DoWork checks which files exist
 * and picks an execute mode from that pair. It then runs the CST import through SteelImportDS and
 * the CBR import through SteelImportCBR, stopping at the first failure.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using RvC = RvCommon;
using RvS = RvSteel;

namespace CreateSteelDetail
{
    /// <summary>
    /// Manual mode leaves transaction handling to the command, which is why ExecuteMain opens its
    /// own TransactionGroup.
    /// </summary>
    [Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
    class SteelImportSkeleton : SteelCommandBase
    {
        public SteelImportSkeleton()
        {
            // 基本的に ASAddInAPP起動時に判定するので、COMMAND起動では判定しない
            m_bCheckHASP = false;
        }

        /// <summary> 
        /// 実行処理 
        /// </summary>
        public override Result ExecuteMain(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            string      sCstPath = string.Empty;
            string      sCbrPath = string.Empty;

            SteelImportSkeletonDlg dlg = new SteelImportSkeletonDlg();
            // ファイル名が指定されていたらダイアログにセットする
            if (m_App.m_sImportCST.Length > 0) dlg.CstPath = m_App.m_sImportCST;
            if (m_App.m_sImportCBR.Length > 0) dlg.CbrPath = m_App.m_sImportCBR;
            dlg.ShowDialog();
            // Any dialog result other than Result_OK returns Cancelled without touching the
            // document.
            if (dlg.ResultStatus == SteelImportSkeletonDlg.ResultStatusValue.Result_OK)
            {
                sCstPath = dlg.CstPath; // ＣＳＴファイル
                sCbrPath = dlg.CbrPath; // ＣＢＲファイル (将来的に)
                // The group merges every transaction committed by the importers into one step on
                // success, or undoes them together when either importer fails.
                using (TransactionGroup transGroup = new TransactionGroup(DbDoc, "ImportSkeleton"))
                {
                    transGroup.Start();
                    if (Process_DoWork(commandData, message, elements, sCstPath, sCbrPath) == 0)
                    {
                        transGroup.Assimilate();
                    }
                    else
                    {
                        transGroup.RollBack();
                    }
                }
                // Zoom and the completion message also run after a rollback, so the message
                // appears even when the import failed.
                ZoomToFit(null);
                RvC.RvMessageBox.Info("連携データ インポート処理が終了しました。", null);
            }
            else
            {
                // キャンセル
                return Result.Cancelled;
            }
            return Autodesk.Revit.UI.Result.Succeeded;
        }
        /// <summary> 
        /// メイン処理 
        /// </summary>
        public int Process_DoWork(ExternalCommandData commandData, string message, ElementSet elements, string sCstFile, string sCbrFile)
        {
            // A path counts only when it is non-empty and the file exists, so a missing file is
            // skipped rather than reported.
            bool bExecuteCST = false;
            if (sCstFile != string.Empty && System.IO.File.Exists(sCstFile)) bExecuteCST = true;
            bool bExecuteCBR = false;
            if (sCbrFile != string.Empty && System.IO.File.Exists(sCbrFile)) bExecuteCBR = true;

            // Both files present keeps Skeleton, only CST gives SkeletonCst, and only CBR gives
            // SkeletonCbr. With neither file the default stays, no importer runs and 0 is
            // returned.
            SteelSystemCommon.ExecuteMode executemode = SteelSystemCommon.ExecuteMode.Skeleton;
            if (bExecuteCST && !bExecuteCBR)
            {
                executemode = SteelSystemCommon.ExecuteMode.SkeletonCst;
            }
            else if (!bExecuteCST && bExecuteCBR)
            {
                executemode = SteelSystemCommon.ExecuteMode.SkeletonCbr;
            }
            if (bExecuteCST)
            {
                SteelImportDS ds = new SteelImportDS(SteelImport.enProcessMode.AutoCreate, true);
                // message is a by-value parameter of this method, so text written through ref here
                // does not reach ExecuteMain's caller.
                ds.ExecuteInitial(commandData, ref message, elements);
                SteelImport.ErrorCode result = ds.Process_DoWork(sCstFile, true, executemode);
                if (result != SteelImport.ErrorCode.Success)
                {
                    // Messages are suppressed when m_App.m_bAuto is set, and codes other than the
                    // three listed show nothing. Every non-Success code still returns 1, which
                    // skips the CBR step.
                    if (!m_App.m_bAuto)
                    {
                        switch (result)
                        {
                            case SteelImport.ErrorCode.LogOpen:
                                RvC.RvMessageBox.Error(Properties.Resources.DETAIL_IMPORT_ERR2, null);
                                break;
                            case SteelImport.ErrorCode.GetMaterialInfo:
                                RvC.RvMessageBox.Error(Properties.Resources.DETAIL_IMPORT_ERR3, null);
                                break;
                            case SteelImport.ErrorCode.Cancel:
                                RvC.RvMessageBox.Info(Properties.Resources.DETAIL_IMPORT_CANCEL, null);
                                break;
                        }
                    }
                    return 1;
                }
            }

            if (bExecuteCBR)
            {
                SteelImportCBR cbr = new SteelImportCBR();
                cbr.ExecuteInitial(commandData, ref message, elements);
                // A nonzero CBR result returns 2, which ExecuteMain treats like 1, rolling back
                // the CST work done earlier in the same group.
                if (cbr.Process_DoWork(sCbrFile, false, executemode) != 0)
                {
                    return 2;
                }
            }
            return 0;
        }
    }
}
