// Plain stand-in for the Advance Steel API: a beam of the fabrication model and the shortening
// feature at one of its ends. Lengths are in millimetres.
using System.Collections.Generic;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.Geometry;
using Autodesk.Revit.DB;

namespace Autodesk.AdvanceSteel.Modelling
{
    public class Beam : FilerObject
    {
        public enum eEnd { kUnknown, kStart, kEnd }

        private readonly Point3d m_start;
        private readonly Point3d m_end;
        private readonly List<BeamShortening> m_features = new List<BeamShortening>();

        /// <summary>A beam along the Revit member's line (end points in feet).</summary>
        internal Beam(XYZ start, XYZ end)
        {
            m_start = new Point3d(start.X * 304.8, start.Y * 304.8, start.Z * 304.8);
            m_end = new Point3d(end.X * 304.8, end.Y * 304.8, end.Z * 304.8);
        }

        public Point3d GetPointAtStart() { return m_start; }
        public Point3d GetPointAtEnd() { return m_end; }

        /// <summary>The features added to the beam, in order.</summary>
        public IList<BeamShortening> Features { get { return m_features.AsReadOnly(); } }

        public void AddFeature(BeamShortening feature) { m_features.Add(feature); }
    }

    public class BeamShortening : FilerObject
    {
        public BeamShortening(Beam.eEnd end, double length)
        {
            End = end;
            Length = length;
        }

        public Beam.eEnd End { get; private set; }
        public double Length { get; private set; }
        /// <summary>The cut plane's point and normal (null until Set).</summary>
        public Point3d Position { get; private set; }
        public Vector3d Normal { get; private set; }

        /// <summary>Places the cut plane at the end.</summary>
        public void Set(Point3d position, Vector3d normal, Beam.eEnd end)
        {
            Position = position;
            Normal = normal;
            End = end;
        }
    }
}
