// Written to fill a gap in the first commit: the parameter helpers of RvCommonFuncs that RvSteel
// calls (reading a family instance's parameter by name or built-in id, setting a parameter from a
// value of any kind, and the structural usage of an instance).
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

namespace RvCommon
{
    public static partial class RvCommonFuncs
    {
        /// <summary>
        /// The instance's parameter of that name; with <paramref name="bSymbol"/> its type's when the
        /// instance has none. Null when neither has it.
        /// </summary>
        public static Parameter GetFamilyParameter(FamilyInstance inst, string paramName, bool bSymbol = false)
        {
            if (inst == null || string.IsNullOrEmpty(paramName))
            {
                return null;
            }
            Parameter param = inst.LookupParameter(paramName);
            if (param == null && bSymbol && inst.Symbol != null)
            {
                param = inst.Symbol.LookupParameter(paramName);
            }
            return param;
        }

        /// <summary>
        /// The instance's built-in parameter; with <paramref name="bSymbol"/> its type's when the
        /// instance has none. Null when neither has it.
        /// </summary>
        public static Parameter GetFamilyParameter(FamilyInstance inst, BuiltInParameter paramId, bool bSymbol = false)
        {
            if (inst == null)
            {
                return null;
            }
            Parameter param = inst.get_Parameter(paramId);
            if (param == null && bSymbol && inst.Symbol != null)
            {
                param = inst.Symbol.get_Parameter(paramId);
            }
            return param;
        }

        /// <summary>
        /// Sets a parameter from a value of any kind, converted to the parameter's storage: a number
        /// or enum to a double or integer, anything to its text, an ElementId or number to an id.
        /// False for a missing or read-only parameter, or a value that does not convert.
        /// </summary>
        public static bool SetParameterValue(Parameter param, object value)
        {
            if (param == null || param.IsReadOnly || value == null)
            {
                return false;
            }
            try
            {
                switch (param.StorageType)
                {
                    case StorageType.Double:
                        return param.Set(Convert.ToDouble(value));
                    case StorageType.Integer:
                        return param.Set(value is bool b ? (b ? 1 : 0) : Convert.ToInt32(value));
                    case StorageType.String:
                        return param.Set(value.ToString());
                    case StorageType.ElementId:
                        return param.Set(value as ElementId ?? new ElementId(Convert.ToInt64(value)));
                    default:
                        return false;
                }
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException)
            {
                return false;
            }
        }

        /// <summary>
        /// パラメータの種類名(Length、LENGTH、Integer ...、大文字小文字は区別しない)から仕様を取得する
        /// </summary>
        public static ForgeTypeId GetSpecTypeId(string sType)
        {
            switch ((sType ?? string.Empty).ToUpperInvariant())
            {
                case "LENGTH": return SpecTypeId.Length;
                case "ANGLE": return SpecTypeId.Angle;
                case "NUMBER": return SpecTypeId.Number;
                case "INTEGER": return SpecTypeId.Int.Integer;
                case "YESNO": return SpecTypeId.Boolean.YesNo;
                case "MATERIAL": return new ForgeTypeId("autodesk.spec.reference:material-1.0.0");
                default: return SpecTypeId.String.Text;
            }
        }

        /// <summary>The structural usage of the instance (its STRUCTURAL_USAGE_PARAM when it has one).</summary>
        public static StructuralInstanceUsage GetParamInstanceStructUsage(FamilyInstance inst)
        {
            Parameter param = inst.get_Parameter(BuiltInParameter.STRUCTURAL_USAGE_PARAM);
            return param != null && param.StorageType == StorageType.Integer
                ? (StructuralInstanceUsage)param.AsInteger()
                : inst.StructuralUsage;
        }
    }
}
