/*
 * Turns the document's Revit grids into the grid, crossing and node data used by the steel export.
 * Grids that are not straight lines are dropped, and names used more than once are cut down to one
 * grid. The rest are registered in a grid manager, with priority flags read from stored settings.
 * Columns are grouped into connected stacks, and dummy grids may be added at columns, girder ends
 * and braces. Grid crossings are then computed and repeated on every level. The node helpers add
 * nodes to m_stb and record each node id under its grids and level, in maps that ProcessGrid sets
 * up, so ProcessGrid must run first. ProcessItem then runs the column, girder/post and brace
 * passes in order.
 */
using ASBRA = Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;

using CalStbCLI;
using System;
using System.Collections.Generic;
using System.Linq;

using static CreateSteelDetail.SteelExport;
using Autodesk.Revit.DB;
using static CreateSteelDetail.SteelCommandBase;

namespace CreateSteelDetail
{
    partial class SteelExport : SteelCommandBase
    {
        /// <summary>
        /// 通り芯の処理
        /// </summary>
        /// <returns></returns>
        private bool ProcessGrid()
        {
            // Both maps are rebuilt on every call. AddGridLevel reads m_gridNodeIds[grid] with the
            // indexer, so every grid must get an entry in the loops further down before any node
            // is added.
            m_gridNodeIds = new Dictionary<RvCommon.RvGrid, HashSet<int>>();
            this.m_levelNodeIds = new Dictionary<long, HashSet<int>>();

            // A new manager is made on each run, so grids from an earlier export do not carry
            // over.
            m_GridMgr = new RvCommon.RvGridManager();
            var gridElems = FetchElements(typeof(Grid), BuiltInCategory.OST_Grids);
            // After this call the list holds only grids whose curve is a Line, with at most one
            // grid per name.
            DeduplicateGridName(ref gridElems);

            //通芯優先設定をDBから取得
            SteelCreateDataStorage.CommonData01 commonData01 = new SteelCreateDataStorage.CommonData01();
            // The priority list comes from the common data stored in DbDoc. It may be null, which
            // the check inside the loop allows for.
            SteelCreateDataStorage.Instance.GetCommonData01(ref commonData01, this.DbDoc);
            List<ElementId> linkPriorityGridIds = commonData01.vLinkPriorityGridIds;


            foreach (Element gridElem in gridElems)
            {
                // 優先通芯はaxisTagFlgを立てる
                bool axisTagFlg = false;

                if (linkPriorityGridIds != null && linkPriorityGridIds.Contains(gridElem.Id))
                {
                    axisTagFlg = true;
                }

                // Each grid is registered with the rounding tolerance m_dTouriMarumeAlw. The flag
                // is true only for grids whose Id is in the stored priority list.
                this.m_GridMgr.CreateGrid((Grid)gridElem, this.m_dTouriMarumeAlw, axisTagFlg);
            }

            // 柱連ごとのﾘｽﾄを作成
            var connectedColumns = new List<ColumnConnected>();
            // m_honColumnInfosを下階から上階で柱連毎にリスト分けをする
            Dictionary<ElementId, ColumnInfo> zColmInfos = new Dictionary<ElementId, ColumnInfo>();

            // Dictionary.Add throws ArgumentException if two entries share an instance Id, so each
            // column instance must appear only once in m_honColumnInfo.
            foreach (ColumnInfo colInfo in this.m_honColumnInfo)
            {
                zColmInfos.Add(colInfo.m_Inst.Id, colInfo);
            }

            // The loop ends only when ConnectColumn has taken every entry out of zColmInfos. Each
            // pass builds one column stack from entries it removes.
            while (0 < zColmInfos.Count)
            {

                var zColmCon = new ColumnConnected();
                zColmCon.ConnectColumn(ref zColmInfos);
                connectedColumns.Add(zColmCon);
            }

            // If dummy grid creation fails, the exception is only logged. Export continues with
            // the grids registered up to that point.
            try
            {
                this.CreateDummyGrid(connectedColumns);
            }
            catch (Exception ex)
            {
                string strMsg = string.Format("自動通芯作成処理で例外が発生しました。{0}", ex.Message);
                SteelCommandBase.LogTrace(true, SteelLogOut.HeaderExportGrid, strMsg);
            }

            // This runs after CreateDummyGrid so that dummy grids also get an empty node-id set.
            // Dictionary.Add throws if the same RvGrid appears in more than one direction list.
            foreach (var grid in this.m_GridMgr.GetList(RvCommon.RvGrid.enDir.X).Values)
            {
                m_gridNodeIds.Add(grid, new HashSet<int>());
            }
            foreach (var grid in this.m_GridMgr.GetList(RvCommon.RvGrid.enDir.Y).Values)
            {
                m_gridNodeIds.Add(grid, new HashSet<int>());
            }
            foreach (var grid in this.m_GridMgr.GetList(RvCommon.RvGrid.enDir.N).Values)
            {
                m_gridNodeIds.Add(grid, new HashSet<int>());
            }


            // Both crossing managers use the same rounding tolerance as the grid manager.
            this.m_XYCrossNodeMgr = new XYCrossNodeMgr(this.m_dTouriMarumeAlw);
            this.m_CrossNodeMgr = new CrossNodeMgr(this.m_dTouriMarumeAlw);

            //
            // グリッド交点生成
            //
            foreach (var grid in this.m_GridMgr.GetList(RvCommon.RvGrid.enDir.X).Values)
            {
                // The grid curve is cloned before MakeUnbound, so the registered curve stays
                // bounded. The crossing is found on the infinite lines, which means grids that
                // stop short of each other still produce a node.
                Curve gCurve = grid.Curve.Clone();
                gCurve.MakeUnbound();

                foreach (var grid2 in this.m_GridMgr.GetList(RvCommon.RvGrid.enDir.Y).Values)
                {
                    Curve gCurve2 = grid2.Curve.Clone();
                    gCurve2.MakeUnbound();

                    IntersectionResultArray intersectResult;
                    // Only the first intersection result is used. Its X and Y are converted from
                    // feet to mm and stored as a UV point, and Z is dropped.
                    if (gCurve.Intersect(gCurve2, out intersectResult) == SetComparisonResult.Overlap)
                    {
                        IntersectionResult rIntsec = intersectResult[0];
                        double dx = RvGeom.RvGeomFuncs.FeetToMm(rIntsec.XYZPoint[0]);
                        double dy = RvGeom.RvGeomFuncs.FeetToMm(rIntsec.XYZPoint[1]);

                        UV pntIntsec = new UV(dx, dy);
                        m_XYCrossNodeMgr.AddNode(grid, grid2, pntIntsec);
                    }
                }
            }

            // N grids are not made unbound here. A crossing with another N grid is found only
            // where the two bounded segments actually meet.
            foreach (var ngrid in this.m_GridMgr.GetList(RvCommon.RvGrid.enDir.N).Values)
            {
                Curve ngCurve = ngrid.Curve.Clone();

                // AllGrids covers X, Y and N grids. Each pair of N grids is therefore visited
                // twice, once from each side.
                foreach (var grid in this.m_GridMgr.AllGrids)
                {
                    // Intersecting a grid with itself would not give a single point, so it is
                    // skipped.
                    if (ngrid == grid) continue;

                    Curve gridCurve = grid.Curve.Clone();

                    double dummy;
                    // axisType is 1 for a grid running along ±Y, 2 for one along ±X and 0
                    // otherwise. Only axis-parallel grids are extended, and the type is passed on
                    // to AddNodeOnNNM.
                    int axisType = GetAxisType(gridCurve, out dummy);
                    if (axisType != 0)
                    {
                        gridCurve.MakeUnbound();
                    }

                    IntersectionResultArray intersectResult;
                    if (ngCurve.Intersect(gridCurve, out intersectResult) == SetComparisonResult.Overlap)
                    {
                        IntersectionResult rIntsec = intersectResult[0];
                        double dx = RvGeom.RvGeomFuncs.FeetToMm(rIntsec.XYZPoint[0]);
                        double dy = RvGeom.RvGeomFuncs.FeetToMm(rIntsec.XYZPoint[1]);

                        UV pntIntsec = new UV(dx, dy);
                        m_XYCrossNodeMgr.AddNodeOnNNM(ngrid, grid, axisType, pntIntsec);
                    }
                }
            }

            // SetPriority runs once all X/Y and N crossings have been added.
            this.m_XYCrossNodeMgr.SetPriority();

            // 芯ズレ設置
            foreach (var conCol in connectedColumns)
            {
                var colm = conCol.GetMain();
                // The crossing nearest to the main column's second end point, in mm, is searched
                // with no grid constraints and with both flags true.
                XYCrossNode col_xyNode = this.m_XYCrossNodeMgr.FindNearCrossNode(conCol.GetMain().m_SE[1].m_XYZMM, null, null, null, true, true);
                conCol.m_xyNode = col_xyNode;

                // The match flag is set only for stacks that are not setbacks. The tolerance is
                // half the larger plan width of the column's bounding box. Example: widths of 0.5
                // ft and 0.4 ft give 76.2 mm and 60.96 mm, so the crossing must lie within 76.2 mm
                // in both U and V.
                if (!conCol.IsSetback())
                {
                    double dXWidthMm = RvGeom.RvGeomFuncs.FeetToMm(colm.m_dMinMax[1, 0] - colm.m_dMinMax[0, 0]) / 2;
                    double dYWidthMm = RvGeom.RvGeomFuncs.FeetToMm(colm.m_dMinMax[1, 1] - colm.m_dMinMax[0, 1]) / 2;
                    double dwMax = dXWidthMm > dYWidthMm ? dXWidthMm : dYWidthMm;

                    conCol.m_bXYMutch = 0 == RvGeom.RvGeomFuncs.CompareDouble(col_xyNode.UV.U, colm.m_SE[1].m_XYZMM.X, dwMax) &&
                        0 == RvGeom.RvGeomFuncs.CompareDouble(col_xyNode.UV.V, colm.m_SE[1].m_XYZMM.Y, dwMax);
                }
            }

            //
            // 交点生成
            //
            foreach (var level in this.LevelMgr.Values)
            {
                // Every level gets a node-id set, even if no node is ever registered on it.
                long levelID = level.Id.Value;
                if (!m_levelNodeIds.ContainsKey(levelID))
                {
                    m_levelNodeIds[levelID] = new HashSet<int>();
                }

                // Each XY crossing is added once per level, so the crossing manager ends up
                // holding crossings × levels entries.
                foreach (var node in m_XYCrossNodeMgr.XYCrossList)
                {
                    m_CrossNodeMgr.AddNode(node, level);
                }
            }

            return true;
        }

        /// <summary>
        /// 通芯リストから名前が重複している物を一件取り出す
        /// </summary>
        /// <param name="gridElems">通芯リスト</param>
        /// <returns>処理結果(成功時:true)</returns>
        private bool DeduplicateGridName(ref List<Element> gridElems)
        {
            //
            // 線上にない通芯は外す
            //
            List<Element> rtnElems = new List<Element>();
            // The foreach casts each Element to Grid, which matches FetchElements being asked for
            // typeof(Grid).
            foreach (Grid element in gridElems)
            {
                // Arc and other non-line grids are logged and left out of the export.
                if (!(element.Curve is Autodesk.Revit.DB.Line))
                {
                    string messasge = string.Format("通り芯(名前:{0} ID:{1})は線分でないので出力対象外です。", element.Name, element.Id);
                    SteelCommandBase.LogTrace(true, SteelLogOut.HeaderExportGrid, messasge);
                }
                else
                {
                    rtnElems.Add(element);
                }
            }
            gridElems = rtnElems;

            //
            // 通芯ごとの重複を剥がす
            //
            Dictionary<string, HashSet<Grid>> gridMap = new Dictionary<string, HashSet<Grid>>();
            {
                // In the first pass grids are grouped by Name, and overlapActive records whether
                // any name occurred twice. If no name repeats, the method returns with the
                // line-only list already in place.
                bool overlapActive = false;
                foreach (Grid element in gridElems)
                {
                    // Gridの同名の有無を判定
                    if (gridMap.ContainsKey(element.Name))
                    {
                        overlapActive = true;
                    }
                    else
                    {
                        HashSet<Grid> elem = new HashSet<Grid>();
                        gridMap.Add(element.Name, elem);
                    }
                    gridMap[element.Name].Add(element);
                }

                // 重複有りなし判定
                if (!overlapActive)
                {
                    // 重複なし
                    return true;
                }
            }

            {
                // The list is rebuilt from the map, one grid per name, in the map's key
                // enumeration order.
                gridElems.Clear();
                foreach (var name in gridMap.Keys)
                {

                    // A name with a single grid keeps that grid; the loop simply takes the set's
                    // only element.
                    if (gridMap[name].Count() == 1)
                    {
                        foreach (var elem in gridMap[name])
                        {
                            gridElems.Add(elem);
                            break;
                        }
                        continue;
                    }
                    else if (gridMap[name].Count() > 1)
                    {
                        SteelCommandBase.LogTrace(false, SteelLogOut.HeaderExportGrid, "ｸﾞﾘｯﾄﾞ名({0})が重複しています。出力対象ｸﾞﾘｯﾄﾞを一つに絞ります。", new object[] { name });

                        // X軸またはY軸に平行な通芯を優先する
                        bool breakActive = false;
                        // For a repeated name, the first grid the set yields whose direction is ±X
                        // or ±Y wins. The direction is the normalized vector between its two end
                        // points.
                        foreach (var elem in gridMap[name])
                        {
                            Curve curve = elem.Curve;
                            // The end points are converted to mm before normalizing. Scaling does
                            // not change the unit direction.
                            XYZ point = RvGeom.RvGeomFuncs.FeetToMm(curve.GetEndPoint(0));
                            XYZ point1 = RvGeom.RvGeomFuncs.FeetToMm(curve.GetEndPoint(1));
                            XYZ diff = RvGeom.RvGeomFuncs.GetNormalVector(point, point1);

                            if (diff.IsAlmostEqualTo(XYZ.BasisY) || diff.Negate().IsAlmostEqualTo(XYZ.BasisY) ||
                                diff.IsAlmostEqualTo(XYZ.BasisX) || diff.Negate().IsAlmostEqualTo(XYZ.BasisX))
                            {
                                gridElems.Add(elem);
                                breakActive = true;
                                break;
                            }
                        }
                        // If none of the same-named grids is axis-parallel, the first one the set
                        // yields is kept.
                        if (!breakActive)
                        {
                            // 見つからないときは最初に探した物を使う。
                            foreach (var elem in gridMap[name])
                            {
                                gridElems.Add(elem);
                                break;
                            }
                        }
                    }
                }
            }

            // True is returned on both paths, so callers cannot tell from the result whether
            // duplicates were removed.
            return true;
        }

        /// <summary>
        /// 自動通り芯生成
        /// </summary>
        /// <param name="connectedColumns">柱連</param>
        /// <returns>なし:0/0以外</returns>
        private int CreateDummyGrid(List<ColumnConnected> connectedColumns)
        {
            // result is never reassigned, so the method returns 0 on every path that completes.
            int result = 0;

            // With both options off, no dummy grids are made.
            if (!OptionCreateDumGrid && !OptionCreateBraceGrid)
            {
                // ダミー通芯作成サポートオフ
                return result;
            }

            //
            // 上柱を基準にダミー通芯作成
            //
            if (OptionCreateDumGrid)
            {
                foreach (var colC in connectedColumns)
                {
                    // One dummy-grid check is made per column stack, at the main column's second
                    // end point in feet.
                    CreateDummyGridForColm(colC.GetMain().m_SE[1].m_XYZFeet);
                }

                //
                // 上下節点接合部情報作成の場合
                //
                if (this.ImportProcessMode == SteelImport.enProcessMode.SingleCreatePanelZone)
                {
                    //
                    // 梁両端にダミーグリッドを作成する
                    // 1.柱情報から作成したダミーグリッドを除く
                    // 2.梁軸方向と一致する向きに対して作成する
                    //
                    foreach (var girder in m_girderInfos)
                    {
                        // ① 梁始終のX or Y 軸方向を求める
                        int nDir = -1;
                        // nDir is 0 when the girder's start and end X match within AlwAnalysis,
                        // and 1 when their Y values match. Otherwise it stays -1, and no direction
                        // is skipped for that girder.
                        if (0 == RvGeom.RvGeomFuncs.CompareDouble(girder.m_SE[0].m_XYZMM.X, girder.m_SE[1].m_XYZMM.X, RvGeom.RvGeomFuncs.AlwAnalysis))
                        {
                            nDir = 0;
                        }
                        else if (0 == RvGeom.RvGeomFuncs.CompareDouble(girder.m_SE[0].m_XYZMM.Y, girder.m_SE[1].m_XYZMM.Y, RvGeom.RvGeomFuncs.AlwAnalysis))
                        {
                            nDir = 1;
                        }

                        // ② 梁始終のダミー通芯作成
                        for (int i = 0; i < 2; i++)
                        {
                            // 接合部情報が存在している場合は処理を行わない
                            if (girder.m_SE[i].m_JointForPanelZone != null) continue;

                            // nDir is passed as the skip index. For a girder whose end X values
                            // match, nDir is 0, so no direction-0 dummy grid is made at its ends.
                            CreateDummyGridForColm(girder.m_SE[i].m_XYZFeet, nDir);
                        }
                    }

                }


            }

            //
            // ブレース対応ダミー通芯
            //
            if (OptionCreateBraceGrid)
            {
                // Only braces whose GetBraceType() returns 1 are examined.
                foreach (var bci in m_braceInfos)
                {
                    SteelBrace sb = new SteelBrace(bci.m_Inst);

                    if (sb.GetBraceType() == 1)
                    {
                        //
                        // はり回りﾌﾞﾚｰｽでないかのﾁｪｯｸ
                        //
                        double[] d = new double[2];
                        // d holds the absolute plan offsets in mm between the brace ends along X
                        // and along Y.
                        d[0] = Math.Abs(bci.m_SE[0].m_XYZMM.X - bci.m_SE[1].m_XYZMM.X);
                        d[1] = Math.Abs(bci.m_SE[0].m_XYZMM.Y - bci.m_SE[1].m_XYZMM.Y);

                        int nAxisTypr = 0;
                        // If both offsets are under the tolerance, the larger one picks the type:
                        // a Y offset larger by more than AlwPnt gives 0, an X offset larger by
                        // more than AlwPnt gives 1, and near-equal offsets skip the brace.
                        // Otherwise type 0 means X is constant, type 1 means Y is constant, and a
                        // brace offset along both is skipped. Example: with a tolerance of 50, d =
                        // (10, 3000) gives type 0.
                        if (d[0] < m_dTouriMarumeAlw && d[1] < m_dTouriMarumeAlw)
                        {
                            // 軸と平行でない
                            if (d[1] - d[0] > RvGeom.RvGeomFuncs.AlwPnt)
                            {
                                nAxisTypr = 0;
                            }
                            else if (d[0] - d[1] > RvGeom.RvGeomFuncs.AlwPnt)
                            {
                                nAxisTypr = 1;
                            }
                            else
                            {
                                continue;
                            }
                        }
                        else if (d[0] < m_dTouriMarumeAlw)
                        {
                            // X軸と平行
                            nAxisTypr = 0;
                        }
                        else if (d[1] < m_dTouriMarumeAlw)
                        {
                            // Y軸と平行
                            nAxisTypr = 1;
                        }
                        else continue;

                        //
                        // 指定座標の通り芯確認
                        //
                        bool bExist = true;
                        // dTarget holds both ends' coordinates along the axis that stays constant
                        // for the chosen type.
                        double[] dTarget = new double[2];
                        if (nAxisTypr == 0)
                        {
                            dTarget[0] = bci.m_SE[0].m_XYZMM.X;
                            dTarget[1] = bci.m_SE[1].m_XYZMM.X;
                        }
                        else if (nAxisTypr == 1)
                        {
                            dTarget[0] = bci.m_SE[0].m_XYZMM.Y;
                            dTarget[1] = bci.m_SE[1].m_XYZMM.Y;
                        }

                        // The keys of the direction list selected by nAxisTypr are compared as
                        // coordinates in mm. If one grid lies within the tolerance of both ends,
                        // no dummy grid is needed.
                        foreach (var item in m_GridMgr.GetList((RvCommon.RvGrid.enDir)nAxisTypr).Keys)
                        {
                            if ((Math.Abs(dTarget[0] - item) < m_dTouriMarumeAlw)
                                && (Math.Abs(dTarget[1] - item) < m_dTouriMarumeAlw))
                            {
                                bExist = false;
                                break;
                            }
                        }

                        //
                        // 始終端が同じ通芯上にあるか確認
                        //
                        if (bExist)
                        {
                            // A second check looks for any grid of the same direction that
                            // GetPointOnGrid finds at both ends. Such a shared grid also cancels
                            // the dummy.
                            HashSet<RvCommon.RvGrid> g1 = m_GridMgr.GetPointOnGrid((RvCommon.RvGrid.enDir)nAxisTypr, bci.m_SE[0].m_XYZMM, m_dTouriMarumeAlw);
                            HashSet<RvCommon.RvGrid> g2 = m_GridMgr.GetPointOnGrid((RvCommon.RvGrid.enDir)nAxisTypr, bci.m_SE[1].m_XYZMM, m_dTouriMarumeAlw);

                            foreach (var item in g1)
                            {
                                if (g2.Contains(item))
                                {
                                    bExist = false;
                                    break;
                                }
                            }
                        }

                        double dCoordinate;

                        // The dummy grid is placed at the start point's X for type 0, or its Y for
                        // type 1. This value is in feet, while the checks above used mm.
                        if (bExist)
                        {
                            if (nAxisTypr == 0)
                            {
                                dCoordinate = bci.m_SE[0].m_XYZFeet.X;
                            }
                            else
                            {
                                dCoordinate = bci.m_SE[0].m_XYZFeet.Y;
                            }

                            //
                            // 通り芯生成
                            //
                            m_GridMgr.CreateDummyGrid((RvCommon.RvGrid.enDir)nAxisTypr, dCoordinate, m_dTouriMarumeAlw);
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// 柱ごとのダミー通芯生成処理
        /// </summary>
        /// <param name="xyzFeet">対象座標</param>
        /// <param name="nSkip">スキップ対象X:0/Y:1</param>
        private void CreateDummyGridForColm(XYZ xyzFeet, int nSkip = -1)
        {
            // ptFeet may be moved by MarumeToGridIntersect to a nearby grid crossing. The dummy
            // grid coordinates are taken from the moved point.
            XYZ ptFeet = xyzFeet;

            //
            // 交点を対象にダミー通芯を作成対象か判定する
            //
            bool[] bDummyActive = { false, false };

            // When the point was snapped to a crossing (1), N grids through it are looked up with
            // the tight AlwAnalysis tolerance. Otherwise the looser rounding tolerance is used.
            int nontact = MarumeToGridIntersect(ref ptFeet);
            XYZ pntMm = RvGeom.RvGeomFuncs.FeetToMm(ptFeet);
            HashSet<RvCommon.RvGrid> sGrid;
            if (nontact == 1)
            {
                sGrid = m_GridMgr.GetPointOnGrid(RvCommon.RvGrid.enDir.N, pntMm, RvGeom.RvGeomFuncs.AlwAnalysis);
            }
            else
            {
                sGrid = m_GridMgr.GetPointOnGrid(RvCommon.RvGrid.enDir.N, pntMm, m_dTouriMarumeAlw);
            }

            foreach (var nGrid in sGrid)
            {
                // An N grid whose |X| direction component is at least its |Y| component (compared
                // with AlwAngle) blocks direction 1; otherwise it blocks direction 0. Example:
                // direction (0.8, 0.6) blocks index 1.
                XYZ pt = RvGeom.RvGeomFuncs.GetNormalVector(nGrid.Curve.GetEndPoint(0), nGrid.Curve.GetEndPoint(1));
                if (0 <= RvGeom.RvGeomFuncs.CompareDouble(Math.Abs(pt.X), Math.Abs(pt.Y), RvGeom.RvGeomFuncs.AlwAngle))
                {
                    bDummyActive[1] = true;
                }
                else
                {
                    bDummyActive[0] = true;
                }
            }

            //
            // ダミー通芯作成
            //
            for (int i = 0; i < 2; i++)
            {
                // A dummy grid in direction i is made only if no N grid blocks it, i is not the
                // skip index, and GetNearGrid finds no existing grid of that direction near the
                // point.
                if (!bDummyActive[i])
                {
                    if (i != nSkip && null == m_GridMgr.GetNearGrid((RvCommon.RvGrid.enDir)i, pntMm, false))
                    {
                        double dCoordinate = i == 0 ? ptFeet.X : ptFeet.Y;
                        m_GridMgr.CreateDummyGrid((RvCommon.RvGrid.enDir)i, dCoordinate, m_dTouriMarumeAlw);
                    }
                }
            }
        }

        /// <summary>
        /// 丸め対象交点算出
        /// </summary>
        /// <param name="PntFeet"></param>
        /// <returns>交点:1/通り心近く:0</returns>
        private int MarumeToGridIntersect(ref XYZ PntFeet)
        {
            // The method returns 0 and leaves the point unchanged unless it sits near more than
            // one grid. If both an X and a Y grid are near, it also returns 0, since the point
            // already lies at an orthogonal crossing.
            int result = 0;

            RvCommon.RvGrid nxGrid = m_GridMgr.GetNearGrid(RvCommon.RvGrid.enDir.X, RvGeom.RvGeomFuncs.FeetToMm(PntFeet), false);
            RvCommon.RvGrid nyGrid = m_GridMgr.GetNearGrid(RvCommon.RvGrid.enDir.Y, RvGeom.RvGeomFuncs.FeetToMm(PntFeet), false);
            int dirX = null != nxGrid ? 1 : 0;
            int dirY = null != nyGrid ? 1 : 0;

            // N grids count as through the point if GetPointOnGrid finds them within the rounding
            // tolerance.
            HashSet<RvCommon.RvGrid> nGrids = m_GridMgr.GetPointOnGrid(RvCommon.RvGrid.enDir.N, RvGeom.RvGeomFuncs.FeetToMm(PntFeet), m_dTouriMarumeAlw);

            if ((dirX + dirY) > 1)
            {
                return result;
            }

            if ((nGrids.Count + dirX + dirY) > 1)
            {
                HashSet<XYZ> xyzs = new HashSet<XYZ>();

                // With exactly one of X or Y near, every crossing of that grid with each nearby N
                // grid becomes a candidate.
                if (dirX + dirY == 1)
                {
                    RvCommon.RvGrid sGrid = dirX == 1 ? nxGrid : nyGrid;

                    foreach (var nGrid in nGrids)
                    {
                        Curve nCurve = nGrid.Curve.Clone();
                        Curve sCurve = sGrid.Curve.Clone();

                        nCurve.MakeUnbound();
                        sCurve.MakeUnbound();

                        IntersectionResultArray intersectResult;
                        if (nCurve.Intersect(sCurve, out intersectResult) == SetComparisonResult.Overlap)
                        {
                            IntersectionResult rIntsec = intersectResult[0];
                            double dx = rIntsec.XYZPoint[0];
                            double dy = rIntsec.XYZPoint[1];
                            // Candidates stay in feet, and they keep the input point's Z, so the
                            // distance comparison below acts as a plan distance.
                            XYZ pt = new XYZ(dx, dy, PntFeet.Z);

                            xyzs.Add(pt);
                        }
                    }
                }
                // The nested loops also pair each N grid with itself, but only Overlap results are
                // collected.
                if (nGrids.Count() > 1)
                {
                    foreach (var nGrid in nGrids)
                    {
                        foreach (var nGrid2 in nGrids)
                        {
                            Curve nCurve = nGrid.Curve.Clone();
                            Curve nCurve2 = nGrid2.Curve.Clone();

                            nCurve.MakeUnbound();
                            nCurve2.MakeUnbound();

                            IntersectionResultArray intersectResult;
                            if (nCurve.Intersect(nCurve2, out intersectResult) == SetComparisonResult.Overlap)
                            {
                                IntersectionResult rIntsec = intersectResult[0];
                                double dx = rIntsec.XYZPoint[0];
                                double dy = rIntsec.XYZPoint[1];
                                XYZ pt = new XYZ(dx, dy, PntFeet.Z);

                                xyzs.Add(pt);
                            }
                        }
                    }
                }

                //
                // 交点のうち現在のポイントから一番近い交点を求める
                //
                double dNearDist = double.MaxValue;
                // The input point is replaced by the nearest candidate, and 1 is returned. If no
                // crossing was found, the point is unchanged and 0 is returned.
                XYZ nearPoint = null;
                foreach (var pt in xyzs)
                {
                    double dDist = PntFeet.DistanceTo(pt);
                    if (dNearDist > dDist)
                    {
                        dNearDist = dDist;
                        nearPoint = pt;
                    }
                }
                if (null != nearPoint)
                {
                    PntFeet = nearPoint;
                    result = 1;
                }
            }
            return result;
        }

        /// <summary>
        /// 節点のSTBノードを追加
        /// </summary>
        /// <param name="point">作成元座標</param>
        /// <param name="kind">節点種別</param>
        /// <param name="xgrid">対象直交座標(ｸﾞﾘｯﾄﾞ座標対象[X])</param>
        /// <param name="ygrid">対象直交座標(ｸﾞﾘｯﾄﾞ座標対象[Y])</param>
        /// <param name="level">対象レベル</param>
        /// <param name="NGrids">N方向通り芯の無い交点情報</param>
        /// <returns>追加したインスタンス</returns>
        private NodeInfo AddStbNode(XYZ point, KIND_NODE_CLI kind, RvCommon.RvGrid xgrid, RvCommon.RvGrid ygrid, Level level, HashSet<RvCommon.RvGrid> NGrids = null, int nIdMember = int.MinValue)
        {
            // The node is first searched in m_stb within AlwAnalysis. If it is found and already
            // cached in m_NodeInfos, the cached NodeInfo is returned, and the kind, grids and
            // level passed in are ignored.
            int nodeId = -1;

            nodeId = m_stb.FindNode(point.X, point.Y, point.Z, RvGeom.RvGeomFuncs.AlwAnalysis);

            // A node found in m_stb but not cached gets a new NodeInfo. AddGridLevel is not called
            // for it, so it is not recorded under any grid or level here.
            if (0 <= nodeId)
            {
                if (m_NodeInfos.ContainsKey(nodeId))
                {
                    return m_NodeInfos[nodeId];
                }
            }
            else
            {
                // Only a newly added node is recorded under its grids and level. nIdMember
                // defaults to int.MinValue when no member id is given.
                nodeId = m_stb.AddNode(point.X, point.Y, point.Z, false, kind.ToString(), nIdMember);
                AddGridLevel(nodeId, xgrid, ygrid, level, NGrids);
            }

            var nInfo = new NodeInfo();
            nInfo.m_NodeId = nodeId;
            nInfo.m_Point = point;
            nInfo.m_Kind = kind;
            nInfo.m_XGrid = xgrid;
            nInfo.m_YGrid = ygrid;
            nInfo.m_Level = level;
            // NGrids is copied into a new set, so later changes to the caller's set do not alter
            // the stored node.
            if (NGrids != null)
                nInfo.m_NGrids = new HashSet<RvCommon.RvGrid>(NGrids);
            nInfo.m_IdMember = nIdMember;

            m_NodeInfos.Add(nodeId, nInfo);

            return nInfo;
        }

        /// <summary>
        /// 通り芯、Revitのレベルに節点番号を保存する
        /// </summary>
        /// <param name="nNodeId">節点番号</param>
        /// <param name="xgrid">対象直交座標(ｸﾞﾘｯﾄﾞ座標対象[X])</param>
        /// <param name="ygrid">対象直交座標(ｸﾞﾘｯﾄﾞ座標対象[Y])</param>
        /// <param name="level">対象レベル</param>
        /// <param name="NGrids">N方向通り芯の無い交点情報</param>
        private void AddGridLevel(int nNodeId, RvCommon.RvGrid xgrid, RvCommon.RvGrid ygrid, Level level, HashSet<RvCommon.RvGrid> NGrids)
        {
            // Every grid passed in must already have an entry from ProcessGrid. Reading
            // m_gridNodeIds[grid] throws KeyNotFoundException otherwise. Null grids and a null
            // NGrids set are skipped.
            if (null != NGrids)
            {
                foreach (var grid in NGrids)
                {
                    this.m_gridNodeIds[grid].Add(nNodeId);
                }
            }

            if (null != xgrid)
            {
                this.m_gridNodeIds[xgrid].Add(nNodeId);
            }

            if (null != ygrid)
            {
                this.m_gridNodeIds[ygrid].Add(nNodeId);
            }

            if (null != level)
            {
                // Level sets are created on demand, keyed by the level's ElementId value.
                long levelID = level.Id.Value;
                if (!this.m_levelNodeIds.ContainsKey(levelID))
                {
                    this.m_levelNodeIds[levelID] = new HashSet<int>();
                }
                this.m_levelNodeIds[levelID].Add(nNodeId);
            }
        }

        /// <summary>
        /// 節種類をOtherにした際の節点作成関数
        /// </summary>
        /// <param name="point">節作成座標(単位：内部単位のfeet)</param>
        /// <param name="level">レベル(nullの場合は座標から近いレベルを求める)</param>
        /// <returns></returns>
        private NodeInfo AddStbNodeKindOther(XYZ point, Level level = null, bool bNullLevel = false)
        {
            // The nearest grids are found with priority on and with no end-node constraints.
            RvCommon.RvGrid xGrid = null;
            RvCommon.RvGrid yGrid = null;
            HashSet<RvCommon.RvGrid> nGrids = new HashSet<RvCommon.RvGrid>();
            GetNearGrids(point, ref xGrid, ref yGrid, ref nGrids, true, null, null);

            // If no level is given, the nearest level within m_dKaiMarumeAlw is used. bNullLevel =
            // true keeps the level null, so the node is recorded under no level.
            if (null == level && !bNullLevel)
                level = LevelMgr.GetNearLevel(point.Z, m_dKaiMarumeAlw);

            return AddStbNode(point, KIND_NODE_CLI.Other, xGrid, yGrid, level, nGrids);
        }

        /// <summary>
        /// 近くの通り芯を取得する。
        /// 交点が一番近い場合は、交点の通り芯を、次がN方向の場合はすべてのＮ方向の通り芯も含める
        /// </summary>
        /// <param name="xyz"></param>
        /// <param name="xGrid"></param>
        /// <param name="yGrid"></param>
        /// <param name="nGrids"></param>
        private void GetNearGrids(XYZ xyz, ref RvCommon.RvGrid xGrid, ref RvCommon.RvGrid yGrid, ref HashSet<RvCommon.RvGrid> nGrids, bool bPriority = false, NodeInfo stNode = null, NodeInfo edNode = null)
        {
            // 始終端の節点に共通する通芯を使う
            if (stNode != null && edNode != null)
            {
                // When both end nodes are given, an X or Y grid is kept only if both nodes share
                // it; two null grids compare equal and keep null. N grids are kept only if both
                // nodes have them.
                if (stNode.m_XGrid == edNode.m_XGrid) xGrid = stNode.m_XGrid;
                if (stNode.m_YGrid == edNode.m_YGrid) yGrid = stNode.m_YGrid;
                if (stNode.m_NGrids != null && edNode.m_NGrids != null)
                {
                    foreach (var nGrid1 in stNode.m_NGrids)
                    {
                        foreach (var nGrid2 in edNode.m_NGrids)
                        {
                            if (nGrid1 == nGrid2)
                            {
                                nGrids.Add(nGrid1);
                            }
                        }
                    }
                }
            }

            // The grids gathered so far constrain the search for the nearest crossing, and
            // bPriority is passed through.
            var cross = m_XYCrossNodeMgr.FindNearCrossNode(xyz, xGrid, yGrid, nGrids, bPriority, false);

            // If no crossing is found but the end nodes already supplied a grid, those grids are
            // the result. Otherwise the single nearest X, Y or N grid is chosen.
            if (cross == null)
            {
                // 求まらない場合
                // 自身で求める
                if ((xGrid == null ? 0 : 1) + (yGrid == null ? 0 : 1) + (nGrids.Count()) > 0)
                {
                    // 通芯情報により作成を行う
                    return;
                }

                double xdist, ydist, ndist;
                RvCommon.RvGrid nearX = m_GridMgr.GetNearGrid(RvCommon.RvGrid.enDir.X, xyz, out xdist, bPriority);
                RvCommon.RvGrid nearY = m_GridMgr.GetNearGrid(RvCommon.RvGrid.enDir.Y, xyz, out ydist, bPriority);
                RvCommon.RvGrid nearN = m_GridMgr.GetNearGrid(RvCommon.RvGrid.enDir.N, xyz, out ndist, bPriority);

                // When no grid of any direction is found, all outputs are left as they were.
                if (nearX == null && nearY == null && nearN == null)
                {
                    return;
                }

                // The smallest distance decides, and a tie between X and Y goes to Y. Example:
                // xdist 120, ydist 40, ndist 300 sets only yGrid.
                if (xdist < ydist)
                {
                    if (xdist < ndist)
                    {
                        xGrid = nearX;
                    }
                    else
                    {
                        nGrids.Add(nearN);
                    }
                }
                else
                {
                    if (ydist < ndist)
                    {
                        yGrid = nearY;
                    }
                    else
                    {
                        nGrids.Add(nearN);
                    }
                }
            }
            else
            {
                // The crossing's grids replace all three outputs. nGrids is reassigned to the
                // crossing's own set, not a copy, so editing it changes the crossing node.
                xGrid = cross.XGrid;
                yGrid = cross.YGrid;
                nGrids = cross.NGrids;
            }
        }

        /// <summary>
        /// 対象切断線から、軸方向と軸からの距離を求める
        /// </summary>
        /// <param name="gridLine">対象切断線</param>
        /// <param name="distance">軸から距離[単位:ｍｍ]</param>
        /// <returns>軸タイプ(軸[1]or軸[2]or軸N[0])</returns>
        private int GetAxisType(Curve gridLine, out double distance, bool bNear = false)
        {
            // The direction runs from end 0 to end 1. Type 1 is a ±Y direction, and its distance
            // is the start point's X in mm; type 2 is a ±X direction, and its distance is the
            // start point's Y. Example: (10,0,0) to (10,20,0) ft gives type 1 and 3048 mm.
            distance = 0;
            //
            // 通芯が軸
            //
            var sPoint = gridLine.GetEndPoint(0);
            var ePoint = gridLine.GetEndPoint(1);

            XYZ norDirVec = RvGeom.RvGeomFuncs.GetNormalVector(sPoint, ePoint);

            // 軸法線方向ベクトルリストで軸通芯を判定
            int nAxisTypr = GetAxisType(norDirVec);

            // With bNear, NearAxisXY on the X component also accepts lines that are only close to
            // an axis. Type 0 leaves the distance at 0.
            if (nAxisTypr == 1 || (bNear && RvGeom.RvGeomFuncs.NearAxisXY(norDirVec.X) == 1))
            {
                nAxisTypr = 1;
                distance = RvGeom.RvGeomFuncs.FeetToMm(sPoint.X);
            }
            else if (nAxisTypr == 2 || (bNear && RvGeom.RvGeomFuncs.NearAxisXY(norDirVec.X) == 0))
            {
                nAxisTypr = 2;
                distance = RvGeom.RvGeomFuncs.FeetToMm(sPoint.Y);
            }

            return nAxisTypr;
        }
        private int GetAxisType(XYZ aVec)
        {
            int nAxisTypr = 0;
            // Opposite directions map to the same type. The comparison uses IsAlmostEqualTo with
            // its default tolerance, and anything else is 0.
            if (aVec.IsAlmostEqualTo(new XYZ(0, 1, 0)) || aVec.IsAlmostEqualTo(new XYZ(0, -1, 0)))
            {
                nAxisTypr = 1;
            }
            else if (aVec.IsAlmostEqualTo(new XYZ(1, 0, 0)) || aVec.IsAlmostEqualTo(new XYZ(-1, 0, 0)))
            {
                nAxisTypr = 2;
            }
            return nAxisTypr;
        }

        /// <summary>
        /// The steps run in order: analytical column lines, then section storage, then columns,
        /// girders with posts, and braces. The progress bar reads 3–6 in Create mode and 30–60
        /// otherwise. Only a negative result from line collection stops the run with -1. Errors
        /// from later stages are appended to m_ErrorMessage and shown together in one message box,
        /// and the method still returns 0.
        /// </summary>
        private int ProcessItem(RvCommon.RvTreadProgressBar prgBar, SteelSystemCommon.ExecuteMode nExeMode = SteelSystemCommon.ExecuteMode.Detail)
        {
            int iret;

            // 解析モデル線分情報の取得
            iret = CollectAnalyticalModelColumnLines(m_selColumnInfos);
            if (iret < 0) return -1;

            prgBar.Value = nExeMode == SteelSystemCommon.ExecuteMode.Create ? 3 : 30;
            // The sub-range spans the combined count of selected columns, girders and braces,
            // which the section-storage steps advance.
            prgBar.SetSubRange(CreateSteelDetail.Properties.Resources.EXP_PROG_SEC, 0, m_selColumnInfos.Count + m_girderInfos.Count + m_braceInfos.Count, 0);

            // 断面Ｓ格納
            StoreSecColumnS(prgBar);
            StoreSecBeamS(prgBar);
            StoreSecBraceS(prgBar);

            prgBar.Value = nExeMode == SteelSystemCommon.ExecuteMode.Create ? 4 : 40;
            LogTraceDateAndMemory(false, "【本柱処理開始】", "本数 {0}本", new object[] { this.m_honColumnInfo.Count });

            // 本柱
            iret = ProcessColumns(prgBar, m_honColumnInfo);
            if (iret != 0) m_ErrorMessage.AppendFormat(CreateSteelDetail.Properties.Resources.EXP_COLUMN_ERR, iret);

            prgBar.Value = nExeMode == SteelSystemCommon.ExecuteMode.Create ? 5 : 50;
            LogTraceDateAndMemory(false, "【梁・間柱処理開始】", "本数 {0}本", new object[] { m_girderInfos.Count + m_postInfo.Count });

            // 梁・間柱
            iret = ProcessGirdersPosts(prgBar, m_girderInfos, m_postInfo);
            if (iret != 0) m_ErrorMessage.AppendFormat(CreateSteelDetail.Properties.Resources.EXP_GIRDER_ERR, iret);

            prgBar.Value = nExeMode == SteelSystemCommon.ExecuteMode.Create ? 6 : 60;
            LogTraceDateAndMemory(false, "【ブレース処理開始】", "本数 {0}本", new object[] { m_braceInfos.Count });

            // ブレース
            iret = ProcessBraces(prgBar, m_braceInfos);
            if (iret != 0) m_ErrorMessage.AppendFormat(CreateSteelDetail.Properties.Resources.EXP_BRACE_ERR, iret);

            if (0 < m_ErrorMessage.Length) RvCommon.RvMessageBox.Error(m_ErrorMessage.ToString());

            return 0;
        }
    }
}
