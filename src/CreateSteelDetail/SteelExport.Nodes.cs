/*
 * Finds or creates the numbered nodes of the linked data at member ends, snapping points to
 * grid-line crossings on levels. CrossNodeMgr holds one CrossNode per grid intersection and level.
 * FindNode picks, among the crossings within each grid's rounding tolerance, the one closest in
 * height and then in plan. FindGridNodeEx reuses the node already made at that crossing or one
 * recorded for the same rounded point, creates a node when asked, and can otherwise scan the nodes
 * in m_NodeInfos. FindBraceNode tries an exact existing node and points on girders and columns
 * before falling back to these searches.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using RvCommon;
using RvGeom;

namespace CreateSteelDetail
{
    partial class SteelExport
    {
        /// <summary>
        /// 交点の優先度の段階数(0:丸め範囲外 1:優先通芯なし 2以上:優先通芯の数に応じる)
        /// </summary>
        private const int nPrioritySize = 4;

        /// <summary>
        /// 丸めた点の節点番号
        /// </summary>
        private class CoordId
        {
            /// <summary>
            /// Wraps the number in an object so FindNode can hand it out through its out parameter;
            /// −1 means no rounded point matched.
            /// </summary>
            public int m_Id;            //!< 節点番号(ない場合-1)

            public CoordId(int nId)
            {
                m_Id = nId;
            }
        }

        /// <summary>
        /// 通り芯交点とレベルの交点(座標はmm)
        /// </summary>
        private class CrossNode
        {
            private XYCrossNode m_xyNode;
            /// <summary>
            /// Each entry holds a rounded point, the node number created for it and the distance
            /// within which another point counts as the same point.
            /// </summary>
            private List<Tuple<XYZ, int, double>> m_RoundPoints = new List<Tuple<XYZ, int, double>>();

            public CrossNode(XYCrossNode xyNode, Level level)
            {
                m_xyNode = xyNode;
                Level = level;
                // X and Y are taken from the grid intersection's UV as they are, while Z converts
                // the level's project elevation from feet to mm.
                XYZ = new XYZ(xyNode.UV.U, xyNode.UV.V, RvGeomFuncs.FeetToMm(level.ProjectElevation));
                // Stays −1 until FindGridNodeEx creates a node at this crossing.
                NodeId = -1;
            }

            public XYZ XYZ { get; private set; }                        //!< 交点の座標(mm)
            public Level Level { get; private set; }                    //!< レベル
            public int NodeId { get; set; }                             //!< 交点に作成した節点番号(ない場合-1)
            public XYCrossNode XYNode { get { return m_xyNode; } }      //!< 通り芯交点
            public RvGrid XGrid { get { return m_xyNode.XGrid; } }
            public RvGrid YGrid { get { return m_xyNode.YGrid; } }
            public HashSet<RvGrid> NGrids { get { return m_xyNode.NGrids; } }

            /// <summary>
            /// 交点に丸めた点と、その点に作成した節点番号を登録する
            /// </summary>
            /// <param name="xyz">丸めた点(mm)</param>
            /// <param name="nNodeId">節点番号</param>
            /// <param name="dAlw">同じ点とみなす距離(mm)</param>
            public void AddRoundPoint(XYZ xyz, int nNodeId, double dAlw)
            {
                m_RoundPoints.Add(Tuple.Create(xyz, nNodeId, dAlw));
            }

            /// <summary>
            /// 登録済みの丸めた点のうち、指定の点と同じ点の節点番号(ない場合-1)
            /// </summary>
            public int FindRoundPoint(XYZ xyz)
            {
                // Entries are checked in the order they were added, each with its own tolerance,
                // so the first match found wins.
                foreach (var p in m_RoundPoints)
                {
                    if (RvGeomFuncs.IsEqualXYZ(p.Item1, xyz, p.Item3))
                    {
                        return p.Item2;
                    }
                }
                return -1;
            }
        }

        /// <summary>
        /// 通り芯交点とレベルの交点の管理
        /// </summary>
        private class CrossNodeMgr
        {
            private double m_dTouriMarumeAlw;
            private List<CrossNode> m_CrossNodes = new List<CrossNode>();

            /// <param name="dTouriMarumeAlw">通り芯の丸めの許容値(mm)</param>
            public CrossNodeMgr(double dTouriMarumeAlw)
            {
                m_dTouriMarumeAlw = dTouriMarumeAlw;
            }

            /// <summary>
            /// 通り芯交点のレベル上の交点を追加する
            /// </summary>
            public void AddNode(XYCrossNode xyNode, Level level)
            {
                m_CrossNodes.Add(new CrossNode(xyNode, level));
            }

            /// <summary>
            /// 点を丸める交点を探す。通り芯の丸めの許容値内で、高さの最も近い交点(次に平面で最も近い交点)を返す
            /// </summary>
            /// <param name="xyz">点(mm)</param>
            /// <param name="coord">[out]交点に同じ点が丸められていた場合はその節点番号(交点がない場合null)</param>
            /// <param name="bGrid">通り芯の丸めの許容値で探す場合true(falseの場合は平面で一致する交点のみ)</param>
            /// <param name="dLevelAlw">レベルの丸めの許容値(mm)</param>
            /// <param name="bLevel">高さがレベルの丸めの許容値内の交点に限る場合true</param>
            /// <param name="bNear">丸めの許容値外でも最も近い交点を返す場合true</param>
            /// <param name="xyNode">この通り芯交点の交点に限る(nullの場合は限らない)</param>
            /// <param name="level">このレベルの交点に限る(nullの場合は限らない)</param>
            /// <returns>交点(見つからない場合null)</returns>
            public CrossNode FindNode(XYZ xyz, out CoordId coord, bool bGrid, double dLevelAlw, bool bLevel, bool bNear,
                                      XYCrossNode xyNode, Level level)
            {
                coord = null;
                CrossNode found = null;
                double dFoundZ = double.MaxValue;
                double dFoundXY = double.MaxValue;
                foreach (CrossNode node in m_CrossNodes)
                {
                    // When xyNode or level is given, only crossings of that grid intersection or
                    // that level are considered; null turns the filter off.
                    if ((xyNode != null && node.XYNode != xyNode) || (level != null && node.Level.Id != level.Id))
                    {
                        continue;
                    }
                    double dx = Math.Abs(node.XYZ.X - xyz.X);
                    double dy = Math.Abs(node.XYZ.Y - xyz.Y);
                    double dz = Math.Abs(node.XYZ.Z - xyz.Z);
                    // With bGrid, each axis uses the rounding tolerance of its own grid line, or
                    // the manager's default when the crossing has no grid on that axis. Without
                    // bGrid only the point tolerance applies, so the crossing must match in plan.
                    double dXAlw = bGrid ? (node.XGrid != null ? node.XGrid.dTouriMarumeAlw : m_dTouriMarumeAlw) : RvGeomFuncs.AlwPnt;
                    double dYAlw = bGrid ? (node.YGrid != null ? node.YGrid.dTouriMarumeAlw : m_dTouriMarumeAlw) : RvGeomFuncs.AlwPnt;
                    // bNear turns off every tolerance test, so the closest crossing is returned
                    // even when it is far away. bLevel adds the height test with dLevelAlw.
                    if (!bNear && (dx > dXAlw || dy > dYAlw || (bLevel && dz > dLevelAlw)))
                    {
                        continue;
                    }
                    double dXY = Math.Sqrt(dx * dx + dy * dy);
                    // Height decides first: dz values equal within AlwPnt count as a tie, which
                    // the smaller plan distance breaks. For example, for a point at Z 3000 with
                    // crossings at Z 3000 (plan distance 50) and Z 2700 (plan distance 0), the Z
                    // 3000 crossing is chosen.
                    if (RvGeomFuncs.CompareDouble(dz, dFoundZ, RvGeomFuncs.AlwPnt) < 0 ||
                        (RvGeomFuncs.CompareDouble(dz, dFoundZ, RvGeomFuncs.AlwPnt) == 0 && dXY < dFoundXY))
                    {
                        found = node;
                        dFoundZ = dz;
                        dFoundXY = dXY;
                    }
                }
                if (found != null)
                {
                    // coord is filled only when a crossing was found, and its number is −1 when
                    // none of that crossing's rounded points matches.
                    coord = new CoordId(found.FindRoundPoint(xyz));
                }
                return found;
            }
        }

        /// <summary>
        /// 出力済みの節点のうち、点と同じ位置(解析の許容値内)の節点を探す
        /// </summary>
        /// <param name="point">点(mm)</param>
        /// <param name="level">レベル(指定した場合はこのレベルの節点に限る)</param>
        /// <returns>節点(ない場合null)</returns>
        private NodeInfo GetMatchNodeInfo(XYZ point, Level level)
        {
            // Returns the first node in dictionary order that lies within AlwAnalysis. When a
            // level is given, nodes without a level never match.
            foreach (NodeInfo node in m_NodeInfos.Values)
            {
                if (RvGeomFuncs.IsEqualXYZ(node.m_Point, point, RvGeomFuncs.AlwAnalysis) &&
                    (level == null || (node.m_Level != null && node.m_Level.Id == level.Id)))
                {
                    return node;
                }
            }
            return null;
        }

        /// <summary>
        /// 通り芯とレベルの交点に丸めた節点を探し、なければ作成する
        /// </summary>
        /// <param name="point">部材端部の点(mm)</param>
        /// <param name="bGrid">通り芯の丸めの許容値で交点を探す場合true</param>
        /// <param name="bScan">交点がない場合に、丸めの許容値内の出力済みの節点を探す場合true(柱に取り付く端部)</param>
        /// <param name="bCreate">交点に節点がない場合に作成する場合true</param>
        /// <param name="bNear">丸めの許容値外でも最も近い交点を使う場合true</param>
        /// <param name="scanXYZ">探す位置(mm。階優先の場合はレベルの高さ)</param>
        /// <param name="level">レベル(指定した場合はこのレベルの交点に限る)</param>
        /// <returns>節点(見つからない場合は節点番号が負)</returns>
        private NodeInfo FindGridNodeEx(XYZ point, bool bGrid, bool bScan, bool bCreate, bool bNear, XYZ scanXYZ, Level level)
        {
            CoordId coord;
            // The crossing is searched at scanXYZ, not at point, and must lie within
            // m_dKaiMarumeAlw in height because bLevel is true.
            CrossNode cross = m_CrossNodeMgr.FindNode(scanXYZ, out coord, bGrid, m_dKaiMarumeAlw, true, bNear, null, level);
            if (cross != null)
            {
                // The node already made at the crossing is reused first, then one recorded for a
                // matching rounded point. A stored number missing from m_NodeInfos is skipped.
                if (cross.NodeId >= 0 && m_NodeInfos.ContainsKey(cross.NodeId))
                {
                    return m_NodeInfos[cross.NodeId];
                }
                if (coord.m_Id >= 0 && m_NodeInfos.ContainsKey(coord.m_Id))
                {
                    return m_NodeInfos[coord.m_Id];
                }
                if (bCreate)
                {
                    // The node is placed at the crossing itself, not at the member end, and
                    // carries the crossing's grids and level. Storing its number on the crossing
                    // makes later calls return it at the first check.
                    NodeInfo node = AddStbNode(cross.XYZ, KIND_NODE_CLI.NORMAL, cross.XGrid, cross.YGrid, cross.Level, cross.NGrids);
                    cross.NodeId = node.m_NodeId;
                    cross.AddRoundPoint(scanXYZ, node.m_NodeId, RvGeomFuncs.AlwPnt);
                    return node;
                }
            }
            // Reached when no crossing was found, or when one was found but had no node and
            // bCreate was false.
            if (bScan)
            {
                foreach (NodeInfo node in m_NodeInfos.Values)
                {
                    // X and Y come from point and Z from scanXYZ. The first existing node within
                    // the grid tolerance in plan and the level tolerance in height is returned.
                    if (Math.Abs(node.m_Point.X - point.X) <= m_dTouriMarumeAlw && Math.Abs(node.m_Point.Y - point.Y) <= m_dTouriMarumeAlw &&
                        Math.Abs(node.m_Point.Z - scanXYZ.Z) <= m_dKaiMarumeAlw)
                    {
                        return node;
                    }
                }
            }
            // Returns a NodeInfo that matches no node; callers check m_NodeId >= 0, as
            // FindBraceNode does.
            return new NodeInfo();
        }

        /// <summary>
        /// ブレース端部の節点を探し、なければ作成する。出力済みの節点、梁・柱の上の節点、通り芯交点の節点の順に探す
        /// </summary>
        /// <param name="brace">ブレース</param>
        /// <param name="kbc">ブレースの種類</param>
        /// <param name="point">端部の点(mm)</param>
        /// <param name="level">ブレースのレベル</param>
        /// <returns>節点番号(負の場合は失敗)</returns>
        private int FindBraceNode(SteelBrace brace, KIND_BRACE_CLI kbc, XYZ point, Level level)
        {
            // An existing node at the same point on any level is reused before anything else, so
            // braces meeting at one point share a node.
            NodeInfo node = GetMatchNodeInfo(point, null);
            if (node != null)
            {
                return node.m_NodeId;
            }
            RvGrid xGrid = null;
            RvGrid yGrid = null;
            HashSet<RvGrid> nGrids = new HashSet<RvGrid>();
            // A point on a girder line becomes an ON_BEAM node tied to that girder's data ID. It
            // takes the grids near the girder's two end nodes and the brace's level.
            ElementId onId = FindGirderLine(point, true);
            if (onId != null)
            {
                GetNearGrids(point, ref xGrid, ref yGrid, ref nGrids, true, m_girderDic[onId].m_SE[0].m_NodeInfo, m_girderDic[onId].m_SE[1].m_NodeInfo);
                return AddStbNode(point, KIND_NODE_CLI.ON_BEAM, xGrid, yGrid, level, nGrids, m_girderDic[onId].m_StbId).m_NodeId;
            }
            onId = FindColumnLine(point, true);
            if (onId != null)
            {
                GetNearGrids(point, ref xGrid, ref yGrid, ref nGrids, true, m_columnDic[onId].m_SE[0].m_NodeInfo, m_columnDic[onId].m_SE[1].m_NodeInfo);
                // On a column, only HORIZONTAL_2 braces pass their level to the node; other kinds
                // get no level.
                return AddStbNode(point, KIND_NODE_CLI.ON_COLUMN, xGrid, yGrid, kbc == KIND_BRACE_CLI.HORIZONTAL_2 ? level : null, nGrids, m_columnDic[onId].m_StbId).m_NodeId;
            }
            // Next, a grid crossing at the point on any level is used or created, without the
            // fallback scan and without the bNear override.
            node = FindGridNodeEx(point, true, false, true, false, point, null);
            if (node.m_NodeId >= 0)
            {
                return node.m_NodeId;
            }
            // When no crossing matches either, a node of the other kind is made at the point
            // itself.
            return AddStbNodeKindOther(point, kbc == KIND_BRACE_CLI.HORIZONTAL_2 ? level : null).m_NodeId;
        }
    }
}
