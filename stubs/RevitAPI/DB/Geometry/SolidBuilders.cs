// Plain stand-in for Autodesk Revit's API (RevitAPI): making solids. Extrusions and revolutions of
// curve loops, solids from tessellated faces, and the boolean difference with a convex tool solid
// (by clipping with the tool's face planes). The results are real closed boundaries.
using System;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public static class GeometryCreationUtilities
    {
        /// <summary>Extrudes planar profile loops along <paramref name="extrusionDir"/> (its length
        /// is ignored) by <paramref name="extrusionDist"/>. Loops inside other loops are holes.</summary>
        public static Solid CreateExtrusionGeometry(IList<CurveLoop> profileLoops, XYZ extrusionDir, double extrusionDist, SolidOptions options)
        {
            if (profileLoops == null || profileLoops.Count == 0) throw new ArgumentException("No profile loops.", "profileLoops");
            XYZ dir = extrusionDir.Normalize();
            if (dir.GetLength() == 0) throw new ArgumentException("The extrusion direction is a zero-length vector.", "extrusionDir");
            if (extrusionDist <= 0) throw new ArgumentException("The extrusion distance must be positive.", "extrusionDist");

            List<List<Curve>> loops = OrientProfile(profileLoops, dir, out XYZ n);
            if (Math.Abs(n.DotProduct(dir)) < 1e-9) throw new ArgumentException("The extrusion direction lies in the profile plane.", "extrusionDir");
            XYZ offset = dir * extrusionDist;
            Transform move = Transform.CreateTranslation(offset);

            List<Face> faces = new List<Face>();
            // Caps: the bottom faces away from the extrusion, the top towards it.
            foreach (List<List<Curve>> group in GroupHoles(loops, n))
            {
                faces.Add(new PlanarFace(Geom.ReverseLoops(group), n.Negate()));
                faces.Add(new PlanarFace(group.ConvertAll(l => l.ConvertAll(c => c.CreateTransformedCurve(move))), n));
            }
            // Sides: one face per profile curve.
            foreach (List<Curve> loop in loops)
            {
                foreach (Curve c in loop)
                {
                    XYZ a = c.GetEndPoint(0), b = c.GetEndPoint(1);
                    Curve top = c.CreateTransformedCurve(move);
                    List<Curve> boundary = new List<Curve> { c, Line.CreateBound(b, b + offset), top.Reversed(), Line.CreateBound(a + offset, a) };
                    if (c is Line)
                    {
                        faces.Add(new PlanarFace(new List<List<Curve>> { boundary }, (b - a).CrossProduct(dir).Normalize()));
                        continue;
                    }
                    List<XYZ> pts = c.TessellatePoints();
                    List<List<XYZ>> facets = new List<List<XYZ>>();
                    List<List<UV>> uvs = new List<List<UV>>();
                    for (int i = 0; i + 1 < pts.Count; i++)
                    {
                        facets.Add(new List<XYZ> { pts[i], pts[i + 1], pts[i + 1] + offset, pts[i] + offset });
                        double u0 = c.ClosestRaw(pts[i]), u1 = c.ClosestRaw(pts[i + 1]);
                        if (i == 0) u0 = c.StartRaw;
                        if (i + 2 == pts.Count) u1 = c.EndRaw;
                        uvs.Add(new List<UV> { new UV(u0, 0), new UV(u1, 0), new UV(u1, extrusionDist), new UV(u0, extrusionDist) });
                    }
                    Curve basis = c;
                    faces.Add(new CurvedFace(new List<List<Curve>> { boundary }, uv => basis.EvaluateRaw(uv.U) + dir * uv.V, facets, uvs));
                }
            }
            return new Solid(faces) { MaterialId = options == null ? ElementId.InvalidElementId : options.MaterialId };
        }

        /// <summary>Revolves closed profile loops about the frame's Z axis from
        /// <paramref name="startAngle"/> to <paramref name="endAngle"/> (radians).</summary>
        public static Solid CreateRevolvedGeometry(Frame coordinateFrame, IList<CurveLoop> profileLoops, double startAngle, double endAngle, SolidOptions options)
        {
            if (endAngle <= startAngle || endAngle - startAngle > 2 * Math.PI + 1e-9) throw new ArgumentException("The angles must satisfy startAngle < endAngle <= startAngle + 2π.");
            XYZ o = coordinateFrame.Origin, axis = coordinateFrame.BasisZ;
            bool full = endAngle - startAngle >= 2 * Math.PI - 1e-9;

            // The profile turns counter-clockwise about the direction it is swept in.
            List<XYZ> all = new List<XYZ>();
            foreach (CurveLoop l in profileLoops) all.AddRange(l.ToPolygon());
            XYZ centre = new XYZ(0, 0, 0);
            foreach (XYZ p in all) centre = centre + p;
            centre = centre / all.Count;
            XYZ sweep = axis.CrossProduct(centre - o).Normalize();
            if (sweep.GetLength() == 0) throw new ArgumentException("The profile lies on the axis.");
            List<List<Curve>> loops = OrientProfile(profileLoops, sweep, out XYZ n);
            if (Math.Abs(n.DotProduct(axis)) > 1e-6) throw new ArgumentException("The profile plane does not contain the axis.");

            Transform start = Transform.CreateRotationAtPoint(axis, startAngle, o), end = Transform.CreateRotationAtPoint(axis, endAngle, o);
            int steps = Math.Max(2, (int)Math.Ceiling((endAngle - startAngle) / (2.0 * Math.PI / 180.0)));
            List<Face> faces = new List<Face>();
            if (!full)
            {
                foreach (List<List<Curve>> group in GroupHoles(loops, n))
                {
                    faces.Add(new PlanarFace(Geom.ReverseLoops(group).ConvertAll(l => l.ConvertAll(c => c.CreateTransformedCurve(start))), start.OfVector(n).Negate()));
                    faces.Add(new PlanarFace(group.ConvertAll(l => l.ConvertAll(c => c.CreateTransformedCurve(end))), end.OfVector(n)));
                }
            }
            foreach (List<Curve> loop in loops)
            {
                foreach (Curve c in loop)
                {
                    // A curve on the axis sweeps nothing.
                    XYZ a = c.GetEndPoint(0), b = c.GetEndPoint(1), m = c.EvaluateRaw((c.StartRaw + c.EndRaw) / 2);
                    if (DistanceToAxis(a, o, axis) < 1e-9 && DistanceToAxis(b, o, axis) < 1e-9 && DistanceToAxis(m, o, axis) < 1e-9) continue;
                    List<XYZ> pts = c.TessellatePoints();
                    List<List<XYZ>> facets = new List<List<XYZ>>();
                    List<List<UV>> uvs = new List<List<UV>>();
                    for (int j = 0; j < steps; j++)
                    {
                        double t0 = startAngle + (endAngle - startAngle) * j / steps, t1 = startAngle + (endAngle - startAngle) * (j + 1) / steps;
                        Transform r0 = Transform.CreateRotationAtPoint(axis, t0, o), r1 = Transform.CreateRotationAtPoint(axis, t1, o);
                        for (int i = 0; i + 1 < pts.Count; i++)
                        {
                            List<XYZ> facet = new List<XYZ> { r0.OfPoint(pts[i]), r0.OfPoint(pts[i + 1]), r1.OfPoint(pts[i + 1]), r1.OfPoint(pts[i]) };
                            List<UV> uv = new List<UV> { new UV(c.ClosestRaw(pts[i]), t0), new UV(c.ClosestRaw(pts[i + 1]), t0), new UV(c.ClosestRaw(pts[i + 1]), t1), new UV(c.ClosestRaw(pts[i]), t1) };
                            // Points on the axis make triangles.
                            for (int k = facet.Count - 1; k >= 0 && facet.Count > 3; k--)
                                if (facet[k].IsAlmostEqualTo(facet[(k + 1) % facet.Count], 1e-12)) { facet.RemoveAt(k); uv.RemoveAt(k); }
                            facets.Add(facet); uvs.Add(uv);
                        }
                    }
                    List<Curve> boundary = new List<Curve> { c.CreateTransformedCurve(start) };
                    XYZ bs = start.OfPoint(b), be = end.OfPoint(b), ae = end.OfPoint(a), as0 = start.OfPoint(a);
                    Curve arcB = SweepArc(b, o, axis, startAngle, endAngle), arcA = SweepArc(a, o, axis, startAngle, endAngle);
                    if (arcB != null) boundary.Add(arcB);
                    boundary.Add(c.CreateTransformedCurve(end).Reversed());
                    if (arcA != null) boundary.Add(arcA.Reversed());
                    Curve basis = c;
                    faces.Add(new CurvedFace(new List<List<Curve>> { boundary },
                        uv => Transform.CreateRotationAtPoint(axis, uv.V, o).OfPoint(basis.EvaluateRaw(uv.U)), facets, uvs));
                }
            }
            Solid solid = new Solid(faces) { MaterialId = options == null ? ElementId.InvalidElementId : options.MaterialId };
            return solid;
        }

        private static double DistanceToAxis(XYZ p, XYZ o, XYZ axis)
        {
            XYZ d = p - o;
            return (d - axis * d.DotProduct(axis)).GetLength();
        }

        /// <summary>The circle arc a point runs along while revolved (null on the axis).</summary>
        private static Curve SweepArc(XYZ p, XYZ o, XYZ axis, double startAngle, double endAngle)
        {
            XYZ d = p - o;
            XYZ c = o + axis * d.DotProduct(axis);
            XYZ radial = p - c;
            double r = radial.GetLength();
            if (r < 1e-9 || (endAngle - startAngle) * r < Curve.ShortCurveTolerance) return null;
            XYZ x = radial / r, y = axis.CrossProduct(x);
            return Arc.Create(Plane.CreateByOriginAndBasis(c, x, y), r, startAngle, endAngle);
        }

        /// <summary>Orients profile loops about the profile normal n (n·towards &gt; 0): outer
        /// loops counter-clockwise, holes (loops inside an odd number of others) clockwise.</summary>
        internal static List<List<Curve>> OrientProfile(IList<CurveLoop> profileLoops, XYZ towards, out XYZ n)
        {
            List<List<Curve>> loops = new List<List<Curve>>();
            List<List<XYZ>> polygons = new List<List<XYZ>>();
            n = null;
            foreach (CurveLoop loop in profileLoops)
            {
                if (loop == null) throw new ArgumentNullException("profileLoops", "A profile loop is null.");
                List<Curve> curves = new List<Curve>(loop);
                if (curves.Count == 0) continue;
                if (!curves[curves.Count - 1].GetEndPoint(1).IsAlmostEqualTo(curves[0].GetEndPoint(0), 0.0005))
                    throw new ArgumentException("A profile loop is not closed.", "profileLoops");
                loops.Add(curves);
                polygons.Add(loop.ToPolygon());
                XYZ a = Geom.AreaVector(polygons[polygons.Count - 1]);
                if (n == null && a.GetLength() > 1e-12) n = a.Normalize();
            }
            if (n == null) throw new ArgumentException("The profile loops enclose no area.", "profileLoops");
            if (n.DotProduct(towards) < 0) n = n.Negate();
            for (int i = 0; i < loops.Count; i++)
            {
                int depth = 0;
                for (int j = 0; j < loops.Count; j++)
                    if (j != i && Geom.Winding(new List<List<XYZ>> { polygons[j] }, polygons[i][0], n) != 0) depth++;
                bool ccw = Geom.AreaVector(polygons[i]).DotProduct(n) > 0;
                if (ccw != (depth % 2 == 0)) loops[i] = Geom.Reverse(loops[i]);
            }
            return loops;
        }

        /// <summary>Each outer loop with the holes directly inside it.</summary>
        internal static List<List<List<Curve>>> GroupHoles(List<List<Curve>> loops, XYZ n)
        {
            List<List<List<Curve>>> groups = new List<List<List<Curve>>>();
            List<List<Curve>> holes = new List<List<Curve>>();
            foreach (List<Curve> l in loops)
            {
                if (Geom.AreaVector(Geom.LoopPolygon(l)).DotProduct(n) > 0) groups.Add(new List<List<Curve>> { l });
                else holes.Add(l);
            }
            groups.Sort((p, q) => Geom.AreaVector(Geom.LoopPolygon(p[0])).GetLength().CompareTo(Geom.AreaVector(Geom.LoopPolygon(q[0])).GetLength()));
            foreach (List<Curve> h in holes)
            {
                XYZ probe = h[0].GetEndPoint(0);
                foreach (List<List<Curve>> g in groups)
                    if (Geom.Winding(new List<List<XYZ>> { Geom.LoopPolygon(g[0]) }, probe, n) != 0) { g.Add(h); break; }
            }
            return groups;
        }
    }

    public enum BooleanOperationsType { Difference = 2 }

    public static class BooleanOperationsUtils
    {
        /// <summary>The boolean difference solid0 − solid1. The tool solid (solid1) must be convex
        /// (a box, a prism of a convex section): solid0 is split by the tool's face planes, and the
        /// pieces outside the tool make the result.</summary>
        public static Solid ExecuteBooleanOperation(Solid solid0, Solid solid1, BooleanOperationsType booleanType)
        {
            // booleanType is never read: this stub always computes solid0 minus solid1, while
            // Revit's BooleanOperationsType also has Union and Intersect, and Revit performs
            // whichever operation is passed.
            if (solid0 == null || solid1 == null) throw new ArgumentNullException(solid0 == null ? "solid0" : "solid1");
            List<XYZ[]> planes = new List<XYZ[]>();
            foreach (Face f in solid1.FaceList)
            {
                PlanarFace pf = f as PlanarFace;
                if (pf == null) throw new Autodesk.Revit.Exceptions.InvalidOperationException("Failed to perform the Boolean operation for the two solids (stand-in: the tool solid must be bounded by planar faces).");
                planes.Add(new[] { pf.FaceNormal, pf.Origin });
            }
            List<XYZ> toolPoints = new List<XYZ>(solid1.Points), points = new List<XYZ>(solid0.Points);
            foreach (XYZ[] pl in planes)
                foreach (XYZ p in toolPoints)
                    if (pl[0].DotProduct(p - pl[1]) > 1e-6)
                        throw new Autodesk.Revit.Exceptions.InvalidOperationException("Failed to perform the Boolean operation for the two solids (stand-in: the tool solid must be convex).");

            List<Face> result = new List<Face>();
            List<Face> rest = solid0.FaceList;
            int pieces = 0;
            foreach (XYZ[] pl in planes)
            {
                bool outside = false, inside = false;
                foreach (XYZ p in points)
                {
                    double d = pl[0].DotProduct(p - pl[1]);
                    outside |= d > Geom.Eps; inside |= d < -Geom.Eps;
                }
                if (!outside) continue;                  // nothing of solid0 beyond this plane
                if (!inside) return (Solid)solid0.TransformedBy(Transform.Identity); // disjoint
                result.AddRange(Clip(rest, pl[0].Negate(), pl[1]));
                pieces++;
                rest = Clip(rest, pl[0], pl[1]);
                if (rest.Count == 0) break;
            }
            // Pieces cut off by different planes meet on internal faces: merge coplanar faces so
            // that those cancel and split faces join again.
            return new Solid(pieces > 1 ? MergeCoplanar(result) : result);
        }

        /// <summary>Planar faces on a common plane merged into one region (faces of opposite
        /// orientation subtract); other faces are kept as they are.</summary>
        private static List<Face> MergeCoplanar(List<Face> faces)
        {
            List<Face> result = new List<Face>();
            Dictionary<string, List<PlanarFace>> groups = new Dictionary<string, List<PlanarFace>>();
            Dictionary<string, XYZ> normals = new Dictionary<string, XYZ>();
            foreach (Face f in faces)
            {
                PlanarFace pf = f as PlanarFace;
                if (pf == null) { result.Add(f); continue; }
                XYZ c = Canonical(pf.FaceNormal);
                string key = Geom.Key(c) + Math.Round(c.DotProduct(pf.Origin), 6).ToString(System.Globalization.CultureInfo.InvariantCulture);
                List<PlanarFace> list;
                if (!groups.TryGetValue(key, out list)) { groups[key] = list = new List<PlanarFace>(); normals[key] = c; }
                list.Add(pf);
            }
            foreach (KeyValuePair<string, List<PlanarFace>> g in groups)
            {
                if (g.Value.Count == 1) { result.Add(g.Value[0]); continue; }
                XYZ c = normals[g.Key];
                List<XYZ[]> segments = new List<XYZ[]>();
                double signedArea = 0;
                foreach (PlanarFace pf in g.Value)
                    foreach (List<XYZ> loop in pf.Polygons)
                    {
                        signedArea += Geom.AreaVector(loop).DotProduct(c);
                        for (int i = 0; i < loop.Count; i++) segments.Add(new[] { loop[i], loop[(i + 1) % loop.Count] });
                    }
                List<XYZ[]> net = new List<XYZ[]>();
                foreach (List<XYZ[]> line in GroupByLine(segments)) net.AddRange(NetCoverage(line));
                XYZ n = signedArea >= 0 ? c : c.Negate();
                result.AddRange(Geom.FacesFromLoops(Geom.ChainSegments(SplitAtVertices(net)), n));
            }
            return result;
        }

        private static XYZ Canonical(XYZ v)
        {
            double[] a = { v.X, v.Y, v.Z };
            foreach (double x in a)
                if (Math.Abs(x) > 1e-9) return x > 0 ? v : v.Negate();
            return v;
        }

        private static IEnumerable<List<XYZ[]>> GroupByLine(List<XYZ[]> segments)
        {
            Dictionary<string, List<XYZ[]>> lines = new Dictionary<string, List<XYZ[]>>();
            foreach (XYZ[] s in segments)
            {
                XYZ d = s[1] - s[0];
                if (d.GetLength() < 1e-9) continue;
                d = Canonical(d.Normalize());
                XYZ foot = s[0] - d * d.DotProduct(s[0]);
                string key = Geom.Key(d) + Geom.Key(foot);
                List<XYZ[]> list;
                if (!lines.TryGetValue(key, out list)) lines[key] = list = new List<XYZ[]>();
                list.Add(s);
            }
            return lines.Values;
        }

        /// <summary>Segments split where another segment's end lies inside them.</summary>
        private static List<XYZ[]> SplitAtVertices(List<XYZ[]> segments)
        {
            List<XYZ> vertices = new List<XYZ>();
            foreach (XYZ[] s in segments) { vertices.Add(s[0]); vertices.Add(s[1]); }
            List<XYZ[]> result = new List<XYZ[]>();
            foreach (XYZ[] s in segments)
            {
                XYZ d = s[1] - s[0];
                double length = d.GetLength();
                d = d / length;
                List<double> cuts = new List<double>();
                foreach (XYZ v in vertices)
                {
                    double t = (v - s[0]).DotProduct(d);
                    if (t > 1e-7 && t < length - 1e-7 && (s[0] + d * t).DistanceTo(v) < 1e-7) cuts.Add(t);
                }
                cuts.Sort();
                XYZ start = s[0];
                foreach (double t in cuts)
                {
                    XYZ p = s[0] + d * t;
                    if (Geom.Key(p) == Geom.Key(start)) continue;
                    result.Add(new[] { start, p });
                    start = p;
                }
                result.Add(new[] { start, s[1] });
            }
            return result;
        }

        /// <summary>The part of a closed boundary on the side n·(x − o) ≤ 0, closed by a cap on
        /// the plane.</summary>
        internal static List<Face> Clip(List<Face> faces, XYZ n, XYZ o)
        {
            List<Face> result = new List<Face>();
            List<XYZ[]> cap = new List<XYZ[]>();
            foreach (Face f in faces)
            {
                bool anyIn = false, anyOut = false;
                foreach (List<XYZ> poly in f.Polygons)
                    foreach (XYZ p in poly)
                    {
                        double d = n.DotProduct(p - o);
                        anyIn |= d < -Geom.Eps; anyOut |= d > Geom.Eps;
                    }
                if (!anyOut)
                {
                    PlanarFace onPlane = f as PlanarFace;
                    // A face lying on the plane stays when it faces out of the kept side.
                    if (anyIn || onPlane == null || onPlane.FaceNormal.DotProduct(n) > 0) result.Add(f);
                    continue;
                }
                if (!anyIn) continue;

                List<XYZ[]> segments = new List<XYZ[]>();
                foreach (List<XYZ> poly in f.Polygons)
                {
                    List<XYZ> clipped = ClipPolygon(poly, n, o);
                    for (int i = 0; i < clipped.Count; i++)
                    {
                        XYZ a = clipped[i], b = clipped[(i + 1) % clipped.Count];
                        if (Geom.Key(a) == Geom.Key(b)) continue;
                        segments.Add(new[] { a, b });
                    }
                }
                // Chords on the plane: keep their net coverage along their line.
                List<XYZ[]> chords = segments.FindAll(s => Math.Abs(n.DotProduct(s[0] - o)) <= Geom.Eps && Math.Abs(n.DotProduct(s[1] - o)) <= Geom.Eps);
                segments.RemoveAll(s => chords.Contains(s));
                PlanarFace pf = f as PlanarFace;
                List<XYZ[]> netChords = pf != null ? NetCoverage(chords) : chords;
                segments.AddRange(netChords);
                foreach (XYZ[] s in netChords) cap.Add(new[] { s[1], s[0] });

                if (pf != null)
                {
                    result.AddRange(Geom.FacesFromLoops(Geom.ChainSegments(segments), pf.FaceNormal));
                }
                else
                {
                    List<List<XYZ>> facets = new List<List<XYZ>>();
                    List<List<UV>> uvs = new List<List<UV>>();
                    foreach (List<XYZ> poly in f.Polygons)
                    {
                        List<XYZ> clipped = ClipPolygon(poly, n, o);
                        if (clipped.Count < 3) continue;
                        facets.Add(clipped);
                        uvs.Add(clipped.ConvertAll(f.UVOf));
                    }
                    List<List<Curve>> loops = Geom.ChainSegments(segments).ConvertAll(Geom.PolygonCurves);
                    loops.RemoveAll(l => l.Count < 2);
                    Face source = f;
                    result.Add(new CurvedFace(loops, source.Evaluate, facets, uvs));
                }
            }
            result.AddRange(Geom.FacesFromLoops(Geom.ChainSegments(cap), n));
            return result;
        }

        /// <summary>Sutherland–Hodgman: the polygon cut to n·(x − o) ≤ 0 (a concave polygon may
        /// come back with zero-width bridges along the plane; those cancel).</summary>
        private static List<XYZ> ClipPolygon(List<XYZ> polygon, XYZ n, XYZ o)
        {
            List<XYZ> result = new List<XYZ>();
            for (int i = 0; i < polygon.Count; i++)
            {
                XYZ a = polygon[i], b = polygon[(i + 1) % polygon.Count];
                double da = n.DotProduct(a - o), db = n.DotProduct(b - o);
                bool ina = da <= Geom.Eps, inb = db <= Geom.Eps;
                if (ina && inb) { Add(result, b); continue; }
                if (ina != inb && Math.Abs(da) > Geom.Eps && Math.Abs(db) > Geom.Eps)
                {
                    // Computed from the lexically first end, so both faces of an edge agree.
                    bool swap = string.CompareOrdinal(Geom.Key(a), Geom.Key(b)) > 0;
                    XYZ p = swap ? b : a, q = swap ? a : b;
                    double dp = swap ? db : da, dq = swap ? da : db;
                    Add(result, p + (q - p) * (dp / (dp - dq)));
                }
                if (inb) Add(result, b);
            }
            if (result.Count > 1 && Geom.Key(result[0]) == Geom.Key(result[result.Count - 1])) result.RemoveAt(result.Count - 1);
            return result;
        }

        private static void Add(List<XYZ> list, XYZ p)
        {
            if (list.Count == 0 || Geom.Key(list[list.Count - 1]) != Geom.Key(p)) list.Add(p);
        }

        /// <summary>Collinear directed segments reduced to the stretches of non-zero net coverage.</summary>
        private static List<XYZ[]> NetCoverage(List<XYZ[]> segments)
        {
            List<XYZ[]> result = new List<XYZ[]>();
            if (segments.Count == 0) return result;
            XYZ origin = segments[0][0], dir = null;
            foreach (XYZ[] s in segments) { XYZ d = s[1] - s[0]; if (d.GetLength() > 1e-9) { dir = d.Normalize(); break; } }
            if (dir == null) return result;
            List<KeyValuePair<double, int>> events = new List<KeyValuePair<double, int>>();
            foreach (XYZ[] s in segments)
            {
                double t0 = (s[0] - origin).DotProduct(dir), t1 = (s[1] - origin).DotProduct(dir);
                int sign = t1 > t0 ? 1 : -1;
                events.Add(new KeyValuePair<double, int>(Math.Min(t0, t1), sign));
                events.Add(new KeyValuePair<double, int>(Math.Max(t0, t1), -sign));
            }
            events.Sort((p, q) => p.Key.CompareTo(q.Key));
            int cover = 0;
            for (int i = 0; i < events.Count; i++)
            {
                cover += events[i].Value;
                if (i + 1 < events.Count && cover != 0 && events[i + 1].Key - events[i].Key > 1e-9)
                {
                    XYZ a = origin + dir * events[i].Key, b = origin + dir * events[i + 1].Key;
                    for (int k = 0; k < Math.Abs(cover); k++) result.Add(cover > 0 ? new[] { a, b } : new[] { b, a });
                }
            }
            // Rejoin consecutive stretches so that chaining sees whole chords.
            return result;
        }
    }

    public class TessellatedFace
    {
        public TessellatedFace(IList<XYZ> outerLoopVertices, ElementId materialId)
            : this(new List<IList<XYZ>> { outerLoopVertices }, materialId) { }

        /// <summary>The first loop is the outer boundary, the others are holes.</summary>
        public TessellatedFace(IList<IList<XYZ>> loops, ElementId materialId)
        {
            if (loops == null || loops.Count == 0 || loops[0].Count < 3) throw new ArgumentException("A face needs an outer loop of at least three vertices.", "loops");
            Loops = new List<List<XYZ>>();
            foreach (IList<XYZ> l in loops) Loops.Add(new List<XYZ>(l));
            MaterialId = materialId;
        }

        internal List<List<XYZ>> Loops { get; private set; }
        internal ElementId MaterialId { get; private set; }
    }

    public class TessellatedShapeBuilderResult
    {
        private readonly List<GeometryObject> m_objects;
        internal TessellatedShapeBuilderResult(List<GeometryObject> objects) { m_objects = objects; }
        public IList<GeometryObject> GetGeometricalObjects() { return new List<GeometryObject>(m_objects); }
    }

    /// <summary>Builds a solid from planar polygon faces (each face set becomes one solid; faces
    /// are turned outwards when the set encloses a negative volume).</summary>
    public class TessellatedShapeBuilder
    {
        private readonly List<List<TessellatedFace>> m_sets = new List<List<TessellatedFace>>();
        private List<TessellatedFace> m_open;
        private TessellatedShapeBuilderResult m_result;

        public TessellatedShapeBuilder() { }

        public void OpenConnectedFaceSet(bool isSolid)
        {
            if (m_open != null) throw new Autodesk.Revit.Exceptions.InvalidOperationException("A face set is already open.");
            // isSolid is ignored here, and Build turns every set into a Solid; in Revit the flag
            // states whether the face set is meant to enclose a volume.
            m_open = new List<TessellatedFace>();
        }

        public void AddFace(TessellatedFace face)
        {
            if (m_open == null) throw new Autodesk.Revit.Exceptions.InvalidOperationException("No face set is open.");
            m_open.Add(face);
        }

        public void CloseConnectedFaceSet()
        {
            if (m_open == null) throw new Autodesk.Revit.Exceptions.InvalidOperationException("No face set is open.");
            m_sets.Add(m_open);
            m_open = null;
        }

        public void Build()
        {
            if (m_open != null) throw new Autodesk.Revit.Exceptions.InvalidOperationException("A face set is still open.");
            List<GeometryObject> objects = new List<GeometryObject>();
            foreach (List<TessellatedFace> set in m_sets)
            {
                List<Face> faces = new List<Face>();
                foreach (TessellatedFace tf in set)
                {
                    // The TessellatedFace's MaterialId is stored but never passed on to the built
                    // faces in this stub, whereas Revit gives the resulting face that material.
                    XYZ n = Geom.AreaVector(tf.Loops[0]).Normalize();
                    if (n.GetLength() == 0) continue;
                    List<List<XYZ>> loops = new List<List<XYZ>>();
                    for (int i = 0; i < tf.Loops.Count; i++)
                    {
                        // Holes run against the outer loop.
                        List<XYZ> l = new List<XYZ>(tf.Loops[i]);
                        if (i > 0 && Geom.AreaVector(l).DotProduct(n) > 0) l.Reverse();
                        loops.Add(l);
                    }
                    faces.AddRange(Geom.FacesFromLoops(loops, n));
                }
                Solid solid = new Solid(faces);
                if (solid.Volume < 0)
                {
                    List<Face> flipped = new List<Face>();
                    foreach (Face f in faces)
                    {
                        PlanarFace pf = (PlanarFace)f;
                        flipped.Add(new PlanarFace(Geom.ReverseLoops(pf.Loops), pf.FaceNormal.Negate()));
                    }
                    solid = new Solid(flipped);
                }
                if (faces.Count > 0) objects.Add(solid);
            }
            m_result = new TessellatedShapeBuilderResult(objects);
        }

        public TessellatedShapeBuilderResult GetBuildResult()
        {
            if (m_result == null) throw new Autodesk.Revit.Exceptions.InvalidOperationException("Build has not been called.");
            return m_result;
        }
    }
}
