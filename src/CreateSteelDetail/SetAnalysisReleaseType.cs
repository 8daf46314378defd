/*
 * Sets the analytical end releases of selected girders, beams and posts from a dialog. Each member
 * is classified by kind and cantilever shape into a ReleaseTypeInfo. That record maps the dialog's
 * per-kind choices to Revit release types, using UserDefined internally to mark a welded end.
 * Members are dropped if the dialog excludes them, if their current releases cannot be read, or if
 * their releases and weld flags already match. The rest are updated in one transaction: only
 * changed ends are rewritten, and girders and cantilevers also get start and end weld flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

using RvCommon;
using RvSteel;

namespace CreateSteelDetail
{
    /// <summary>
    /// 解析用リリースタイプを設定するクラス
    /// </summary>
    [Autodesk.Revit.Attributes.TransactionAttribute(TransactionMode.Manual)]
    class SetAnalysisReleaseType : SteelCommandBase
    {
        /// <summary>
        /// リリースタイプ情報クラス
        /// </summary>
        class ReleaseTypeInfo
        {
            /// <summary>対象部材</summary>
            public RvSteel.RvSteel rvSteel;
            /// <summary>部材種類(大梁／小梁／間柱)</summary>
            public int nKind;
            /// <summary>キャンチ形状</summary>
            public int nCanti;
            /// <summary>始端ピン／剛</summary>
            public ReleaseType StartReleaseType;
            /// <summary>終端ピン／剛</summary>
            public ReleaseType EndReleaseType;

            /// <summary>コンストラクタ</summary>
            public ReleaseTypeInfo()
            {
                // -1 marks an unclassified member. With nCanti at -1, GetInpBuzaiFlg returns false
                // and GetInpBuzaiType falls back to Fixed.
                nKind = -1;
                nCanti = -1;
            }

            /// <summary>
            /// 処理対象であるかを取得する
            /// </summary>
            /// <param name="dlg">設定ダイアログ</param>
            /// <returns>処理対象フラグ(True=処理)</returns>
            public bool GetInpBuzaiFlg(SetAnalysisReleaseTypeDlg dlg)
            {
                // A cantilever is governed by the cantilever checkbox whatever its kind, and an
                // ordinary member uses its kind's checkbox. Any other nKind, or an unset nCanti,
                // excludes the member.
                if (nCanti == 1)
                    return dlg.IsCheckCanti; 
                else if (nCanti == 0)
                {
                    switch(nKind)
                    {
                        case 0:
                            return dlg.IsCheckGirder;
                        case 1:
                            return dlg.IsCheckBeam;
                        case 2:
                            return dlg.IsCheckPost;
                    }
                }
                return false;
            }

            /// <summary>
            /// リリースタイプを取得する
            /// </summary>
            /// <param name="dlg">設定ダイアログ</param>
            /// <param name="nSE">始端／終端フラグ(0=始端,1=終端)</param>
            /// <returns>リリースタイプ</returns>
            public ReleaseType GetInpBuzaiType(SetAnalysisReleaseTypeDlg dlg, int nSE)
            {
                // Fix is the starting value, so a member outside every case below resolves to
                // Fixed.
                SetAnalysisReleaseTypeDlg.ReleaseType relepa = SetAnalysisReleaseTypeDlg.ReleaseType.Fix;
                if (nCanti == 1)
                {
                    if (nSE == 0)
                        relepa = dlg.CantiStartPinFix;
                    else
                        relepa = dlg.CantiEndPinFix;
                }
                else if (nCanti == 0)
                {
                    switch (nKind)
                    {
                        case 0:
                            if (nSE == 0)
                                relepa = dlg.GirderStartPinFix;
                            else
                                relepa = dlg.GirderEndPinFix;
                            break;
                        case 1:
                            // Beams have a single dialog choice, which is used for both ends.
                            relepa = dlg.BeamPinFix;
                            break;
                        case 2:
                            if (nSE == 0)
                                relepa = dlg.PostStartPinFix;
                            else
                                relepa = dlg.PostEndPinFix;
                            break;
                        default:
                            break;
                    }
                }

                // Weld maps to UserDefined, which callers turn into a Fixed release plus a weld
                // flag. Every choice other than Fix and Weld becomes Pinned.
                if (relepa == SetAnalysisReleaseTypeDlg.ReleaseType.Fix)
                    return ReleaseType.Fixed;
                else if (relepa == SetAnalysisReleaseTypeDlg.ReleaseType.Weld)
                    return ReleaseType.UserDefined;
                else  
                    return ReleaseType.Pinned;
            }
        }

        /// <summary>
        /// コマンド処理
        /// </summary>
        /// <param name="cmdData">コマンドデータ</param>
        /// <param name="msg">メッセージ</param>
        /// <param name="elems">要素タイプ設定</param>
        /// <returns>コマンド処理結果</returns>
        public override Result ExecuteMain(ExternalCommandData cmdData, ref string msg, Autodesk.Revit.DB.ElementSet elems)
        {
            // 梁か間柱が選択されたら処理を続ける。
			List<FamilyInstance> Selectitems = new List<FamilyInstance>();
            int nRet = SelectPickBuzai(ref Selectitems, ObjectType.Element, "解析用 リリースタイプを設定する部材(大梁・小梁・間柱)を選択してください。", false, true, true, true, false, false, false);

            // 選択されたなかった場合は中止する
            if (nRet < 0)
            {
                return Result.Failed;
            }
            // An empty but valid selection is reported and ends as Cancelled, unlike the Failed
            // result for a negative pick code.
            if (Selectitems.Count <= 0)
            {
                RvMessageBox.Info("設定する部材が選択されていません。\r\n処理を中止します。");
                return Result.Cancelled;
            }

            // リリースタイプ設定ダイアログ表示
            SetAnalysisReleaseTypeDlg dlg = new SetAnalysisReleaseTypeDlg(AssemblyPath);
            dlg.ShowDialog();

            // Any dialog outcome other than OK cancels before any member is examined.
            if (dlg.ResultStatus != SetAnalysisReleaseTypeDlg.ResultStatusValue.Result_OK)
            {
                return Autodesk.Revit.UI.Result.Cancelled;
            }

            // 処理対象部材リストを作る
			List<ReleaseTypeInfo> listReleaseTypeInfo = new List<ReleaseTypeInfo>();
			for (int i = 0; i < Selectitems.Count; i++)
			{
				ReleaseTypeInfo info = new ReleaseTypeInfo();

				//選択された部材を取得
				FamilyInstance thisFamily = Selectitems[i];

				// The checks run Girder, Beam, Post in that order, so a family matching more than
				// one is classified by the first. Families matching none are skipped.
				if (SteelDefine.Instance.IsStbExportFamily(thisFamily, SteelDefine.ModelType.Girder))
				{
					info.nKind = 0; // 大梁
				}
				else if (SteelDefine.Instance.IsStbExportFamily(thisFamily, SteelDefine.ModelType.Beam))
				{
					info.nKind = 1; // 小梁
				}
				else if (SteelDefine.Instance.IsStbExportFamily(thisFamily, SteelDefine.ModelType.Post))
				{
					info.nKind = 2; // 間柱
				}
				else
				{
					continue;
				}

				RvSteel.RvSteel rvBuzai = new RvSteel.RvSteel(thisFamily);

				if (rvBuzai != null)
				{
					// Posts always stay non-cantilever. Only girders and beams are tested, either
					// by the common cantilever check or by the export check.
					info.nCanti = 0;

					if (info.nKind == 0 || info.nKind == 1)
					{
						if (SteelDefine.Instance.Common.IsCanti(thisFamily))
						{
							info.nCanti = 1;
						}
						else if (SteelGirder.IsExportCanti(rvBuzai))
						{
							info.nCanti = 1;
						}
					}


					// 処理対象部材であったら
					if (info.GetInpBuzaiFlg(dlg) && rvBuzai.GetAnalyticalRelease(out info.StartReleaseType, out info.EndReleaseType))
					{
						ReleaseType relepa1 = info.GetInpBuzaiType(dlg, 0);
						bool pinF1 = false;
						bool weldF1 = false;
						// A welded choice is compared as Fixed, since Fixed is the release
						// actually written; the weld part is compared through the flags below.
						if (relepa1 == ReleaseType.UserDefined)
						{
							relepa1 = ReleaseType.Fixed;
							pinF1 = true;
						}

						ReleaseType relepa2 = info.GetInpBuzaiType(dlg, 1);
						if (relepa2 == ReleaseType.UserDefined)
						{
							relepa2 = ReleaseType.Fixed;
							weldF1 = true;
						}

						// Example: a girder already Pinned/Pinned with the dialog asking Pin/Pin
						// is skipped only if both flags read back also match. A change in either a
						// release or a flag keeps it in the list.
						if (info.StartReleaseType == relepa1 && info.EndReleaseType == relepa2)
						{
							bool pinF0 = false;
							bool weldF0 = false;

							pinF0 = SteelGirder.GetGirderReleaseWeld(rvBuzai, true);
							weldF0 = SteelGirder.GetGirderReleaseWeld(rvBuzai, false);

							if (pinF0 == pinF1 && weldF0 == weldF1)
							{
								continue;
							}
						}


						// rvSteel is set only on queued members, which the update loop relies on.
						info.rvSteel = rvBuzai;

						// リストに追加する
						listReleaseTypeInfo.Add(info);
					}
				}
			}

			// An empty list is reported and cancelled before any transaction is opened.
			if (listReleaseTypeInfo.Count <= 0)
            {
                RvMessageBox.Info("設定対象となる部材がありませんでした。\r\n処理を終了します。");
                return Result.Cancelled;
            }

            // All members share one transaction, so any exception rolls back every change made in
            // this run.
            using (Transaction transGrp = new Transaction(DbDoc, RvCommon.RvCommonFuncs.MenuCmdSetAnalysisReleaseType))
            {
                if (transGrp.GetStatus() != TransactionStatus.Started)
                {
                    transGrp.Start();
                    RvCommon.RvCommonFuncs.CreateTransactionWarningSwallower(transGrp);
                }

                try
                {
                    foreach (ReleaseTypeInfo info in listReleaseTypeInfo)
                    {
                        // 始端
                        ReleaseType relepa0 = info.GetInpBuzaiType(dlg, 0);
                        // relepa0 and relepa2 keep UserDefined to drive the weld flags, while
                        // relepa1 and relepa3 hold the Fixed release actually written.
                        ReleaseType relepa1 = relepa0;
                        if (relepa0 == ReleaseType.UserDefined)
                        {
                            relepa1 = ReleaseType.Fixed;
                        }
                        
                        ReleaseType relepa2 = info.GetInpBuzaiType(dlg, 1);
                        ReleaseType relepa3 = relepa2;
                        if (relepa2 == ReleaseType.UserDefined)
                        {
                            relepa3 = ReleaseType.Fixed;
                        }
                        
                        // 始端を変更する
                        if (info.StartReleaseType != relepa1)
                        {
                            info.rvSteel.SetAnalyticalRelease(0, relepa1);
                        }
                        // 終端を変更する
                        if (info.EndReleaseType != relepa3)
                        {
                            info.rvSteel.SetAnalyticalRelease(1, relepa3);
                        }

                        // 大梁, キャンチ梁の場合は溶接接合のフラグを設定する
                        if (info.nKind == 0 || info.nCanti == 1)
                        {
                            // f is false for a welded end and true otherwise. Example: start Weld
                            // and end Pin give Fixed/Pinned releases, a false start flag and a
                            // true end flag. Non-cantilever beams and posts keep their flags
                            // untouched.
                            bool f = true;

                            if (relepa0 == ReleaseType.UserDefined)
                            {
                                f = false;
                            }

                            // 始端
                            SteelGirder.SetGirderReleaseWeld(info.rvSteel, true, f);

                            f = true;
                            if (relepa2 == ReleaseType.UserDefined)
                            {
                                f = false;
                            }

                            // 終端
                            SteelGirder.SetGirderReleaseWeld(info.rvSteel, false, f);
                        }

                    }

                    transGrp.Commit();
                }
                catch
                {
                    RvMessageBox.Info("リリース情報の設定で例外が発生しました。\r\n処理を終了します。");
                    transGrp.RollBack();
                    return Result.Failed;
                }
            }

            // The count is the number of members queued, including those whose only change was a
            // weld flag.
            RvMessageBox.Info(string.Format("処理が正常に終了しました。\r\n\r\n処理部材数：{0}", listReleaseTypeInfo.Count));

            return Autodesk.Revit.UI.Result.Succeeded;
        }

    }
}
