/*
 * Moves one end of each selected member's analytical line onto the analytical line of a reference
 * member. The user first picks a single reference column or beam, then the members to adjust. Each
 * adjusted member gets its own transaction, so a failure rolls back only that member. Both end
 * points of a member's analytical curve are projected onto the reference segment, and the nearer
 * end is moved to its projection unless an end already lies on the line.
 */
using System.Collections.Generic;
using System.Windows.Controls;

using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.DB.Structure;

using RvCommon;
using RvGeom;
using RvSteel;

namespace CreateSteelDetail
{
    /// <summary>
    /// 指定解析線分の対象部材接続処理
    /// </summary>
    [Autodesk.Revit.Attributes.TransactionAttribute(TransactionMode.Manual)]
    class SelectAnalysisLineConnection : SteelCommandBase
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

            // 解析オプションを確認し、登録されていない鉄骨造のファミリが存在する場合は解析オプションに追加する
            AddAnalysisOptionRCSteelDefine();

            FamilyInstance selFamily = null;

            //解析線の配置を合わせる部材を取得する
            int ret = SelectPickBuzai(out selFamily, ObjectType.Element, "解析線分の接続先となる部材(柱／梁)を選択してください。", true, true, true, true, false, true);

            if (ret < 0)
            {
                if (ret == ((int)SelectPickBuzaiError.MultipleElement)) { RvMessageBox.Error("複数部材が選択されています。\r\n処理を中止します。"); }
                else if (ret == ((int)SelectPickBuzaiError.NotBuzai)) { RvMessageBox.Error("処理可能な部材ではありません。\r\n処理を中止します。"); }
                return Result.Failed;
            }


            List<FamilyInstance> SelList = new List<FamilyInstance>();

            // 柱か梁か母材かスラブが選択されたら処理を続ける。
            ret = SelectPickBuzai(ref SelList, ObjectType.Element, "解析線分の調整を行う部材(柱／梁／ブレース)を選択してください。", true, true, true, true, true, true, false);

            // Zero means the pick produced no usable member, and other negative values fail
            // without a message.
            if (ret <= 0)
            {
                if (ret == 0) { RvMessageBox.Error("処理可能な部材が選択されていません。\r\n処理を中止します。"); }
                return Result.Failed;
            }

            List<ElementId> SelAssIds = new List<ElementId>();

            foreach (FamilyInstance famAss in SelList)
            {
                SelAssIds.Add(famAss.Id);
            }

            // One association manager is fetched up front and shared by every analytical element
            // lookup in the loop.
            AnalyticalToPhysicalAssociationManager analyToPhyAssManager;
            analyToPhyAssManager = AnalyticalToPhysicalAssociationManager.GetAnalyticalToPhysicalAssociationManager(DbDoc);

            foreach (ElementId selAssId in SelAssIds)
            {
                // Members are re-read by id, and anything that is not a FamilyInstance is skipped.
                FamilyInstance selectAss = DbDoc.GetElement(selAssId) as FamilyInstance;
                if (selectAss != null)
                {
                    using (Transaction transaction = new Transaction(DbDoc, RvCommon.RvCommonFuncs.MenuCmdAdjustAnalysisLine_AnalyManual))
                    {
                        if (transaction.GetStatus() != TransactionStatus.Started)
                        {
                            transaction.Start();
                            RvCommon.RvCommonFuncs.CreateTransactionWarningSwallower(transaction);
                        }
                        try
                        {
                            AnalyticalElement thisAnalytical = null;
                            // The reference line is read again for each member. Each continue
                            // leaves the using block with the transaction uncommitted, and Revit
                            // rolls back a started transaction that is disposed in that state.
                            if (!RvGeomFuncs.GetAnalyticalElement(DbDoc, analyToPhyAssManager, selFamily, out thisAnalytical) || thisAnalytical == null)
                            {
                                continue;
                            }

                            Curve thisCurve = thisAnalytical.GetCurve();
                            XYZ startPoint = thisCurve.GetEndPoint(0);
                            XYZ endPoint = thisCurve.GetEndPoint(1);

                            // Line.CreateBound makes a bounded segment between the reference end
                            // points, so projections fall on that segment rather than on an
                            // infinite line.
                            Line thisLine = Line.CreateBound(startPoint, endPoint);
                            AnalyticalElement selectAnalytical = null;
                            if (!RvGeomFuncs.GetAnalyticalElement(DbDoc, analyToPhyAssManager, selectAss, out selectAnalytical) || selectAnalytical == null)
                            {
                                continue;
                            }

                            Curve selectCurve = selectAnalytical.GetCurve();
                            XYZ selectStartPoint = selectCurve.GetEndPoint(0);
                            XYZ selectEndPoint = selectCurve.GetEndPoint(1);

                            IntersectionResult selectStartProject = thisLine.Project(selectStartPoint);
                            IntersectionResult selectendProject = thisLine.Project(selectEndPoint);

                            // 交差点がない場合は終了
                            if (selectStartProject == null && selectendProject == null)
                            {
                                continue;
                            }

                            AnalyticalElementSelector pointType = AnalyticalElementSelector.Whole;
                            XYZ projectPoint = XYZ.Zero;

                            if (pointType == AnalyticalElementSelector.Whole)
                            {
                                // 重なっていたら終了
                                if (selectStartProject != null && RvGeomFuncs.IsZero(selectStartProject.Distance))
                                {
                                    continue;
                                }
                                if (selectendProject != null && RvGeomFuncs.IsZero(selectendProject.Distance))
                                {
                                    continue;
                                }

                                // 節点位置を決定
                                if (selectendProject == null)
                                {
                                    pointType = AnalyticalElementSelector.StartOrBase;
                                    projectPoint = selectStartProject.XYZPoint;
                                }
                                else if (selectStartProject == null)
                                {
                                    pointType = AnalyticalElementSelector.EndOrTop;
                                    projectPoint = selectendProject.XYZPoint;
                                }
                                else
                                {
                                    // A CompareDouble result at or below zero selects the start,
                                    // so ties go to the start. Example: start 0.5 away and end 3.0
                                    // away gives StartOrBase and the start's projected point.
                                    if (RvGeomFuncs.CompareDouble(selectStartProject.Distance, selectendProject.Distance) <= 0)
                                    {
                                        pointType = AnalyticalElementSelector.StartOrBase;
                                        projectPoint = selectStartProject.XYZPoint;
                                    }
                                    else
                                    {
                                        pointType = AnalyticalElementSelector.EndOrTop;
                                        projectPoint = selectendProject.XYZPoint;
                                    }
                                }
                            }

                            XYZ selectPoint = null;

                            // selectPoint is the current position of the chosen end and is passed
                            // together with its target projectPoint.
                            if (pointType == AnalyticalElementSelector.StartOrBase)
                            {
                                selectPoint = selectStartPoint;
                            }
                            else
                            {
                                selectPoint = selectEndPoint;
                            }

                            RvGeomFuncs.SetAnalyticalNodeOffset(DbDoc, selectAnalytical, pointType, selectPoint, projectPoint);

                            transaction.Commit();

                        }
                        catch
                        {
                            // Any exception rolls back this member only, and the loop continues
                            // with the next one.
                            transaction.RollBack();
                        }
                    }

                }
            }
            // The completion message appears however many members were actually adjusted.
            RvMessageBox.Info(string.Format("処理が終了しました。"));


            return Autodesk.Revit.UI.Result.Succeeded;
        }
    }
}
