// Plain stand-in for Autodesk Revit's API (RevitAPI): the 3D vector/point. Lengths are in feet,
// Revit's internal unit. The math is real.
using System;

namespace Autodesk.Revit.DB
{
    public class XYZ
    {
        public XYZ() { }
        public XYZ(double x, double y, double z) { X = x; Y = y; Z = z; }

        public double X { get; private set; }
        public double Y { get; private set; }
        public double Z { get; private set; }

        public static XYZ Zero { get { return new XYZ(0, 0, 0); } }
        public static XYZ BasisX { get { return new XYZ(1, 0, 0); } }
        public static XYZ BasisY { get { return new XYZ(0, 1, 0); } }
        public static XYZ BasisZ { get { return new XYZ(0, 0, 1); } }

        public double this[int index]
        {
            get
            {
                switch (index)
                {
                    case 0: return X;
                    case 1: return Y;
                    case 2: return Z;
                }
                throw new ArgumentOutOfRangeException("index");
            }
        }

        public double GetLength() { return Math.Sqrt(X * X + Y * Y + Z * Z); }
        public double DotProduct(XYZ source) { return X * source.X + Y * source.Y + Z * source.Z; }
        public XYZ CrossProduct(XYZ source)
        {
            return new XYZ(Y * source.Z - Z * source.Y, Z * source.X - X * source.Z, X * source.Y - Y * source.X);
        }
        public double DistanceTo(XYZ source) { return (this - source).GetLength(); }
        public XYZ Negate() { return new XYZ(-X, -Y, -Z); }

        /// <summary>A vector too close to zero length stays zero, as in Revit.</summary>
        public XYZ Normalize()
        {
            double length = GetLength();
            if (length < 1e-12) return new XYZ(0, 0, 0);
            return new XYZ(X / length, Y / length, Z / length);
        }

        public bool IsAlmostEqualTo(XYZ source) { return IsAlmostEqualTo(source, 1.0e-9); }
        public bool IsAlmostEqualTo(XYZ source, double tolerance)
        {
            return Math.Abs(X - source.X) <= tolerance && Math.Abs(Y - source.Y) <= tolerance && Math.Abs(Z - source.Z) <= tolerance;
        }

        /// <summary>The angle between the two vectors, 0..π.</summary>
        public double AngleTo(XYZ source)
        {
            double l = GetLength() * source.GetLength();
            if (l < 1e-24) return 0;
            double c = DotProduct(source) / l;
            return Math.Acos(Math.Max(-1.0, Math.Min(1.0, c)));
        }

        /// <summary>The counter-clockwise angle (0..2π) from this vector to <paramref name="right"/>,
        /// both projected onto the plane of <paramref name="normal"/>, seen from the normal's tip.</summary>
        public double AngleOnPlaneTo(XYZ right, XYZ normal)
        {
            XYZ n = normal.Normalize();
            XYZ a = (this - n * DotProduct(n)).Normalize();
            XYZ b = (right - n * right.DotProduct(n)).Normalize();
            double angle = Math.Atan2(a.CrossProduct(b).DotProduct(n), a.DotProduct(b));
            if (angle < 0) angle += 2 * Math.PI;
            return angle;
        }

        public static XYZ operator +(XYZ a, XYZ b) { return new XYZ(a.X + b.X, a.Y + b.Y, a.Z + b.Z); }
        public static XYZ operator -(XYZ a, XYZ b) { return new XYZ(a.X - b.X, a.Y - b.Y, a.Z - b.Z); }
        public static XYZ operator -(XYZ a) { return a.Negate(); }
        public static XYZ operator *(double value, XYZ a) { return new XYZ(a.X * value, a.Y * value, a.Z * value); }
        public static XYZ operator *(XYZ a, double value) { return new XYZ(a.X * value, a.Y * value, a.Z * value); }
        public static XYZ operator /(XYZ a, double value) { return new XYZ(a.X / value, a.Y / value, a.Z / value); }

        public override string ToString()
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:0.000000000}, {1:0.000000000}, {2:0.000000000})", X, Y, Z);
        }
    }

    public class UV
    {
        public UV() { }
        public UV(double u, double v) { U = u; V = v; }

        public double U { get; private set; }
        public double V { get; private set; }

        public static UV Zero { get { return new UV(0, 0); } }
        /// <summary>
        /// Revit's UV also offers BasisV, which this stub does not have.
        /// </summary>
        public static UV BasisU { get { return new UV(1, 0); } }

        public double GetLength() { return Math.Sqrt(U * U + V * V); }
        public double DotProduct(UV source) { return U * source.U + V * source.V; }
        /// <summary>The Z component of the 3D cross product.</summary>
        public double CrossProduct(UV source) { return U * source.V - V * source.U; }
        public double DistanceTo(UV source) { return new UV(U - source.U, V - source.V).GetLength(); }
        public UV Negate() { return new UV(-U, -V); }
        public UV Normalize()
        {
            double length = GetLength();
            if (length < 1e-12) return new UV(0, 0);
            return new UV(U / length, V / length);
        }
        /// <summary>The angle from this vector to <paramref name="source"/>, measured
        /// counter-clockwise, 0..2π.</summary>
        public double AngleTo(UV source)
        {
            double angle = Math.Atan2(CrossProduct(source), DotProduct(source));
            return angle < 0 ? angle + 2 * Math.PI : angle;
        }

        public override string ToString()
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:0.000000000}, {1:0.000000000})", U, V);
        }
    }
}
