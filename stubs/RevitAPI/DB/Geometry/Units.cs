// Plain stand-in for Autodesk Revit's API (RevitAPI): unit identifiers and conversion. Revit's
// internal units are feet, square feet and cubic feet; the conversions are real.
using System;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    /// <summary>
    /// Only these seven units exist in this stub, so any other unit id makes UnitUtils.Convert and
    /// ConvertFromInternalUnits throw ArgumentException, whereas Revit handles all of its
    /// measurable units.
    /// </summary>
    public static class UnitTypeId
    {
        public static ForgeTypeId Feet { get { return new ForgeTypeId("autodesk.unit.unit:feet-1.0.1"); } }
        public static ForgeTypeId Millimeters { get { return new ForgeTypeId("autodesk.unit.unit:millimeters-1.0.1"); } }
        public static ForgeTypeId SquareMeters { get { return new ForgeTypeId("autodesk.unit.unit:squareMeters-1.0.1"); } }
        public static ForgeTypeId SquareMillimeters { get { return new ForgeTypeId("autodesk.unit.unit:squareMillimeters-1.0.1"); } }
        public static ForgeTypeId CubicFeet { get { return new ForgeTypeId("autodesk.unit.unit:cubicFeet-1.0.1"); } }
        public static ForgeTypeId CubicMeters { get { return new ForgeTypeId("autodesk.unit.unit:cubicMeters-1.0.1"); } }
        public static ForgeTypeId CubicMillimeters { get { return new ForgeTypeId("autodesk.unit.unit:cubicMillimeters-1.0.1"); } }

        /// <summary>stand-in: the size of one unit in Revit's internal unit of the same dimension
        /// (feet, ft², ft³), and that dimension (1 length, 2 area, 3 volume).</summary>
        internal static bool TryGetFactor(ForgeTypeId unit, out double factor, out int dimension)
        {
            const double ft = 0.3048; // metres per foot
            string id = unit == null ? null : unit.TypeId;
            factor = 0; dimension = 0;
            if (id == Feet.TypeId) { factor = 1; dimension = 1; }
            else if (id == Millimeters.TypeId) { factor = 0.001 / ft; dimension = 1; }
            else if (id == SquareMeters.TypeId) { factor = 1 / (ft * ft); dimension = 2; }
            else if (id == SquareMillimeters.TypeId) { factor = 1e-6 / (ft * ft); dimension = 2; }
            else if (id == CubicFeet.TypeId) { factor = 1; dimension = 3; }
            else if (id == CubicMeters.TypeId) { factor = 1 / (ft * ft * ft); dimension = 3; }
            else if (id == CubicMillimeters.TypeId) { factor = 1e-9 / (ft * ft * ft); dimension = 3; }
            return dimension != 0;
        }
    }

    public static class UnitUtils
    {
        public static double Convert(double value, ForgeTypeId currentUnitTypeId, ForgeTypeId desiredUnitTypeId)
        {
            double from, to; int dimFrom, dimTo;
            if (!UnitTypeId.TryGetFactor(currentUnitTypeId, out from, out dimFrom)) throw new ArgumentException("Unknown unit.", "currentUnitTypeId");
            if (!UnitTypeId.TryGetFactor(desiredUnitTypeId, out to, out dimTo)) throw new ArgumentException("Unknown unit.", "desiredUnitTypeId");
            if (dimFrom != dimTo) throw new ArgumentException("The units have different dimensions.");
            return value * from / to;
        }

        public static double ConvertFromInternalUnits(double value, ForgeTypeId unitTypeId)
        {
            double factor; int dimension;
            if (!UnitTypeId.TryGetFactor(unitTypeId, out factor, out dimension)) throw new ArgumentException("Unknown unit.", "unitTypeId");
            return value / factor;
        }
    }

    /// <summary>The display unit of one spec.</summary>
    public class FormatOptions
    {
        private readonly ForgeTypeId m_unit;
        internal FormatOptions(ForgeTypeId unit) { m_unit = unit; }
        public ForgeTypeId GetUnitTypeId() { return m_unit; }
    }

    /// <summary>A document's display units (lengths in millimetres by default, as in a metric
    /// project).</summary>
    public class Units
    {
        private readonly Dictionary<string, FormatOptions> m_options = new Dictionary<string, FormatOptions>();

        internal Units()
        {
            m_options[SpecTypeId.Length.TypeId] = new FormatOptions(UnitTypeId.Millimeters);
        }

        /// <summary>
        /// Only the length spec has format options in this stub, so any other spec throws
        /// ArgumentException, unlike Revit, which gives format options for every measurable spec.
        /// </summary>
        public FormatOptions GetFormatOptions(ForgeTypeId specTypeId)
        {
            FormatOptions options;
            if (!m_options.TryGetValue(specTypeId.TypeId, out options)) throw new ArgumentException("The spec has no format options.", "specTypeId");
            return options;
        }
    }
}
