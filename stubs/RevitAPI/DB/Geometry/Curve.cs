// Plain stand-in for Autodesk Revit's API (RevitAPI): geometry objects, curves (lines and circular
// arcs), planes, frames, points and curve intersection/projection. Lengths are in feet. The math
// is real: evaluation, projection, intersection and transformation are computed.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public abstract class GeometryObject
    {
        /// <summary>True for geometry obtained from an element (get_Geometry), false for geometry
        /// created by the add-in.</summary>
        public bool IsElementGeometry { get; internal set; }

        /// <summary>stand-in: a copy placed by <paramref name="transform"/>.</summary>
        internal abstract GeometryObject TransformedBy(Transform transform);
    }

    public enum SetComparisonResult { Disjoint = 2, Overlap = 4, Subset = 8, Superset = 16, Equal = 64 }

    public class IntersectionResult
    {
        internal IntersectionResult(XYZ point, double parameter, double distance, UV uv)
        {
            XYZPoint = point; Parameter = parameter; Distance = distance; UVPoint = uv;
        }
        public XYZ XYZPoint { get; private set; }
        /// <summary>The raw parameter of the point on the curve projected on or intersected.</summary>
        internal double Parameter { get; private set; }
        public double Distance { get; private set; }
        /// <summary>For a curve intersection: U on this curve, V on the other; for a face projection:
        /// the face's UV.</summary>
        internal UV UVPoint { get; private set; }
    }

    public class IntersectionResultArray : IEnumerable
    {
        private readonly List<IntersectionResult> m_items = new List<IntersectionResult>();
        internal void Append(IntersectionResult item) { m_items.Add(item); }
        public int Size { get { return m_items.Count; } }
        public IntersectionResult get_Item(int index) { return m_items[index]; }
        [System.Runtime.CompilerServices.IndexerName("Items")]
        public IntersectionResult this[int index] { get { return m_items[index]; } }
        public IEnumerator GetEnumerator() { return m_items.GetEnumerator(); }
    }

    public class Point : GeometryObject
    {
        internal Point(XYZ coord) { Coord = coord; }
        public XYZ Coord { get; private set; }
        internal override GeometryObject TransformedBy(Transform transform) { return new Point(transform.OfPoint(Coord)); }
    }

    public class Plane
    {
        private Plane(XYZ origin, XYZ xVec, XYZ yVec, XYZ normal) { Origin = origin; XVec = xVec; YVec = yVec; Normal = normal; }

        public XYZ Origin { get; private set; }
        public XYZ Normal { get; private set; }
        internal XYZ XVec { get; private set; }
        internal XYZ YVec { get; private set; }

        public static Plane CreateByNormalAndOrigin(XYZ normal, XYZ origin)
        {
            XYZ n = normal.Normalize();
            if (n.GetLength() == 0) throw new ArgumentException("The normal is a zero-length vector.", "normal");
            // Any X direction perpendicular to the normal, as Revit picks one.
            XYZ helper = Math.Abs(n.Z) < 0.9 ? XYZ.BasisZ : XYZ.BasisX;
            XYZ x = helper.CrossProduct(n).Normalize();
            if (Math.Abs(n.Z) >= 0.9) x = n.CrossProduct(XYZ.BasisY).Negate().Normalize();
            XYZ y = n.CrossProduct(x);
            return new Plane(origin, x, y, n);
        }

        public static Plane CreateByOriginAndBasis(XYZ origin, XYZ basisX, XYZ basisY)
        {
            // The basis vectors are normalized before the check, so vectors of any nonzero length
            // pass in this stub. Revit requires basisX and basisY to be unit length already and
            // throws otherwise.
            XYZ x = basisX.Normalize(), y = basisY.Normalize();
            if (x.GetLength() == 0 || y.GetLength() == 0 || Math.Abs(x.DotProduct(y)) > 1e-9)
                throw new ArgumentException("The basis vectors are not unit length and perpendicular.");
            return new Plane(origin, x, y, x.CrossProduct(y));
        }
    }

    /// <summary>A coordinate frame: origin and three basis vectors (the revolve axis is BasisZ).</summary>
    public class Frame
    {
        public Frame(XYZ origin, XYZ basisX, XYZ basisY, XYZ basisZ)
        {
            // The three vectors are only normalized, never checked for being perpendicular, in
            // this stub. Revit's Frame constructor throws when they do not form an orthonormal
            // basis.
            Origin = origin; BasisX = basisX.Normalize(); BasisY = basisY.Normalize(); BasisZ = basisZ.Normalize();
        }
        internal XYZ Origin { get; private set; }
        internal XYZ BasisX { get; private set; }
        internal XYZ BasisY { get; private set; }
        internal XYZ BasisZ { get; private set; }
    }

    public abstract class Curve : GeometryObject
    {
        /// <summary>Revit's shortest allowed curve (1/256 ft... 0.00256 ft).</summary>
        internal const double ShortCurveTolerance = 0.00256;
        internal const double Tolerance = 1e-9;

        protected double m_t0, m_t1;
        protected bool m_bound;

        public bool IsBound { get { return m_bound; } }

        /// <summary>The point at a raw parameter.</summary>
        internal abstract XYZ EvaluateRaw(double t);
        /// <summary>The raw parameter of the point nearest to <paramref name="point"/> on the
        /// unbounded curve.</summary>
        internal abstract double ClosestRaw(XYZ point);
        internal abstract double UnboundLength { get; }
        internal abstract Curve CopyCurve();

        public XYZ GetEndPoint(int index)
        {
            if (!m_bound) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The curve is unbound.");
            if (index != 0 && index != 1) throw new ArgumentOutOfRangeException("index");
            return EvaluateRaw(index == 0 ? m_t0 : m_t1);
        }

        public double Length { get { return m_bound ? Math.Abs(m_t1 - m_t0) * LengthPerParameter : UnboundLength; } }

        internal abstract double LengthPerParameter { get; }

        public void MakeUnbound() { m_bound = false; }

        public Curve Clone() { return CopyCurve(); }

        /// <summary>The nearest point of the curve (within its bounds when bound).</summary>
        public IntersectionResult Project(XYZ point)
        {
            double t = ClampRaw(ClosestRaw(point), point);
            XYZ p = EvaluateRaw(t);
            return new IntersectionResult(p, t, p.DistanceTo(point), null);
        }

        /// <summary>Keeps a raw parameter within the bounds (the nearer end when outside).</summary>
        internal virtual double ClampRaw(double t, XYZ point)
        {
            if (!m_bound) return t;
            double lo = Math.Min(m_t0, m_t1), hi = Math.Max(m_t0, m_t1);
            if (t >= lo && t <= hi) return t;
            return EvaluateRaw(m_t0).DistanceTo(point) <= EvaluateRaw(m_t1).DistanceTo(point) ? m_t0 : m_t1;
        }

        internal bool ContainsRaw(double t, double tolLength)
        {
            if (!m_bound) return true;
            double tol = tolLength / Math.Max(LengthPerParameter, 1e-30);
            return t >= Math.Min(m_t0, m_t1) - tol && t <= Math.Max(m_t0, m_t1) + tol;
        }

        internal double StartRaw { get { return m_t0; } }
        internal double EndRaw { get { return m_t1; } }

        /// <summary>Points along the curve, end points included (lines: the two ends; arcs: at most
        /// 2 degrees apart).</summary>
        internal abstract List<XYZ> TessellatePoints();

        internal abstract Curve CreateTransformedCurve(Transform transform);
        /// <summary>stand-in: the same bound curve run the other way.</summary>
        internal abstract Curve Reversed();
        internal override GeometryObject TransformedBy(Transform transform) { return CreateTransformedCurve(transform); }

        /// <summary>The intersection of this curve and <paramref name="curve"/>. Overlap: they cross
        /// or touch at isolated points (listed in <paramref name="resultArray"/>); Equal, Subset
        /// (the other lies within this one, or they share a segment), Superset (this lies within the
        /// other): they share a stretch; Disjoint: no common point.</summary>
        public SetComparisonResult Intersect(Curve curve, out IntersectionResultArray resultArray)
        {
            resultArray = null;
            const double tol = 1e-6;
            Line l1 = this as Line, l2 = curve as Line;
            if (l1 != null && l2 != null) return Line.IntersectLines(l1, l2, tol, out resultArray);

            // Candidate points from the analytic intersection of the supporting line/circles.
            List<XYZ> candidates = new List<XYZ>();
            Arc a1 = this as Arc, a2 = curve as Arc;
            if (a1 != null && a2 != null)
            {
                if (a1.IsSameCircle(a2, tol)) return CompareSameCircle(a1, a2, tol, out resultArray);
                candidates.AddRange(a1.IntersectCircle(a2, tol));
            }
            else if (a1 != null) candidates.AddRange(a1.IntersectLine((Line)curve, tol));
            else candidates.AddRange(a2.IntersectLine(l1, tol));

            IntersectionResultArray array = new IntersectionResultArray();
            foreach (XYZ p in candidates)
            {
                double t1 = ClosestRaw(p), t2 = curve.ClosestRaw(p);
                if (!ContainsRaw(t1, tol) || !curve.ContainsRaw(t2, tol)) continue;
                bool duplicate = false;
                foreach (IntersectionResult r in array) duplicate |= r.XYZPoint.IsAlmostEqualTo(p, tol);
                if (!duplicate) array.Append(new IntersectionResult(p, t1, 0, new UV(t1, t2)));
            }
            if (array.Size == 0) return SetComparisonResult.Disjoint;
            resultArray = array;
            return SetComparisonResult.Overlap;
        }

        private static SetComparisonResult CompareSameCircle(Arc a1, Arc a2, double tol, out IntersectionResultArray resultArray)
        {
            resultArray = null;
            const double full = 2 * Math.PI;
            // Both spans as angle intervals in a1's angular frame.
            double len1 = a1.IsBound ? a1.EndRaw - a1.StartRaw : full, len2 = a2.IsBound ? a2.EndRaw - a2.StartRaw : full;
            double s1 = a1.StartRaw;
            double s2 = !a2.IsBound ? s1 : a1.AngleOf(a1.Normal.DotProduct(a2.Normal) > 0 ? a2.GetEndPoint(0) : a2.GetEndPoint(1));
            double atol = tol / a1.Radius;
            bool twoInOne = len1 >= full - atol || SpanContains(s1, len1, s2, len2, atol);
            bool oneInTwo = len2 >= full - atol || SpanContains(s2, len2, s1, len1, atol);
            if (twoInOne && oneInTwo) return SetComparisonResult.Equal;
            if (twoInOne) return SetComparisonResult.Subset;
            if (oneInTwo) return SetComparisonResult.Superset;
            // A shared stretch counts like a collinear overlap of lines.
            if (SpanOverlap(s1, len1, s2, len2) > atol) return SetComparisonResult.Subset;
            // Otherwise they can only touch end to end.
            IntersectionResultArray array = new IntersectionResultArray();
            foreach (XYZ p in new[] { a2.GetEndPoint(0), a2.GetEndPoint(1) })
            {
                double t = a1.ClosestRaw(p);
                if (a1.ContainsRaw(t, tol) && a1.EvaluateRaw(t).DistanceTo(p) <= tol) array.Append(new IntersectionResult(p, t, 0, new UV(t, a2.ClosestRaw(p))));
            }
            if (array.Size == 0) return SetComparisonResult.Disjoint;
            resultArray = array;
            return SetComparisonResult.Overlap;
        }

        private static double AngleMod(double a)
        {
            a %= 2 * Math.PI;
            return a < 0 ? a + 2 * Math.PI : a;
        }

        /// <summary>Whether the angle span [s, s + l] lies within [S, S + L].</summary>
        private static bool SpanContains(double S, double L, double s, double l, double atol)
        {
            double d = AngleMod(s - S);
            if (d > 2 * Math.PI - atol) d -= 2 * Math.PI;
            return d >= -atol && d + l <= L + atol;
        }

        /// <summary>The angle common to the spans [S, S + L] and [s, s + l].</summary>
        private static double SpanOverlap(double S, double L, double s, double l)
        {
            double total = 0, start = S + AngleMod(s - S);
            for (int k = -1; k <= 1; k++)
            {
                double lo = Math.Max(S, start + k * 2 * Math.PI), hi = Math.Min(S + L, start + k * 2 * Math.PI + l);
                total += Math.Max(0, hi - lo);
            }
            return total;
        }
    }

    public class Line : Curve
    {
        private XYZ m_origin;
        private XYZ m_direction;

        private Line(XYZ origin, XYZ direction, double t0, double t1, bool bound)
        {
            m_origin = origin; m_direction = direction; m_t0 = t0; m_t1 = t1; m_bound = bound;
        }

        public static Line CreateBound(XYZ endpoint1, XYZ endpoint2)
        {
            double length = endpoint1.DistanceTo(endpoint2);
            if (length < ShortCurveTolerance) throw new ArgumentException("Curve length is too small for Revit's tolerance (as identified by Application.ShortCurveTolerance).");
            return new Line(endpoint1, (endpoint2 - endpoint1) / length, 0, length, true);
        }

        public static Line CreateUnbound(XYZ origin, XYZ direction)
        {
            XYZ d = direction.Normalize();
            if (d.GetLength() == 0) throw new ArgumentException("The direction is a zero-length vector.", "direction");
            return new Line(origin, d, 0, 0, false);
        }

        /// <summary>The start point for a bound line, the given origin for an unbound one.</summary>
        public XYZ Origin { get { return m_origin + m_direction * (m_bound ? m_t0 : 0); } }
        public XYZ Direction { get { return m_direction; } }

        internal override XYZ EvaluateRaw(double t) { return m_origin + m_direction * t; }
        internal override double ClosestRaw(XYZ point) { return (point - m_origin).DotProduct(m_direction); }
        internal override double UnboundLength { get { return double.PositiveInfinity; } }
        internal override double LengthPerParameter { get { return 1.0; } }
        internal override Curve CopyCurve() { return new Line(m_origin, m_direction, m_t0, m_t1, m_bound); }
        internal override List<XYZ> TessellatePoints() { return new List<XYZ> { GetEndPoint(0), GetEndPoint(1) }; }

        internal override Curve CreateTransformedCurve(Transform transform)
        {
            if (!m_bound) return CreateUnbound(transform.OfPoint(m_origin), transform.OfVector(m_direction));
            return CreateBound(transform.OfPoint(GetEndPoint(0)), transform.OfPoint(GetEndPoint(1)));
        }

        internal override Curve Reversed() { return CreateBound(GetEndPoint(1), GetEndPoint(0)); }

        internal static SetComparisonResult IntersectLines(Line a, Line b, double tol, out IntersectionResultArray resultArray)
        {
            resultArray = null;
            XYZ d1 = a.m_direction, d2 = b.m_direction;
            XYZ w = a.m_origin - b.m_origin;
            double c = d1.DotProduct(d2);
            double denom = 1 - c * c;
            if (denom < 1e-12)
            {
                // Parallel: disjoint unless collinear.
                XYZ offset = w - d2 * w.DotProduct(d2);
                if (offset.GetLength() > tol) return SetComparisonResult.Disjoint;
                if (!a.m_bound && !b.m_bound) return SetComparisonResult.Equal;
                if (!a.m_bound) return SetComparisonResult.Subset;
                if (!b.m_bound) return SetComparisonResult.Superset;
                // Parameter ranges of b's ends on a.
                double s0 = a.ClosestRaw(b.GetEndPoint(0)), s1 = a.ClosestRaw(b.GetEndPoint(1));
                double blo = Math.Min(s0, s1), bhi = Math.Max(s0, s1);
                double alo = Math.Min(a.m_t0, a.m_t1), ahi = Math.Max(a.m_t0, a.m_t1);
                double lo = Math.Max(alo, blo), hi = Math.Min(ahi, bhi);
                if (hi < lo - tol) return SetComparisonResult.Disjoint;
                if (hi - lo <= tol)
                {
                    // Touching end to end at one point.
                    XYZ p = a.EvaluateRaw((lo + hi) / 2);
                    resultArray = new IntersectionResultArray();
                    resultArray.Append(new IntersectionResult(p, (lo + hi) / 2, 0, new UV((lo + hi) / 2, b.ClosestRaw(p))));
                    return SetComparisonResult.Overlap;
                }
                bool bInA = blo >= alo - tol && bhi <= ahi + tol, aInB = alo >= blo - tol && ahi <= bhi + tol;
                if (bInA && aInB) return SetComparisonResult.Equal;
                if (aInB) return SetComparisonResult.Superset;
                return SetComparisonResult.Subset;
            }
            double e = d1.DotProduct(w), f = d2.DotProduct(w);
            double t1 = (c * f - e) / denom;
            double t2 = (f - c * e) / denom;
            XYZ p1 = a.EvaluateRaw(t1), p2 = b.EvaluateRaw(t2);
            if (p1.DistanceTo(p2) > tol) return SetComparisonResult.Disjoint;
            if (!a.ContainsRaw(t1, tol) || !b.ContainsRaw(t2, tol)) return SetComparisonResult.Disjoint;
            resultArray = new IntersectionResultArray();
            resultArray.Append(new IntersectionResult(p1, t1, 0, new UV(t1, t2)));
            return SetComparisonResult.Overlap;
        }
    }

    public class Arc : Curve
    {
        private XYZ m_center, m_x, m_y;
        private double m_radius;

        private Arc(XYZ center, XYZ x, XYZ y, double radius, double t0, double t1, bool bound)
        {
            m_center = center; m_x = x; m_y = y; m_radius = radius; m_t0 = t0; m_t1 = t1; m_bound = bound;
        }

        /// <summary>An arc on the plane's circle about its origin, from startAngle to endAngle
        /// (radians, measured from the plane's X direction towards its Y direction).</summary>
        public static Arc Create(Plane plane, double radius, double startAngle, double endAngle)
        {
            if (radius <= 0) throw new ArgumentException("The radius must be positive.", "radius");
            if (endAngle <= startAngle) throw new ArgumentException("endAngle must be greater than startAngle.");
            if ((endAngle - startAngle) * radius < ShortCurveTolerance) throw new ArgumentException("Curve length is too small for Revit's tolerance.");
            return new Arc(plane.Origin, plane.XVec, plane.YVec, radius, startAngle, Math.Min(endAngle, startAngle + 2 * Math.PI), true);
        }

        internal double Radius { get { return m_radius; } }
        internal XYZ Normal { get { return m_x.CrossProduct(m_y); } }

        internal override XYZ EvaluateRaw(double t) { return m_center + m_x * (m_radius * Math.Cos(t)) + m_y * (m_radius * Math.Sin(t)); }

        /// <summary>The angle of a point about the centre, in [m_t0, m_t0 + 2π).</summary>
        internal double AngleOf(XYZ point)
        {
            XYZ v = point - m_center;
            double a = Math.Atan2(v.DotProduct(m_y), v.DotProduct(m_x));
            while (a < m_t0) a += 2 * Math.PI;
            while (a >= m_t0 + 2 * Math.PI) a -= 2 * Math.PI;
            return a;
        }

        internal override double ClosestRaw(XYZ point)
        {
            double a = AngleOf(point);
            if (!m_bound || a <= m_t1) return a;
            // Outside the arc: the nearer end, expressed so that ClampRaw keeps it.
            return (a - m_t1) < (m_t0 + 2 * Math.PI - a) ? a : a - 2 * Math.PI;
        }

        internal override double UnboundLength { get { return 2 * Math.PI * m_radius; } }
        internal override double LengthPerParameter { get { return m_radius; } }
        internal override Curve CopyCurve() { return new Arc(m_center, m_x, m_y, m_radius, m_t0, m_t1, m_bound); }

        internal override List<XYZ> TessellatePoints()
        {
            double t0 = m_bound ? m_t0 : 0, t1 = m_bound ? m_t1 : 2 * Math.PI;
            int n = Math.Max(2, (int)Math.Ceiling((t1 - t0) / (2.0 * Math.PI / 180.0)));
            List<XYZ> points = new List<XYZ>(n + 1);
            for (int i = 0; i <= n; i++) points.Add(EvaluateRaw(t0 + (t1 - t0) * i / n));
            return points;
        }

        internal override Curve CreateTransformedCurve(Transform transform)
        {
            double scale = transform.OfVector(XYZ.BasisX).GetLength();
            XYZ x = transform.OfVector(m_x).Normalize(), y = transform.OfVector(m_y).Normalize();
            return new Arc(transform.OfPoint(m_center), x, y, m_radius * scale, m_t0, m_t1, m_bound);
        }

        internal override Curve Reversed() { return new Arc(m_center, m_x, m_y.Negate(), m_radius, -m_t1, -m_t0, m_bound); }

        internal bool IsSameCircle(Arc other, double tol)
        {
            return m_center.IsAlmostEqualTo(other.m_center, tol) && Math.Abs(m_radius - other.m_radius) <= tol
                && Math.Abs(Math.Abs(Normal.DotProduct(other.Normal)) - 1) <= 1e-9;
        }

        /// <summary>Points common to this circle and the line's supporting line.</summary>
        internal List<XYZ> IntersectLine(Line line, double tol)
        {
            List<XYZ> points = new List<XYZ>();
            XYZ n = Normal, o = line.EvaluateRaw(0), d = line.Direction;
            double dn = d.DotProduct(n), on = (o - m_center).DotProduct(n);
            if (Math.Abs(dn) > 1e-12)
            {
                // Crosses the circle's plane at one point.
                XYZ p = o - d * (on / dn);
                if (Math.Abs(p.DistanceTo(m_center) - m_radius) <= tol) points.Add(p);
                return points;
            }
            if (Math.Abs(on) > tol) return points;
            // In the plane: |o + t d - c|² = r².
            XYZ w = o - m_center;
            double b = w.DotProduct(d), cc = w.DotProduct(w) - m_radius * m_radius;
            double disc = b * b - cc;
            if (disc < -tol * m_radius) return points;
            double s = Math.Sqrt(Math.Max(0, disc));
            points.Add(o + d * (-b - s));
            if (s > 1e-12) points.Add(o + d * (-b + s));
            return points;
        }

        /// <summary>Points common to the two circles.</summary>
        internal List<XYZ> IntersectCircle(Arc other, double tol)
        {
            List<XYZ> points = new List<XYZ>();
            XYZ n1 = Normal, n2 = other.Normal;
            if (Math.Abs(Math.Abs(n1.DotProduct(n2)) - 1) <= 1e-9)
            {
                if (Math.Abs((other.m_center - m_center).DotProduct(n1)) > tol) return points;
                double dist = m_center.DistanceTo(other.m_center);
                if (dist < 1e-12 || dist > m_radius + other.m_radius + tol || dist < Math.Abs(m_radius - other.m_radius) - tol) return points;
                XYZ u = (other.m_center - m_center) / dist, v = n1.CrossProduct(u);
                double a = (m_radius * m_radius - other.m_radius * other.m_radius + dist * dist) / (2 * dist);
                double h = Math.Sqrt(Math.Max(0, m_radius * m_radius - a * a));
                points.Add(m_center + u * a + v * h);
                if (h > 1e-12) points.Add(m_center + u * a - v * h);
                return points;
            }
            // Non-coplanar: points of this circle on the other's plane, then on the other circle.
            double k = (other.m_center - m_center).DotProduct(n2);
            double px = m_radius * m_x.DotProduct(n2), py = m_radius * m_y.DotProduct(n2);
            double r = Math.Sqrt(px * px + py * py);
            if (r < 1e-12 || Math.Abs(k) > r + tol) return points;
            double phi = Math.Atan2(py, px), delta = Math.Acos(Math.Max(-1, Math.Min(1, k / r)));
            foreach (double t in new[] { phi + delta, phi - delta })
            {
                XYZ p = EvaluateRaw(t);
                if (Math.Abs(p.DistanceTo(other.m_center) - other.m_radius) <= tol) points.Add(p);
            }
            return points;
        }
    }

    public class CurveLoop : IEnumerable<Curve>
    {
        private readonly List<Curve> m_curves = new List<Curve>();

        public CurveLoop() { }

        public static CurveLoop Create(IList<Curve> curves)
        {
            CurveLoop loop = new CurveLoop();
            foreach (Curve c in curves) loop.Append(c);
            return loop;
        }

        /// <summary>Adds a bound curve; it must start where the previous one ends.</summary>
        public void Append(Curve curve)
        {
            if (!curve.IsBound) throw new ArgumentException("The curve is unbound.", "curve");
            if (m_curves.Count > 0 && !m_curves[m_curves.Count - 1].GetEndPoint(1).IsAlmostEqualTo(curve.GetEndPoint(0), 0.0005))
                throw new ArgumentException("The curve does not start at the end of the previous curve of the loop.", "curve");
            m_curves.Add(curve.Clone());
        }

        /// <summary>Transforms the loop in place.</summary>
        public void Transform(Transform transform)
        {
            for (int i = 0; i < m_curves.Count; i++) m_curves[i] = m_curves[i].CreateTransformedCurve(transform);
        }

        /// <summary>stand-in: the loop as a closed polygon (arcs tessellated), without repeating
        /// the first point.</summary>
        internal List<XYZ> ToPolygon()
        {
            List<XYZ> points = new List<XYZ>();
            foreach (Curve c in m_curves)
            {
                List<XYZ> pts = c.TessellatePoints();
                for (int i = 0; i < pts.Count - 1; i++) points.Add(pts[i]);
            }
            return points;
        }

        public IEnumerator<Curve> GetEnumerator() { return m_curves.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return m_curves.GetEnumerator(); }
    }

    public class CurveArray : IEnumerable
    {
        private readonly List<Curve> m_curves = new List<Curve>();
        public CurveArray() { }
        internal void Append(Curve curve) { m_curves.Add(curve); }
        public int Size { get { return m_curves.Count; } }
        public IEnumerator GetEnumerator() { return m_curves.GetEnumerator(); }
    }

    /// <summary>A sketched profile: its curves and whether it is filled.</summary>
    public class Profile
    {
        internal Profile(IEnumerable<Curve> curves, bool filled, bool isReadOnly)
        {
            Curves = new CurveArray();
            foreach (Curve c in curves) Curves.Append(c);
            m_filled = filled;
            IsReadOnly = isReadOnly;
        }

        private bool m_filled;
        public CurveArray Curves { get; private set; }
        public bool IsReadOnly { get; private set; }
        public bool Filled
        {
            get { return m_filled; }
            set
            {
                if (IsReadOnly) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The profile is read-only.");
                m_filled = value;
            }
        }
    }

    /// <summary>The profile swept along a driving curve (a framing member's shape), with the set
    /// backs that shorten it at either end.</summary>
    public class SweptProfile
    {
        private readonly Curve m_drivingCurve;
        private readonly Profile m_profile;

        internal SweptProfile(Curve drivingCurve, Profile profile, double startSetBack, double endSetBack)
        {
            m_drivingCurve = drivingCurve; m_profile = profile; StartSetBack = startSetBack; EndSetBack = endSetBack;
        }

        public Curve GetDrivingCurve() { return m_drivingCurve.Clone(); }
        public Profile GetSweptProfile() { return m_profile; }
        public double StartSetBack { get; private set; }
        public double EndSetBack { get; private set; }
    }
}
