// Plain stand-in for Autodesk Revit's API (RevitAPI): grids. A grid keeps its line or arc (feet),
// its name (unique among grids) and its vertical extents; a grid on the line of another posts a
// warning, as Revit does.
using System;
using System.Linq;

namespace Autodesk.Revit.DB
{
    /// <summary>
    /// Grids are created inside a transaction from a bound line at least 1e-6 feet long. Each new
    /// grid takes the first free number, counting up from the grid count plus one, as its name, and
    /// its extents span the levels (zero when there are none). A warning is posted when the new
    /// grid overlaps an existing one along its line. Only the line overload of Create is public in
    /// this stub, while Revit also creates grids from an arc.
    /// </summary>
    public class Grid : Element
    {
        private Curve m_curve;
        private double m_bottom;
        private double m_top;

        private Grid(Document document, Curve curve) : base(document)
        {
            Category = Category.GetCategory(document, BuiltInCategory.OST_Grids);
            m_curve = curve.Clone();
        }

        /// <summary>A straight grid along the bound line.</summary>
        public static Grid Create(Document document, Line line)
        {
            return Create(document, (Curve)line);
        }

        private static Grid Create(Document document, Curve curve)
        {
            if (curve == null) throw new ArgumentNullException("curve");
            if (!curve.IsBound) throw new ArgumentException("The curve is unbound.", "curve");
            if (curve.Length < 1.0e-9 * 1000) throw new ArgumentException("The curve is too short.", "curve");
            document.RequireTransaction();
            Grid grid = new Grid(document, curve);
            int n = document.Elements.OfType<Grid>().Count() + 1;
            while (document.Elements.OfType<Grid>().Any(g => g.Name == n.ToString())) n++;
            grid.Name = n.ToString();
            Level[] levels = document.Elements.OfType<Level>().ToArray();
            grid.m_bottom = levels.Length == 0 ? 0.0 : levels.Min(l => l.Elevation);
            grid.m_top = levels.Length == 0 ? 0.0 : levels.Max(l => l.Elevation);
            document.AddElement(grid);
            Grid twin = document.Elements.OfType<Grid>().FirstOrDefault(g => g != grid && g.IsOnCurveOf(curve));
            if (twin != null)
            {
                document.PostFailure(new FailureMessage(BuiltInFailures.OverlapFailures.DuplicateGrids, FailureSeverity.Warning,
                    "通芯が重なっています。")
                    .SetFailingElements(new[] { twin.Id, grid.Id }));
            }
            return grid;
        }

        /// <summary>Stand-in: the grid's curve and the curve overlap (collinear lines sharing a stretch, or the same arc).</summary>
        private bool IsOnCurveOf(Curve curve)
        {
            const double tolerance = 1.0e-6;
            Line mine = m_curve as Line;
            Line other = curve as Line;
            if (mine != null && other != null)
            {
                XYZ o = mine.GetEndPoint(0);
                XYZ d = (mine.GetEndPoint(1) - o).Normalize();
                XYZ a = other.GetEndPoint(0) - o, b = other.GetEndPoint(1) - o;
                if ((a - d * a.DotProduct(d)).GetLength() > tolerance || (b - d * b.DotProduct(d)).GetLength() > tolerance) return false;
                double lo = Math.Min(a.DotProduct(d), b.DotProduct(d)), hi = Math.Max(a.DotProduct(d), b.DotProduct(d));
                return hi > tolerance && lo < mine.Length - tolerance;
            }
            for (int i = 0; i <= 1; i++)
            {
                if (m_curve.Project(curve.GetEndPoint(i)).Distance > tolerance) return false;
                if (curve.Project(m_curve.GetEndPoint(i)).Distance > tolerance) return false;
            }
            return true;
        }

        /// <summary>A copy of the grid's curve.</summary>
        public Curve Curve { get { return m_curve.Clone(); } }

        public override string Name
        {
            get { return base.Name; }
            set
            {
                if (IsValidObject && Document.Elements.OfType<Grid>().Any(g => g != this && g.Name == value))
                {
                    throw new ArgumentException("Name must be unique.", "value");
                }
                base.Name = value;
            }
        }

        /// <summary>Extends the grid from the lowest to the highest level.</summary>
        public void Maximize3DExtents()
        {
            Level[] levels = Document.Elements.OfType<Level>().ToArray();
            if (levels.Length == 0) return;
            double bottom = m_bottom, top = m_top;
            Document.RecordUndo(() => { m_bottom = bottom; m_top = top; });
            m_bottom = Math.Min(m_bottom, levels.Min(l => l.Elevation));
            m_top = Math.Max(m_top, levels.Max(l => l.Elevation));
        }
    }
}
