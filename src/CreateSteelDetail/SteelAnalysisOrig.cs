/*
 * Rebuilds the analytical models of all target members. After a confirmation, it deletes their
 * existing analysis lines and creates new ones inside one transaction group, so the reset is a
 * single undo step. The group is kept only when something was removed or created. The closing
 * message lists counts, elapsed time and the ids of members whose model could not be built.
 */
using System.Collections.Generic;

using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB.Structure;

using RvCommon;
using RvGeom;


namespace CreateSteelDetail
{
    /// <summary>
    /// 解析モデルの再作成コマンド処理
    /// </summary>
    [Autodesk.Revit.Attributes.TransactionAttribute(TransactionMode.Manual)]
    class SteelAnalysisOrig : SteelCommandBase
    {
        /// <summary>
        /// コマンド処理
        /// </summary>
        /// <param name="cmdData">コマンドデータ</param>
        /// <param name="msg">メッセージ</param>
        /// <param name="elems">要素タイプ設定</param>
        /// <returns>コマンド処理結果</returns>
        public override Result ExecuteMain(ExternalCommandData cmdData, ref string msg, Autodesk.Revit.DB.ElementSet elems)
        {

            //解析オプションを確認し、登録されていない鉄骨造のファミリが存在する場合は解析オプションに追加する
            AddAnalysisOptionRCSteelDefine();

            //解析モデルが作成されているかチェックする
            if (CheckExistAnalyticalLink() == 2)
                return Result.Cancelled;	//解析リンクファイルが接続されている場合は処理しない

            //処理を続けるか確認する
            if (RvMessageBox.YesNo(Properties.Resources.TOOL_ANALYSIS_RESET, false) == RvMessageBoxResults.No)
            {
                return Result.Cancelled;
            }

            // The member list is gathered once and used for both deletion and re-creation, so both
            // steps cover the same members.
            List<FamilyInstance> AnalysisAssList = GetExportTargetFamily(true, true, true, true, 0);

            SteelAnalysisManager analysisManager = new SteelAnalysisManager(DbDoc, SteelAnalysisManager.ProsessType.ANALYSIS, null);

            // Stop watch stats
            System.Diagnostics.Stopwatch stopWatch = new System.Diagnostics.Stopwatch();
            stopWatch.Start();

            int nRemove = 0;
            int nCreate = 0;
            List<ElementId> errList;
            string sMessage;

            // 解析モデルは削除と作成の2つの処理になっているため、処理単位をTransactionGroupで行う。
            using (TransactionGroup transGroupCopy = new TransactionGroup(DbDoc, RvCommon.RvCommonFuncs.MenuCmdSteelAnalysisAllOrig))
            {
                transGroupCopy.Start();

                RvWindowHandle hwndParentRevit = RvCommonFuncs.GetRevitWindowHandle();

                // 解析モデル削除
                nRemove = analysisManager.RemoveAnalysisLine(AnalysisAssList, RvCommon.RvCommonFuncs.MenuCmdSteelAnalysisAllOrig);

                // 解析モデル構築
                nCreate = analysisManager.CreateAnalysisLine(out errList, AnalysisAssList, RvCommon.RvCommonFuncs.MenuCmdSteelAnalysisAllOrig, true, hwndParentRevit);

                // If both counts are zero the group is rolled back, undoing anything the two calls
                // committed; otherwise Assimilate merges their transactions into one undo entry.
                if (nRemove > 0 || nCreate > 0)
                    transGroupCopy.Assimilate();
                else
                    transGroupCopy.RollBack();

            }

            stopWatch.Stop();
            var duration = stopWatch.ElapsedMilliseconds;

            //メッセージ生成
            if (nRemove > 0 || nCreate > 0)
            {
                sMessage = string.Format("解析モデルのリセット処理が完了しました。  \r\n\r\n削除数:{0} 再作成数:{1}\r\n処理時間：{2} ﾐﾘ秒", nRemove, nCreate, duration);
                //解析モデルが作成できなかった部材があった場合は表示する。
                if(errList.Count > 0)
                {
                    sMessage += " \r\n\r\n以下の部材は解析モデルが作成できませんでした。\r\n正しく部材形状が作成されている確認してください。";
                    foreach (ElementId elemId in errList)
                    {
                        sMessage += string.Format("\r\nID：{0}", elemId.Value);
                    }
                }
            }
            else
            {
                sMessage = string.Format("解析モデルのリセット処理に失敗しました!!");
            }

            RvMessageBox.Info(sMessage);

            // Succeeded is returned even when the failure message was shown.
            return Result.Succeeded;

        }
    }
}
