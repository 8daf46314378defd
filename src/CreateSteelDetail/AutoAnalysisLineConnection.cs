/*
 * Runs the automatic connection of steel members' analytical model lines as one Revit command.
 * ExecuteMain checks that the project is saved and opens a log. It then runs
 * AnalysisLineConnectionMain inside one transaction group, which is kept only when the result is
 * Succeeded. The main routine loads the stored connection settings, lets the user edit them in a
 * dialog and writes them back. It can optionally reset the analytical lines of members whose kind
 * is switched on. It then repeats connection passes until nothing is left unconnected, the retry
 * count runs out, or two passes leave the same unconnected lines. Mode 0 works on all
 * export-target members and mode 1 on members the user picks.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using RvCommon;
using RvGeom;
using RvSteel;

namespace CreateSteelDetail
{
    /// <summary>
    /// 解析モデル自動接続<br/>
    /// 以下直交部材種別の組み合わせで接続を行う<br/>
    /// 本柱 ⇔ 大梁／小梁／ブレース<br/>
    /// 間柱 ⇔ 大梁／小梁／ブレース<br/>
    /// 大梁 ⇔ 本柱／間柱<br/>
    /// 小梁 ⇔ 本柱／間柱

    /// </summary>
    /// <remarks></remarks>
    [Transaction(TransactionMode.Manual)]
    class AutoAnalysisLineConnection : SteelCommandBase
    {
        /// <summary>
        /// マネージャメイン処理
        /// </summary>
        /// <remarks></remarks>
        public override Autodesk.Revit.UI.Result ExecuteMain(ExternalCommandData cmdData, ref string msg, ElementSet elems)
        {
            // When the saved-project check fails, the command returns Failed before it opens a log
            // or starts a transaction group.
            if (!SteelCommonFuncs.IsProjectSave(DbDoc, true))
            {
                return Autodesk.Revit.UI.Result.Failed;
            }
            // 解析オプション入力用ユーザーパラメータ追加
            AddAnalysisOptionRCSteelDefine();

            // The log opened here is closed inside the main routine on its dialog-cancel, error
            // and success paths.
            LogOpen(DbDoc.PathName, "_解析モデル_全部材自動接続");
            // コマンドをロギング
            Autodesk.Revit.UI.Result rs = Autodesk.Revit.UI.Result.Succeeded;
            // Every transaction started inside the main routine belongs to this group, so the
            // command undoes as one step. Failed and Cancelled alike roll back all of its changes.
            using (TransactionGroup group = new TransactionGroup(DbDoc, RvCommonFuncs.MenuCmdAutoAnalysisConnect))
            {
                group.Start();
                // Mode 0 processes every export-target member rather than a picked set.
                rs = AnalysisLineConnectionMain(0);
                if (rs == Autodesk.Revit.UI.Result.Succeeded)
                {
                    group.Assimilate();
                }
                else
                {
                    group.RollBack();
                }
            }
            return rs;
        }



        /// <summary>
        /// 自動接続メイン処理
        /// </summary>
        /// <param name="nProcMode">処理モード、０：全部材、１：指定部材</param>
        /// <returns></returns>
        /// <remarks></remarks>
        public Autodesk.Revit.UI.Result AnalysisLineConnectionMain(int nProcMode)
        {
            // 解析鉄骨ファミリの配置をチェック
            if (CheckExistAnalyticalLink() == 2)
            {
                // A return of 2 from the analytical-family check stops the run. Cancelled then
                // makes the caller roll back the group.
                return Autodesk.Revit.UI.Result.Cancelled;
            }

            List<FamilyInstance> famInstList = new List<FamilyInstance>();
            if (nProcMode == 1)
            {
                // A negative return from the pick is treated as a failure. The arguments after the
                // prompt are passed as positional switches to the pick routine.
                if(SelectPickBuzai(ref famInstList,ObjectType.Element,"解析モデルの接続対象とする部材を選択してください。", true, true, true, true,
                    true, true, false) < 0)
                {
                    return Autodesk.Revit.UI.Result.Failed;
                }
                // A pick that succeeds with nothing chosen tells the user and cancels the command.
                if (famInstList.Count <= 0)
                {
                    RvMessageBox.Info("解析モデルを接続する部材が選択されていません。\r\n処理を中止します。");
                    return Autodesk.Revit.UI.Result.Cancelled;
                }
            }
            //-----ユーザ設定
            bool[] bConnect = null;
            double[] dblAlw = null;
            bool bOpenDocFlag = false;

            // Mode 0 loads the stored settings into the two arrays and the flag. The slots are not
            // in member-kind order: horizontal tolerances use slots 0, 9, 10, 1 and 2 (column,
            // post, girder, beam, brace), and vertical ones use 3, 11, 12, 4 and 5. Slots 6, 7, 8
            // and 13 hold the other tolerances. The reads and writes further down must keep this
            // same layout.
            SystemCommon.ParamToolAutoConnectIO(0, AssemblyPath, ref bConnect, ref dblAlw, ref bOpenDocFlag, DbDoc);

            // 入力ダイアログ表示
            AutoAnalysisLineConnectionDlg dlg = new AutoAnalysisLineConnectionDlg(new AutoAnalysisLineConnectionDlg.InputDlgData()
            {
                bConnectColm = bConnect[0],
                bConnectPost = bConnect[1],
                bConnectGirder = bConnect[2],
                bConnectBeam = bConnect[3],
                bConnectBrace = bConnect[4],
                bConnectGirderToBeam = bConnect[5],
                dAlwHorizC = dblAlw[0],
                dAlwVertC = dblAlw[3],
                dAlwHorizP = dblAlw[9],
                dAlwVertP = dblAlw[11],
                dAlwHorizG = dblAlw[10],
                dAlwVertG = dblAlw[12],
                dAlwHorizB = dblAlw[1],
                dAlwVertB = dblAlw[4],
                dAlwHorizV = dblAlw[2],
                dAlwVertV = dblAlw[5],
                dAlwEdge = dblAlw[7],
                dGirderParallelAngle = dblAlw[8],
                dNotConnectLeng = dblAlw[6],
                dGirderSnapAlw = dblAlw[13],
                bCheckFirstTimeAll = true,
                nRetryCnt = 10
            }, bOpenDocFlag);

            // The dialog is modal, so the code below runs only after the user closes it.
            dlg.ShowDialog();
            // Any result other than OK writes a trace line, closes the log and returns Cancelled.
            if (dlg.ResultStatus != AutoAnalysisLineConnectionDlg.ResultStatusValue.Result_OK)
            {
                LogTrace(false, "", "処理を中止しました。");
                LogClose(false, false);
                return Autodesk.Revit.UI.Result.Cancelled;
            }

            // Each edited value goes into a local and also back into its settings slot. The later
            // save therefore stores what the user entered.
            bool bConnectColm = bConnect[0] = dlg.InpDlgData.bConnectColm;
            bool bConnectPost = bConnect[1] = dlg.InpDlgData.bConnectPost;
            bool bConnectGirder = bConnect[2] = dlg.InpDlgData.bConnectGirder;
            bool bConnectBeam = bConnect[3] = dlg.InpDlgData.bConnectBeam;
            bool bConnectBrace = bConnect[4] = dlg.InpDlgData.bConnectBrace;
            bool bConnectGirderToBeam = bConnect[5] = dlg.InpDlgData.bConnectGirderToBeam;
            double dAlwHorizC = dblAlw[0] = dlg.InpDlgData.dAlwHorizC;
            double dAlwVertC = dblAlw[3] = dlg.InpDlgData.dAlwVertC;
            double dAlwHorizB = dblAlw[1] = dlg.InpDlgData.dAlwHorizB;
            double dAlwVertB = dblAlw[4] = dlg.InpDlgData.dAlwVertB;
            double dAlwHorizV = dblAlw[2] = dlg.InpDlgData.dAlwHorizV;
            double dAlwVertV = dblAlw[5] = dlg.InpDlgData.dAlwVertV;
            double dAlwEdge = dblAlw[7] = dlg.InpDlgData.dAlwEdge;
            double dGirderParallelAngle = dblAlw[8] = dlg.InpDlgData.dGirderParallelAngle;
            double dAlwHorizP = dblAlw[9] = dlg.InpDlgData.dAlwHorizP;
            double dAlwVertP = dblAlw[11] = dlg.InpDlgData.dAlwVertP;
            double dAlwHorizG = dblAlw[10] = dlg.InpDlgData.dAlwHorizG;
            double dAlwVertG = dblAlw[12] = dlg.InpDlgData.dAlwVertG;
            double dNotConnectLeng = dblAlw[6] = dlg.InpDlgData.dNotConnectLeng;
            double dGirderSnapAlw = dblAlw[13] = dlg.InpDlgData.dGirderSnapAlw;
            // The dialog's auto-detect checkbox replaces the loaded flag. This flag decides
            // whether the analytical reset runs.
            bOpenDocFlag = dlg.InpDlgData.bCheckAutoDetect;
            // These two values have no settings slot. They start from true and 10 on every run.
            bool bCheckFirstTimeAll = dlg.InpDlgData.bCheckFirstTimeAll;
            int nRetryCnt = dlg.InpDlgData.nRetryCnt;

            //入力データのログ表示
            String strInp = String.Format("【入力】接続対象部材 本柱({0}), 間柱({1}), 大梁({2}), 小梁({3}), ブレース({4}), 大梁⇒小梁接続({5})", bConnectColm, bConnectPost, bConnectGirder, bConnectBeam, bConnectBrace, bConnectGirderToBeam);
            LogTrace(false, "", strInp);
            strInp = String.Format("【入力】水平判定許容値 本柱({0}), 間柱({1}), 大梁({2}), 小梁({3}), ブレース({4})", dAlwHorizC, dAlwHorizP, dAlwHorizG, dAlwHorizB, dAlwHorizV);
            LogTrace(false, "", strInp);
            strInp = String.Format("【入力】垂直判定許容値 本柱({0}), 間柱({1}), 大梁({2}), 小梁({3}), ブレース({4})", dAlwVertC, dAlwVertP, dAlwVertG, dAlwVertB, dAlwVertV);
            LogTrace(false, "", strInp);
            strInp = String.Format("【入力】ブレーススナップ許容値({0}), 梁柱頭スナップ許容値({1}), 梁同方向角度({2}), 未接続判定許容値({3})", dAlwEdge, dGirderSnapAlw, dGirderParallelAngle, dNotConnectLeng);
            LogTrace(false, "", strInp);
            strInp = String.Format("【入力】解析モデル再作成({0}), 初回全要素対象({1}), 繰り返し処理回数({2})", bOpenDocFlag, bCheckFirstTimeAll, nRetryCnt);
            LogTrace(false, "", strInp);

            // Mode 1 writes the edited arrays and the flag back through the same settings routine.
            SystemCommon.ParamToolAutoConnectIO(1, AssemblyPath, ref bConnect, ref dblAlw, ref bOpenDocFlag, DbDoc);
            //-----

            Stopwatch sw = new Stopwatch();
            sw.Start();

            SteelAnalysisManager AnlsMgr = new SteelAnalysisManager(DbDoc, SteelAnalysisManager.ProsessType.ANALYSIS, DbApp);
            RvCurrentProcess.Instance.SetInfo(DbDoc, DbApp, true);

            // nFlag stays -1 (skip the reset) unless the reset option is on, which sets it to 0.
            int nFlag = -1;
            if (bOpenDocFlag)
            {
                nFlag = 0;
            }
            //-----解析モデルリセット
            if (nProcMode == 0)
            {
                // 全部材の時は再取得する
                famInstList = GetExportTargetFamily(true, true, true, true, 0);
            }
            // Only the ids are kept here, so the instances can be fetched again after the reset.
            List<ElementId> elementIdList = new List<ElementId>();
            foreach (FamilyInstance fi in famInstList)
            {
                elementIdList.Add(fi.Id);
            }
            // This flag is passed to every unconnected-line check below.
            bool bRcsFlag = IsRcsFlag();
            AnalyticalToPhysicalAssociationManager analyManager = AnalyticalToPhysicalAssociationManager.GetAnalyticalToPhysicalAssociationManager(DbDoc);
            String strLog = String.Format("【１】解析リセット開始  処理時間：{0} ﾐﾘ秒", sw.ElapsedMilliseconds);
            LogTrace(false, "", strLog);
            RvWindowHandle windowHandle = RvCommonFuncs.GetRevitWindowHandle();
            // The reset runs only for members whose kind is switched on in the dialog.
            if (nFlag == 0)
            {
                List<FamilyInstance> reFamInstList = new List<FamilyInstance>();
                foreach (ElementId elementId in elementIdList)
                {
                    FamilyInstance fi = DbDoc.GetElement(elementId) as FamilyInstance;
                    // RC columns follow the column switch. An RC girder whose kind is GIRDER or
                    // CANTI_GIRDER follows the girder switch, and any other kind follows the beam
                    // switch. For example, with girders off and beams on, a cantilever RC girder
                    // is left out and a secondary RC girder is kept.
                    if (bConnectColm == false)
                    {
                        if (SteelDefine.Instance.IsStbExportFamily(fi, SteelDefine.ModelType.Column))
                        {
                            continue;
                        }
                    }
                    if (bConnectPost == false)
                    {
                        if (SteelDefine.Instance.IsStbExportFamily(fi, SteelDefine.ModelType.Post))
                        {
                            continue;
                        }
                    }
                    if (bConnectGirder == false)
                    {
                        if (SteelDefine.Instance.IsStbExportFamily(fi, SteelDefine.ModelType.Girder))
                        {
                            continue;
                        }
                    }
                    if (bConnectBeam == false)
                    {
                        if (SteelDefine.Instance.IsStbExportFamily(fi, SteelDefine.ModelType.Beam))
                        {
                            continue;
                        }
                    }
                    if (bConnectBrace == false)
                    {
                        if (SteelDefine.Instance.IsStbExportFamily(fi, SteelDefine.ModelType.Brace))
                        {
                            continue;
                        }
                    }
                    if (bConnectColm == false)
                    {
                        if (SteelDefine.Instance.IsStbExportFamily(fi, SteelDefine.ModelType.RCColumn))
                        {
                            continue;
                        }
                    }
                    if (SteelDefine.Instance.IsStbExportFamily(fi, SteelDefine.ModelType.RCGirder))
                    {
                        SteelDefine.GirderKind nGenriaType = SteelDefine.Instance.Common.GetGirderKind(fi, null);
                        if (nGenriaType == SteelDefine.GirderKind.GIRDER || nGenriaType == SteelDefine.GirderKind.CANTI_GIRDER)
                        {
                            if (bConnectGirder == false)
                            {
                                continue;
                            }
                        }
                        else
                        {
                            if (bConnectBeam == false)
                            {
                                continue;
                            }
                        }
                    }
                    reFamInstList.Add(fi);
                }
                int retLineCnt;
                int retMissCnt;
                List<ElementId> missedIdStld;
                // A negative return from the reset is only logged, and processing continues with
                // the connection passes.
                if (AnlsMgr.ResetAnalysisLine(out retMissCnt, out retLineCnt, out missedIdStld, reFamInstList, RvCommonFuncs.MenuCmdSteelAnalysisOrig, true, windowHandle) < 0)
                {
                    strLog = String.Format("【Ｒ】解析モデルリセットに失敗しました。  処理時間：{0} ﾐﾘ秒", sw.ElapsedMilliseconds);
                    LogTrace(false, "", strLog);
                    // 例外発生
                    // （ダイアログ出ないようにも＆一応続行する）
                }
                else
                {
                    strLog = String.Format("【Ｒ】解析モデルリセットを実行しました。  処理時間：{0} ﾐﾘ秒", sw.ElapsedMilliseconds);
                    LogTrace(false, "", strLog);
                    // Each member whose analytical model could not be built is logged with its
                    // element id.
                    if (missedIdStld.Count > 0)
                    {
                        strLog = "以下の要素IDの部材は解析モデルが作成できませんでした。";
                        LogTrace(false, "", strLog);
                        foreach (ElementId element in missedIdStld)
                        {
                            strLog = String.Format("要素ID：{0}", element.Value);
                            LogTrace(false, "", strLog);
                        }
                    }
                }
            }


            //----------RvAPIパージ処理-----------
            bool bPurge = false; // false;
            // 3 * 0x100000 is 3,145,728 bytes. bPurge is fixed to false, so the purge call is
            // never made.
            long nReleaseAsc = 3 * 0x100000; // 3MB以上 
            if (bPurge)
            {
                RvCurrentProcess.Instance.PurgeReleasedAPIObjectsOverMemory(nReleaseAsc);
            }
            strLog = String.Format("【２】解析リセット終了  処理時間：{0} ﾐﾘ秒, ﾊﾟｰｼﾞ有無{1}", sw.ElapsedMilliseconds, bPurge);
            LogTrace(false, "", strLog);
            //----------------------------------    

            // ---部材リストを更新
            famInstList.Clear();
            // The instances are fetched again by id so the list holds the elements as they are
            // after the reset.
            foreach (ElementId elementId in elementIdList)
            {
                FamilyInstance fi = DbDoc.GetElement(elementId) as FamilyInstance;
                famInstList.Add(fi);
            }
            //---
            AnlsMgr.IsConnectionFromGirderToBeam = bConnectGirderToBeam;
            // The list is passed by ref, so this call can change which members the connection
            // passes see.
            GetAnalysisOptionRCElementIds(ref famInstList, true, true, false);
            // The first check passes the negation of the first-time-all option. Every later check
            // inside the loop passes true.
            AnlsMgr.InitAnalysisLineList(famInstList, dNotConnectLeng, dGirderParallelAngle, bRcsFlag,  (!bCheckFirstTimeAll));
            strLog = String.Format("【３】解析線分 未接続判定終了  処理時間：{0} ﾐﾘ秒", sw.ElapsedMilliseconds);
            LogTrace(false, "", strLog);
            // nLoopCnt adds up the connection counts returned by the passes that are not cut short
            // by an early stop.
            long nLoopCnt = 0;
            List<ElementId> listUnconnectedExF = new List<ElementId>();
            List<ElementId> listUnconnectedRtrn = new List<ElementId>();
            String strFuncName;
            // The command name handed to each connection pass depends on the mode: mode 0 uses the
            // auto-connect name and mode 1 the area-connect name.
            if (nProcMode == 0)
            {
                strFuncName = RvCommonFuncs.MenuCmdAutoAnalysisConnect;
            }
            else
            {
                strFuncName = RvCommonFuncs.MenuCmdAreaAnalysisConnect;
            }
            int ret1;
            // With a retry count of 0, no pass runs and nLoopCnt stays 0.
            for (int iRetry = 0; iRetry < nRetryCnt; iRetry++)
            {
                ret1 = AnlsMgr.ConnectAnalysisLineList2023(iRetry, dAlwHorizC, dAlwVertC, dAlwHorizP, dAlwVertP, 
                    dAlwHorizG, dAlwVertG, dAlwHorizB, dAlwVertB, dAlwHorizV, dAlwVertV, bConnectColm, bConnectPost, bConnectGirder, 
                    bConnectBeam, bConnectBrace, dAlwEdge, dGirderSnapAlw, dGirderParallelAngle, strFuncName, true, windowHandle);
                //---再度未接続部を検索
                if (AnlsMgr.InitAnalysisLineList(famInstList, dNotConnectLeng, dGirderParallelAngle, bRcsFlag, true) <= 0)
                {
                    // A check that finds zero or fewer unconnected lines ends the loop. The count
                    // from this last pass is not added to nLoopCnt.
                    break;
                }
                // 終了時の未接続判定状態を確認
                List<ElementId> listI;
                List<ElementId> listD;
                // According to the log text, the first list holds lines unconnected at both ends
                // and the second lines unconnected at one end.
                AnlsMgr.GetUnconnectedAnalysysLine(out listI, out listD);                                
                strLog = String.Format("【４】繰返接続処理 {0}回目 ： 未接続数:両方({1}), 片方({2}),  処理時間：{3} ﾐﾘ秒", iRetry, listI.Count, listD.Count, sw.ElapsedMilliseconds);
                LogTrace(false, "", strLog);
                
                // 未再接続判定
                bool bSame = true;
                // From the second pass on, the loop stops when the counts match the previous pass
                // and every current id was also in the previous list. For example, if pass 1
                // leaves {A,B} and {C} and pass 2 leaves the same, the loop ends and pass 2's
                // count is not added.
                if(iRetry>0)
                {
                    // 要素数
                    if (listUnconnectedExF.Count != listI.Count || listUnconnectedRtrn.Count != listD.Count)
                    {
                        bSame = false;
                    }
                
                    // 中身
                    if (bSame)
                    {
                        foreach (ElementId id in listI)
                        {
                            if (!listUnconnectedExF.Contains(id))
                            {
                                bSame = false;
                                break;
                            }
                        }
                    }
                    if (bSame)
                    {
                        foreach (ElementId id in listD)
                        {
                            if (!listUnconnectedRtrn.Contains(id))
                            {
                                bSame = false;
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // The first pass has nothing to compare with, so it never counts as unchanged.
                    bSame = false;
                }

                if (bSame)
                {
                    break;
                }
                // The lists from this pass become the baseline for the next comparison.
                listUnconnectedExF = listI;
                listUnconnectedRtrn = listD;
                nLoopCnt = nLoopCnt + ret1;
            }
            // A negative total is treated as an error and returns Cancelled, so the whole group is
            // rolled back.
            if (nLoopCnt < 0)
            {
                // エラー
                LogTrace(false, "", "処理を中止しました。");
                LogClose(false, false);
                return Autodesk.Revit.UI.Result.Cancelled;
            }
            strLog = String.Format("【５】解析線分 接続補正終了  処理時間：{0} ﾐﾘ秒", sw.ElapsedMilliseconds);
            LogTrace(false, "", strLog);
            sw.Stop();
            long operationTime = sw.ElapsedMilliseconds;

            LogClose(false, false);
            // A total of zero or less gives the plain completion message. A positive total reports
            // how many connections were made.
            if (nLoopCnt <= 0)
            {
                RvMessageBox.Info(String.Format("自動接続処理が完了しました。 \r\n\r\n処理時間：{0} ﾐﾘ秒", operationTime));
            }
            else
            {
                RvMessageBox.Info(String.Format("自動接続処理の結果、未接続の解析モデルに{0}回の接続処理を行いました。 \r\n\r\n処理時間：{1} ﾐﾘ秒", nLoopCnt, operationTime));
            }      
           return Autodesk.Revit.UI.Result.Succeeded;
        }
    }
}
