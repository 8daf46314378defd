// Plain stand-in for Autodesk Revit's API (RevitAPI): solids, faces and edges. A solid is a closed
// polyhedral boundary: planar faces (with holes) and curved faces kept as their parametric surface
// plus planar facets (arcs are tessellated at most 2 degrees apart). Volume, centroid, bounding
// boxes, normals, derivatives and projections are computed from that boundary.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public class Edge : GeometryObject
    {
        internal Edge(Curve curve) { Curve = curve; }
        /// <summary>
        /// The edge's curve is internal in this stub; Revit code reads an edge's curve through
        /// Edge.AsCurve, which this stub does not offer.
        /// </summary>
        internal Curve Curve { get; private set; }

        /// <summary>Points along the edge, ends included.</summary>
        public IList<XYZ> Tessellate() { return Curve.TessellatePoints(); }

        internal override GeometryObject TransformedBy(Transform transform) { return new Edge(Curve.CreateTransformedCurve(transform)); }
    }

    public class EdgeArray : IEnumerable
    {
        private readonly List<Edge> m_items;
        internal EdgeArray(List<Edge> items) { m_items = items; }
        public int Size { get { return m_items.Count; } }
        public Edge get_Item(int index) { return m_items[index]; }
        public IEnumerator GetEnumerator() { return m_items.GetEnumerator(); }
    }

    public class EdgeArrayArray : IEnumerable
    {
        private readonly List<EdgeArray> m_items;
        internal EdgeArrayArray(List<EdgeArray> items) { m_items = items; }
        public int Size { get { return m_items.Count; } }
        public EdgeArray get_Item(int index) { return m_items[index]; }
        public IEnumerator GetEnumerator() { return m_items.GetEnumerator(); }
    }

    /// <summary>
    /// This stub's FaceArray gives only Size and enumeration, unlike Revit's FaceArray, which also
    /// returns a face by index through get_Item.
    /// </summary>
    public class FaceArray : IEnumerable
    {
        private readonly List<Face> m_items;
        internal FaceArray(List<Face> items) { m_items = items; }
        public int Size { get { return m_items.Count; } }
        public IEnumerator GetEnumerator() { return m_items.GetEnumerator(); }
    }

    public class BoundingBoxUV
    {
        public BoundingBoxUV(double minU, double minV, double maxU, double maxV)
        {
            Min = new UV(minU, minV);
            Max = new UV(maxU, maxV);
        }
        public UV Min { get; private set; }
        public UV Max { get; private set; }
    }

    public class BoundingBoxXYZ
    {
        /// <summary>
        /// The constructor is internal in this stub and takes both corners. Revit's BoundingBoxXYZ
        /// has a public parameterless constructor, and its Min and Max can be set publicly, not
        /// only internally as here.
        /// </summary>
        internal BoundingBoxXYZ(XYZ min, XYZ max) { Min = min; Max = max; }
        public XYZ Min { get; internal set; }
        public XYZ Max { get; internal set; }

        /// <summary>stand-in: the box around the points, or null when there are none.</summary>
        internal static BoundingBoxXYZ Around(IEnumerable<XYZ> points)
        {
            double[] lo = { double.MaxValue, double.MaxValue, double.MaxValue }, hi = { double.MinValue, double.MinValue, double.MinValue };
            bool any = false;
            foreach (XYZ p in points)
            {
                any = true;
                for (int i = 0; i < 3; i++) { lo[i] = Math.Min(lo[i], p[i]); hi[i] = Math.Max(hi[i], p[i]); }
            }
            return any ? new BoundingBoxXYZ(new XYZ(lo[0], lo[1], lo[2]), new XYZ(hi[0], hi[1], hi[2])) : null;
        }
    }

    public abstract class Face : GeometryObject
    {
        private readonly List<List<Curve>> m_loops;
        private readonly List<List<Edge>> m_edges = new List<List<Edge>>();

        /// <param name="loops">Boundary loops, each running counter-clockwise about the outward
        /// normal for outer boundaries and clockwise for holes.</param>
        internal Face(List<List<Curve>> loops)
        {
            m_loops = loops;
            foreach (List<Curve> loop in loops) m_edges.Add(loop.ConvertAll(c => new Edge(c)));
        }

        internal List<List<Curve>> Loops { get { return m_loops; } }
        internal IEnumerable<Edge> AllEdges { get { foreach (List<Edge> l in m_edges) foreach (Edge e in l) yield return e; } }

        /// <summary>stand-in: planar polygons whose signed sum is the face (loops of a planar face,
        /// facets of a curved one), oriented about the outward normal.</summary>
        internal abstract List<List<XYZ>> Polygons { get; }

        /// <summary>stand-in: the surface point at a UV.</summary>
        internal abstract XYZ Evaluate(UV uv);
        internal abstract UV UVOf(XYZ pointOnSurface);
        internal abstract Face TransformedFace(Transform transform);
        internal override GeometryObject TransformedBy(Transform transform) { return TransformedFace(transform); }

        public Reference Reference { get; internal set; }

        public EdgeArrayArray EdgeLoops
        {
            get { return new EdgeArrayArray(m_edges.ConvertAll(l => new EdgeArray(new List<Edge>(l)))); }
        }

        public IList<CurveLoop> GetEdgesAsCurveLoops()
        {
            List<CurveLoop> result = new List<CurveLoop>();
            foreach (List<Curve> loop in m_loops) result.Add(CurveLoop.Create(loop));
            return result;
        }

        public abstract XYZ ComputeNormal(UV point);

        /// <summary>Origin: the surface point; BasisX/BasisY: the derivatives along U and V;
        /// BasisZ: the unit normal.</summary>
        public virtual Transform ComputeDerivatives(UV point)
        {
            const double h = 1e-6;
            Transform t = Transform.Identity;
            t.Origin = Evaluate(point);
            t.BasisX = (Evaluate(new UV(point.U + h, point.V)) - Evaluate(new UV(point.U - h, point.V))) / (2 * h);
            t.BasisY = (Evaluate(new UV(point.U, point.V + h)) - Evaluate(new UV(point.U, point.V - h))) / (2 * h);
            t.BasisZ = ComputeNormal(point);
            return t;
        }

        public BoundingBoxUV GetBoundingBox()
        {
            double u0 = double.MaxValue, v0 = double.MaxValue, u1 = double.MinValue, v1 = double.MinValue;
            foreach (List<XYZ> polygon in Polygons)
                foreach (XYZ p in polygon)
                {
                    UV uv = UVOf(p);
                    u0 = Math.Min(u0, uv.U); v0 = Math.Min(v0, uv.V); u1 = Math.Max(u1, uv.U); v1 = Math.Max(v1, uv.V);
                }
            return new BoundingBoxUV(u0, v0, u1, v1);
        }

        /// <summary>The nearest point of the face to <paramref name="point"/> when the point's
        /// perpendicular foot lies on the face; null otherwise.</summary>
        public IntersectionResult Project(XYZ point)
        {
            IntersectionResult best = null;
            foreach (List<XYZ> polygon in FootPolygons())
            {
                XYZ n = Geom.AreaVector(polygon).Normalize();
                if (n.GetLength() == 0) continue;
                XYZ foot = point - n * n.DotProduct(point - polygon[0]);
                if (Geom.Winding(FootGroup(polygon), foot, n) == 0) continue;
                double distance = foot.DistanceTo(point);
                if (best == null || distance < best.Distance) best = new IntersectionResult(foot, 0, distance, UVOf(foot));
            }
            // The nearest point must be inside the face: a boundary point nearer than every
            // perpendicular foot means the projection falls off the face.
            if (best != null && !(this is PlanarFace))
                foreach (Edge e in AllEdges)
                {
                    IList<XYZ> pts = e.Tessellate();
                    for (int i = 0; i + 1 < pts.Count; i++)
                        if (Geom.SegmentDistance(point, pts[i], pts[i + 1]) < best.Distance - 1e-9) return null;
                }
            return best;
        }

        /// <summary>The polygons tested for the perpendicular foot (a planar face tests its loops
        /// together, so holes count).</summary>
        internal virtual IEnumerable<List<XYZ>> FootPolygons() { return Polygons; }
        internal virtual List<List<XYZ>> FootGroup(List<XYZ> polygon) { return new List<List<XYZ>> { polygon }; }
    }

    public class PlanarFace : Face
    {
        private readonly List<List<XYZ>> m_polygons;

        internal PlanarFace(List<List<Curve>> loops, XYZ normal) : base(loops)
        {
            m_polygons = loops.ConvertAll(Geom.LoopPolygon);
            FaceNormal = normal.Normalize();
            Origin = m_polygons[0][0];
            XYZ x = m_polygons[0][1] - m_polygons[0][0];
            x = (x - FaceNormal * x.DotProduct(FaceNormal)).Normalize();
            if (x.GetLength() == 0) x = Plane.CreateByNormalAndOrigin(FaceNormal, Origin).XVec;
            XVector = x;
            YVector = FaceNormal.CrossProduct(x);
        }

        public XYZ FaceNormal { get; private set; }
        public XYZ Origin { get; private set; }
        public XYZ XVector { get; private set; }
        /// <summary>
        /// YVector is internal in this stub, unlike Revit, where PlanarFace exposes YVector
        /// publicly next to Origin, XVector and FaceNormal.
        /// </summary>
        internal XYZ YVector { get; private set; }

        internal override List<List<XYZ>> Polygons { get { return m_polygons; } }
        internal override XYZ Evaluate(UV uv) { return Origin + XVector * uv.U + YVector * uv.V; }
        internal override UV UVOf(XYZ p) { XYZ d = p - Origin; return new UV(d.DotProduct(XVector), d.DotProduct(YVector)); }
        public override XYZ ComputeNormal(UV point) { return FaceNormal; }

        internal override IEnumerable<List<XYZ>> FootPolygons() { yield return m_polygons[0]; }
        internal override List<List<XYZ>> FootGroup(List<XYZ> polygon) { return m_polygons; }

        internal override Face TransformedFace(Transform transform)
        {
            List<List<Curve>> loops = Loops.ConvertAll(l => l.ConvertAll(c => c.CreateTransformedCurve(transform)));
            // A mirror turns the loops; reversing them keeps the normal outward.
            if (transform.HasReflection) loops = Geom.ReverseLoops(loops);
            return new PlanarFace(loops, Geom.AreaVector(Geom.LoopPolygon(loops[0])).Normalize());
        }
    }

    /// <summary>stand-in: a curved face (extruded or revolved curve) as its surface function and
    /// planar facets.</summary>
    internal sealed class CurvedFace : Face
    {
        private readonly Func<UV, XYZ> m_surface;
        private readonly List<List<XYZ>> m_facets;
        private readonly List<List<UV>> m_facetUVs;
        private readonly double m_sign;

        internal CurvedFace(List<List<Curve>> loops, Func<UV, XYZ> surface, List<List<XYZ>> facets, List<List<UV>> facetUVs) : base(loops)
        {
            m_surface = surface; m_facets = facets; m_facetUVs = facetUVs;
            // The normal points the way the facets face (outwards).
            m_sign = 1;
            for (int i = 0; i < facets.Count; i++)
            {
                XYZ a = Geom.AreaVector(facets[i]);
                if (a.GetLength() < 1e-12) continue;
                UV mid = Geom.Average(facetUVs[i]);
                m_sign = RawNormal(mid).DotProduct(a) < 0 ? -1 : 1;
                break;
            }
        }

        internal override List<List<XYZ>> Polygons { get { return m_facets; } }
        internal override XYZ Evaluate(UV uv) { return m_surface(uv); }

        private XYZ RawNormal(UV uv)
        {
            const double h = 1e-6;
            XYZ du = m_surface(new UV(uv.U + h, uv.V)) - m_surface(new UV(uv.U - h, uv.V));
            XYZ dv = m_surface(new UV(uv.U, uv.V + h)) - m_surface(new UV(uv.U, uv.V - h));
            return du.CrossProduct(dv).Normalize();
        }

        public override XYZ ComputeNormal(UV point) { return RawNormal(point) * m_sign; }

        internal override UV UVOf(XYZ p)
        {
            // The UV of the nearest facet corner, refined by a few Newton steps on the surface.
            UV best = null; double bestD = double.MaxValue;
            for (int i = 0; i < m_facets.Count; i++)
                for (int j = 0; j < m_facets[i].Count; j++)
                {
                    double d = m_facets[i][j].DistanceTo(p);
                    if (d < bestD) { bestD = d; best = m_facetUVs[i][j]; }
                }
            if (best == null) return new UV(0, 0);
            for (int k = 0; k < 5; k++)
            {
                Transform t = base.ComputeDerivatives(best);
                XYZ r = p - t.Origin;
                double a = t.BasisX.DotProduct(t.BasisX), b = t.BasisX.DotProduct(t.BasisY), c = t.BasisY.DotProduct(t.BasisY);
                double det = a * c - b * b;
                if (Math.Abs(det) < 1e-18) break;
                double ru = r.DotProduct(t.BasisX), rv = r.DotProduct(t.BasisY);
                best = new UV(best.U + (c * ru - b * rv) / det, best.V + (a * rv - b * ru) / det);
            }
            return best;
        }

        internal override Face TransformedFace(Transform transform)
        {
            List<List<Curve>> loops = Loops.ConvertAll(l => l.ConvertAll(c => c.CreateTransformedCurve(transform)));
            List<List<XYZ>> facets = m_facets.ConvertAll(f => f.ConvertAll(transform.OfPoint));
            List<List<UV>> uvs = m_facetUVs.ConvertAll(f => new List<UV>(f));
            if (transform.HasReflection)
            {
                loops = Geom.ReverseLoops(loops);
                facets.ForEach(f => f.Reverse()); uvs.ForEach(f => f.Reverse());
            }
            Func<UV, XYZ> surface = m_surface;
            return new CurvedFace(loops, uv => transform.OfPoint(surface(uv)), facets, uvs);
        }
    }

    public class Solid : GeometryObject
    {
        private readonly List<Face> m_faces;

        internal Solid(List<Face> faces) { m_faces = faces; }

        /// <summary>Stand-in: the material the solid was made with (SolidOptions), or InvalidElementId.</summary>
        internal ElementId MaterialId { get; set; } = ElementId.InvalidElementId;

        internal List<Face> FaceList { get { return m_faces; } }

        public FaceArray Faces { get { return new FaceArray(new List<Face>(m_faces)); } }

        /// <summary>The distinct edges of all faces (an edge shared by two faces once).</summary>
        public EdgeArray Edges
        {
            get
            {
                List<Edge> edges = new List<Edge>();
                HashSet<string> seen = new HashSet<string>();
                foreach (Face f in m_faces)
                    foreach (Edge e in f.AllEdges)
                    {
                        IList<XYZ> pts = e.Tessellate();
                        string a = Geom.Key(pts[0]) + Geom.Key(pts[pts.Count / 2]) + Geom.Key(pts[pts.Count - 1]);
                        string b = Geom.Key(pts[pts.Count - 1]) + Geom.Key(pts[(pts.Count - 1) / 2]) + Geom.Key(pts[0]);
                        if (seen.Contains(a) || seen.Contains(b)) continue;
                        seen.Add(a);
                        edges.Add(e);
                    }
                return new EdgeArray(edges);
            }
        }

        /// <summary>Signed volume by the divergence theorem (tetrahedra from the origin over the
        /// faces' fan triangles).</summary>
        public double Volume
        {
            get
            {
                double v = 0;
                foreach (Face f in m_faces)
                    foreach (List<XYZ> polygon in f.Polygons)
                        for (int i = 1; i + 1 < polygon.Count; i++)
                            v += polygon[0].DotProduct(polygon[i].CrossProduct(polygon[i + 1])) / 6.0;
                return v;
            }
        }

        public XYZ ComputeCentroid()
        {
            double v = 0, x = 0, y = 0, z = 0;
            foreach (Face f in m_faces)
                foreach (List<XYZ> polygon in f.Polygons)
                    for (int i = 1; i + 1 < polygon.Count; i++)
                    {
                        double t = polygon[0].DotProduct(polygon[i].CrossProduct(polygon[i + 1])) / 6.0;
                        XYZ c = (polygon[0] + polygon[i] + polygon[i + 1]) / 4.0;
                        v += t; x += t * c.X; y += t * c.Y; z += t * c.Z;
                    }
            if (Math.Abs(v) < 1e-18) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The solid has no volume.");
            return new XYZ(x / v, y / v, z / v);
        }

        internal IEnumerable<XYZ> Points
        {
            get { foreach (Face f in m_faces) foreach (List<XYZ> p in f.Polygons) foreach (XYZ q in p) yield return q; }
        }

        internal override GeometryObject TransformedBy(Transform transform)
        {
            return new Solid(m_faces.ConvertAll(f => f.TransformedFace(transform))) { MaterialId = MaterialId };
        }
    }

    public class SolidOptions
    {
        public SolidOptions(ElementId materialId, ElementId graphicsStyleId)
        {
            MaterialId = materialId; GraphicsStyleId = graphicsStyleId;
        }
        /// <summary>
        /// In this stub MaterialId and GraphicsStyleId can only be read internally, unlike Revit,
        /// where SolidOptions exposes both as public properties.
        /// </summary>
        internal ElementId MaterialId { get; private set; }
        internal ElementId GraphicsStyleId { get; private set; }
    }

    public static class SolidUtils
    {
        public static Solid CreateTransformed(Solid solid, Transform transform)
        {
            return (Solid)solid.TransformedBy(transform);
        }
    }

    /// <summary>stand-in: polygon helpers shared by the solid builders.</summary>
    internal static class Geom
    {
        internal const double Eps = 1e-7;

        internal static string Key(XYZ p)
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:0.000000},{1:0.000000},{2:0.000000};",
                Math.Round(p.X, 6) + 0.0, Math.Round(p.Y, 6) + 0.0, Math.Round(p.Z, 6) + 0.0);
        }

        /// <summary>Newell's area vector: its direction is the polygon normal (by its orientation),
        /// its length the area.</summary>
        internal static XYZ AreaVector(IList<XYZ> polygon)
        {
            double x = 0, y = 0, z = 0;
            for (int i = 0; i < polygon.Count; i++)
            {
                XYZ a = polygon[i], b = polygon[(i + 1) % polygon.Count];
                x += (a.Y - b.Y) * (a.Z + b.Z);
                y += (a.Z - b.Z) * (a.X + b.X);
                z += (a.X - b.X) * (a.Y + b.Y);
            }
            return new XYZ(x / 2, y / 2, z / 2);
        }

        internal static double SegmentDistance(XYZ p, XYZ a, XYZ b)
        {
            XYZ d = b - a;
            double len2 = d.DotProduct(d);
            double t = len2 < 1e-24 ? 0 : Math.Max(0, Math.Min(1, (p - a).DotProduct(d) / len2));
            return (a + d * t).DistanceTo(p);
        }

        internal static List<XYZ> LoopPolygon(List<Curve> loop)
        {
            List<XYZ> points = new List<XYZ>();
            foreach (Curve c in loop)
            {
                List<XYZ> pts = c.TessellatePoints();
                for (int i = 0; i < pts.Count - 1; i++) points.Add(pts[i]);
            }
            return points;
        }

        internal static List<List<Curve>> ReverseLoops(List<List<Curve>> loops)
        {
            return loops.ConvertAll(l => { List<Curve> r = l.ConvertAll(c => c.Reversed()); r.Reverse(); return r; });
        }

        internal static List<Curve> Reverse(List<Curve> loop)
        {
            List<Curve> r = loop.ConvertAll(c => c.Reversed()); r.Reverse(); return r;
        }

        internal static UV Average(List<UV> uvs)
        {
            double u = 0, v = 0;
            foreach (UV uv in uvs) { u += uv.U; v += uv.V; }
            return new UV(u / uvs.Count, v / uvs.Count);
        }

        /// <summary>The winding number of the loops around a point of their plane (normal n);
        /// points on a boundary count as inside.</summary>
        internal static int Winding(List<List<XYZ>> loops, XYZ p, XYZ n)
        {
            XYZ ax = Math.Abs(n.Z) < 0.9 ? XYZ.BasisZ.CrossProduct(n).Normalize() : XYZ.BasisX.CrossProduct(n).Normalize();
            XYZ ay = n.CrossProduct(ax);
            int w = 0;
            foreach (List<XYZ> loop in loops)
            {
                for (int i = 0; i < loop.Count; i++)
                {
                    XYZ a3 = loop[i] - p, b3 = loop[(i + 1) % loop.Count] - p;
                    double ax2 = a3.DotProduct(ax), ay2 = a3.DotProduct(ay), bx2 = b3.DotProduct(ax), by2 = b3.DotProduct(ay);
                    double cross = ax2 * by2 - ay2 * bx2;
                    double segLen = Math.Sqrt((bx2 - ax2) * (bx2 - ax2) + (by2 - ay2) * (by2 - ay2));
                    // On the edge.
                    if (Math.Abs(cross) <= 1e-9 * Math.Max(segLen, 1e-9) && ax2 * bx2 + ay2 * by2 <= 1e-12) return 1;
                    if (ay2 <= 0) { if (by2 > 0 && cross > 0) w++; }
                    else if (by2 <= 0 && cross < 0) w--;
                }
            }
            return w;
        }

        /// <summary>Planar faces from oriented polygon loops on one plane (normal n): each loop
        /// turning counter-clockwise about n is an outer boundary, each clockwise loop a hole of the
        /// smallest outer loop around it. Edges are straight lines.</summary>
        internal static List<Face> FacesFromLoops(List<List<XYZ>> loops, XYZ n)
        {
            List<List<XYZ>> outers = new List<List<XYZ>>(), holes = new List<List<XYZ>>();
            foreach (List<XYZ> l in loops)
            {
                double a = AreaVector(l).DotProduct(n);
                if (Math.Abs(a) < 1e-12) continue;
                (a > 0 ? outers : holes).Add(l);
            }
            outers.Sort((p, q) => AreaVector(p).GetLength().CompareTo(AreaVector(q).GetLength()));
            List<List<List<XYZ>>> groups = outers.ConvertAll(o => new List<List<XYZ>> { o });
            foreach (List<XYZ> h in holes)
            {
                XYZ probe = (h[0] + h[1]) / 2;
                foreach (List<List<XYZ>> g in groups)
                    if (Winding(new List<List<XYZ>> { g[0] }, probe, n) != 0) { g.Add(h); break; }
            }
            List<Face> faces = new List<Face>();
            foreach (List<List<XYZ>> g in groups)
            {
                List<List<Curve>> curveLoops = g.ConvertAll(PolygonCurves);
                faces.Add(new PlanarFace(curveLoops, n));
            }
            return faces;
        }

        internal static List<Curve> PolygonCurves(List<XYZ> polygon)
        {
            List<Curve> curves = new List<Curve>();
            for (int i = 0; i < polygon.Count; i++)
            {
                XYZ a = polygon[i], b = polygon[(i + 1) % polygon.Count];
                if (a.DistanceTo(b) < Curve.ShortCurveTolerance) continue;
                curves.Add(Line.CreateBound(a, b));
            }
            // Merge away the gaps left by dropped short segments.
            for (int i = 0; i < curves.Count; i++)
            {
                Curve c = curves[i], next = curves[(i + 1) % curves.Count];
                if (!c.GetEndPoint(1).IsAlmostEqualTo(next.GetEndPoint(0), 1e-9))
                    curves[i] = Line.CreateBound(c.GetEndPoint(0), next.GetEndPoint(0));
            }
            return curves;
        }

        /// <summary>Chains directed segments into closed loops, after cancelling segments that are
        /// run both ways.</summary>
        internal static List<List<XYZ>> ChainSegments(List<XYZ[]> segments)
        {
            Dictionary<string, int> count = new Dictionary<string, int>();
            foreach (XYZ[] s in segments)
            {
                string k = Key(s[0]) + Key(s[1]), r = Key(s[1]) + Key(s[0]);
                int c;
                if (count.TryGetValue(r, out c) && c > 0) count[r] = c - 1;
                else count[k] = (count.TryGetValue(k, out c) ? c : 0) + 1;
            }
            Dictionary<string, List<XYZ[]>> byStart = new Dictionary<string, List<XYZ[]>>();
            foreach (XYZ[] s in segments)
            {
                string k = Key(s[0]) + Key(s[1]);
                int c;
                if (!count.TryGetValue(k, out c) || c <= 0) continue;
                count[k] = c - 1;
                List<XYZ[]> list;
                if (!byStart.TryGetValue(Key(s[0]), out list)) byStart[Key(s[0])] = list = new List<XYZ[]>();
                list.Add(s);
            }
            List<List<XYZ>> loops = new List<List<XYZ>>();
            foreach (string start in new List<string>(byStart.Keys))
            {
                while (byStart[start].Count > 0)
                {
                    List<XYZ> loop = new List<XYZ>();
                    XYZ[] s = byStart[start][0];
                    byStart[start].RemoveAt(0);
                    loop.Add(s[0]);
                    string k = Key(s[1]);
                    bool closed = k == start;
                    while (!closed)
                    {
                        List<XYZ[]> next;
                        if (!byStart.TryGetValue(k, out next) || next.Count == 0) break;
                        s = next[0];
                        next.RemoveAt(0);
                        loop.Add(s[0]);
                        k = Key(s[1]);
                        closed = k == start;
                    }
                    if (closed && loop.Count >= 3) loops.Add(SimplifyCollinear(loop));
                }
            }
            return loops;
        }

        private static List<XYZ> SimplifyCollinear(List<XYZ> loop)
        {
            List<XYZ> result = new List<XYZ>(loop);
            bool changed = true;
            while (changed && result.Count > 3)
            {
                changed = false;
                for (int i = 0; i < result.Count; i++)
                {
                    XYZ a = result[(i + result.Count - 1) % result.Count], b = result[i], c = result[(i + 1) % result.Count];
                    XYZ u = b - a, v = c - b;
                    if (u.CrossProduct(v).GetLength() <= 1e-9 * Math.Max(1e-9, u.GetLength() * v.GetLength()) && u.DotProduct(v) > 0)
                    {
                        result.RemoveAt(i); changed = true; break;
                    }
                }
            }
            return result;
        }
    }
}
