/*
 * Holds the prepared data for exporting steel members: grid crossing nodes with a priority and a
 * nearest-node search, start/end point records for columns, girders/beams and braces, node
 * records, and section-sign bookkeeping. XYCrossNodeMgr collects crossings through AddNode and
 * AddNodeOnNNM. SetPriority has to run after all crossings are added and before FindNearCrossNode
 * is called with bPriority true, because a node's priority stays 1 until it is recomputed.
 * ColumnInfo.CreateInstance and GirderInfo.CreateInstance return null when the model type, the
 * analytical line or the solid line cannot be obtained. Section managers register instances with
 * SetBase, then RenameFugo fills the renamed signs that GetSecInfoBase reads, so it runs between
 * registration and lookup.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using RvCommon;
using RvGeom;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Permissions;
using System.Windows.Interop;
using System.Windows.Threading;
using System.Xml.Linq;

namespace CreateSteelDetail
{
    partial class SteelExport
    {
        /// <summary>
        /// X通,Y通、芯々近傍通を含めた交点情報
        /// </summary>
        private class XYCrossNode
        {
            /// <summary>
            /// Plan coordinates of the crossing, compared against U=X and V=Y of a point.
            /// </summary>
            private UV m_UV;
            public UV UV { get { return m_UV; } }
            private RvGrid? m_XGrid;
            public RvGrid? XGrid { get { return m_XGrid; } }
            private RvGrid? m_YGrid;
            public RvGrid? YGrid { get { return m_YGrid; } }
            /// <summary>
            /// Auxiliary grids passing through this crossing; a HashSet, so adding the same grid
            /// twice has no effect.
            /// </summary>
            private HashSet<RvGrid> m_NGrids;
            public HashSet<RvGrid> NGrids { get { return m_NGrids; } }
            /// <summary>
            /// Index into the per-priority arrays of FindNearCrossNode; starts at 1 and stays there
            /// until SetPriority runs.
            /// </summary>
            private int m_nPriority;
            public int Priority { get { return m_nPriority; } }

            public XYCrossNode(RvGrid? xgrid, RvGrid? ygrid, UV uv)
            {
                m_XGrid = xgrid;
                m_YGrid = ygrid;
                m_UV = uv;
                m_NGrids = new HashSet<RvGrid>();
                m_nPriority = 1;
            }
            /// <summary>
            /// Recomputes from scratch: base 1, plus one for the X grid, the Y grid and each
            /// auxiliary grid whose bIsPriority is set. For example, X and Y flagged plus one
            /// flagged auxiliary grid gives 4, which is then cut to nPrioritySize - 1 if larger.
            /// Level 0 is never produced here; FindNearCrossNode keeps it for nodes outside
            /// tolerance.
            /// </summary>
            public void SetPriority()
            {
                m_nPriority = 1;
                if (m_XGrid != null && m_XGrid.bIsPriority)
                {
                    m_nPriority++;
                }
                if (m_YGrid != null && m_YGrid.bIsPriority)
                {
                    m_nPriority++;
                }
                foreach (var g in m_NGrids)
                {
                    if (g.bIsPriority)
                    {
                        m_nPriority++;
                    }
                }

                //最大優先度を超えた場合は切り捨て
                if (m_nPriority > nPrioritySize - 1)
                {
                    m_nPriority = nPrioritySize - 1;
                }
            }
        }

        /// <summary>
        /// 交点情報管理
        /// </summary>
        private class XYCrossNodeMgr
        {
            /// <summary>
            /// Fallback rounding tolerance for an axis when the node has no X or Y grid to supply
            /// its own.
            /// </summary>
            private double m_dTouriMarumeAlw;
            public List<XYCrossNode> XYCrossList { get { return m_XYCrossList; } set { m_XYCrossList = value; } }
            private List<XYCrossNode> m_XYCrossList = new List<XYCrossNode>();

            public XYCrossNodeMgr(double dTouriMarumeAlw)
            {
                m_dTouriMarumeAlw = dTouriMarumeAlw;
            }

            /// <summary>
            /// Appends without checking for an existing node at the same coordinates.
            /// </summary>
            public void AddNode(RvGrid? xgrid, RvGrid? ygrid, UV uv)
            {
                var node = new XYCrossNode(xgrid, ygrid, uv);
                XYCrossList.Add(node);
            }

            /// <summary>
            /// Merges into an existing node if one lies within RvGeomFuncs.AlwAnalysis in both U
            /// and V; otherwise creates one. nAxisType 1 makes aGrid the X grid, 2 the Y grid, and
            /// 0 treats aGrid as another auxiliary grid. Any other value adds nothing.
            /// </summary>
            public void AddNodeOnNNM(RvGrid nnmGrid, RvGrid? aGrid, int nAxisType, UV uv)
            {
                foreach (var x in XYCrossList)
                {
                    if (Math.Abs(x.UV.U - uv.U) < RvGeomFuncs.AlwAnalysis &&
                        Math.Abs(x.UV.V - uv.V) < RvGeomFuncs.AlwAnalysis)
                    {
                        // On a merge with nAxisType 1 or 2, aGrid is not recorded; only the
                        // auxiliary grid is added to the existing node.
                        x.NGrids.Add(nnmGrid);
                        if(nAxisType == 0)
                        {
                            x.NGrids.Add((RvGrid)aGrid);
                        }
                        // Stops at the first matching node, so later nodes within tolerance are
                        // not updated.
                        return;
                    }
                }
                XYCrossNode? node = null;
                if(nAxisType == 1)
                {
                    node = new XYCrossNode(aGrid, null, uv);
                }
                else if (nAxisType == 2)
                {
                    node = new XYCrossNode(null, aGrid, uv);
                }
                else if (nAxisType == 0)
                {
                    node = new XYCrossNode(null, null, uv);
                    node.NGrids.Add((RvGrid)aGrid);
                }
                if (node != null)
                {
                    node.NGrids.Add(nnmGrid);
                    XYCrossList.Add(node);
                }
            }

            /// <summary>
            /// Must follow every AddNode/AddNodeOnNNM call, since each priority depends on the
            /// node's final NGrids.
            /// </summary>
            public void SetPriority()
            {
                foreach (var x in XYCrossList)
                {
                    x.SetPriority();
                }
            }

            //最も近い節点情報検索
            public XYCrossNode? FindNearCrossNode(XYZ xyz, RvGrid? xGrid, RvGrid? yGrid, HashSet<RvGrid> nGrids, bool bPriority, bool bNear = false)
            {
                // Keeps one best candidate per priority level, index 0 to nPrioritySize - 1, each
                // starting at MaxValue distance and no node. The final loop returns the highest
                // filled level, so an in-tolerance node with higher priority wins over a nearer
                // one. Example: point (1000,2000), tolerance 20; node A at (1003,2000) with
                // priority 1, node B at (1010,2000) with priority 2. A goes to slot 1 and B to
                // slot 2, and B is returned even though it is farther.
                double[] dNearitem = new double[nPrioritySize];
                XYCrossNode?[] NearCross = new XYCrossNode?[nPrioritySize];

                for (int i = 0; i < nPrioritySize; i++)
                {
                    dNearitem[i] = double.MaxValue;
                    NearCross[i] = null;
                }
                // Z is dropped; matching is done in plan only.
                var xyzUV = new UV(xyz.X, xyz.Y);
                foreach (var x in m_XYCrossList)
                {
                    // 検索条件指定がある場合
                    if (xGrid != null)
                    {
                        if (x.XGrid != xGrid)
                        {
                            continue;
                        }
                    }
                    if (yGrid != null)
                    {
                        if (x.YGrid != yGrid)
                        {
                            continue;
                        }
                    }
                    // A null set applies no filter; an empty set also lets every node through,
                    // because the inner loop never runs.
                    if (nGrids != null)
                    {
                        // A node passes only if it contains every requested auxiliary grid; it may
                        // hold more.
                        bool bNotHit = false;
                        foreach (var g in nGrids)
                        {
                            if (!x.NGrids.Contains(g))
                            {
                                bNotHit = true;
                                break;
                            }
                        }
                        if (bNotHit)
                        {
                            continue;
                        }
                    }

                    var xdiff = Math.Abs(x.UV.U - xyzUV.U);
                    var ydiff = Math.Abs(x.UV.V - xyzUV.V);

                    // マルメの判定をX,Yで個別に行う
                    var dDiffXAlw = m_dTouriMarumeAlw;
                    var dDiffYAlw = m_dTouriMarumeAlw;
                    // Tolerance is checked per axis: the node's X grid sets the U tolerance and
                    // its Y grid sets the V tolerance, each falling back to the manager default.
                    if (x.XGrid != null)
                    {
                        dDiffXAlw = x.XGrid.dTouriMarumeAlw;
                    }
                    if (x.YGrid != null)
                    {
                        dDiffYAlw = x.YGrid.dTouriMarumeAlw;
                    }

                    int nPriority = 0; //マルメ対象になっていない場合は優先度は最低
                    if (xdiff <= dDiffXAlw && ydiff <= dDiffYAlw)
                    {
                        // With bPriority false, every in-tolerance node shares the top level, so
                        // the plain nearest in-tolerance node wins.
                        nPriority = bPriority ? x.Priority : nPrioritySize - 1;
                    }
                    var s = xyzUV.DistanceTo(x.UV);
                    // A node is kept only if it is strictly nearer than the current best at the
                    // same level; on equal distance the earlier node stays.
                    if (s < dNearitem[nPriority])
                    {
                        // Out-of-tolerance nodes, which are at level 0, are only recorded when
                        // bNear is set, which makes them a last-resort fallback.
                        if ((xdiff <= dDiffXAlw && ydiff <= dDiffYAlw) || bNear)
                        {
                            dNearitem[nPriority] = s;
                            NearCross[nPriority] = x;
                        }
                    }
                }

                // 優先度的に最も近づくと判断された交点情報を返す
                for (int i = nPrioritySize - 1; i >= 0; i--)
                {
                    if (NearCross[i] != null)
                        return NearCross[i];
                }

                // 見つからない
                return null;
            }

        }

        //部材の準備情報
        private class ColumnInfo
        {
            public int m_StbId;
            public Autodesk.Revit.DB.Line m_Line;       //柱芯線
            public ColumnConnected? m_connected;       //接続している交点情報

            /// <summary>
            /// Column and RCColumn give a non-post, Post gives a post, and any other model type
            /// returns null. After that it needs analytical end points, a bound analytical line, a
            /// solid bounding box and a solid centre line; a failure at any of these returns null,
            /// and the solid failures are also logged.
            /// </summary>
            static public ColumnInfo? CreateInstance(FamilyInstance inst)
            {
                ColumnInfo info = new ColumnInfo(inst);
                var modelType = SteelDefine.Instance.GetModelType(inst);
                if(modelType == SteelDefine.ModelType.Column ||
                    modelType == SteelDefine.ModelType.RCColumn)
                {
                    info.m_bPost = false;
                }
                else if(modelType == SteelDefine.ModelType.Post)
                {
                    info.m_bPost = true;
                }
                else
                {
                    return null;
                }

                SteelColm column = new SteelColm(inst); //インスタンスの構造配置情報
                XYZ[] analyticalpoint = new XYZ[2];
                // The analytical points come back in feet; SEPoint keeps both the feet and the mm
                // form.
                column.GetAnalyticalPoint(out analyticalpoint[0], out analyticalpoint[1], false);
                info.m_SE[0] = new SEPoint(analyticalpoint[0]); //始点、終点
                info.m_SE[1] = new SEPoint(analyticalpoint[1]); //始点、終点
                // The analytical line is built from the mm coordinates, so later distance checks
                // against it work in mm.
                info.m_AnalyticalLine = RvGeomFuncs.CreateBoundLine(info.m_SE[0].m_XYZMM, info.m_SE[1].m_XYZMM, false);
                if(info.m_AnalyticalLine == null)
                {
                    return null;
                }

                info.m_dMinMax = column.GetSolidMinMax(XYZ.BasisZ);
                // A box whose minimum exceeds its maximum on all three axes is taken to mean no
                // solid was found.
                if (info.m_dMinMax[0, 0] > info.m_dMinMax[1, 0] &&
                    info.m_dMinMax[0, 1] > info.m_dMinMax[1, 1] &&
                    info.m_dMinMax[0, 2] > info.m_dMinMax[1, 2])
                {
                    LogTrace(true, SteelLogOut.HeaderExportColm,
                        "ファミリ(名前:{0} ID:{1})のソリッド形状情報を取得できませんでした", inst.Name, inst.Id);
                    return null;
                }

                // Centre line of the solid along Z.
                info.m_SolidLine = GetSolidJustificationLine(column, XYZ.BasisZ, 
                    ZJustification.Center, YJustification.Center, true);
                if (info.m_SolidLine == null)
                {
                    LogTrace(true, SteelLogOut.HeaderExportColm,
                        "ファミリ(名前:{0} ID:{1})のソリッド形状情報を取得できませんでした", inst.Name, inst.Id);
                    return null;
                }
                // Setback means the ends differ in plan beyond AlwAnalysis. For example, start
                // (0,0,0) and end (50,0,3000) mm has an X offset of 50, so it counts as a setback.
                if (Math.Abs(info.m_SE[1].m_XYZMM.X - info.m_SE[0].m_XYZMM.X) > RvGeomFuncs.AlwAnalysis ||
                    Math.Abs(info.m_SE[1].m_XYZMM.Y - info.m_SE[0].m_XYZMM.Y) > RvGeomFuncs.AlwAnalysis)
                {
                    info.m_bSetback = true;
                }
                else
                {
                    info.m_bSetback = false;
                }
                return info;
            }
            public class SEPoint
            {
                public int m_nAttach;
                public ElementId? m_nOnBeamElmId;
                public bool m_bOnBeamFlg;
                public NodeInfo? m_NodeInfo;
                public Level? m_Level;
                public SEPoint(XYZ inXYZFeet)
                {
                    // -1 means no attachment until set.
                    m_nAttach = -1;
                    m_nOnBeamElmId = null;
                    m_bOnBeamFlg = false;
                    m_XYZFeet = inXYZFeet;
                    m_XYZMM = RvGeomFuncs.FeetToMm(inXYZFeet);
                }
                public XYZ m_XYZFeet { get; private set; }
                public XYZ m_XYZMM { get; private set; }
                /// <summary>
                /// Replaces the mm position and recomputes the feet position, so the two stay
                /// consistent.
                /// </summary>
                public void SetXYZMM(XYZ xyz)
                {
                    m_XYZMM = xyz;
                    m_XYZFeet = RvGeomFuncs.MmToFeet(xyz);
                }

            }

            /// <summary>
            /// Index 0 is the start and 1 the end of the analytical points.
            /// </summary>
            public SEPoint[] m_SE = new SEPoint[2]; //始点、終点
            private ColumnInfo(FamilyInstance inInst)
            {
                m_StbId = -1;
                m_Inst = inInst;
                m_connected = null;
            }
            public Line? m_AnalyticalLine { get; private set; }
            public Line? m_SolidLine { get; private set; }
            public bool m_bPost { get; private set; }       //ポストかどうか
            public bool m_bSetback { get; private set; }       //セットバックがあるか
            public FamilyInstance m_Inst { get; }
            public double[,]? m_dMinMax { get; private set; }

            /// <summary>
            /// False when the column is not linked to a crossing.
            /// </summary>
            public bool bXYMutch
            {
                get {
                    if (m_connected == null)
                    {
                        return false;
                    }
                    return m_connected.m_bXYMutch;
                }
            }
            /// <summary>
            /// Null when the column is not linked to a crossing.
            /// </summary>
            public XYCrossNode? xyNode
            {
                get
                {
                    if(m_connected == null)
                    {
                        return null;
                    }
                    return m_connected.m_xyNode;
                }
            }

            /// <summary>
            /// Returns the node info of the analytical-line end nearer to analyticalPoint; on a
            /// tie, end 1 is chosen. The line is in mm, so the point must be in mm for the
            /// comparison to make sense. The result is null when that end has no node assigned yet.
            /// </summary>
            public NodeInfo GetNearNodeInfo(XYZ analyticalPoint)
            {
                var dist0 = ((Curve)m_AnalyticalLine).GetEndPoint(0).DistanceTo(analyticalPoint);
                var dist1 = ((Curve)m_AnalyticalLine).GetEndPoint(1).DistanceTo(analyticalPoint);

                if (dist0 < dist1)
                {
                    return m_SE[0].m_NodeInfo;
                }
                return m_SE[1].m_NodeInfo;

            }

        }

        private class GirderInfo
        {
            public int m_StbId;
            public int m_nOnBeamCnt;
            public Line? m_AnalyticalLine;
            public Level? m_Level;
            //中間梁か
            public bool m_bMiddle;
            public XYZ? m_Vec;
            //ガーターの逆ベクトル
            public XYZ? m_RevVec;
            public ElementId? m_nonAttachColumnId;
            public Line?  m_MarumeLine;
            /// <summary>
            /// Girder gives m_bBeam false, Beam gives true, and other model types return null. Null
            /// is also returned when the analytical line, the solid justification line or the
            /// location direction is missing.
            /// </summary>
            static public GirderInfo? CreateInstance(FamilyInstance inst, SteelDetailOption.enBeamMiddle midOpt)
            {
                GirderInfo info = new GirderInfo(inst);
                var modelType = SteelDefine.Instance.GetModelType(inst);
                if (modelType == SteelDefine.ModelType.Girder)
                {
                    info.m_bBeam = false;
                }
                else if (modelType == SteelDefine.ModelType.Beam)
                {
                    info.m_bBeam = true;
                }
                else
                {
                    return null;
                }

                SteelGirder girder = new SteelGirder(inst); //インスタンスの構造配置情報
                XYZ[] analyticalpoint = new XYZ[2];
                girder.GetAnalyticalPoint(out analyticalpoint[0], out analyticalpoint[1], false);
                info.m_SE[0] = new SEPoint(analyticalpoint[0]); //始点、終点
                info.m_SE[1] = new SEPoint(analyticalpoint[1]); //始点、終点
                info.m_AnalyticalLine = RvGeomFuncs.CreateBoundLine(info.m_SE[0].m_XYZMM, info.m_SE[1].m_XYZMM, false);
                if (info.m_AnalyticalLine == null)
                {
                    return null;
                }

                var fdefine = SteelDefine.Instance.GetFamilyDefine(inst);
                // The solid reference line uses the top face, except L sections, which use the
                // bottom.
                ZJustification zjust = ZJustification.Top;
                if (fdefine.IsSecL())
                {
                    zjust = ZJustification.Bottom;
                }
                info.m_SolidLine = GetSolidJustificationLine(girder, XYZ.BasisX, 
                    zjust, YJustification.Center, false);
                if (info.m_SolidLine == null)
                {
                    LogTrace(true, SteelLogOut.HeaderExportBeam,
                        "ファミリ(名前:{0} ID:{1})のソリッド形状情報を取得できませんでした", inst.Name, inst.Id);
                    return null;
                }

                info.m_NodeProjectingLine = null;
                // The centre line used to project onto nodes is computed only for sections that
                // are not box, pipe or L, and only when the member is rotated into the steep band
                // checked below; otherwise it stays null.
                if (!fdefine.IsSecBOX() &&
                    !fdefine.IsSecPipe() &&
                    !fdefine.IsSecL())        // 角形と丸形の場合は、節点芯補正用のソリッド線計算は行わない
                {
                    double rotate = girder.GetRotate();
                    if (!double.IsNaN(rotate))
                    {
                        // Folds the rotation into [0, π) for any angle from -2π up. For example,
                        // -π/2 becomes (3π/2) mod π = π/2, which lies strictly between π/4 and
                        // 3π/4, so the centre line is computed.
                        var rotate2 = (rotate + Math.PI * 2) % Math.PI;
                        if (RvGeomFuncs.CompareDouble(rotate2, Math.PI / 4, RvGeomFuncs.AlwVal) > 0 &&
                            RvGeomFuncs.CompareDouble(rotate2, Math.PI * 3 / 4, RvGeomFuncs.AlwVal) < 0)       // 鉄骨梁が斜めになっているかの判定
                        {

                            info.m_NodeProjectingLine = GetSolidJustificationLine(girder, XYZ.BasisX,
                                                             ZJustification.Center, YJustification.Center, false); 
                        }
                    }
                }

                XYZ[] locpoint = new XYZ[2];
                //位置線を取得
                girder.GetLocationPoint(out locpoint[0], out locpoint[1]);
                // For each end, the attachment comes from IsAttached and is reset to -1 when that
                // call reports none. The location point is stored in mm beside the analytical
                // point.
                for (int i = 0; i < 2; i++)
                {
                    //取り付き状態を調べる
                    if (!girder.IsAttached(i, out info.m_SE[i].m_nAttach))
                    {
                        info.m_SE[i].m_nAttach = -1; //それ以外は取り付き無し
                    }
                    info.m_SE[i].m_locXYZMM = RvGeomFuncs.FeetToMm(locpoint[i]);
                }
                // Only the Middle option passes 1 to IsMiddleBeam; every other option passes 0.
                int nOpt = 0;
                if (midOpt == SteelDetailOption.enBeamMiddle.Middle)
                {
                    nOpt = 1;
                }
                info.m_bMiddle = girder.IsMiddleBeam(nOpt);
                // The direction runs from the start location point to the end location point; a
                // null vector rejects the girder.
                info.m_Vec = RvGeomFuncs.GetVector(info.m_SE[0].m_locXYZMM, info.m_SE[1].m_locXYZMM);
                if (info.m_Vec == null)
                {
                    return null;
                }
                info.m_RevVec = info.m_Vec.Negate();
                return info;
            }

            /// <summary>
            /// Index 0 is the start and 1 the end; filled only by CreateInstance.
            /// </summary>
            public SEPoint[] m_SE = new SEPoint[2];
            private GirderInfo(FamilyInstance inInst)
            {
                m_Inst = inInst;
                m_StbId = -1;
                m_nonAttachColumnId = null;
            }
            public FamilyInstance m_Inst { get; }
            public bool m_bBeam { get; private set; }     //梁かガーターか
            public Line? m_SolidLine { get; private set; }
            public Line? m_NodeProjectingLine { get; private set; }
            public class SEPoint
            {
                /// <summary>
                /// Set by CreateInstance from the location line, not from the analytical point.
                /// </summary>
                public XYZ? m_locXYZMM;            //LocationPointの座標(mm)
                public int m_nAttach;              //取り付き(1か0)
                public ElementId? m_nOnBeamElmId;     //梁上梁のガーター
                public int m_nOnBeamOnPnt;         //梁上梁ガーターの始点か終点か
                public ElementId? m_nOnColumnElmId;   //柱接合部の柱
                public bool m_bOnColumnFlg;
                public NodeInfo? m_NodeInfo;
                public ColumnInfo.SEPoint? m_JointForPanelZone;
                public SEPoint(XYZ inXYZFeet)
                {
                    m_nAttach = -1;
                    m_nOnBeamElmId = null;
                    m_nOnBeamOnPnt = -1;
                    m_nOnColumnElmId = null;
                    m_bOnColumnFlg = false;
                    m_XYZFeet = inXYZFeet;
                    m_XYZMM = RvGeomFuncs.FeetToMm(inXYZFeet);
                    m_JointForPanelZone = null;
                }
                public XYZ m_XYZFeet { get; }
                public XYZ m_XYZMM { get; }
            }
        }

        //鉄骨筋違の準備情報
        private class BraceInfo
        {
            /// <summary>
            /// inXYZFeet must hold at least two points in feet: element 0 is the start and element
            /// 1 the end.
            /// </summary>
            public BraceInfo(FamilyInstance inInst, XYZ[] inXYZFeet)
            {
                m_Inst = inInst;

                m_SE[0] = new SEPoint(inXYZFeet[0]);
                m_SE[1] = new SEPoint(inXYZFeet[1]);
            }

            public class SEPoint
            {
                public SEPoint(XYZ inXYZFeet)
                {
                    m_XYZFeet = inXYZFeet;
                    m_XYZMM = RvGeomFuncs.FeetToMm(inXYZFeet);
                }
                public XYZ m_XYZFeet { get; }
                public XYZ m_XYZMM { get; }
            }

            public SEPoint[] m_SE = new SEPoint[2];
            public FamilyInstance m_Inst { get; }
        }

        //節点情報
        private class NodeInfo
        {
            /// <summary>
            /// Shared node record referenced from column and girder end points.
            /// </summary>
            public XYZ? m_Point;            //接合点ポイント
            public KIND_NODE_CLI m_Kind;            //節点タイプ
            public RvGrid? m_XGrid;        //X通
            public RvGrid? m_YGrid;        //y通
            public HashSet<RvGrid>? m_NGrids;        //n通(補助通芯)
            public Level? m_Level;
            /// <summary>
            /// -1 means no node number has been assigned yet.
            /// </summary>
            public int m_NodeId = -1;          //ＣＯＣＬＡに渡す節点番号
            /// <summary>
            /// Int32.MinValue marks that no member number has been set.
            /// </summary>
            public int m_IdMember = Int32.MinValue; //DBに設定する部材番号
        }
        //断面情報
        private abstract class SecItemMgr<TypeKey> where TypeKey : SecItemKey
        {
            /// <summary>
            /// Applies sign renaming to every section group; must run before GetSecInfoBase reads
            /// renamed signs.
            /// </summary>
            public void RenameFugo()
            {
                foreach (var s in m_SecItem.Values)
                {
                    s.RenameFugo();
                }
            }

            /// <summary>
            /// Groups instances by key and records the sign and the instance name in that group.
            /// m_SecKeyDic.Add throws if the same instance is registered twice.
            /// </summary>
            protected void SetBase(FamilyInstance inst, TypeKey key,
                string fugo)
            {
                SecItem secItem;
                if (!m_SecItem.ContainsKey(key))
                {
                    var ss = new SecItem();
                    m_SecItem.Add(key, ss);
                    secItem = ss;
                }
                else
                {
                    secItem = m_SecItem[key];
                }

                secItem.Set(fugo, inst.Name);
                // The stored string is the original sign; GetSecInfoBase reads it back as
                // typeName.
                m_SecKeyDic.Add(inst.Id, new Tuple<TypeKey, string>(key, fugo));
            }

            /// <summary>
            /// Dictionary.Add, so a second error code for the same instance throws.
            /// </summary>
            public void SetErrCode(FamilyInstance inst, int nErr)
            {
                m_ErrCode.Add(inst.Id, nErr);
            }

            /// <summary>
            /// A recorded error code takes precedence and is returned as is; -2, -3 and -13 are
            /// also logged, while other codes are returned silently. It returns -1 when the
            /// instance or its key is unknown, and 0 on success with fugo set to the sign after
            /// renaming.
            /// </summary>
            protected int GetSecInfoBase(FamilyInstance inst, string headerExport, out TypeKey key,
                out string fugo)
            {
                key = null;
                fugo = null;
                if (m_ErrCode.ContainsKey(inst.Id))
                {
                    if (m_ErrCode[inst.Id] == -2)
                    {
                        LogTrace(true, headerExport,
                            "ファミリ(名前:{0} ID:{1})の符号を取得できませんでした", inst.Name, inst.Id);
                    }
                    else if (m_ErrCode[inst.Id] == -3)
                    {
                        LogTrace(true, headerExport,
                            "ファミリ(名前:{0} ID:{1})の基準レベルを取得できませんでした", inst.Name, inst.Id);
                    }
                    else if (m_ErrCode[inst.Id] == -13)
                    {
                        LogTrace(true, headerExport,
                            "ファミリ(名前:{0} ID:{1})の参照レベルを取得できませんでした", inst.Name, inst.Id);
                    }
                    return m_ErrCode[inst.Id];
                }

                if (!m_SecKeyDic.ContainsKey(inst.Id))
                {
                    return -1;
                }
                key = m_SecKeyDic[inst.Id].Item1;
                var typeName = m_SecKeyDic[inst.Id].Item2;

                if (!m_SecItem.ContainsKey(key))
                {
                    return -1;
                }
                // Looks up the group by the original sign, then the renamed sign by the instance
                // name, so the instance's name must be a key of RenamedFugo.
                var sec = m_SecItem[key].SecFugo[typeName];
                fugo = sec.RenamedFugo[inst.Name];
                // A changed sign means another type name kept the original sign; that type is
                // searched for so the log can name it.
                if (fugo != typeName)
                {
                    foreach (var r in sec.RenamedFugo.Keys)
                    {
                        if (sec.RenamedFugo[r] == typeName)
                        {
                            LogTrace(false, headerExport,
                                "ファミリ(名前:{0} ID:{1})の断面リストが異なるタイプ名[{2}]で設定済み(符号[{3}]が一致)です。符号[{4}]として連携します。",
                                inst.Name, inst.Id, r, typeName, fugo);
                            break;
                        }
                    }
                }
                return 0;
            }

            /// <summary>
            /// One section group per key.
            /// </summary>
            protected Dictionary<TypeKey, SecItem> m_SecItem = new Dictionary<TypeKey, SecItem>();

            /// <summary>
            /// Instance id to its key and original sign.
            /// </summary>
            protected Dictionary<ElementId, Tuple<TypeKey, string>>
                    m_SecKeyDic = new Dictionary<ElementId, Tuple<TypeKey, string>>();
            /// <summary>
            /// Instance id to its error code; checked before m_SecKeyDic.
            /// </summary>
            protected Dictionary<ElementId, int> m_ErrCode = new Dictionary<ElementId, int>();
        }

        private abstract class SecItemKey
        {
            protected string m_floor;
            /// <summary>
            /// Set by derived key constructors; SecColmKey fills it from its fields.
            /// </summary>
            protected int m_HashCode;
            public string floor { get { return m_floor; } }
        }
        //断面情報
        private class SecItem
        {

            public Dictionary<string, SecFugo> SecFugo
            {
                get
                {
                    return m_SecFugo;
                }
            }

            protected SecFugo? GetSecFugo(string fugo)
            {
                if (m_SecFugo.ContainsKey(fugo))
                {
                    return m_SecFugo[fugo];
                }
                return null;
            }

            /// <summary>
            /// Adds the sign if it is new and registers the type name with a null renamed sign;
            /// repeated type names are ignored. RenameFugo later replaces the null values.
            /// </summary>
            public SecFugo Set(string fugo, string typeName)
            {
                if (!m_SecFugo.ContainsKey(fugo))
                {
                    var ss = new SecFugo();
                    m_SecFugo.Add(fugo, ss);
                }
                var secFugo = m_SecFugo[fugo];

                if (!secFugo.RenamedFugo.ContainsKey(typeName))
                {
                    secFugo.RenamedFugo.Add(typeName, null);
                }
                return secFugo;
            }

            /// <summary>
            /// Within each sign, the first type name enumerated keeps the sign, and each further
            /// type gets sign_N, with N increasing and skipping any name already in use. Example:
            /// sign C1 with types A, B, C while C1_0 already exists as a sign gives A→C1, B→C1_1
            /// and C→C1_2.
            /// </summary>
            public void RenameFugo()
            {
                // Collects every existing sign first, so a generated name can never collide with
                // one.
                HashSet<string> FugoAll = new HashSet<string>();
                foreach (var f in m_SecFugo.Keys)
                {
                    FugoAll.Add(f);
                }

                foreach (var f in m_SecFugo.Keys)
                {
                    // Starts at -2 so that the first increment gives -1, which marks the type that
                    // keeps the original sign.
                    int nCount = -2;
                    HashSet<string> TypeNames = new HashSet<string>();
                    foreach (var t in m_SecFugo[f].RenamedFugo.Keys)
                    {
                        TypeNames.Add(t);
                    }
                    foreach (var t in TypeNames)
                    {
                        nCount++;
                        if (nCount < 0)
                        {
                            m_SecFugo[f].RenamedFugo[t] = f;
                            continue;
                        }
                        string newFugo;
                        // Advances N until the name is unused; nCount carries over, so the next
                        // type continues from there.
                        for (; ; )
                        {
                            newFugo = f + "_" + nCount.ToString();
                            if (!FugoAll.Contains(newFugo))
                            {
                                break;
                            }
                            nCount++;
                        }
                        m_SecFugo[f].RenamedFugo[t] = newFugo;
                        // Reserves the new name so that later signs cannot generate it again.
                        FugoAll.Add(newFugo);
                    }
                }
            }

            protected Dictionary<string, SecFugo> m_SecFugo = new Dictionary<string, SecFugo>();
        }

        private class SecFugo
        {
            /// <summary>
            /// Maps a type name to the sign used for export.
            /// </summary>
            private Dictionary<string, string> m_RenamedFugo = new Dictionary<string, string>();
            public Dictionary<string, string> RenamedFugo { get { return m_RenamedFugo; } set { m_RenamedFugo = value; } }
        }

        private class SecColmMgr : SecItemMgr<SecColmKey>
        {
            /// <summary>
            /// Builds the key from floor, column kind, structure, base spec and product, and base
            /// elements, then registers the instance under it.
            /// </summary>
            public void Set(SteelColm column, string fugo, string floor,
                            KIND_COLUMN_CLI kindColumn, KIND_STRUCTURE_CLI structure,
                            string baseType, stStbSecBaseProductCLI baseProduct,
                            Element colmBase, Element colmBaseTop)
            {
                var key = new SecColmKey(floor, kindColumn, structure, baseType, baseProduct,
                                         colmBase, colmBaseTop);
                SetBase(column.FamilyInstance, key, fugo);
            }

            /// <summary>
            /// All outputs are set to empty defaults first, so on a negative return the caller sees
            /// nulls and NONE kinds. On success they are filled from the key the instance was
            /// registered with.
            /// </summary>
            public int GetSecInfo(SteelColm column, out string fugo, out string floor,
                                  out KIND_COLUMN_CLI kindColumn, out KIND_STRUCTURE_CLI structure,
                                  out string baseType, out stStbSecBaseProductCLI baseProduct,
                                  out Element colmBase, out Element colmBaseTop)
            {
                int nRc = -1;
                fugo = null;
                floor = null;
                kindColumn = KIND_COLUMN_CLI.CLM_NONE;
                structure = KIND_STRUCTURE_CLI.STRCLASS_NONE;
                baseType = null;
                baseProduct = null;
                colmBase = null;
                colmBaseTop = null;

                SecColmKey key;
                nRc = GetSecInfoBase(column.FamilyInstance, SteelLogOut.HeaderExportColm, out key,
                    out fugo);
                if(nRc < 0)
                {
                    return nRc;
                }
                floor = key.floor;
                kindColumn = key.kindColmn;
                structure = key.structure;
                baseType = key.baseType;
                baseProduct = key.baseProduct;
                colmBase = key.colmBase;
                colmBaseTop = key.colmBaseTop;

                return nRc;
            }
        }
        //符号：Key
        private partial class SecColmKey : SecItemKey
        {
            private KIND_COLUMN_CLI m_kindColumn;
            private KIND_STRUCTURE_CLI m_structure;
            private string m_baseType;
            private stStbSecBaseProductCLI m_baseProduct;
            /*柱脚(ベース)関連*/
            private Element? m_colmBase;
            /*柱頭(ベース)関連*/
            private Element? m_colmBaseTop;

            /// <summary>
            /// 柱
            /// </summary>
            public KIND_COLUMN_CLI kindColmn { get { return m_kindColumn; } }
            /// <summary>
            /// 構造方法
            /// </summary>
            public KIND_STRUCTURE_CLI structure { get { return m_structure; } }
            /// <summary>
            /// ベース仕様（柱脚）
            /// </summary>
            public string? baseType { get { return m_baseType; } }
            /// <summary>
            /// ベース仕入れ品
            /// </summary>
            public stStbSecBaseProductCLI baseProduct { get { return m_baseProduct; } }
            /// <summary>
            /// 柱.ベース配置情報（柱脚）
            /// </summary>
            public Element? colmBase { get { return m_colmBase; } }
            /// <summary>
            /// 柱.ベース配置情報（柱頭）
            /// </summary>
            public Element? colmBaseTop { get { return m_colmBaseTop; } }

            public bool IsColmBase { get { return m_colmBase != null; } }
            public bool IsColmBaseTop { get { return m_colmBaseTop != null; } }
            
            /// <summary>
            /// The hash XORs floor, kinds, base type, product code and company, and only the
            /// presence of the base elements, not the elements themselves. Null strings and a null
            /// product contribute 0.
            /// </summary>
            public SecColmKey(string inFloor, KIND_COLUMN_CLI inKindColumn, KIND_STRUCTURE_CLI inStructure, string inBaseType, stStbSecBaseProductCLI inBaseProduct,
                              Element inColmBase, Element inColmBaseTop)
            {
                m_floor = inFloor;
                m_kindColumn = inKindColumn;
                m_structure = inStructure;
                m_baseType = inBaseType;
                m_baseProduct = inBaseProduct;
                m_colmBase = inColmBase;
                m_colmBaseTop = inColmBaseTop;
                m_HashCode = (m_floor == null ? 0 : m_floor.GetHashCode()) ^
                    m_kindColumn.GetHashCode() ^
                    m_structure.GetHashCode() ^
                    (m_baseType == null ? 0 : m_baseType.GetHashCode()) ^
                    (m_baseProduct == null ? 0 : (m_baseProduct.product_code == null ? 0 : m_baseProduct.product_code.GetHashCode()) ^ 
                    (m_baseProduct.product_company == null ? 0 : m_baseProduct.product_company.GetHashCode())) ^ 
                     IsColmBase.GetHashCode() ^ IsColmBaseTop.GetHashCode() ;
            }
        }
    };
}
