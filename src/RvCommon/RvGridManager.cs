/*
 * Wraps Revit grid lines, and synthetic dummy lines, as RvGrid objects classified by orientation,
 * and indexes them so that points can be snapped to the nearest grid. RvGrid works out its
 * direction and its span from the origin when it is built. RvGridManager gives each one a running
 * id, files it in a per-direction sorted list keyed by span (or by insertion count for slanted
 * grids), and keeps every grid in AllGrids. Nearest-grid lookups measure either the difference in
 * span or the distance to the projected line, and accept a grid only within its own allowance.
 * Priority grids can win over nearer ones on request. Dummy grids are renamed after real ones are
 * known so their names never clash.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using RvGeom;

namespace RvCommon
{
    /// <summary>
    /// Equality and hashing follow the same key: a real grid is identified by its Revit Grid and a
    /// dummy by its running id, so HashSet and lookups treat two wrappers of one grid as the same.
    /// </summary>
    public class RvGrid : IEquatable<RvGrid>
    {
        /// <summary>
        /// X and Y name the axis whose coordinate gives the span, not the direction the line runs;
        /// N marks any grid not parallel to either axis.
        /// </summary>
        public enum enDir
        {
            X,
            Y,
            N
        }

        private Grid m_grid;

        /// <summary>
        /// Dummy grids have no Revit element, so Name, Curve and Id come from values held in the
        /// wrapper; Id is null for dummies.
        /// </summary>
        public string Name
        {
            get
            {
                if(m_bDumFlg == true)
                {
                    return m_Name;
                }
                return m_grid.Name;
            }
        }

        public Curve Curve
        {
            get
            {
                if(m_bDumFlg == true)
                {
                    return m_Curve;
                }
                return m_grid.Curve;
            }
        }

        public ElementId Id
        {
            get
            {
                if (m_bDumFlg == true)
                {
                    return null;
                }
                return m_grid.Id;
            }
        }

        private bool m_bDumFlg;
        private Curve m_Curve;
        private string m_Name;

        public bool bDumFlg
        {
            get { return m_bDumFlg; }
        }

        private bool m_bIsPriority;

        /// <summary>
        /// 優先通芯が'True'かを返却する
        /// </summary>
        public bool bIsPriority
        {
            get { return m_bIsPriority; }
        }

        private int m_HashCode;
        /// <summary>
        /// Per-grid snap tolerance, compared strictly (distance less than it) in the nearest-grid
        /// searches, in the same units as dSpan.
        /// </summary>
        private double m_dTouriMarumeAlw;
        /// <summary>
        /// 通り芯から許容する距離
        /// </summary>
        public double dTouriMarumeAlw
        {
            get { return m_dTouriMarumeAlw; }
            set { m_dTouriMarumeAlw = value; }
        }

        private enDir m_Dir;
        public enDir Dir
        {
            get { return m_Dir; }
            set { m_Dir = value; }
        }

        private double m_dSpan;
        /// <summary>
        /// 座標原点からのスパン
        /// </summary>
        public double dSpan
        {
            get { return m_dSpan; }
        }

        private int m_nRvGridId = 0;

        public RvGrid(Grid grid, int nRvGridId, double dTouriMarumeAlw, bool bIsPriority = false, bool bDumFlg = false, Curve curve = null, string Name = null)
        {
            this.m_grid = grid;
            this.m_nRvGridId = nRvGridId;
            this.m_bIsPriority = bIsPriority;
            this.m_bDumFlg = bDumFlg;
            this.m_Curve = curve;
            this.m_Name = Name;
            // Dummies hash by their running id and real grids by their element id, which matches
            // the branches in Equals.
            m_HashCode = (m_bDumFlg == true ? 0 : m_grid.Id.GetHashCode()) ^ (m_bDumFlg == true ? m_nRvGridId.GetHashCode() : 0);
            this.m_dTouriMarumeAlw = dTouriMarumeAlw;
            // Endpoints pass through FeetToMm, so dSpan and all later distance checks use that
            // converted unit rather than the curve's own.
            XYZ start = Curve.GetEndPoint(0).FeetToMm();
            XYZ end = Curve.GetEndPoint(1).FeetToMm();
            XYZ vec = RvGeomFuncs.GetNormalVector(start, end);
            Boolean isYgrid = vec.IsAlmostEqualTo(XYZ.BasisY) ||
                vec.Negate().IsAlmostEqualTo(XYZ.BasisY);
            Boolean isXgrid = vec.IsAlmostEqualTo(XYZ.BasisX) ||
                vec.Negate().IsAlmostEqualTo(XYZ.BasisX);
            // A grid running along Y gets Dir X and takes its X coordinate as span; for example, a
            // line from (5000,0) to (5000,20000) becomes Dir X with dSpan 5000. Slanted grids get
            // N with span 0.
            if (isYgrid)
            {
                m_Dir = enDir.X;
                m_dSpan = start.X;
            }
            else if (isXgrid)
            {
                m_Dir = enDir.Y;
                m_dSpan = start.Y;
            }
            else
            {
                m_Dir = enDir.N;
                m_dSpan = 0;
            }
        }

        public bool Equals(RvGrid obj)
        {
            if (obj == null)
            {
                return false;
            }

            RvGrid objAsPart = obj as RvGrid;
            if (this.m_bDumFlg != objAsPart.m_bDumFlg)
            {
                return false;
            }
            if (this.m_bDumFlg == true)
            {
                if(this.m_nRvGridId != objAsPart.m_nRvGridId)
                {
                    return false;
                }
            }
            else
            {
                if (this.m_grid != objAsPart.m_grid)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// ハッシュコード取得
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            return m_HashCode;
        }

        /// <summary>
        /// Only dummy grids can be renamed, because a real grid's Name is read live from the Revit
        /// element.
        /// </summary>
        public bool Rename(string strName)
        {
            if(m_bDumFlg == false)
            {
                return false;
            }
            this.m_Name = strName;
            return true;
        }
    }

    public class RvGridManager
    {
        /// <summary>
        /// Counters are never reset, including by ClearList, so dummy names and RvGrid ids stay
        /// unique for the manager's lifetime.
        /// </summary>
        private int m_nDumNum = 1;
        private int m_nRvGridNum = 1;
        private SortedList<double, RvGrid> m_XGrids = new SortedList<double, RvGrid>();
        private SortedList<double, RvGrid> m_YGrids = new SortedList<double, RvGrid>();
        private SortedList<double, RvGrid> m_NGrids = new SortedList<double, RvGrid>();

        /// <summary>
        /// 全通り芯情報リスト
        /// </summary>
        private List<RvGrid> m_AllGrids = new List<RvGrid>();
        public List<RvGrid> AllGrids
        {
            get { return m_AllGrids; }
        }
        
        public RvGridManager()
        {
        }

        public SortedList<double, RvGrid> GetList(RvGrid.enDir dir)
        {
            if(dir == RvGrid.enDir.X)
            {
                return m_XGrids;
            }
            else if (dir == RvGrid.enDir.Y)
            {
                return m_YGrids;
            }
            else if(dir == RvGrid.enDir.N)
            {
                return m_NGrids;
            }
            return null;
        }

        /// <summary>
        /// For X and Y, a grid whose span matches an existing key within tolerance is not put in
        /// the sorted list, yet it is still added to AllGrids and true is returned. N grids use the
        /// current list count (0, 1, 2, ...) as key, which keeps them in insertion order and avoids
        /// key collisions.
        /// </summary>
        public bool AddGrid(RvGrid calGrid)
        {
            if(calGrid.Dir == RvGrid.enDir.N)
            {
                double nNum = GetList(calGrid.Dir).Count;
                GetList(calGrid.Dir).Add(nNum, calGrid);
            }
            else
            {
                if(GetGrid(calGrid.Dir, calGrid.dSpan) == null)
                {
                    GetList(calGrid.Dir).Add(calGrid.dSpan, calGrid);
                }
            }

            m_AllGrids.Add(calGrid);

            return true;
        }

        public int GetCount(RvGrid.enDir dir)
        {
            return GetList(dir).Count;
        }


        /// <summary>
        /// Does a linear scan rather than a key lookup so that spans differing only by
        /// RvGeomFuncs.AlwPnt count as equal. Keys are ascending, so the lowest matching key wins.
        /// </summary>
        private RvGrid GetGrid(RvGrid.enDir dir, double dSpan)
        {
            int index = -1;
            foreach (double key in GetList(dir).Keys)
            {
                if (RvGeomFuncs.CompareDouble(key, dSpan, RvGeomFuncs.AlwPnt) == 0)
                {
                    index = GetList(dir).IndexOfKey(key);
                    break;
                }
            }

            if (index == -1)
            {
                return null;
            }
            RvGrid value = GetList(dir).Values[index];
            return value;
        }

        public RvGrid GetGrid(ElementId id)
        {
            RvGrid nowGrid = null;
            foreach (RvGrid calGrid in m_AllGrids)
            {
                // The cast makes the null test a plain reference check; dummy grids have a null Id
                // and are skipped.
                if ((object)calGrid.Id != null && calGrid.Id.Equals(id))
                {
                    nowGrid = calGrid;
                    break;
                }
            }
            return nowGrid;
        }

        /// <summary>
        /// dirで指定した方向の、ある座標に一番近い通り芯を返却する
        /// </summary>
        /// <param name="dir"></param>
        /// <param name="span"></param>
        /// <param name="nearDistance"></param>
        /// <param name="bPriorityFlg"></param>
        /// <returns></returns>
        private RvGrid GetNearGrid(RvGrid.enDir dir, double span, out double nearDistance, bool bPriorityFlg = false)
        {
            //let's iterate over our dictionary
            KeyValuePair<double, RvGrid> Nearest = new KeyValuePair<double, RvGrid>(0, null);
            nearDistance = double.MaxValue;
            if ((dir == RvGrid.enDir.X) ||
                (dir == RvGrid.enDir.Y))
            {
                // 優先通芯が同じ場合は、距離比較、違う場合は、優先通芯の方を優先する
                foreach (KeyValuePair<double, RvGrid> valuePair in GetList(dir))
                {
                    double distance = Math.Abs(valuePair.Key - span);
                    // 通りから許容する距離以内だった場合
                    if (distance < valuePair.Value.dTouriMarumeAlw)
                    {
                        // Example with allowance 500 and span 1050: the non-priority grid at 1000
                        // (distance 50) is taken first, then the priority grid at 1300 (distance
                        // 250) replaces it. Without the flag the grid at 1000 is kept.
                        if (bPriorityFlg == true)
                        {
                            if (Nearest.Value != null)
                            {
                                // 距離が小さくても優先通芯でなければ、スキップ
                                if ((Nearest.Value.bIsPriority == false) && (valuePair.Value.bIsPriority == true))
                                {
                                    Nearest = valuePair;
                                    nearDistance = distance;
                                    continue;
                                }
                                // 優先通芯なのはこれまでかいくぐり中にあったので、距離は見ずにスキップ
                                if ((Nearest.Value.bIsPriority == true) && (valuePair.Value.bIsPriority == false))
                                {
                                    continue;
                                }
                            }
                        }
                        // 近いところを選択
                        if (distance < nearDistance)
                        {
                            Nearest = valuePair;
                            nearDistance = distance;
                        }
                    }
                }
            }
            return Nearest.Value;
        }


        /// <summary>
        /// dirで指定した方向の、ある点座標に一番近い通り芯を返却する
        /// </summary>
        /// <param name="dir"></param>
        /// <param name="xyz"></param>
        /// <param name="nearDistance"></param>
        /// <param name="bPriorityFlg"></param>
        /// <returns></returns>
        public RvGrid GetNearGrid(RvGrid.enDir dir, XYZ xyz, out double nearDistance, Boolean bPriorityFlg = false)
        {
            // X and Y compare a single coordinate against the sorted span keys; any other
            // direction measures distance from the point to each grid line.
            if (dir == RvGrid.enDir.X)
            {
                return GetNearGrid(dir, xyz.X, out nearDistance, bPriorityFlg);
            }
            else if (dir == RvGrid.enDir.Y)
            {
                return GetNearGrid(dir, xyz.Y, out nearDistance, bPriorityFlg);
            }

            {
                RvGrid nearestGrid = null;
                double nearestSpan = double.MaxValue;
                // The point is flattened to z 0 so that its elevation does not add to the
                // distance; grid endpoints go through the same FeetToMm conversion, so xyz must be
                // in that unit.
                XYZ pnt = new XYZ(xyz.X, xyz.Y, 0);
                foreach (RvGrid grid in GetList(dir).Values)
                {
                    XYZ start = grid.Curve.GetEndPoint(0).FeetToMm();
                    XYZ end = grid.Curve.GetEndPoint(1).FeetToMm();
                    Curve curve = Line.CreateBound(start, end);
                    double distance = curve.Project(pnt).Distance;
                    if (distance < grid.dTouriMarumeAlw)
                    {
                        // In this branch a candidate must be nearer than the current best before
                        // the priority rules are applied, so a priority grid replaces a
                        // non-priority one only when it is also closer.
                        if (distance < nearestSpan)
                        {
                            if (bPriorityFlg == true)
                            {
                                if (nearestGrid != null)
                                {
                                    // 距離が小さくても優先通芯でなければ、スキップ
                                    if ((nearestGrid.bIsPriority == false) && (grid.bIsPriority == true))
                                    {
                                        nearestGrid = grid;
                                        nearestSpan = distance;
                                        continue;
                                    }
                                    // 優先通芯なのはこれまでかいくぐり中にあったので、距離は見ずにスキップ
                                    if ((nearestGrid.bIsPriority == true) && (grid.bIsPriority == false))
                                    {
                                        continue;
                                    }
                                }
                            }
                            // 近いところを選択
                            if (distance < nearestSpan)
                            {
                                nearestGrid = grid;
                                nearestSpan = distance;
                            }
                        }
                    }
                }
                nearDistance = nearestSpan;
                return nearestGrid;
            }
        }

        /// <summary>
        /// Convenience form for callers that need only the grid and not the distance.
        /// </summary>
        public RvGrid GetNearGrid(RvGrid.enDir dir, XYZ xyz, Boolean bPriorityFlg = false)
        {
            double nearDistance;
            return GetNearGrid(dir, xyz, out nearDistance, bPriorityFlg);
        }

        /// <summary>
        /// ある座標上にある通り芯'HashSet'を返却する
        /// </summary>
        /// <param name="dir"></param>
        /// <param name="xyz"></param>
        /// <param name="alw"></param>
        /// <returns></returns>
        public HashSet<RvGrid> GetPointOnGrid(RvGrid.enDir dir, XYZ xyz, double alw)
        {
            HashSet<RvGrid> headHashSet = new HashSet<RvGrid>();

            XYZ pnt = new XYZ(xyz.X, xyz.Y, 0);
            foreach (RvGrid grid in GetList(dir).Values)
            {
                XYZ start = grid.Curve.GetEndPoint(0).FeetToMm();
                XYZ end = grid.Curve.GetEndPoint(1).FeetToMm();
                Line curve = Line.CreateBound(start, end);
                if(RvGeomFuncs.IsLineOnPoint(curve, pnt, alw, false) == true)
                {
                    headHashSet.Add(grid);
                    continue;
                }
            }
            return headHashSet;
        }

        /// <summary>
        /// AddGrid always reports success, so this returns the new grid. The id is consumed even
        /// when a grid with the same span is already filed.
        /// </summary>
        public RvGrid CreateGrid(Grid grid, double dTouriMarumeAlw, bool bIsPriority)
        {
            RvGrid addGrid = new RvGrid(grid, m_nRvGridNum++, dTouriMarumeAlw, bIsPriority);
            if(AddGrid(addGrid) == true)
            {
                return addGrid;
            }
            return null;
        }


        /// <summary>
        /// The coordinate goes into the curve unconverted, and RvGrid then applies FeetToMm to it,
        /// so dumSpanFeet must be in the curve's native unit. The line runs 100 units along the
        /// axis perpendicular to the span axis, so RvGrid classifies it back into the requested
        /// direction.
        /// </summary>
        public RvGrid CreateDummyGrid(RvGrid.enDir dir, double dumSpanFeet, double dTouriMarumeAlw)
        {
            XYZ startPnt, endPnt;
            if (dir == RvGrid.enDir.X)
            {
                startPnt = new XYZ(dumSpanFeet, 0, 0);
                endPnt = new XYZ(dumSpanFeet, 100, 0); // ここで'100'がダミー通芯長さ。
            }
            else if (dir == RvGrid.enDir.Y)
            {
                startPnt = new XYZ(0, dumSpanFeet, 0);
                endPnt = new XYZ(100, dumSpanFeet, 0); // ここで'100'がダミー通芯長さ。
            }
            else
            {
                return null;
            }

            Line dumLine = Line.CreateBound(startPnt, endPnt);
            RvGrid addGrid = new RvGrid(null, m_nRvGridNum++, dTouriMarumeAlw, false, true, dumLine, "dum" + m_nDumNum++);
            if (AddGrid(addGrid) == true)
            {
                return addGrid;
            }
            return null;
        }

        /// <summary>
        /// Real grid names are collected first so that no dummy takes a name already used. One
        /// counter is shared across X and then Y, so numbering continues from one direction to the
        /// next.
        /// </summary>
        public void RenameDummyGrid()
        {
            HashSet<string> gridNames = new HashSet<string>();
            foreach (RvGrid grid in m_AllGrids)
            {
                if(grid.bDumFlg == false)
                {
                    gridNames.Add(grid.Name);
                }
            }

            int nGridNum = 1;
            RenameDummyGrid(gridNames, RvGrid.enDir.X, ref nGridNum);
            RenameDummyGrid(gridNames, RvGrid.enDir.Y, ref nGridNum);
        }

        private void RenameDummyGrid(HashSet<string> gridNames, RvGrid.enDir dir, ref int GridNum)
        {
            foreach (RvGrid grid in GetList(dir).Values)
            {
                if (grid.bDumFlg == true)
                {
                    string strName;
                    do
                    {
                        // Skips taken names; for example, if a real grid is named "**2", the first
                        // two dummies become "**1" and "**3".
                        strName = "**" + GridNum++;
                    } while (gridNames.Contains(strName) == true);
                    grid.Rename(strName);
                }
            }
        }

        /// <summary>
        /// Clears the indexes and AllGrids but not the id and name counters.
        /// </summary>
        public void ClearList()
        {
            m_XGrids.Clear();
            m_YGrids.Clear();
            m_NGrids.Clear();
            m_AllGrids.Clear();
        }
    }
}
