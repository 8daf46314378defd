/*
 * Wraps the RvGeomFuncs feet-to-millimetre conversions and zero test as extension methods, so
 * values read from Revit can be converted inline, e.g. length.FeetToMm().
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace RvGeom
{
    /// <summary>
    /// Revit から読み取ったフィート値用の、RvGeomFuncs 単位変換ヘルパーの拡張メソッド版
    /// </summary>
    public static class RvGeomExtensions
    {
        public static double FeetToMm(this double feet) { return RvGeomFuncs.FeetToMm(feet); }
        public static XYZ FeetToMm(this XYZ feetCoord) { return RvGeomFuncs.FeetToMm(feetCoord); }
        public static XYZ[] FeetToMm(this XYZ[] feetCoord) { return RvGeomFuncs.FeetToMm(feetCoord); }
        public static bool IsZero(this double value) { return RvGeomFuncs.IsZero(value); }
    }
}
