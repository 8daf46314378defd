// Plain stand-in for Autodesk Revit's API (RevitAPI): the affine transform (three basis vectors and
// an origin). The algebra is real: composition, inversion, points and vectors.
using System;

namespace Autodesk.Revit.DB
{
    /// <summary>
    /// An affine map kept as three basis columns and an origin; composition, inversion and point
    /// and vector mapping are all worked out from those four vectors.
    /// </summary>
    public class Transform
    {
        private XYZ m_basisX = XYZ.BasisX, m_basisY = XYZ.BasisY, m_basisZ = XYZ.BasisZ, m_origin = XYZ.Zero;

        private Transform() { }

        public Transform(Transform source)
        {
            m_basisX = source.m_basisX; m_basisY = source.m_basisY; m_basisZ = source.m_basisZ; m_origin = source.m_origin;
        }

        /// <summary>A new identity transform each time (transforms are mutable).</summary>
        public static Transform Identity { get { return new Transform(); } }

        public static Transform CreateTranslation(XYZ vector)
        {
            Transform t = new Transform();
            t.m_origin = vector;
            return t;
        }

        /// <summary>Rotation by <paramref name="angle"/> radians about an axis through the origin
        /// (counter-clockwise seen from the axis' tip).</summary>
        public static Transform CreateRotation(XYZ axis, double angle)
        {
            return CreateRotationAtPoint(axis, angle, XYZ.Zero);
        }

        public static Transform CreateRotationAtPoint(XYZ axis, double angle, XYZ origin)
        {
            XYZ k = axis.Normalize();
            if (k.GetLength() == 0) throw new ArgumentException("The axis is a zero-length vector.", "axis");
            Transform t = new Transform();
            t.m_basisX = Rotate(XYZ.BasisX, k, angle);
            t.m_basisY = Rotate(XYZ.BasisY, k, angle);
            t.m_basisZ = Rotate(XYZ.BasisZ, k, angle);
            // p' = R(p - o) + o
            t.m_origin = origin - t.OfVector(origin);
            return t;
        }

        private static XYZ Rotate(XYZ v, XYZ k, double angle)
        {
            double c = Math.Cos(angle), s = Math.Sin(angle);
            return v * c + k.CrossProduct(v) * s + k * (k.DotProduct(v) * (1 - c));
        }

        public XYZ BasisX { get { return m_basisX; } set { m_basisX = value; } }
        public XYZ BasisY { get { return m_basisY; } set { m_basisY = value; } }
        public XYZ BasisZ { get { return m_basisZ; } set { m_basisZ = value; } }
        public XYZ Origin { get { return m_origin; } set { m_origin = value; } }

        public void set_Basis(int index, XYZ basis)
        {
            switch (index)
            {
                case 0: m_basisX = basis; return;
                case 1: m_basisY = basis; return;
                case 2: m_basisZ = basis; return;
            }
            throw new ArgumentOutOfRangeException("index");
        }

        /// <summary>
        /// In this stub the determinant is private, unlike Revit, whose Transform exposes
        /// Determinant as a public property.
        /// </summary>
        private double Determinant { get { return m_basisX.DotProduct(m_basisY.CrossProduct(m_basisZ)); } }

        /// <summary>True when the bases are mutually perpendicular and of the same length.</summary>
        public bool IsConformal
        {
            get
            {
                double lx = m_basisX.GetLength(), ly = m_basisY.GetLength(), lz = m_basisZ.GetLength();
                double tol = 1e-9 * Math.Max(1.0, lx * lx);
                return Math.Abs(lx - ly) <= 1e-9 * Math.Max(1.0, lx) && Math.Abs(lx - lz) <= 1e-9 * Math.Max(1.0, lx)
                    && Math.Abs(m_basisX.DotProduct(m_basisY)) <= tol && Math.Abs(m_basisY.DotProduct(m_basisZ)) <= tol
                    && Math.Abs(m_basisZ.DotProduct(m_basisX)) <= tol && lx > 0;
            }
        }

        public XYZ OfPoint(XYZ point) { return m_origin + OfVector(point); }

        public XYZ OfVector(XYZ vec) { return m_basisX * vec.X + m_basisY * vec.Y + m_basisZ * vec.Z; }

        /// <summary>this × right: applies <paramref name="right"/> first, then this.</summary>
        public Transform Multiply(Transform right)
        {
            Transform t = new Transform();
            t.m_basisX = OfVector(right.m_basisX);
            t.m_basisY = OfVector(right.m_basisY);
            t.m_basisZ = OfVector(right.m_basisZ);
            t.m_origin = OfPoint(right.m_origin);
            return t;
        }

        public Transform Inverse
        {
            get
            {
                double det = Determinant;
                if (Math.Abs(det) < 1e-30) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The transform is not invertible.");
                // Rows of the inverse 3x3 are the cross products of the columns divided by the determinant.
                XYZ r0 = m_basisY.CrossProduct(m_basisZ) / det;
                XYZ r1 = m_basisZ.CrossProduct(m_basisX) / det;
                XYZ r2 = m_basisX.CrossProduct(m_basisY) / det;
                Transform t = new Transform();
                t.m_basisX = new XYZ(r0.X, r1.X, r2.X);
                t.m_basisY = new XYZ(r0.Y, r1.Y, r2.Y);
                t.m_basisZ = new XYZ(r0.Z, r1.Z, r2.Z);
                t.m_origin = t.OfVector(m_origin).Negate();
                return t;
            }
        }

        /// <summary>
        /// In this stub HasReflection is internal, unlike Revit, where it is a public property of
        /// Transform.
        /// </summary>
        internal bool HasReflection { get { return Determinant < 0; } }
    }
}
