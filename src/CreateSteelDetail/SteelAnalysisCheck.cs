/*
 * Runs a Revit command that finds structural columns and framing members whose analytical lines
 * have no other analytical line within a user-given distance range. ExecuteMain shows a dialog and
 * converts its millimetre range to feet for the nested manager. It then reopens the execution log
 * and calls AnalyticalModelCheck. That method gathers column/post and beam/girder/brace family
 * instances through FetchTargetElements and hands them to the manager. The manager's CheckDistance
 * compares every analytical line with all the others and logs each one that has no neighbour in
 * range. The range must be set before CheckDistance runs, because CheckDistanceTwoCurves reads it
 * for every pair.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using RvGeom;

namespace CreateSteelDetail
{
    [Transaction(TransactionMode.Manual)]
    internal class SteelAnalysisCheck : SteelCommandBase
    {
        /// <summary>
        /// 解析モデルと距離判定マネジメントクラスのインスタンス.
        /// </summary>
        private AnalyticalMdlDstMgr m_AnalyticalMdlDstMgr = new();

        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        public SteelAnalysisCheck()
        {
        }

        /// <summary>
        /// 異常解析線チェックコマンド メイン処理.
        /// </summary>
        /// <param name="commandData">外部コマンドからアプリケーションを操作するために使用するデータ.</param>
        /// <param name="message">コマンドの実行中にエラーが発生したときにセットするメッセージ.</param>
        /// <param name="elements">失敗した場合の要素集合</param>
        /// <returns>コマンド実行結果.</returns>
        public override Result ExecuteMain(ExternalCommandData commandData, ref string message, Autodesk.Revit.DB.ElementSet elements)
        {
            SteelAnalysisCheckDlg dlg = new();
            dlg.DbDoc = this.DbDoc;
            
            // 異常解析線チェックダイアログを表示
            dlg.ShowDialog();

            // Any status other than Result_OK ends the command as Cancelled, without opening a log
            // or checking the model.
            if (dlg.ResultStatus == SteelAnalysisCheckDlg.ResultStatusValue.Result_OK)
            {
                // 実行ログ出力先ディレクトリパス
                string sLogPath = dlg.m_sDestinationPath;

                // 確認範囲取得
                m_AnalyticalMdlDstMgr.dDistanceMin = RvGeomFuncs.MmToFeet(dlg.m_dMin);
                m_AnalyticalMdlDstMgr.dDistanceMax = RvGeomFuncs.MmToFeet(dlg.m_dMax);

                // 実行ログの出力設定
                if (SteelLogOut.Instance.IsOpen())
                {
                    // Any log still open is closed first, so the new log at sLogPath starts a
                    // separate session.
                    SteelLogOut.Instance.LogClose();
                }
                SteelLogOut.Instance.LogOpen(sLogPath, SteelLogOut.GetOutLevelFlg(false), true, true);

                // ログ出力
                string str = $"{dlg.m_dMin:f3} ～ {dlg.m_dMax:f3} [mm]";
                // Records the range in the dialog's millimetres with three decimals, for example
                // "0.000 ～ 10.000 [mm]".
                LogTrace(false, "CheckRange", str);
                
                if (AnalyticalModelCheck())
                {
                    // The log is closed before the completion message is shown. The other branch
                    // also closes it before returning Failed.
                    LogClose(false, true);
                    RvCommon.RvMessageBox.Info("異常解析線チェックが正常に終了しました。", null);
                    return Result.Succeeded;
                }
                LogClose(false, true);
                return Result.Failed;
            }
            return Result.Cancelled;
        }

        /// <summary>
        /// 解析モデルチェック
        /// </summary>
        public bool AnalyticalModelCheck()
        {
            // 対象の要素を取得
            List<SteelDefine.ModelType> elementtypes = new();

            // Columns are filtered by the Column and Post types, and framing by the Beam, Girder
            // and Brace types.
            elementtypes.Add(SteelDefine.ModelType.Column);
            elementtypes.Add(SteelDefine.ModelType.Post);

            m_AnalyticalMdlDstMgr.AddModels(FetchTargetElements(BuiltInCategory.OST_StructuralColumns, elementtypes));

            // The same list is reused for framing, so it must be cleared first, or the framing
            // filter would also accept the column types.
            elementtypes.Clear();
            elementtypes.Add(SteelDefine.ModelType.Beam);
            elementtypes.Add(SteelDefine.ModelType.Girder);
            elementtypes.Add(SteelDefine.ModelType.Brace);

            m_AnalyticalMdlDstMgr.AddModels(FetchTargetElements(BuiltInCategory.OST_StructuralFraming, elementtypes));

            elementtypes.Clear();

            // 対象要素の距離が指定の範囲外だったら結果ファイルにエラーを出力
            m_AnalyticalMdlDstMgr.CheckDistance();
            return true;
        }

        /// <summary>
        /// 対象の要素を取得する
        /// </summary>
        public List<Element> FetchTargetElements(BuiltInCategory category, List<SteelDefine.ModelType> modelTypes)
        {
            // Fetches every family instance in the category, then keeps those that
            // IsStbExportFamily accepts for at least one of the given types.
            List<Element> allElements = FetchElements(typeof(FamilyInstance), category);

            List<Element> targetElements = new List<Element>();

            foreach (Element elem in allElements)
            {
                FamilyInstance fi = elem as FamilyInstance;
                bool isAdd = false;
                foreach (SteelDefine.ModelType modelType in modelTypes)
                {
                    // Matching continues after a hit, but an element that matches several types is
                    // still added only once.
                    if (SteelDefine.Instance.IsStbExportFamily(fi, modelType))
                    {
                        isAdd = true;
                    }
                }
                if (isAdd)
                {
                    targetElements.Add(elem);
                }
            }
            return targetElements;
        }

        /// <summary>
        /// 解析モデルと距離判定マネジメントクラス
        /// </summary>
        private class AnalyticalMdlDstMgr
        {
            /// <summary>
            /// 距離判定の最小値.(フィート)
            /// </summary>
            private double m_dDistanceMin;

            /// <summary>
            /// 距離判定の最大値.(フィート)
            /// </summary>
            private double m_dDistanceMax;

            /// <summary>
            /// 距離判定の最小値.(フィート)
            /// </summary>
            public double dDistanceMin
            {
                get { return m_dDistanceMin; }
                set { m_dDistanceMin = value; }
            }

            /// <summary>
            /// 距離判定の最大値.(フィート)
            /// </summary>
            public double dDistanceMax
            {
                get { return m_dDistanceMax; }
                set { m_dDistanceMax = value; }
            }

            /// <summary>
            /// 対象の要素を保持する
            /// </summary>
            private List<Element> m_Elements = new List<Element>();

            /// <summary>
            /// モデルを追加する
            /// </summary>
            public void AddModel(Element elem)
            {
                m_Elements.Add(elem);
            }

            /// <summary>
            /// モデルを追加する
            /// </summary>
            public void AddModels(List<Element> elems)
            {
                m_Elements.AddRange(elems);
            }

            /// <summary>
            /// 対象の要素距離をチェックする
            /// </summary>
            public void CheckDistance()
            {
                // 構造部材に関連付けられた解析線
                List<KeyValuePair<Element, Curve>> curves = new List<KeyValuePair<Element, Curve>>();
                // Each member's analytical element is looked up through its document's association
                // manager. When the lookup yields no AnalyticalElement, the member is skipped, so
                // it is neither a target nor a neighbour.
                foreach (Element elem in m_Elements)
                {
                    Autodesk.Revit.DB.Structure.AnalyticalToPhysicalAssociationManager mgr
                        = Autodesk.Revit.DB.Structure.AnalyticalToPhysicalAssociationManager.GetAnalyticalToPhysicalAssociationManager(elem.Document);
                    Autodesk.Revit.DB.Structure.AnalyticalElement analytical
                        = elem.Document.GetElement(mgr.GetAssociatedElementId(elem.Id)) as Autodesk.Revit.DB.Structure.AnalyticalElement;
                    if (analytical != null)
                    {
                        curves.Add(new KeyValuePair<Element, Curve>(elem, analytical.GetCurve()));
                    }
                }

                // 他のどの解析線とも範囲内の距離にない解析線を、最も近い解析線までの距離と共に出力する
                foreach (KeyValuePair<Element, Curve> target in curves)
                {
                    // dNearest is the true shortest distance only when no pair was in range. The
                    // inner loop stops at the first in-range pair, and nothing is logged in that
                    // case.
                    double dNearest = Double.MaxValue;
                    bool bInRange = false;
                    foreach (KeyValuePair<Element, Curve> other in curves)
                    {
                        // Pairs are matched by element id, so a line is never compared with
                        // itself.
                        if (other.Key.Id == target.Key.Id)
                        {
                            continue;
                        }
                        double dDistance;
                        if (CheckDistanceTwoCurves(target.Value, other.Value, out dDistance))
                        {
                            bInRange = true;
                            break;
                        }
                        dNearest = Math.Min(dNearest, dDistance);
                    }
                    if (!bInRange)
                    {
                        // With only one analytical line there is nothing to compare, so dNearest
                        // stays at MaxValue and "-" is logged instead of a distance.
                        LogTrace(true, "CheckDistance", "要素ID[{0}] 最も近い解析線までの距離 {1} [mm]", target.Key.Id,
                            dNearest == Double.MaxValue ? "-" : RvGeomFuncs.FeetToMm(dNearest).ToString("f3"));
                    }
                }
            }

            /// <summary>
            /// 対象の2つカーブの距離を計算
            /// </summary>
            public bool CheckDistanceTwoCurves(Curve curveA, Curve curveB, out double dDistance)
            {
                dDistance = Double.MaxValue;

                List<double> dDistances = new List<double>();
                XYZ start1 = curveA.GetEndPoint(0);
                XYZ end1 = curveA.GetEndPoint(1);
                // Each curve is reduced to the straight segment between its end points, so an arc
                // is measured by its chord.
                Line line1 = Line.CreateBound(start1, end1);

                XYZ start2 = curveB.GetEndPoint(0);
                XYZ end2 = curveB.GetEndPoint(1);
                Line line2 = Line.CreateBound(start2, end2);

                // The distance is the smallest of four end-point-to-segment distances. Two
                // segments crossing at mid-span therefore get their smallest end-point distance,
                // not zero. For example, segments (0,0,0)-(2,0,0) and (1,-1,0)-(1,1,0) give 1 ft,
                // not 0.
                dDistances.Add(CheckDistancePointLine(start1, line2));
                dDistances.Add(CheckDistancePointLine(end1, line2));
                dDistances.Add(CheckDistancePointLine(start2, line1));
                dDistances.Add(CheckDistancePointLine(end2, line1));

                dDistance = dDistances.Min();

                // 指定された範囲の中だったら出力なし
                if (dDistance >= m_dDistanceMin && dDistance <= m_dDistanceMax)
                {
                    return true;
                }
                return false;
            }

            /// <summary>
            /// 対象部材の直線と点の距離を計算
            /// </summary>
            public double CheckDistancePointLine(XYZ point, Line line)
            {
                // Project on a bound line returns the nearest point on the segment. A point lying
                // beyond an end is therefore measured to that end point.
                var result = line.Project(point);

                return result.Distance;
            }
        }
    }
}
