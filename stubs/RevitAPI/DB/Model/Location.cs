// Plain stand-in for Autodesk Revit's API (RevitAPI): where an element stands (a point with a
// rotation, or a curve). Changes are undone with their transaction.
using System;

namespace Autodesk.Revit.DB
{
    public abstract class Location
    {
        protected Location(Element owner) { Owner = owner; }
        internal Element Owner { get; private set; }

        internal abstract Location CopyFor(Element owner);
        public abstract bool Rotate(Line axis, double angle);
    }

    public class LocationPoint : Location
    {
        private XYZ m_point;
        private double m_rotation;

        internal LocationPoint(Element owner, XYZ point, double rotation) : base(owner) { m_point = point; m_rotation = rotation; }

        public XYZ Point
        {
            get { return m_point; }
            set { XYZ old = m_point; Owner.Document.RecordUndo(() => m_point = old); m_point = value; }
        }

        /// <summary>Radians about the Z axis.</summary>
        public double Rotation
        {
            get { return m_rotation; }
            internal set { double old = m_rotation; Owner.Document.RecordUndo(() => m_rotation = old); m_rotation = value; }
        }

        internal override Location CopyFor(Element owner) { return new LocationPoint(owner, m_point, m_rotation); }

        public override bool Rotate(Line axis, double angle)
        {
            Transform rotation = Transform.CreateRotationAtPoint(axis.Direction, angle, axis.Origin);
            Point = rotation.OfPoint(m_point);
            if (Math.Abs(Math.Abs(axis.Direction.Z) - 1.0) < 1.0e-9) Rotation = m_rotation + angle * Math.Sign(axis.Direction.Z);
            return true;
        }
    }

    public class LocationCurve : Location
    {
        private Curve m_curve;

        internal LocationCurve(Element owner, Curve curve) : base(owner) { m_curve = curve; }

        public Curve Curve
        {
            get { return m_curve; }
            set
            {
                if (value == null) throw new ArgumentNullException("value");
                Curve old = m_curve;
                Owner.Document.RecordUndo(() => m_curve = old);
                m_curve = value;
            }
        }

        internal override Location CopyFor(Element owner) { return new LocationCurve(owner, m_curve); }

        /// <summary>The framing elements joined at the end (0 or 1): those whose curve ends where this one does.</summary>
        public ElementArray get_ElementsAtJoin(int end)
        {
            // Revit lists only the elements actually joined at that end. This stub lists every
            // curve-placed family instance with an end within 1.0e-6 of it.
            if (end != 0 && end != 1) throw new ArgumentOutOfRangeException("end");
            ElementArray joined = new ElementArray();
            XYZ point = m_curve.GetEndPoint(end);
            foreach (Element element in new FilteredElementCollector(Owner.Document).OfClass(typeof(FamilyInstance)))
            {
                if (element == Owner) continue;
                LocationCurve other = element.Location as LocationCurve;
                if (other == null) continue;
                if (other.Curve.GetEndPoint(0).DistanceTo(point) < 1.0e-6 || other.Curve.GetEndPoint(1).DistanceTo(point) < 1.0e-6) joined.Append(element);
            }
            return joined;
        }

        public override bool Rotate(Line axis, double angle)
        {
            Curve = m_curve.CreateTransformedCurve(Transform.CreateRotationAtPoint(axis.Direction, angle, axis.Origin));
            return true;
        }
    }
}
