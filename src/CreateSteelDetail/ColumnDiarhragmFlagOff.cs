/*
 * Turns off the diaphragm display flag on column family instances. The user first confirms in a
 * dialog that names the parameter returned by GetDiaphragmFlagParamName. The target list then
 * comes from GetExportTargetFamily with selection-only on and braces excluded. Each instance is
 * wrapped in SteelColm and OnOffDiaphragmFlag(0) is called inside one transaction, so an exception
 * rolls back every edit. The count of calls that returned 1 and the elapsed time are shown at the
 * end.
 */
using Autodesk.Revit.Creation;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.Attributes;

using System.Collections.Generic;
using _Основа = System.Windows.Documents;
using System;
using System.Windows;
using System.Linq;
using RvCommon;
using Autodesk.Revit;

using Autodesk.Revit.UI.Events;
using System.Windows.Media.Media3D;
using System.Linq;

namespace CreateSteelDetail
{
    [Autodesk.Revit.Attributes.Transaction(TransactionMode.Manual)]
    internal class ColumnDiarhragmFlagOff : SteelCommandBase
    {
        public override Autodesk.Revit.UI.Result ExecuteMain(ExternalCommandData cmdData, ref string msg, ElementSet elems)
        {
            #region ダイアフラム表示
            // The parameter name only appears in the confirmation text; the change itself goes
            // through SteelColm.
            string diaFlg = SteelDefine.Instance.Common.GetDiaphragmFlagParamName();
            if(RvMessageBox.YesNo(string.Format("柱ファミリに以下のダイアフラム表示を行うパラメータが\r\n" +
                                                               "存在する場合は無効にします。よろしいですか？\r\n\r\nパラメータ名：{0}", diaFlg), false)
                                                                != RvMessageBoxResults.Yes)
            {
                return Result.Cancelled;
            }

            bool IsSelect = true;                           //選択のみ対象
            bool IsExcludeJointNo = false;                  //継手No付きのブレースを除外する
            bool IsBrace = false;                           //ブレースを除外する
            bool IsDebug = false;                           // デバッグ出力
            int outFlag = 0;

            //!D20210127
            List<FamilyInstance> aList = GetExportTargetFamily(IsSelect, IsExcludeJointNo, IsBrace, IsDebug, outFlag);
            // An empty target list ends the command as Cancelled with a notice, before any
            // transaction is opened.
            if (aList.Count <= 0)
            {
                RvMessageBox.Info("対象となる柱が取得できませんでした。\r\n処理を中止します。");
                return Result.Cancelled;
            }


            RvCommon.RvTreadProgressBar tPgsBar = new RvCommon.RvTreadProgressBar();
            tPgsBar = null;

            //経過時間計測開始(ミリ秒単位) 
            System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
            // The stopwatch starts before the transaction, so the reported milliseconds cover the
            // edits and the commit but not the confirmation dialog.
            sw.Start();

            int nCount = 0;
            // The transaction takes the shared menu command name as its name, so that name labels
            // this edit in Revit's undo list.
            using (Transaction tran = new Transaction(DbDoc, RvCommonFuncs.MenuCmdColumnDiarhragmFlagOff))
            {
                // Start is called only when the new transaction is not already started. The
                // warning swallower is attached right after Start so that it covers warnings
                // raised by the parameter edits in this transaction.
                if (tran.GetStatus() != TransactionStatus.Started)
                {
                    tran.Start();
                    RvCommonFuncs.CreateTransactionWarningSwallower(tran, 3);
                }
                try
                {
                    // nCount grows only when OnOffDiaphragmFlag(0) returns 1; columns where it
                    // returns any other value are still processed but not counted. For example,
                    // three columns returning 1, 0 and 1 give a count of 2.
                    foreach (FamilyInstance fi in aList)
                    {
                        SteelColm column = new SteelColm(fi);
                        if (column != null)
                        {
                            if (tPgsBar != null)
                            {
                                if (tPgsBar.Canceled)
                                {
                                    //停止が押されたら
                                    tPgsBar.StopDummySubProgress();
                                    tPgsBar.Close();
                                    return Result.Cancelled;
                                }
                                else
                                {
                                    string sMsg = string.Format("柱ファミリ 判定中 ･･･ 要素ID[{0}]", fi.Id.Value);
                                    tPgsBar.Message = sMsg;
                                    tPgsBar.Step();
                                }
                            }

                            //ダイアフラム設定を無効にする
                            if (column.OnOffDiaphragmFlag(0) == 1)
                                nCount++;
                        }
                    }

                    //終了処理
                    if (tPgsBar != null)
                    {
                        string sMsg = string.Format("柱ファミリ 再生成中 ･･･ ");
                        tPgsBar.Message = sMsg;
                    }

                    //コミット
                    tran.Commit();
                }
                catch
                {
                    //ストップ
                    if (tPgsBar != null)
                    {
                        tPgsBar.StopDummySubProgress();
                        tPgsBar.Close();
                    }

                    RvMessageBox.Info("ダイアフラム表示の無効化で例外が発生しました。\r\n処理を終了します。");
                    // An exception in the loop or at commit rolls back the whole transaction, so
                    // no column keeps a partial change, and the command returns Failed after
                    // telling the user.
                    tran.RollBack();
                    return Result.Failed;
                }
            }

            //ストップ
            if (tPgsBar != null)
            {
                tPgsBar.StopDummySubProgress();
                tPgsBar.Close();
            }

            // This line is reached only after a successful commit; the message reports nCount and
            // the stopwatch reading in milliseconds.
            RvMessageBox.Info(string.Format("処理が正常に終了しました。" +
                                                                "\r\n\r\n処理した柱数：{0}, 処理時間：{1} ﾐﾘ秒",
                                                                nCount, sw.ElapsedMilliseconds));

            return Result.Succeeded;
            #endregion
        }
    }
}
