/*
 * Builds closed outlines in the XY plane from vertices stored in millimetres (plain corners,
 * scallops, fillets, chamfer cuts, or a single circle) and turns them into Revit curves in feet.
 * Callers add vertices with AddVertex, or use SetRectangle or SetCircle, and then must call
 * Closed. Closed appends the first vertex item again as a closing entry, drops short edges and
 * runs SetArcInfo to work out each corner's arc or cut points. Index helpers such as GetNextIndex
 * return -1 until bClosed is set. CreateCurveList and CreateCurveLoop walk the closed list,
 * emitting each corner's arc or cut and then the straight run to the next corner, while
 * CheckPolygon, CheckVertexDistance and LogOut inspect the same list.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;


namespace RvCommon
{
    /// <summary>
    /// 角丸長方形、円用クラス
    /// </summary>
    public partial class RvPolygon
    {
        /// <summary>
        /// How a vertex is drawn: SetArcInfo and CreateCurveList only build extra geometry for
        /// SCALLOP, FILLET and CUT, and CIRCLE is only meaningful as the single vertex of a circle
        /// outline.
        /// </summary>
        public enum VertexType
        {
            POINT = 0,   // 通常の点
            SCALLOP = 1,   // スカラップ
            FILLET = 2,  // フィレット
            CUT = 3,  // カット
            CIRCLE = 4    // 円
        };

        /// <summary>
        /// 頂点用クラス
        /// </summary>
        public class VertexItem
        {
            public VertexType vertType;   // 種類
            /// <summary>
            /// SetArcInfo overwrites this with the radius clipped to the shorter adjacent edge, so
            /// after Closed it holds the radius actually used.
            /// </summary>
            public double dR;             // 円、スカラップ・フィレットのR（内角依存で調整する場合あり）

            /// <summary>
            /// In millimetres; CreateCurveList converts it with MmToFeet before building Revit
            /// curves.
            /// </summary>
            public XYZ vertex;          // 頂点座標

            // スカラップ以外
            public int nRev;            // 始終点入替フラグ

            /// <summary>
            /// Stays null until SetArcInfo fills it, and stays null for a corner whose circle
            /// intersection fails or for a CUT on a straight run.
            /// </summary>
            public XYZ arcStart; // スカラップ・フィレット円弧・カット開始座標
            public XYZ arcEnd; // スカラップ・フィレット円弧・カット終了座標
            public XYZ arcCenter;   // スカラップ・フィレット円弧中心座標
            /// <summary>
            /// Measured by GetVectorAbsoluteAngle2d from +X, or in the X-mirrored frame when nRev
            /// is 1, so that it matches the plane CreateCurveList builds for the arc.
            /// </summary>
            public double dArcStart;  // スカラップ・フィレット円弧開始角度（ラジアン）
            /// <summary>
            /// May exceed the start by wrapping past 2π, because SetArcInfo adds 2π whenever the
            /// end would otherwise be smaller than the start.
            /// </summary>
            public double dArcEnd;    // スカラップ・フィレット円弧終了角度（ラジアン）

            /// <summary>
            /// データセット
            /// </summary>
            /// <param name="type">ポイント種類</param>
            /// <param name="coord">座標</param>
            /// <param name="radius">スカラップ・円R</param>
            public void SetData(XYZ coord, VertexType type = VertexType.POINT,
                                double radius = 0.0)
            {
                // Only the vertex data is set here; the arc fields are left for SetArcInfo to
                // compute after the outline is closed.
                vertex = coord;       // 頂点座標

                vertType = type;  // 種類
                dR = radius;    // スカラップ Rおよび円R

                // Cleared on every SetData, and SetArcInfo only ever sets it to 1, so a freshly
                // added vertex starts unreversed.
                nRev = 0;         // 反転フラグ（始終点を変える）
                return;
            }
        };

        /// <summary>
        /// テンポラリーライン用クラス
        /// </summary>
        public class TempLine
        {
            /// <summary>
            /// Index of the edge's start vertex in VertexList; CheckPolygon uses it to skip testing
            /// a vertex against the edge that starts at it.
            /// </summary>
            public int nVert;
            /// <summary>
            /// Start point of the edge; CheckPolygon treats an intersection at this point as a
            /// shared corner rather than a crossing.
            /// </summary>
            public XYZ vertex;
            public Line line;

            /// <summary>
            /// Default form with no line; CheckPolygon only uses the three-argument constructor.
            /// </summary>
            public TempLine()
            {
                vertex = XYZ.Zero;
                line = null;
            }
            public TempLine(int nIdx, XYZ start, XYZ end)
            {
                bool isArc = false;

                nVert = nIdx;
                vertex = start;
                // isArc is required by the helper's ref parameter but its result is not read here.
                line = RvGeom.RvGeomFuncs.CreateBoundLine(ref isArc, start, end, false);
            }
        }

        // 頂点リスト
        private List<VertexItem> m_vVertList = new List<VertexItem>();
        /// <summary>
        /// Assigning a new list bypasses AddVertex's duplicate check and leaves bClosed unchanged,
        /// so Closed has to be run again before the curve builders rely on it.
        /// </summary>
        public List<VertexItem> VertexList
        {
            get { return m_vVertList; }
            set { m_vVertList = value; }
        }

        // 閉じてるフラグ
        public bool bClosed { get; set; }

        // ショートカーブの長さ取得用
        private double ShortCurveTol { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RvPolygon()
        {
            // This length is later passed through FeetToMm in Closed, so edges shorter than the
            // converted value are dropped there.
            ShortCurveTol = RvGeom.RvGeomFuncs.AlwCurveLength;
            // Starts with an empty, open outline so the index helpers return -1 until Closed
            // succeeds.
            Clear();
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public void Clear()
        {
            // Empties the list in place, so anyone holding the list from VertexList sees it
            // emptied too.
            VertexList.Clear();
            bClosed = false;

            return;
        }

        /// <summary>
        /// 円セット
        /// </summary>
        /// <param name="coord">中心座標</param>
        /// <param name="dR">半径</param>
        public void SetCircle(XYZ coord, double dR)
        {
            // A circle is a single CIRCLE vertex holding the centre and radius; Closed recognises
            // it through IsCircle and skips the edge processing.
            Clear();
            AddVertex(coord, VertexType.CIRCLE, dR);
            Closed();

            return;
        }

        /// <summary>
        /// 矩形セット
        /// </summary>
        /// <param name="coord">中心座標</param>
        /// <param name="dWidth">幅</param>
        /// <param name="dHeight">高さ</param>
        /// <param name="conerType">コーナーの頂点種類</param>
        /// <param name="dConerR">コーナーのR</param>
        public int SetRectangle(XYZ coord, double dWidth, double dHeight,
                                VertexType conerType = VertexType.POINT, double dConerR = 0)
        {
            // Corners are added top-left, top-right, bottom-right, bottom-left; with Y pointing up
            // that is a clockwise walk, so JudgeIrisumiDesumi classes each corner as 2. For centre
            // (0,0), width 100 and height 50 the corners are (-50,25), (50,25), (50,-25) and
            // (-50,-25).
            Clear();

            XYZ p;

            // 左上
            p = new XYZ(coord.X - dWidth / 2, coord.Y + dHeight / 2, 0);
            // Z is forced to 0 for every corner regardless of coord.Z; if width or height is zero,
            // AddVertex drops the coinciding corners as duplicates.
            AddVertex(p, conerType, dConerR);

            // 右上
            p = new XYZ(coord.X + dWidth / 2, coord.Y + dHeight / 2, 0);
            AddVertex(p, conerType, dConerR);

            // 右下
            p = new XYZ(coord.X + dWidth / 2, coord.Y - dHeight / 2, 0);
            AddVertex(p, conerType, dConerR);

            // 左下
            p = new XYZ(coord.X - dWidth / 2, coord.Y - dHeight / 2, 0);
            AddVertex(p, conerType, dConerR);

            // The Boolean result of Closed is ignored and 0 is returned in every case.
            Closed();

            return 0;
        }

        /// <summary>
        /// 円かどうか
        /// </summary>
        public bool IsCircle()
        {
            // Only an outline made of exactly one vertex, and that vertex a CIRCLE, counts; a
            // CIRCLE vertex inside a longer list does not.
            if (VertexList.Count != 1)
            {
                return false;
            }

            if (VertexList[0].vertType != VertexType.CIRCLE)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 頂点追加
        /// </summary>
        public int AddVertex(XYZ coord, VertexType vertType = VertexType.POINT, double dR = 0.0)
        {
            // Scans every existing vertex, so a coordinate within AlwPnt of any earlier point, not
            // only the last one, is rejected with return value 1 and the list is left unchanged.
            int i = -1;

            // 同じ座標がないかチェック
            for (int j = 0; j < VertexList.Count; j++)
            {
                if (RvGeom.RvGeomFuncs.IsEqualXYZ(VertexList[j].vertex, coord, RvGeom.RvGeomFuncs.AlwPnt))
                {
                    i = j;
                    break;
                }
            }

            if (i != -1)
            {
                return 1;    // スルー
            }

            // 頂点
            VertexItem v = new VertexItem();
            v.SetData(coord, vertType, dR);

            // 頂点リストに追加
            VertexList.Add(v);

            return 0;
        }

        /// <summary>
        /// 閉じる ※必須
        /// </summary>
        public bool Closed()
        {
            // 円
            if (IsCircle())
            {
                // A circle has no edges, so no closing entry is appended and SetArcInfo is not
                // run.
                bClosed = true;

                return true;
            }

            // 3点未満の場合は閉じれない
            if (VertexList.Count < 3)
            {
                // With fewer than three vertices bClosed keeps its old value (false after Clear)
                // and no closing entry is added.
                return false;
            }

            // 終点と始点が異なる場合
            if (RvGeom.RvGeomFuncs.IsEqualXYZ(VertexList[0].vertex,
                                              VertexList[VertexList.Count - 1].vertex,
                                              RvGeom.RvGeomFuncs.AlwPnt) == false)
            {
                // 始点を追加して閉じる
                VertexList.Add(VertexList[0]);
            }

            // Set before the edge loop because GetNextIndex returns -1 while bClosed is false.
            bClosed = true;

            // 短い辺の除外
            for (int n = 0; n < VertexList.Count - 1; n++)
            {
                // The closing entry is added as the same VertexItem object as index 0, not by
                // AddVertex, which would refuse it as a duplicate; changes made to item 0 later
                // therefore also show at the last index.
                int k = GetNextIndex(n);
                XYZ p0 = GetVertex(n);
                XYZ p1 = GetVertex(k);

                // Vertex n is removed and its close neighbour kept; n-- makes the loop test the
                // new vertex at position n against its next vertex again.
                if (RvGeom.RvGeomFuncs.CompareDouble(p0.DistanceTo(p1), RvGeom.RvGeomFuncs.FeetToMm(ShortCurveTol)) < 0)
                {
                    // 細かい辺を除外する
                    VertexList.RemoveAt(n);
                    // When the first vertex goes, the last slot still points at the removed item,
                    // so it is reset to the new first item to keep the closing entry shared.
                    if (n == 0)
                    {
                        VertexList[VertexList.Count - 1] = VertexList[0];
                    }
                    n--;
                }
            }

            // Arc and cut data depend on the final neighbours, so it runs only after short edges
            // have been removed.
            SetArcInfo();

            return true;
        }

        /// <summary>
        /// インデックスチェック
        /// </summary>
        public bool CheckIndex(int nIndex)
        {
            // A simple bounds test; the closing duplicate at Count-1 counts as a valid index.
            if (nIndex < 0)
            {
                return false;
            }

            if (nIndex >= VertexList.Count)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 前のインデックスを返す
        /// </summary>
        public int GetBeforeIndex(int nIndex)
        {
            // Neighbour lookups need the closing entry, so an open outline gives -1.
            if (!bClosed)
            {
                return -1;
            }

            if (!CheckIndex(nIndex))
            {
                return -1;
            }

            int nBeforeIndex;

            if (nIndex > 0)
            {
                nBeforeIndex = nIndex - 1;
                return nBeforeIndex;
            }

            //始点の前は終点の一つ前
            nBeforeIndex = VertexList.Count - 2;

            // With four corners plus the closing entry (Count 5), the vertex before index 0 is
            // index 3, skipping the duplicate at index 4.
            return nBeforeIndex;
        }

        /// <summary>
        /// 次のインデックスを返す
        /// </summary>
        public int GetNextIndex(int nIndex)
        {
            if (!bClosed)
            {
                return -1;
            }

            if (!CheckIndex(nIndex))
            {
                return -1;
            }

            int nNextIndex;

            // With Count 5, index 3 gives 4 (the closing entry) and index 4 wraps to 0.
            if ((nIndex + 1) % VertexList.Count == 0)
            {
                nNextIndex = 0;
            }

            else
            {
                nNextIndex = nIndex + 1;
            }

            return nNextIndex;
        }

        /// <summary>
        /// 頂点を返す
        /// </summary>
        public VertexItem GetVertexItem(int nIndex)
        {
            if (!CheckIndex(nIndex))
            {
                return null;
            }

            return VertexList[nIndex];
        }

        /// <summary>
        /// 座標を返す
        /// </summary>
        public XYZ GetVertex(int nIndex)
        {
              if (!CheckIndex(nIndex))
            {
                return null;
            }

            return VertexList[nIndex].vertex;
        }

        /// <summary>
        /// 凹部かどうか判断する
        /// 0:polygon or overlap、1凹部、2凸部　
        /// </summary>
        public int JudgeIrisumiDesumi(int nIndex)
        {
            // Needs a closed outline; otherwise the neighbour indices are -1 and GetVertex returns
            // null.
            int nBeforeIndex = GetBeforeIndex(nIndex);
            int nNextIndex = GetNextIndex(nIndex);
            XYZ before = GetVertex(nBeforeIndex);
            XYZ start = GetVertex(nIndex);
            XYZ end = GetVertex(nNextIndex);

            XYZ v1 = RvGeom.RvGeomFuncs.GetNormalVector(before, start);
            XYZ v2 = RvGeom.RvGeomFuncs.GetNormalVector(start, end);

            // A dot product of 1 within AlwVec means the incoming and outgoing directions agree,
            // so the vertex lies on a straight run and is neither concave nor convex.
            if (RvGeom.RvGeomFuncs.CompareDouble(v1.DotProduct(v2), 1, RvGeom.RvGeomFuncs.AlwVec) == 0)
            {
                // overlap対応
                return 0;
            }
            else
            {
                // The Z sign of the cross product gives the turn direction in XY: a left
                // (counterclockwise) turn is positive and counted as 1. At the rectangle's
                // top-left corner, incoming (0,1) and outgoing (1,0) give Z = -1, so it is 2.
                if (v1.CrossProduct(v2).Z > 0)
                {
                    return 1; // 法線ベクトル判定で凹部とする
                }
                else
                {
                    return 2; // 法線ベクトル判定で凸部とする
                }
            }
        }

        /// <summary>
        /// スカラップ・フィレット情報セット
        /// </summary>
        public int SetArcInfo()
        {
            // Stops before the closing entry, which is the same object as index 0 and was already
            // handled there.
            for (int i = 0; i < VertexList.Count - 1; ++i)
            {
                VertexType t = VertexList[i].vertType;

                switch (t)
                {
                    case VertexType.POINT:
                    case VertexType.CIRCLE:
                        continue;
                }

                // Previous and next are taken around the closed outline, so index 0 uses the
                // vertex before the closing entry.
                int nB = GetBeforeIndex(i);
                int n = i;
                int nN = GetNextIndex(i);

                XYZ pB = GetVertex(nB);
                XYZ p = GetVertex(n);
                XYZ pN = GetVertex(nN);

                // The radius is clipped to the shorter of the two adjacent edges. For example, dR
                // 30 with edges of 100 and 20 becomes 20, so the arc or cut points never pass the
                // neighbouring vertex.
                double dLenB = p.DistanceTo(pB);
                double dLenN = p.DistanceTo(pN);

                XYZ norm_B = RvGeom.RvGeomFuncs.GetNormalVector(p, pB);

                XYZ norm_N = RvGeom.RvGeomFuncs.GetNormalVector(p, pN);

                // スカラップのサイズを調整する
                double dRadius = VertexList[i].dR;
                if (RvGeom.RvGeomFuncs.CompareDouble(dRadius, dLenB) > 0)
                {
                    dRadius = dLenB;
                }
                if (RvGeom.RvGeomFuncs.CompareDouble(dRadius, dLenN) > 0)
                {
                    dRadius = dLenN;
                }
                VertexList[i].dR = dRadius;

                // pB_r and pN_r lie dRadius from the vertex along the edges towards the previous
                // and next vertices; they become the corner's start and end points.
                XYZ pB_r = RvGeom.RvGeomFuncs.GetMovePoint(p, norm_B, dRadius);

                XYZ pN_r = RvGeom.RvGeomFuncs.GetMovePoint(p, norm_N, dRadius);

                // 凹部分か判定
                int j = JudgeIrisumiDesumi(i);

                // The vertex is dRadius from both pB_r and pN_r, so it is one intersection of the
                // two circles; the other intersection is the rounded-corner centre. At the
                // rectangle's top-left (-50,25) with radius 10, pB_r is (-50,15), pN_r is
                // (-40,25), and the intersections are the vertex and (-40,15).
                if (t == VertexType.SCALLOP || t == VertexType.FILLET) 
                {
                    // フィレットorスカラップ
                    XYZ p_cen_B = null;
                    XYZ p_cen_N = null;
                    int nRet = RvGeom.RvGeomFuncs.GetCircleIntersection(ref p_cen_B, ref p_cen_N,
                                                                        pB_r, dRadius,
                                                                        pN_r, dRadius,
                                                                        RvGeom.RvGeomFuncs.AlwPnt);

                    XYZ p_cen;
                    switch (nRet)
                    {
                        // One intersection means the circles only touch, so both centres take that
                        // single point.
                        case 1:
                            p_cen = p_cen_B;
                            p_cen_N = p_cen_B;
                            break;
                        // The intersection that coincides with the vertex becomes p_cen (the
                        // scallop centre) and the other becomes p_cen_N (the fillet centre).
                        case 2:
                            if (RvGeom.RvGeomFuncs.IsEqualXYZ(p, p_cen_B, RvGeom.RvGeomFuncs.AlwPnt))
                            {
                                p_cen = p_cen_B;
                                p_cen_N = p_cen_N;
                            }
                            else
                            {
                                p_cen = p_cen_N;
                                p_cen_N = p_cen_B;
                            }
                            break;
                        // When there is no usable intersection the vertex is skipped and its arc
                        // fields keep their previous values (null for a new vertex).
                        default:
                            continue;
                    }

                    // Stored before the concave/convex decision; nRev alone decides later whether
                    // the arc is measured in the mirrored frame.
                    VertexList[i].arcStart = pB_r;
                    VertexList[i].arcEnd = pN_r;

                    // A scallop at a concave corner and a fillet at a convex corner are flagged
                    // nRev = 1, so their arcs are built in the X-mirrored frame.
                    switch (j)
                    {
                        case 1:
                            // 凹
                            if (t == VertexType.SCALLOP)
                            {
                                VertexList[i].nRev = 1; // 始終点入替
                            }
                            break;
                        case 2:
                            // 凸
                            if (t == VertexType.FILLET)
                            {
                                VertexList[i].nRev = 1; // 始終点入替
                            }
                            break;
                        default:
                            // Only the stored type changes here; this pass continues with the
                            // original t, so the centre is still chosen by the type as it was on
                            // entry.
                            VertexList[i].vertType = VertexType.SCALLOP;    // オーバーラップのため、スカラップ化
                            break;
                    }
                    // A scallop is centred on the vertex itself, and its direction vectors from
                    // the vertex to pB_r and pN_r already point from that centre.
                    if (t == VertexType.SCALLOP)
                    {
                        VertexList[i].arcCenter = p_cen;
                    }
                    else
                    {
                        // A fillet is centred on the other intersection, (-40,15) in the rectangle
                        // example, so the directions are recomputed from there to the arc's end
                        // points.
                        VertexList[i].arcCenter = p_cen_N;
                        norm_B = RvGeom.RvGeomFuncs.GetNormalVector(p_cen_N, pB_r);   // 中心を変えた場合は、方向ベクトルも求め直す
                        norm_N = RvGeom.RvGeomFuncs.GetNormalVector(p_cen_N, pN_r);
                    }

                    double dArcStartAngle;
                    double dArcEndAngle;
                    // The transform maps a vector (x,y,z) to (-x,y,-z), matching the plane with X
                    // axis -X that CreateCurveList uses when nRev is 1. In the rectangle fillet
                    // the directions (-1,0) and (0,1) become (1,0) and (0,1), so in that plane the
                    // arc runs from pB_r to pN_r in walking order.
                    if (VertexList[i].nRev == 1)
                    {
                        // 終始点を入替（頂点座標はそのままで、ARCの入り口・出口の座標を入れ替える） 
                        Transform rev = RvGeom.RvGeomFuncs.GetTransformFromVector(XYZ.Zero,
                                                                                  -XYZ.BasisX, XYZ.BasisY, -XYZ.BasisZ);

                        XYZ rev_B = rev.OfVector(norm_B);
                        XYZ rev_N = rev.OfVector(norm_N);
                        dArcStartAngle = RvGeom.RvGeomFuncs.GetVectorAbsoluteAngle2d(XYZ.BasisX, rev_B);
                        dArcEndAngle = RvGeom.RvGeomFuncs.GetVectorAbsoluteAngle2d(XYZ.BasisX, rev_N);
                    }
                    else
                    {
                        dArcStartAngle = RvGeom.RvGeomFuncs.GetVectorAbsoluteAngle2d(XYZ.BasisX, norm_B);
                        dArcEndAngle = RvGeom.RvGeomFuncs.GetVectorAbsoluteAngle2d(XYZ.BasisX, norm_N);
                    }
                    // Keeps the sweep positive for Arc.Create; for example, a start of 3π/2 and an
                    // end of 0 becomes an end of 2π, a quarter turn.
                    if (RvGeom.RvGeomFuncs.CompareDouble(dArcStartAngle, dArcEndAngle) > 0)
                    {
                        dArcEndAngle += 2 * Math.PI;
                    }

                    VertexList[i].dArcStart = dArcStartAngle;
                    VertexList[i].dArcEnd = dArcEndAngle;
                }
                else if (j != 0)
                {
                    // 凹凸しか入らない、カット
                    VertexList[i].arcStart = pB_r;
                    // A cut is a straight chamfer from pB_r to pN_r; arcCenter only records the
                    // corner point.
                    VertexList[i].arcEnd = pN_r;

                    VertexList[i].arcCenter = p;
                }
            }

            return 0;
        }

        /// <summary>
        /// 線形リストの作成
        /// </summary>
        public List<Curve> CreateCurveList()
        {
            // Corner data exists only after Closed, so an open outline returns null rather than an
            // empty list.
            if (!bClosed)
            {
                return null;
            }

            List<Curve> clCurve = new List<Curve>();

            // A circle is emitted as two half arcs, 0 to π and π to 2π, around the centre
            // converted to feet.
            if (VertexList.Count == 1)
            {
                if (VertexList[0].vertType == VertexType.CIRCLE)
                {
                    Plane plane = Plane.CreateByOriginAndBasis(RvGeom.RvGeomFuncs.MmToFeet(VertexList[0].vertex),
                                                               XYZ.BasisX, XYZ.BasisY);
                    double dRadius = RvGeom.RvGeomFuncs.MmToFeet(VertexList[0].dR);
                    // Arc.Create takes the radius in feet; dR is stored in millimetres like the
                    // coordinates.
                    Arc arcTmp = Arc.Create(plane, dRadius, 0, Math.PI);
                    if (arcTmp != null)
                    {
                        clCurve.Add(arcTmp);
                    }

                    Arc arcTmp2 = Arc.Create(plane, dRadius, Math.PI, 2 * Math.PI);
                    if (arcTmp2 != null)
                    {
                        clCurve.Add(arcTmp2);
                    }
                }
            }
            else if (VertexList.Count >= 3)
            {
                //////////////////////////////////////////
                // 角丸・フィレット・スカラップと直線を繋げる
                for (int i = 0; i < VertexList.Count - 1; i++)
                {
                    // Each pass emits the corner at vertex i, then the straight run from the end
                    // of that corner to the start of the next corner; the loop stops before the
                    // closing entry.
                    VertexType t = VertexList[i].vertType;
                    int nNextIndex = GetNextIndex(i);
                    XYZ p = GetVertex(nNextIndex);

                    XYZ[] arcStart_End = new XYZ[2];
                    // Default start of the straight run when vertex i has no corner geometry.
                    arcStart_End[0] = RvGeom.RvGeomFuncs.MmToFeet(VertexList[i].vertex);

                    if (t == VertexType.SCALLOP || t == VertexType.FILLET)
                    {
                        XYZ a_Start = RvGeom.RvGeomFuncs.MmToFeet(VertexList[i].arcStart);
                        XYZ a_End = RvGeom.RvGeomFuncs.MmToFeet(VertexList[i].arcEnd);
                        double dArcStart = VertexList[i].dArcStart;
                        double dArcEnd = VertexList[i].dArcEnd;
                        Plane plane;
                        // nRev selects the same frame the angles were measured in by SetArcInfo:
                        // the normal plane, or one whose X axis is -X.
                        if (VertexList[i].nRev == 0)
                        {
                            plane = Plane.CreateByOriginAndBasis(
                                                      RvGeom.RvGeomFuncs.MmToFeet(VertexList[i].arcCenter),
                                                      XYZ.BasisX, XYZ.BasisY);
                        }
                        else
                        {
                            plane = Plane.CreateByOriginAndBasis(
                                                      RvGeom.RvGeomFuncs.MmToFeet(VertexList[i].arcCenter),
                                                      -XYZ.BasisX, XYZ.BasisY);
                        }
                        // Any arc that cannot be created aborts the whole list with null instead
                        // of leaving a gap in the outline.
                        Arc arc = Arc.Create(plane,
                                             RvGeom.RvGeomFuncs.MmToFeet(VertexList[i].dR),
                                             dArcStart, dArcEnd);

                        if (arc == null)
                        {
                            return null;
                        }
                        clCurve.Add(arc);
                        
                        // The straight run then starts where the arc ended.
                        arcStart_End[0] = RvGeom.RvGeomFuncs.MmToFeet(VertexList[i].arcEnd);
                    }
                    else if (t == VertexType.CUT)
                    {
                        // スカラップ・フィレット以外はカットとして線形で利用する

                        XYZ a_Start;
                        XYZ a_End;

                        // 始終点が逆かどうか判定
                        if (VertexList[i].nRev == 0)
                        {
                            a_Start = RvGeom.RvGeomFuncs.MmToFeet(VertexList[i].arcStart);
                            a_End = RvGeom.RvGeomFuncs.MmToFeet(VertexList[i].arcEnd);
                        }
                        else
                        {
                            a_Start = RvGeom.RvGeomFuncs.MmToFeet(VertexList[i].arcEnd);
                            a_End = RvGeom.RvGeomFuncs.MmToFeet(VertexList[i].arcStart);
                        }

                        // SetArcInfo sets nRev only for scallop and fillet corners, so a cut
                        // normally runs from arcStart to arcEnd.
                        Line line = Line.CreateBound(a_Start, a_End);

                        if (line == null)
                        {
                            return null;
                        }
                        clCurve.Add(line);

                        // a_End is already in feet, so it is used directly as the start of the
                        // straight run.
                        arcStart_End[0] = a_End;
                    }

                    ////////////////////////////////
                    // 直線

                    VertexType t2 = VertexList[nNextIndex].vertType;
                    // The run ends where the next corner begins; for the last edge the next vertex
                    // is the closing entry, which is item 0, so its arcStart is used.
                    if (t2 == VertexType.SCALLOP || t2 == VertexType.FILLET || t2 == VertexType.CUT)
                    {
                        arcStart_End[1] = RvGeom.RvGeomFuncs.MmToFeet(VertexList[nNextIndex].arcStart);
                    }
                    else
                    {
                        arcStart_End[1] = RvGeom.RvGeomFuncs.MmToFeet(VertexList[nNextIndex].vertex);
                    }

                    // Runs no longer than AlwPnt, converted to feet, are skipped, for example when
                    // two corners' radii meet exactly in the middle of an edge.
                    if (RvGeom.RvGeomFuncs.CompareDouble(arcStart_End[0].DistanceTo(arcStart_End[1]), RvGeom.RvGeomFuncs.MmToFeet(RvGeom.RvGeomFuncs.AlwPnt)) <= 0)
                    {
                        // 短い線はスルー
                        continue;
                    }

                    // Together with the arc branches, this makes the curves follow one another in
                    // vertex order.
                    Line lineTmp = Line.CreateBound(arcStart_End[0], arcStart_End[1]);
                    if (lineTmp == null)
                    {
                        return null;
                    }
                    clCurve.Add(lineTmp);
                }
            }

            return clCurve;
        }

        /// <summary>
        /// カーブループ作成
        /// </summary>
        public CurveLoop CreateCurveLoop(Transform transform)
        {

            // Any exception from building or joining the curves is swallowed and reported as a
            // null loop.
            try
            {
                List<Curve> clCurve = CreateCurveList();
                if ((clCurve != null) && (clCurve.Count > 0))
                {
                    // The curves are passed in the order CreateCurveList produced them.
                    CurveLoop curveLoop = CurveLoop.Create(clCurve);

                    if ((curveLoop != null) && (transform != null))
                    {
                        // A transform that is not conformal is ignored and the loop is returned
                        // untransformed.
                        if (transform.IsConformal)
                        {
                            curveLoop.Transform(transform); // 3D座標参照変換
                        }
                    }

                    return curveLoop;
                }

            }
            catch (Exception)
            {
                // Callers see null both here and when the curve list is null or empty.
                return null;
            }

            return null;

        }

        /// <summary>
        /// 頂点間距離チェック
        /// </summary>
        /// <param name="nErrIdx">異常があるIndexを返す</param>
        /// <param name="dCheckAlw">チェック値</param>
        /// <returns>成功、失敗</returns>
        public bool CheckVertexDistance(ref int nErrIdx, double dCheckAlw)
        {
            // Stays -1 when every edge passes.
            nErrIdx = -1;

            for (int i = 0; i < VertexList.Count - 1; i++)
            {
                // A circle has no edges to measure.
                if (VertexList[i].vertType == VertexType.CIRCLE)
                {
                    continue;
                }

                // Expects a closed outline; otherwise GetNextIndex gives -1 and GetVertex returns
                // null.
                int nNext = this.GetNextIndex(i);
                XYZ vtx0 = this.GetVertex(i);
                XYZ vtx1 = this.GetVertex(nNext);

                // Fails on the first edge longer than dCheckAlw plus the AlwPnt tolerance. With
                // dCheckAlw 1000, an edge of 1200 from vertex 2 sets nErrIdx to 2 and returns
                // false.
                if (RvGeom.RvGeomFuncs.CompareDouble(vtx0.DistanceTo(vtx1), dCheckAlw,
                                                     RvGeom.RvGeomFuncs.AlwPnt) > 0)
                {
                    nErrIdx = i;
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 図形チェック
        /// </summary>
        /// <returns>0:異常なし、-1:エラー、-2:線を跨ぐ座標あり、-3:重複線分あり、-4:共通座標でない線分交差</returns>
        public int CheckPolygon()
        {
            // One TempLine per edge, tagged with its start index so the later checks can tell
            // shared corners from real crossings.
            List<TempLine> listTmp = new List<TempLine>();

            // ラインを作成（円は処理しない）
            for (int i = 0; i < VertexList.Count - 1; i++)
            {
                if (VertexList[i].vertType == VertexType.CIRCLE)
                {
                    continue;
                }

                int nNext = GetNextIndex(i);

                XYZ vtx0 = GetVertex(i);
                XYZ vtx1 = GetVertex(nNext);
                        
                // A zero-length edge cannot become a line, so the check stops with -1 before any
                // line is built.
                if (RvGeom.RvGeomFuncs.IsZero(vtx0.DistanceTo(vtx1)))
                {
                    return -1;
                }

                TempLine tmpLine = new TempLine(i, vtx0, vtx1);

                listTmp.Add(tmpLine);
            }

            // 線が他の座標を跨がないかチェック
            for (int k = 0; k < VertexList.Count - 1; k++)
            {
                if (VertexList[k].vertType == VertexType.CIRCLE)
                {
                    continue;
                }
        
                XYZ vertex = GetVertex(k);
                // Every vertex is tested against every edge except the one that starts at it.
                foreach (TempLine tline in listTmp)
                {
                    if (k == tline.nVert)
                    {
                        continue;
                    }
         
                    // Returns -2 for the first vertex found lying on another edge within AlwPnt.
                    if (RvGeom.RvGeomFuncs.IsLineOnPoint(tline.line, vertex, RvGeom.RvGeomFuncs.AlwPnt, true))
                    {
                        return -2;
                    }
                }
            }
         
            // 重複線分、交差チェック
            for (int i = 0; i < listTmp.Count-1; i++)
            {
                for (int j = i+1; j < listTmp.Count; j++)
                {                
                    // Each unordered pair of edges is tested once; any overlap returns -3 before
                    // the crossing test.
                    if (RvGeom.RvGeomFuncs.IsLineOverlap(listTmp[i].line, listTmp[j].line,
                                                         RvGeom.RvGeomFuncs.AlwVec, true, 1e-06))
                    {
                        return -3;
                    }
                
                    // Neighbouring edges always meet at a shared vertex, which the following test
                    // accepts.
                    XYZ pIntersect = RvGeom.RvGeomFuncs.GetLineSegIntersect(listTmp[i].line, listTmp[j].line);
                    if (pIntersect != null)
                    {
                        bool bStart = RvGeom.RvGeomFuncs.IsEqualXYZ(listTmp[i].vertex, pIntersect,
                                                                    RvGeom.RvGeomFuncs.AlwPnt);
                        bool bEnd = RvGeom.RvGeomFuncs.IsEqualXYZ(listTmp[j].vertex, pIntersect,
                                                                  RvGeom.RvGeomFuncs.AlwPnt);
                        // Edge i+1 starts where edge i ends, so bEnd is true for neighbours, and
                        // the last edge ends at edge 0's start, so bStart covers that pair; any
                        // other meeting point returns -4.
                        if (!(bStart || bEnd))
                        {
                            return -4;
                        }
                    }
                }
            }
         
            return 0;   // 正常終了
        }

        /// <summary>
        /// ログ出力
        /// </summary>
        public void LogOut(string sFilename)
        {
            // ログ出力クラスのインスタンス化
            RvLogOut clLogOut = new RvLogOut();
 
            // ログ出力ファイルオープン
            clLogOut.LogOpen(sFilename, RvLogOut.logOutLevel.Log, false, true);

            // ログ出力
            string strWkMsg = "【RvPolygon ログ出力】";
            // Everything is written at Log level with the same trace argument 0.
            clLogOut.Trace(RvLogOut.logOutLevel.Log, 0, strWkMsg);
        
            // Coordinates and lengths are written as stored; CreateCurveList treats these stored
            // values as millimetres.
            strWkMsg = "■■■■ 頂点数 = " + VertexList.Count
                                + ", 閉じる = " + bClosed
                                + "※ 座標,長さは mm に変換して出力する。";
            clLogOut.Trace(RvLogOut.logOutLevel.Log, 0, strWkMsg);

            for (int i = 0; i < VertexList.Count; i++)
            {
                strWkMsg = " 頂点[" + i + "]  "
                            + "++++++++++++++++++++++++++++++++++++++++++++++++++"
                            + "++++++++++++++++++++++++++++++++++++++++++++++++++";
                clLogOut.Trace(RvLogOut.logOutLevel.Log, 0, strWkMsg);
        
                strWkMsg = " 座標タイプ                                         = "
                                + VertexList[i].vertType;
                clLogOut.Trace(RvLogOut.logOutLevel.Log, 0, strWkMsg);
                strWkMsg = " ｽｶｰﾗｯﾌﾟ/ﾌｨﾚｯﾄ半径,円半径                           = "
                                + VertexList[i].dR;
                clLogOut.Trace(RvLogOut.logOutLevel.Log, 0, strWkMsg);
                XYZ vertex = VertexList[i].vertex;
                strWkMsg = " 頂点座標                                           = "
                                + vertex.X + ", " + vertex.Y + ", " + vertex.Z;
                clLogOut.Trace(RvLogOut.logOutLevel.Log, 0, strWkMsg);
        
                // Arc fields are written only for scallop, fillet and cut vertices, which are the
                // types SetArcInfo may fill.
                if ((VertexList[i].vertType != VertexType.POINT)
                                && VertexList[i].vertType != VertexType.CIRCLE)
                {
                  strWkMsg = " 始終点反転フラグ                                   = "
                                + VertexList[i].nRev;
                  clLogOut.Trace(RvLogOut.logOutLevel.Log, 0, strWkMsg);
                  vertex = VertexList[i].arcStart;
                  strWkMsg = " 円弧/ｶｯﾄ始点                                       = "
                                + vertex.X + ", " + vertex.Y + ", " + vertex.Z;
                  clLogOut.Trace(RvLogOut.logOutLevel.Log, 0, strWkMsg);
                  vertex = VertexList[i].arcEnd;
                  strWkMsg = " 円弧/ｶｯﾄ終点                                       = "
                                + vertex.X + ", " + vertex.Y + ", " + vertex.Z;
                  clLogOut.Trace(RvLogOut.logOutLevel.Log, 0, strWkMsg);
                  vertex = VertexList[i].arcCenter;
                  strWkMsg = " 円弧中心                                           = "
                                + vertex.X + ", " + vertex.Y + ", " + vertex.Z;
                  clLogOut.Trace(RvLogOut.logOutLevel.Log, 0, strWkMsg);
                  // Stored radians are converted to degrees for the log only; the stored values
                  // are unchanged.
                  strWkMsg = " 円弧開始角度/終了角度 (ﾗｼﾞｱﾝ⇒度変換)              = "
                                + VertexList[i].dArcStart * 180 / Math.PI
                                + ", "
                                + VertexList[i].dArcEnd * 180 / Math.PI;
                  clLogOut.Trace(RvLogOut.logOutLevel.Log, 0, strWkMsg);
                }
            }
        
            //ログファイルのクローズ
            clLogOut.LogClose();
            return;
        }
    }
}
