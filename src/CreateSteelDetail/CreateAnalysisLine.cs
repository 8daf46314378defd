/*
 * Creates analytical models for every export-target steel member in one Revit command. ExecuteMain
 * checks that the project is saved and asks the user to confirm. It then runs
 * CreateAnalysisLineMain inside a transaction group, which is kept only on Succeeded, and closes
 * the log. The main routine reports how many models were built and lists the element ids of
 * members that failed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Controls;

using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Autodesk.Revit.ApplicationServices;

using RvCommon;
using RvGeom;
using RvSteel;

namespace CreateSteelDetail
{
    /// <summary>
    /// 解析モデル作成
    /// </summary>
    /// 
    [Transaction(TransactionMode.Manual)]
    class CreateAnalysisLine : SteelCommandBase
    {
        /// <summary>
        /// コマンドメイン処理
        /// </summary>
        public override Autodesk.Revit.UI.Result ExecuteMain(Autodesk.Revit.UI.ExternalCommandData cmdData, ref string msg, Autodesk.Revit.DB.ElementSet elems)
        {
            if(!SteelCommonFuncs.IsProjectSave(DbDoc, true))
            {
                return Autodesk.Revit.UI.Result.Failed;
            }

            // Answering No ends the command before any log is opened or any model is changed.
            int dlgResult = RvMessageBox.YesNo(Properties.Resources.TOOL_ANALYSIS_CREATE, false, null);
            // Cancel stops here; OK continues.
            if (dlgResult == RvMessageBoxResults.No)
            {
                return Autodesk.Revit.UI.Result.Cancelled;
            }
            // 解析オプション入力用ユーザーパラメータ追加
            AddAnalysisOptionRCSteelDefine();

            LogOpen(DbDoc.PathName, "_解析モデル_全部材自動作成");
            // コマンドをロギング
           Autodesk.Revit.UI.Result rs = Autodesk.Revit.UI.Result.Succeeded;
           // Every transaction started by the main routine is grouped, so Cancelled rolls back
           // everything it did.
           using (TransactionGroup group = new TransactionGroup(DbDoc, RvCommonFuncs.MenuCmdCreateAnalysisLine))
           {
               group.Start();
               rs =  CreateAnalysisLineMain();
               if (rs == Autodesk.Revit.UI.Result.Succeeded)
               {
                   group.Assimilate();
               }
               else
               {
                   group.RollBack();
               }
           }
            
            // The log is closed here on every path through the group, including the cancel paths
            // of the main routine.
            LogClose(true,true);
            return rs;
        }

 
        /// <summary>
        /// 解析モデル生成メイン処理
        /// </summary>
        /// <remarks></remarks>
        public Autodesk.Revit.UI.Result CreateAnalysisLineMain()
        {
            // 解析鉄骨ファミリの配置をチェック
            int ret = CheckExistAnalyticalLink();
            // A return of 2 from the analytical-family check cancels the command without building
            // anything.
            if (ret == 2)
            {
                return Autodesk.Revit.UI.Result.Cancelled;
            }

            List<FamilyInstance> famInstList = new List<FamilyInstance>();

            famInstList = GetExportTargetFamily(true, true, true, true, 0);

            // An empty target list tells the user and cancels the command.
            if (famInstList.Count <= 0)
            {
                // オブジェクトがない時
                RvMessageBox.Info("解析モデルを作成する部材が取得できませんでした。\r\n処理を中止します。");
                return Autodesk.Revit.UI.Result.Cancelled;
            }

            SteelAnalysisManager analysisMgr = new SteelAnalysisManager(DbDoc, SteelAnalysisManager.ProsessType.ANALYSIS, DbApp);
            Stopwatch sw = new Stopwatch();
            sw.Start();
            RvWindowHandle windowHandle = RvCommonFuncs.GetRevitWindowHandle();
            List<ElementId> missedIdStld;
            // A non-negative return is the number of models created. missedIdStld collects the
            // members whose model could not be built.
            ret = analysisMgr.CreateAnalysisLine(out missedIdStld, famInstList, RvCommonFuncs.MenuCmdCreateAnalysisLine, true, windowHandle);
            sw.Stop();
            // A negative return means the document or its analytical association manager could not
            // be obtained, so the command cancels.
            if (ret < 0)
            {
                // エラー
                RvMessageBox.Info(String.Format("ドキュメント／解析モデル関連管理の取得に失敗。処理を中止します。"));
                return Autodesk.Revit.UI.Result.Cancelled;
            }
            long operationTime = sw.ElapsedMilliseconds;
            String strReport = String.Format("解析モデル {0}本を作成しました。 \r\n\r\n処理時間：{1} ﾐﾘ秒", ret, operationTime);
            // Each failed member id is added to the report on its own line.
            if (missedIdStld.Count > 0)
            {
                strReport += " \r\n\r\n以下の要素IDの部材は解析モデルが作成できませんでした。\r\n正しく部材形状が作成されている確認してください。";
                foreach (ElementId element in missedIdStld)
                {
                    strReport += string.Format("\r\nID：{0}", element.Value);
                }
            }
            // The same report text is written to the log and shown to the user.
            LogTrace(false, "", strReport);
            RvMessageBox.Info(strReport);

            return Autodesk.Revit.UI.Result.Succeeded;
        }    


    }
}
