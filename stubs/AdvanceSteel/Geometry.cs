// Plain stand-in for the Advance Steel API: points and vectors of the fabrication model, in
// millimetres.
using System;

namespace Autodesk.AdvanceSteel.Geometry
{
    public class Point3d
    {
        public Point3d(double x, double y, double z) { this.x = x; this.y = y; this.z = z; }
        public double x { get; private set; }
        public double y { get; private set; }
        public double z { get; private set; }

        public double DistanceTo(Point3d other)
        {
            return Math.Sqrt((other.x - x) * (other.x - x) + (other.y - y) * (other.y - y) + (other.z - z) * (other.z - z));
        }
    }

    public class Vector3d
    {
        public Vector3d(double x, double y, double z) { this.x = x; this.y = y; this.z = z; }
        public double x { get; private set; }
        public double y { get; private set; }
        public double z { get; private set; }
    }
}
