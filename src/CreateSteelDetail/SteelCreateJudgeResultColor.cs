/*
 * Recolors, in the active view, the elements listed in a judgement-result CSV. After the view and
 * save checks, it loads the stored checkbox and color settings, shows them in
 * SteelCreateJudgeResultColorDlg, stores the confirmed choices and parses the chosen CSV with
 * GetJudgeElementIds into warning, error and unlink id lists. Each checked category is colored
 * inside one transaction, which is rolled back as a whole if any call throws. A summary with
 * per-category counts is shown at the end.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using RvCommon;
using System;
using System.Collections.Generic;
using System.IO;

namespace CreateSteelDetail
{
    /// <summary>
    /// 判定結果が書かれたCSVを指定して表示色を変更するメイン処理クラス
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class SteelCreateJudgeResultColor : SteelCommandBase
    {
        /// <summary>
        /// メイン処理
        /// </summary>
        /// <param name="cmdData">外部コマンドデータ</param>
        /// <param name="msg">成功/失敗メッセージ</param>
        /// <param name="elems">配置した要素</param>
        /// <returns>処理結果</returns>
        public override Result ExecuteMain(ExternalCommandData cmdData,
                                                     ref string msg,
                                                       ElementSet elems)
        {
            // ビューの可視性をチェックする
            if(RvCommonFuncs.CheckViewForChangeColor(DbDoc.ActiveView) != 0) {
                // Reached when CheckViewForChangeColor returns nonzero; the command stops before
                // anything is read or saved.
                RvMessageBox.Error(CreateSteelDetail.Properties.Resources.COM_CHANGE_COLOR_WARNING);
                return Result.Cancelled;
            }

            // プロジェクトの保存チェック
            if (!SteelCommonFuncs.IsProjectSave(DbDoc, true)) return Result.Failed;

            string sPath = GetProjectPath(null, SteelCreateCheckTable.CsvPrefixJudgementResult);

            // ダイアログセット
            bool bChkWarning = true, bChkError = true, bChkUnlink = true;
            string sColWarning = string.Empty, sColError = string.Empty, sColUnlink = string.Empty;
            // A first argument of 0 fills the refs from stored settings for the dialog, while the
            // same call with 1 further down takes the dialog's choices.
            SteelSystemCommon.Instance.ParamJudgeResultColorIO(0, AssemblyPath, ref bChkWarning, ref bChkError, ref bChkUnlink,
                ref sColWarning, ref sColError, ref sColUnlink);

            Color crWarning = RvCommonFuncs.GetColorFromString(sColWarning);
            Color crError = RvCommonFuncs.GetColorFromString(sColError);
            Color crUnlink = RvCommonFuncs.GetColorFromString(sColUnlink);

            SteelCreateJudgeResultColorDlg dlg = new SteelCreateJudgeResultColorDlg(sPath
                , bChkWarning, bChkError, bChkUnlink, crWarning, crError, crUnlink);
            dlg.ShowDialog();

            if (dlg.ResultStatus != SteelCreateJudgeResultColorDlg.ResultStatusValue.Result_OK) {
                return Result.Cancelled;
            }

            bChkWarning = dlg.IsCheckWarningColor;
            bChkError = dlg.IsCheckErrorColor;
            bChkUnlink = dlg.IsCheckUnlinkColor;
            crWarning = dlg.crWarning;
            crError = dlg.crError;
            crUnlink = dlg.crUnlink;

            sColWarning = RvCommonFuncs.GetStringFromColor(crWarning);
            sColError = RvCommonFuncs.GetStringFromColor(crError);
            sColUnlink = RvCommonFuncs.GetStringFromColor(crUnlink);
            // The choices are stored as soon as the dialog is confirmed, so they are kept even if
            // the CSV step or the coloring below fails.
            SteelSystemCommon.Instance.ParamJudgeResultColorIO(1, AssemblyPath, ref bChkWarning, ref bChkError, ref bChkUnlink,
                ref sColWarning, ref sColError, ref sColUnlink);

            ElementId pattn = RvCommonFuncs.GetFillPatternId(DbDoc, "");

            // CSVファイルを読み込む
            string sCsvFile = dlg.sCsvFile;
            // A missing or empty CSV path ends as Failed without a message.
            if (string.IsNullOrEmpty(sCsvFile)) return Result.Failed;
            if (!File.Exists(sCsvFile)) return Result.Failed;
            string sMsg;

            List<ElementId> IdsWarning = new List<ElementId>();
            List<ElementId> IdsError = new List<ElementId>();
            List<ElementId> IdsUnlink = new List<ElementId>();

            try {
                // The CSV is read as Shift_JIS; any exception here, including one from long.Parse
                // inside GetJudgeElementIds, is reported as a read failure.
                string sCsvText = File.ReadAllText(sCsvFile, System.Text.Encoding.GetEncoding("Shift_JIS"));
                GetJudgeElementIds(ref IdsWarning, ref IdsError, ref IdsUnlink, sCsvText);

            } catch  {
                sMsg = string.Format("CSVファイルの読み込みに失敗しました。\r\n[{0}]", sCsvFile);
                RvMessageBox.Error(sMsg);
                return Result.Failed;
            }

            // If all three lists are empty, the command ends as Cancelled before any transaction
            // is opened.
            if (IdsWarning.Count <= 0 && IdsError.Count <= 0 && IdsUnlink.Count <= 0) {
                sMsg = "△×判定・連携NGの要素がありませんでした。\r\n処理を終了します。";
                RvMessageBox.Info(sMsg);
                return Result.Cancelled;
            }

            bool bWarning = false;
            bool bError = false;
            bool bUnlink = false;
            using (Transaction TransH = new Transaction(DbDoc, RvCommonFuncs.MenuCmdCsvCompareChangeColor))
            {
                TransH.Start();

                // 上面色付け変更
                try {
                    // A category is colored only when its checkbox is on; ids of an unchecked
                    // category stay in their list but are neither colored nor reported.
                    if (true == bChkWarning) {
                        if (IdsWarning.Count > 0) {
                            foreach (ElementId id in IdsWarning) {
                                RvCommonFuncs.SetFamilyColor(DbDoc.ActiveView, id, crWarning, pattn);
                            }
                            bWarning = true;
                        }
                    }

                    if (true == bChkError) {
                        if (IdsError.Count > 0) {
                            foreach (ElementId id in IdsError) {
                                RvCommonFuncs.SetFamilyColor(DbDoc.ActiveView, id, crError, pattn);
                            }
                            bError = true;
                        }
                    }

                    if (true == bChkUnlink) {
                        foreach (ElementId id in IdsUnlink) {
                            RvCommonFuncs.SetFamilyColor(DbDoc.ActiveView, id, crUnlink, pattn);
                        }
                        // Unlike the two categories above, bUnlink is set whenever its checkbox is
                        // on, so the summary lists the unlink count even when it is 0.
                        bUnlink = true;
                    }

                    TransH.Commit();
                } catch  {
                    // The rollback undoes every color change already made in this transaction, so
                    // a failure part-way leaves the view as it was.
                    TransH.RollBack();
                    sMsg = string.Format("要素の色変更に失敗しました。処理を終了します。");
                    RvMessageBox.Error(sMsg);
                    return Result.Failed;
                }
            }

            sMsg = string.Format("判定要素に対して一時的に色変更しました。\r\n処理を終了します。");
            sMsg += "\r\n";

            // Only flagged categories add a line, e.g. with 3 warnings colored and errors
            // unchecked, the message ends with a single warning line giving 3.
            if (bWarning) {
                sMsg += string.Format("\r\n{0}: {1}個", SteelCreateCheckTable.CsvJudgementResultWarning, IdsWarning.Count);
            }

            if (bError) {
                sMsg += string.Format("\r\n{0}: {1}個", SteelCreateCheckTable.CsvJudgementResultError, IdsError.Count);
            }
            if (bUnlink) {
                sMsg += string.Format("\r\n{0}: {1}個", SteelCreateCheckTable.CsvJudgementResultUnlink, IdsUnlink.Count);
            }

            RvMessageBox.Info(sMsg);
            return Result.Succeeded;
        }

        /// <summary>
        /// Clears the three lists and refills them from the CSV text. A row adds ids only when it
        /// has at least two columns and its first column equals one of the three result labels.
        /// Every later column must parse as a long: the warning label followed by 101 and 205 adds
        /// ids 101 and 205 to warningIdList, while an empty or non-numeric column makes long.Parse
        /// throw to the caller. Duplicate ids are added again, and 0 is returned in every case that
        /// does not throw.
        /// </summary>
        public int GetJudgeElementIds(ref List<ElementId> warningIdList, ref List<ElementId> errorIdList, ref List<ElementId> unlinkedIdList, string sCsvText) {
            warningIdList.Clear();
            errorIdList.Clear();
            unlinkedIdList.Clear();

            // Rows are split only on "\r\n", so text with bare "\n" line endings is handled as a
            // single row.
            var rows = sCsvText.Split(new string[] { "\r\n" }, StringSplitOptions.None);
            foreach (var row in rows) {
                var cols = row.Split(',');
                if (cols.Length >= 2) {
                    var kind = 0;
                    if (cols[0].CompareTo(SteelCreateCheckTable.CsvJudgementResultWarning) == 0) {
                        kind = 1;
                    } else
                    if (cols[0].CompareTo(SteelCreateCheckTable.CsvJudgementResultError) == 0) {
                        kind = 2;
                    } else
                    if (cols[0].CompareTo(SteelCreateCheckTable.CsvJudgementResultUnlink) == 0) {
                        kind = 3;
                    }

                    if (kind != 0) {
                        for (int i = 1; i < cols.Length; i++) {
                            var id = new ElementId(long.Parse(cols[i]));
                            switch (kind) {
                                case 1: {
                                        warningIdList.Add(id);
                                    }
                                break;
                            case 2: {
                                    errorIdList.Add(id);
                                }
                                break;
                            // Only kind 3 reaches default, since rows of kind 0 never enter the
                            // switch.
                            default: {
                                    unlinkedIdList.Add(id);
                                }
                                break;
                            }
                        }
                    }

                }
            }

            return 0;
        }
    }
}
