/*
 * Changes the reference level of structural members the user picks and colors the changed ones in
 * the active view. It refuses to run while the view is in color mode, and it asks a dialog for the
 * element kinds, an optional single target level, a tolerance, a change flag and which column end
 * to use. The picked members and these values go to SteelCommonFuncs.ChangeElementToNearbyFloor
 * inside one transaction. The returned entries are then colored in that same transaction before
 * the commit. A nonzero return or an empty result shows a message and cancels, and an exception
 * rolls back and fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using CreateSteelDetail.Properties;
using RvCommon;
using RvGeom;
using RvSteel;

namespace CreateSteelDetail
{
    [Transaction(TransactionMode.Manual)]
    internal class ChangeElementReferenceLevel : SteelCommandBase
    {
        public override Result ExecuteMain(ExternalCommandData cmdData, ref string msg, ElementSet elems)
        {

            // レベル値で色を付けることを前提としているため色を付けるモード中に実行できないようにする。
            if (RvCommonFuncs.CheckViewForChangeColor(DbDoc.ActiveView) != 0)
            {
                RvMessageBox.Error(Resources.COM_CHANGE_COLOR_WARNING);
                return Result.Cancelled;
            }

            // レベル情報のセット
            SetLevelMgr();

            // ダイアログ
            ChangeElementReferenceLevelDlg dlg = new ChangeElementReferenceLevelDlg(LevelMgr, 1000.0);
            dlg.ShowDialog();

            // Any way of closing the dialog other than OK cancels before anything is selected or
            // changed.
            if (dlg.ResultStatus != ChangeElementReferenceLevelDlg.ResultStatusValue.Result_OK)
            {
                return Result.Cancelled;
            }

            // Slot order is column, post, girder, beam, horizontal brace, as filled from the
            // dialog below and passed in that order to SelectPickBuzai.
            bool[] checkTargetElement = new bool[5];
            bool isChangeFlg = true;    // フラグで一時的に、元に戻すため

            int colmEdge = 2;    // 中心

            int nLevelMgrIdx = -1;
            double levelAlw = double.MaxValue;

            nLevelMgrIdx = dlg.nLevelMgrIdx;

            checkTargetElement[0] = dlg.IsCheckColumn;
            checkTargetElement[1] = dlg.IsCheckPost;
            checkTargetElement[2] = dlg.IsCheckGirder;
            checkTargetElement[3] = dlg.IsCheckBeam;
            checkTargetElement[4] = dlg.IsCheckBraceH;

            levelAlw = dlg.dLevelAlw;
            isChangeFlg = dlg.IsChangeFlg;    // フラグで一時的に、元に戻すため

            // 参照レベルのセットの仕方
            if (dlg.RadioColmEdge == ChangeElementReferenceLevelDlg.GroupColmEdge.EdgeBottom)
            {
                colmEdge = 0;    // 下端
            }
            else if (dlg.RadioColmEdge == ChangeElementReferenceLevelDlg.GroupColmEdge.EdgeTop)
            {
                colmEdge = 1;    // 上端
            }
            else
            {
                colmEdge = 2;    // 中心
            }

            List<Level> AssingLevel = new List<Level>();
            AssingLevel.Clear();

            // 調整レベルは一つだけで行います
            if (nLevelMgrIdx >= 0)
            {
                Level assingLevel = LevelMgr.GetLevel(nLevelMgrIdx);
                if (assingLevel != null)
                {

                    AssingLevel.Add(assingLevel);
                }
            }

            bool bUseLevelAlw = false;
            // Only a tolerance strictly greater than zero, as judged by RvGeomFuncs.CompareDouble,
            // sets bUseLevelAlw; zero or negative leaves it false, but levelAlw is still passed
            // through unchanged.
            if (RvGeomFuncs.CompareDouble(levelAlw, 0.0) > 0)
            {
                bUseLevelAlw = true;
            }

            // [ピック部材抽出と引数の設定]
            List<FamilyInstance> pickElements = new List<FamilyInstance>();
            int ret = SelectPickBuzai(ref pickElements,
                                        ObjectType.Element,
                                        "参照レベルを調整する部材を選択してください。",
                                        checkTargetElement[0],
                                        checkTargetElement[1],
                                        checkTargetElement[2],
                                        checkTargetElement[3],
                                        checkTargetElement[4],
                                        checkTargetElement[0], false);
            // A negative selection result is treated as a failure, while a successful pick of
            // nothing is a cancel with a message.
            if (ret < 0)
            {
                return Result.Failed;
            }

            if (pickElements.Count <= 0)
            {
                RvMessageBox.Info("調整する部材が選択されていません。\r\n処理を中止します。");
                return Result.Cancelled;
            }

            // 処理開始
            string retMessage = string.Empty;
            List<SteelCommonFuncs.ElementToNearbyFloorInfo> changeElems = new List<SteelCommonFuncs.ElementToNearbyFloorInfo>();
            using (Transaction trans = new Transaction(DbDoc, RvCommonFuncs.MenuCmdChangeElementReferenceLevel))
            {
                // A newly constructed transaction has not been started, so this branch starts it
                // and attaches the warning swallower before any change is made.
                if (trans.GetStatus() != TransactionStatus.Started)
                {
                    trans.Start();
                    RvCommonFuncs.CreateTransactionWarningSwallower(trans, 3, null, null);
                }
                try
                {
                    ret = SteelCommonFuncs.ChangeElementToNearbyFloor(ref changeElems,
                                                                  ref retMessage,
                                                                  DbDoc,
                                                                  LevelMgr,
                                                                  pickElements,
                                                                  levelAlw,
                                                                  bUseLevelAlw,
                                                                  trans,
                                                                  colmEdge,
                                                                  AssingLevel,
                                                                  isChangeFlg);
                    // A nonzero code reports retMessage with the code; a zero code with no entries
                    // reports the count. Returning here leaves the transaction uncommitted, so
                    // disposing it discards whatever the call changed.
                    if (ret != 0 || changeElems.Count <= 0)
                    {
                        string message;
                        if (ret != 0)
                        {
                            message = string.Format("<例外> {0} ret={1}", retMessage, ret);
                        }
                        else
                        {
                            message = string.Format("処理対象の部材がありませんでした。Count={0}", changeElems.Count);
                        }
                        RvMessageBox.Info(message);
                        return Result.Cancelled;
                    }

                    // 3D表示を色づけする
                    Autodesk.Revit.DB.View view = DbDoc.ActiveView;
                    ElementId SolidFillElementId = RvCommonFuncs.GetFillPatternId(DbDoc, CommonDefine.FillNameSolidFill);
                    // Coloring runs inside the same transaction, so the color overrides are
                    // committed or discarded together with the level changes.
                    foreach (SteelCommonFuncs.ElementToNearbyFloorInfo changeElem in changeElems)
                    {
                        Color color = new Color(0, 255, 0);
                        // Yellow marks column, RC column or post entries where lvOrg1 or lvOrg2 is
                        // null; every other entry, including all beams, stays green.
                        if (changeElem.mdType == SteelDefine.ModelType.Column || changeElem.mdType == SteelDefine.ModelType.RCColumn || changeElem.mdType == SteelDefine.ModelType.Post)
                        {
                            if (changeElem.lvOrg1 == null || changeElem.lvOrg2 == null)
                            {
                                color = new Color(255, 255, 0);
                            }
                        }
                        RvCommonFuncs.SetFamilyColor(view, changeElem.inst.Id, color, SolidFillElementId);
                    }

                    trans.Commit();
                }
                catch (Exception _e)
                {
                    RvMessageBox.Info(string.Format("レベル情報の設定で例外が発生しました。{0}\r\n処理を終了します。", _e.Message));
                    trans.RollBack();
                    return Result.Failed;
                }
            }

            // 結果表示
            RvMessageBox.Info(string.Format("処理が正常に終了しました。\r\n\r\n処理部材数：{0}", changeElems.Count));

            return Result.Succeeded;
        }
    }
}
