using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace RvGeom
{
    /// <summary>
    /// Extension forms of the RvGeomFuncs unit helpers, for values read in feet from Revit.
    /// </summary>
    public static class RvGeomExtensions
    {
        public static double FeetToMm(this double feet) { return RvGeomFuncs.FeetToMm(feet); }
        public static XYZ FeetToMm(this XYZ feetCoord) { return RvGeomFuncs.FeetToMm(feetCoord); }
        public static XYZ[] FeetToMm(this XYZ[] feetCoord) { return RvGeomFuncs.FeetToMm(feetCoord); }
        public static bool IsZero(this double value) { return RvGeomFuncs.IsZero(value); }
    }
}
