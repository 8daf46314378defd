// 初回コミットの欠落を補うために追加：RvSteel が呼ぶ RvCommonFuncs のパラメータ用ヘルパー
// （ファミリインスタンスのパラメータを名前または組み込み ID で取得、任意の型の値からパラメータを設定、
// インスタンスの構造用途の取得）。
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

namespace RvCommon
{
    public static partial class RvCommonFuncs
    {
        /// <summary>
        /// インスタンスの指定名のパラメータを取得する。<paramref name="bSymbol"/> が true なら、インスタンスに無ければ
        /// タイプのものを取得する。どちらにも無ければ null
        /// </summary>
        public static Parameter GetFamilyParameter(FamilyInstance inst, string paramName, bool bSymbol = false)
        {
            // A null instance or an empty name returns null before any lookup.
            if (inst == null || string.IsNullOrEmpty(paramName))
            {
                return null;
            }
            // The instance is searched first, so an instance parameter hides a type parameter with
            // the same name.
            Parameter param = inst.LookupParameter(paramName);
            if (param == null && bSymbol && inst.Symbol != null)
            {
                param = inst.Symbol.LookupParameter(paramName);
            }
            return param;
        }

        /// <summary>
        /// インスタンスの組み込みパラメータを取得する。<paramref name="bSymbol"/> が true なら、インスタンスに無ければ
        /// タイプのものを取得する。どちらにも無ければ null
        /// </summary>
        public static Parameter GetFamilyParameter(FamilyInstance inst, BuiltInParameter paramId, bool bSymbol = false)
        {
            if (inst == null)
            {
                return null;
            }
            // Same instance-then-type order as the name overload, keyed by the built-in id
            // instead.
            Parameter param = inst.get_Parameter(paramId);
            if (param == null && bSymbol && inst.Symbol != null)
            {
                param = inst.Symbol.get_Parameter(paramId);
            }
            return param;
        }

        /// <summary>
        /// 任意の型の値をパラメータの格納型に変換して設定する：数値・enum は double または整数に、
        /// 任意の値は文字列に、ElementId または数値は ID に変換する。
        /// パラメータが無い・読み取り専用、または値を変換できない場合は false
        /// </summary>
        public static bool SetParameterValue(Parameter param, object value)
        {
            // A read-only parameter or null value returns false without attempting a set.
            if (param == null || param.IsReadOnly || value == null)
            {
                return false;
            }
            try
            {
                // The value is converted to whatever the parameter stores, so callers can pass
                // text, numbers or enums without checking the type.
                switch (param.StorageType)
                {
                    case StorageType.Double:
                        return param.Set(Convert.ToDouble(value));
                    case StorageType.Integer:
                        // Booleans become 1 or 0; other values, including enums, go through
                        // Convert.ToInt32.
                        return param.Set(value is bool b ? (b ? 1 : 0) : Convert.ToInt32(value));
                    case StorageType.String:
                        return param.Set(value.ToString());
                    case StorageType.ElementId:
                        // Non-ElementId values are read as a 64-bit integer id, so 5 or "5" both
                        // become id 5.
                        return param.Set(value as ElementId ?? new ElementId(Convert.ToInt64(value)));
                    default:
                        return false;
                }
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException)
            {
                // Only conversion failures give false; any other exception, such as one thrown by
                // Set, reaches the caller.
                return false;
            }
        }

        /// <summary>
        /// パラメータの種類名(Length、LENGTH、Integer ...、大文字小文字は区別しない)から仕様を取得する
        /// </summary>
        public static ForgeTypeId GetSpecTypeId(string sType)
        {
            // Matching ignores case, so "length" and "LENGTH" both give Length.
            switch ((sType ?? string.Empty).ToUpperInvariant())
            {
                case "LENGTH": return SpecTypeId.Length;
                case "ANGLE": return SpecTypeId.Angle;
                case "NUMBER": return SpecTypeId.Number;
                case "INTEGER": return SpecTypeId.Int.Integer;
                case "YESNO": return SpecTypeId.Boolean.YesNo;
                // Material has no named constant here, so its identifier is built directly from
                // the type id text.
                case "MATERIAL": return new ForgeTypeId("autodesk.spec.reference:material-1.0.0");
                // Text, null and any unrecognized name all give Text.
                default: return SpecTypeId.String.Text;
            }
        }

        /// <summary>
        /// パラメータグループ名(PG_IDENTITY_DATA、PG_IFC ...)からグループの識別子を取得する(ファミリ編集の AddParameterSet と同じ識別子)
        /// </summary>
        public static ForgeTypeId GetShareBuiltInGroup(string sGroup)
        {
            // The text is wrapped without validation, so an unknown group name fails only when the
            // identifier is used.
            return new ForgeTypeId(sGroup);
        }

        /// <summary>インスタンスの構造用途を取得する（STRUCTURAL_USAGE_PARAM があればその値）</summary>
        public static StructuralInstanceUsage GetParamInstanceStructUsage(FamilyInstance inst)
        {
            // If the built-in usage parameter is present and integer-stored, it is cast to the
            // enum; otherwise the instance's StructuralUsage property is used.
            Parameter param = inst.get_Parameter(BuiltInParameter.STRUCTURAL_USAGE_PARAM);
            return param != null && param.StorageType == StorageType.Integer
                ? (StructuralInstanceUsage)param.AsInteger()
                : inst.StructuralUsage;
        }
    }
}
