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
            private List<Tuple<XYZ, int, double>> m_RoundPoints = new List<Tuple<XYZ, int, double>>();

            public CrossNode(XYCrossNode xyNode, Level level)
            {
                m_xyNode = xyNode;
                Level = level;
                XYZ = new XYZ(xyNode.UV.U, xyNode.UV.V, RvGeomFuncs.FeetToMm(level.ProjectElevation));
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
                    if ((xyNode != null && node.XYNode != xyNode) || (level != null && node.Level.Id != level.Id))
                    {
                        continue;
                    }
                    double dx = Math.Abs(node.XYZ.X - xyz.X);
                    double dy = Math.Abs(node.XYZ.Y - xyz.Y);
                    double dz = Math.Abs(node.XYZ.Z - xyz.Z);
                    double dXAlw = bGrid ? (node.XGrid != null ? node.XGrid.dTouriMarumeAlw : m_dTouriMarumeAlw) : RvGeomFuncs.AlwPnt;
                    double dYAlw = bGrid ? (node.YGrid != null ? node.YGrid.dTouriMarumeAlw : m_dTouriMarumeAlw) : RvGeomFuncs.AlwPnt;
                    if (!bNear && (dx > dXAlw || dy > dYAlw || (bLevel && dz > dLevelAlw)))
                    {
                        continue;
                    }
                    double dXY = Math.Sqrt(dx * dx + dy * dy);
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
                    coord = new CoordId(found.FindRoundPoint(xyz));
                }
                return found;
            }
        }
    }
}
