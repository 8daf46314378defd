/*
 * Exports the steel detailing command's settings to a CSV file, but only for a saved project.
 * ExecuteMain offers the project folder and the last-used checkboxes in a dialog, stores the new
 * choices, and passes the folder and flags to OutputCSV. OutputCSV opens an RvLogOut writer on one
 * CSV file named after the project. It then goes through six flags in order, each of which adds
 * one section of rows, and several sections hand the writer to SystemCommon helpers. DbDoc and
 * AssemblyPath come from SteelCommandBase and are used by both methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows.Forms;

using Autodesk.Revit;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.Exceptions;

using RvCommon;

namespace CreateSteelDetail
{
    /// <summary>
    /// Manual mode means Revit starts no transaction for this command; the code here only reads the
    /// document and writes a file.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class OutputSetting : SteelCommandBase
    {
        /// <summary>
        /// ExecuteMain処理 (OutputSetting)
        /// </summary>
        /// <param name="cmdData"></param>
        /// <param name="msg">警告表示時のメッセージ（15文字以内）</param>
        /// <param name="elems"></param>
        /// <returns></returns>
        public override Autodesk.Revit.UI.Result ExecuteMain(ExternalCommandData cmdData, ref string msg, ElementSet elems)
        {
            //プロジェクトの保存チェック（保存していない場合終了）
            if (!SteelCommonFuncs.IsProjectSave(DbDoc, true))
            {
                // Stops before any dialog opens, because OutputCSV later builds the CSV name from
                // the document path.
                return Autodesk.Revit.UI.Result.Failed;
            }

            //出力フォルダパスは設定されているプロジェクトのパスをデフォルトで表示する
            string sCsvPath = System.IO.Path.GetDirectoryName(GetProjectPath(null, null));

            // items stays null until ParamSettingOutIO fills it by ref, and that call sets the
            // array length that is checked against the dialog below.
            bool[] items = null;
            //フォームの初期値
            SystemCommon.ParamSettingOutIO(0, AssemblyPath, ref items);
            OutputSettingDlg fm = new OutputSettingDlg(sCsvPath, items);
            fm.ShowDialog();
            // Any result other than Result_OK, such as closing the dialog, ends the command with
            // nothing saved and no file written.
            if (fm.ResultStatus != OutputSettingDlg.ResultStatusValue.Result_OK)
            {
                return Autodesk.Revit.UI.Result.Cancelled;
            }

            //参照渡し用のバッファを用意
            if (fm.OutputItem.Length != items.Length)
            {
                // Copying arrays of different lengths would either index past the end of items or
                // leave some flags unchanged, so the command stops instead.
                return Autodesk.Revit.UI.Result.Cancelled;
            }
            //出力先を取得
            sCsvPath = fm.OutputPath;
            //出力対象を取得
            for (int i = 0; i < fm.OutputItem.Length; i++)
            {
                // Copying each element into the existing items array keeps the array that
                // ParamSettingOutIO created, rather than replacing it with the dialog's array.
                items[i] = fm.OutputItem[i];
            }

            //フォームの初期値（今回の設定）を保存
            SystemCommon.ParamSettingOutIO(1, AssemblyPath, ref items);

            Boolean bRet = true;
            // An exception inside OutputCSV is caught here, reported with a general error box, and
            // returned as Failed.
            try
            {
                //CSVファイルを出力
                bRet = OutputCSV(sCsvPath, items);
            }
            catch
            {
                bRet = false;
                //却下や取消ではなく、実行前に失敗した場合はエラーメッセージを出力する
                RvMessageBox.Error("出力処理が失敗しました。", null);
            }

            // A false result without an exception, such as the file failing to open or fewer than
            // six flags, also gives Failed, but without the general message.
            if (bRet == false)
            {
                return Autodesk.Revit.UI.Result.Failed;
            }

            return Autodesk.Revit.UI.Result.Succeeded;
        }

        /// <summary>
        /// CSV出力
        /// </summary>
        /// <returns></returns>
        private bool OutputCSV(string sCsvPath, bool[] isOutFlg)
        {
            //設定出力対象以下場合出力しない
            if (isOutFlg.Length < 6)
            {
                // Sections below read indexes 0 through 5, so a shorter array is rejected before
                // any file is opened.
                return false;
            }

            RvLogOut cLogOut = new RvLogOut();
            RvLogOut.logOutLevel debugLevel = RvLogOut.logOutLevel.Log;

            //ファイル名部分を付加
            string sDocPath = DbDoc.PathName;
            // Removes the folder and the extension, so a project Tower.rvt gives Tower, and the
            // output file becomes Tower_入力画面設定値.csv in the chosen folder.
            string sFileName = System.IO.Path.GetFileName(System.IO.Path.GetFileNameWithoutExtension(sDocPath));
            string sFilePathOutput = System.IO.Path.Combine(sCsvPath, sFileName + "_入力画面設定値.csv");

            Boolean bWindowsFlg = false;
            // The Revit window handle is fetched once and used as the owner for both the
            // open-error box and the final info box.
            RvCommon.RvWindowHandle rvhWindow = RvCommon.RvCommonFuncs.GetRevitWindowHandle();
            if (cLogOut.LogOpen(sFilePathOutput, debugLevel, bWindowsFlg, true) == false)
            {
                RvCommon.RvMessageBox.Error("入力画面設定値のファイルオープンに失敗しました。\r\nファイルを開いている場合は閉じてから再度実行してください。", rvhWindow);
                return false;
            }

            // ds and bWriteError are shared by sections 2 and 4, and ds is reset to null before
            // each helper call.
            double[] ds = null;
            bool bWriteError = true;
            //単体出力処理
            if (isOutFlg[0])
            {
                //マスター初期化（システム共通情報）
                bool bRet;
                string sMsg;
                // Fills the shared SteelSystemCommon instance from the document, and LogOut writes
                // the returned message with its success flag.
                bRet = SteelDetailOption.Instance.SetSystemCommonInit(SteelSystemCommon.Instance, DbDoc, out sMsg);
                SteelDetailOption.Instance.LogOut(sMsg, cLogOut, bRet, "");
                // Every section ends with an empty line, which separates the blocks in the CSV.
                cLogOut.Trace(debugLevel, 0, "");
            }
            if (isOutFlg[1])
            {
                cLogOut.Trace(debugLevel, 0, "■■■■鉄骨詳細自動生成 - マスタ・変換仕様,");
                //スケルトン情報
                SteelCreateDataStorage.CommonData01 cCommonData01 = new SteelCreateDataStorage.CommonData01();
                SteelCreateDataStorage.Instance.GetCommonData01(ref cCommonData01, DbDoc);
                string sInputText = string.Empty;
                string strText = string.Empty;
                //使用マスター
                if (cCommonData01.isSkeletonCreate == true)
                {
                    // Index 0 holds the master name and index 1 the conversion spec; an empty
                    // entry is written as a fixed label instead.
                    sInputText = cCommonData01.sSkeletonNameAry[0];
                    if (sInputText.Length <= 0)
                    {
                        sInputText = "デフォルトマスター";
                    }
                    //変換仕様
                    strText = cCommonData01.sSkeletonNameAry[1];
                    if (strText.Length <= 0)
                    {
                        strText = "未使用";
                    }
                    cLogOut.Trace(debugLevel, 0, "使用マスター,{0}", sInputText);
                    cLogOut.Trace(debugLevel, 0, "変換仕様,{0}", strText);
                }
                else
                {
                    cLogOut.Trace(debugLevel, 0, "設定値情報なし");
                }
                cLogOut.Trace(debugLevel, 0, "");
            }
            if (isOutFlg[2])
            {
                //部材情報
                double[] dDefaultSize = null;
                bool IsLinkAllowance = true;
                bool isInsertEqual = true;
                bool isLeaningPart = true;
                ds = null;
                // Mode 0 with cLogOut lets the helper write its own rows, and the ref locals are
                // only buffers that this method never reads afterwards.
                SystemCommon.ParamStbCheckIO(0, AssemblyPath, ref ds, ref dDefaultSize, ref bWriteError, ref IsLinkAllowance, ref isInsertEqual, ref isLeaningPart, cLogOut);
                cLogOut.Trace(debugLevel, 0, "");
            }
            if (isOutFlg[3])
            {
                //通芯丸め優先
                cLogOut.Trace(debugLevel, 0, "■■■■通芯丸め優先,");
                //設定されている通芯丸め優先情報を取得する
                SteelCreateDataStorage.CommonData01 cSetting = new SteelCreateDataStorage.CommonData01();
                SteelCreateDataStorage.Instance.GetCommonData01(ref cSetting, DbDoc);
                // CommonData01 is read again from the document, this time for its list of priority
                // grid IDs.
                List<ElementId> vElementIdGrids = cSetting.vLinkPriorityGridIds;
                //リストに保持対象としてのIDが登録されていない場合
                if (vElementIdGrids.Count <= 0)
                {
                    cLogOut.Trace(debugLevel, 0, "未設定");
                }
                else
                {
                    Grid cRvGrid = null;
                    //リストに登録されていたIDの通芯情報を出力する
                    foreach (ElementId cElementId in vElementIdGrids)
                    {
                        if (cElementId == null)
                        {
                            continue;
                        }
                        //Revitドキュメントから該当するElementIdの通芯情報を取得する
                        cRvGrid = DbDoc.GetElement(cElementId) as Grid;
                        // Null IDs, and IDs that no longer resolve to a Grid, are skipped without
                        // output, so the section can hold only its header even when the list is
                        // not empty.
                        if (cRvGrid == null)
                        {
                            continue;
                        }
                        // Each row holds the grid name and its element ID.
                        cLogOut.Trace(debugLevel, 0, "{0},{1}", cRvGrid.Name, cElementId.ToString());
                    }
                }
                cLogOut.Trace(debugLevel, 0, "");
            }
            if (isOutFlg[4])
            {
                //取合い設定
                ds = null;
                bool[] isAutoConnect = null;
                SystemCommon.ParamToolAutoConnectIO(0, AssemblyPath, ref isAutoConnect, ref ds, ref bWriteError, DbDoc, false, cLogOut);
                cLogOut.Trace(debugLevel, 0, "");
            }
            if (isOutFlg[5])
            {
                //リリース設定
                bool dsLink = false;
                int dsItem1 = 1; bool dsItem2 = false;
                int dsItem3 = 1; bool dsItem4 = false; bool isHBeamChk = false;
                int dsItem5 = 1; bool dsItem6 = false; bool isBeamChk = false;
                int dsItem7 = 0; bool isBeamChk2 = false;
                // The locals only act as ref buffers for the helper, which writes the release
                // settings through cLogOut; none of them is read after the call.
                SystemCommon.ParamToolReleaseIO(0, AssemblyPath, ref dsLink, ref dsItem1, ref dsItem3, ref dsItem2, ref dsItem4, ref isHBeamChk, ref dsItem5, ref dsItem7, ref dsItem6, ref isBeamChk, ref isBeamChk2, cLogOut);
                cLogOut.Trace(debugLevel, 0, "");
            }

            // The file is closed before the message box, so it is complete and released when the
            // user goes to open it.
            cLogOut.LogClose();

            //結果メッセージを表示
            string strMsg = System.IO.Path.GetFileName(sFilePathOutput);
            // The message shows the folder and the file name on separate lines.
            RvMessageBox.Info(string.Format(@"下記フォルダに入力画面設定値を出力しました。" + "\r\n\r\n" + @"{0}" + "\r\n" + @"{1}", sCsvPath, strMsg), rvhWindow);

            return true;
        }
    }
}
