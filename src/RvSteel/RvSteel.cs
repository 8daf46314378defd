/*
 * Wraps one structural steel member in a Revit document, held either as a FamilyInstance or as a
 * DirectShape, and reads or writes its parameters, levels, placement, analytical releases and
 * geometry. Most accessors look up a built-in parameter by casting an RvParamId constant to
 * BuiltInParameter through the shared GetParameter overloads, and return a default value when the
 * parameter is missing. Placement-line work runs in a fixed order: the solid's local extents are
 * gathered by GetSolidMinMax and UpdateSolidMinMax, reduced to section width, height and centre by
 * GetProfileSizeAndBase, and turned into world points by GetJustificationLine or
 * GetSolidJustificationLine. Virtual members (GetElementIds, GetRotate, GetStructuralMaterialName,
 * ExportStb, ImportStb) give base behaviour that derived member types override. Almost every
 * instance method reads FamilyInstance directly, so it must be set and valid before those calls.
 */
using RvCommon;
using RvGeom;
using CalStbCLI;
using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;




namespace RvSteel
{
    /// <summary>
    /// Both wrapped objects are optional and independent: a caller may set one, both or neither,
    /// and each has its own validity check.
    /// </summary>
    public class RvSteel
    {
        /// <summary>
        /// Steel member element; nearly every accessor reads this field through the FamilyInstance
        /// property.
        /// </summary>
        FamilyInstance m_fmInst;            // 鉄骨部材
        /// <summary>
        /// Steel connection shape; the only method here that reads it is GetElementIds.
        /// </summary>
        DirectShape m_dsInst;               // 鉄骨接合部材

        /// <summary>
        /// ファミリーインスタンス
        /// </summary>
        public FamilyInstance FamilyInstance { get => m_fmInst; set => m_fmInst = value; }
        /// <summary>
        /// ダイレクトシェイプインスタンス
        /// </summary>
        public DirectShape DirectShapeInstance { get => m_dsInst; set => m_dsInst = value; }

        /// <summary>
        /// Leaves both the family instance and the direct shape null, so IsInstanceNull and
        /// IsDirectShapeNull both return true until a property is assigned.
        /// </summary>
        public RvSteel()
        {
            FamilyInstance = null;
            DirectShapeInstance = null;
        }
        /// <summary>
        /// Sets only the family instance; the direct shape stays at its default null.
        /// </summary>
        public RvSteel(FamilyInstance fmInst)
        {
            FamilyInstance = fmInst;
        }
        /// <summary>
        /// Sets only the direct shape; FamilyInstance stays null, so the parameter and placement
        /// accessors can't be used on this object.
        /// </summary>
        public RvSteel(DirectShape dShape)
        {
            DirectShapeInstance = dShape;
        }

        /// <summary>
        /// ファミリーインスタンスnullかチェック
        /// </summary>
        public bool IsInstanceNull()
        {
            // An instance counts as missing when the reference is null or when Revit reports it as
            // no longer valid (IsValidObject false), for example once its element has been removed
            // from the document.
            if (FamilyInstance is null ||
                FamilyInstance.IsValidObject == false)
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// ダイレクトシェイプインスタンスnullかチェック
        /// </summary>
        public bool IsDirectShapeNull()
        {
            // Same test as IsInstanceNull, applied to the DirectShape reference.
            if (DirectShapeInstance is null ||
                DirectShapeInstance.IsValidObject == false)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// ファミリータイプ名の取得
        /// </summary>
        public string GetSymbolTypeName()
        {
            // Reads the name of the instance's family type (its FamilySymbol); there is no null
            // guard, so the instance must be set.
            return FamilyInstance.Symbol.Name;
        }

        /// <summary>
        /// ファミリーパラメータの変更
        /// </summary>
        public bool SetParamaters(Dictionary<string, string> dicFamPramVal)
        {
            // Stays true only if every key was found; one unknown name makes the whole call return
            // false, but the remaining entries are still written.
            bool bRet = true;

            // パラメータを変更
            foreach (var famParamVal in dicFamPramVal)
            {
                // Each key is looked up by name through RvCommonFuncs.GetFamilyParameter, the same
                // lookup used by GetParameter(string).
                Parameter param = GetParameter(famParamVal.Key);

                // A missing parameter is skipped and only marks the result as failed.
                if (param is null)
                {
                    bRet = false;
                }
                else if (param.StorageType == StorageType.Double)
                {
                    // Values arrive as text and are parsed by the parameter's storage type;
                    // double.Parse, int.Parse and long.Parse throw on text they can't read, so one
                    // bad value stops the loop with an exception rather than a false result.
                    double val = double.Parse(famParamVal.Value);
                    // 入力単位がmm
                    if (param.Definition.GetDataType() == SpecTypeId.Length)
                    {
                        // Length values are converted from millimetres to Revit's internal feet,
                        // so "300" is stored as 300 / 304.8 ≈ 0.984.
                        param.Set(RvGeomFuncs.MmToFeet(val));
                    }
                    else
                    {
                        // Non-length doubles such as angles or ratios are written unchanged.
                        param.Set(val);
                    }
                }
                else if (param.StorageType == StorageType.Integer)
                {
                    // Integer parameters such as enum-backed options take the parsed number as it
                    // is.
                    int val = int.Parse(famParamVal.Value);
                    param.Set(val);
                }
                else if (param.StorageType == StorageType.String)
                {
                    // Text parameters take the dictionary value as given, with no parsing.
                    param.Set(famParamVal.Value);
                }
                else if (param.StorageType == StorageType.ElementId)
                {
                    // Element references are given as a numeric element id in text and wrapped in
                    // a new ElementId.
                    long val = long.Parse(famParamVal.Value);
                    param.Set(new ElementId(val));
                }
            }

            // The bool results of the individual Parameter.Set calls are not checked, and a
            // parameter whose StorageType matches none of the four branches is left untouched
            // without changing the result.
            return bRet;
        }

        /// <summary>
        /// 文字列パラメータの取得
        /// </summary>
        public string GetParameterString(string parmeterName)
        {
            // Null is returned when the parameter isn't found.
            string bRet = null;

            // Looks the name up on the same m_fmInst field that FamilyInstance exposes.
            Parameter param = RvCommonFuncs.GetFamilyParameter(m_fmInst, parmeterName, true);

            if (param is not null)
            {
                bRet = param.AsString();
            }

            return bRet;
        }
        /// <summary>
        /// 浮動小数点数値パラメータの取得
        /// </summary>
        public double GetParameterDouble(string parmeterName)
        {
            // A missing parameter yields 0, so callers can't tell a missing parameter from one
            // that holds zero.
            double bRet = 0;

            Parameter param = RvCommonFuncs.GetFamilyParameter(m_fmInst, parmeterName, true);

            if (param is not null)
            {
                // AsDouble gives the value in Revit's internal units (feet for lengths, radians
                // for angles), with no conversion here.
                bRet = param.AsDouble();
            }

            return bRet;
        }
        /// <summary>
        /// 材質ファミリーパラメータの取得
        /// </summary>
        public Material GetParameterMaterial(string parmeterName)
        {
            // Null when the parameter is missing, doesn't store an element id, or points to an
            // element that isn't a Material.
            Material matRet = null;

            Parameter param = GetParameter(parmeterName);

            // Only ElementId storage can reference a material, so other storage types are ignored.
            if (param is not null &&
                param.StorageType == StorageType.ElementId)
            {
                ElementId id = param.AsElementId();

                // The as-cast turns a non-material element into null rather than throwing.
                matRet = m_fmInst.Document.GetElement(id) as Material;
            }

            return matRet;
        }
        /// <summary>
        /// 材料名の取得(スチール, 溶接以外はRVの材料名末尾なし)
        /// </summary>
        /// <param name="suffix">ref：末尾に追加</param>
        public string GetParameterMaterialName(string parmeterName, string prefix = "", string suffix = "")
        {
            // Null when the material can't be resolved; otherwise the name is built by
            // RvMaterialManager with the given prefix and suffix.
            string sRet = null;
            Material mat = GetParameterMaterial(parmeterName);

            if (mat is not null)
            {
                sRet = RvMaterialManager.GetMaterialName(mat, prefix, suffix);
            }

            return sRet;
        }
        /// <summary>
        /// パラメータの材質を変更
        /// </summary>
        public bool SetParameterMaterial(string parmeterName, Material mate)
        {
            // Writes the material's element id through SetParameter(string, object); mate must not
            // be null because its Id is read first.
            return SetParameter(parmeterName, mate.Id);
        }
        /// <summary>
        /// ファミリーパラメータの取得
        /// </summary>
        public Parameter GetParameter(string paramterName)
        {
            // Name-based lookup on the instance, shared by the material, SetParamaters and
            // SetParameter(string) paths.
            return RvCommonFuncs.GetFamilyParameter(FamilyInstance, paramterName, true);
        }

        /// <summary>
        /// 共通パラメータを取得
        /// </summary>
        public Parameter GetParameter(BuiltInParameter parameterId, bool bCheckParameterMap = false, bool bSymbol = false)
        {
            // Instance-level wrapper over the static overload below, using the wrapped
            // FamilyInstance.
            return GetParameter(FamilyInstance, parameterId, bCheckParameterMap, bSymbol);
        }
        /// <summary>
        /// Static form so callers without a wrapper can use it. bSymbol reads the type (Symbol)
        /// parameter instead of the instance one; bCheckParameterMap keeps a built-in parameter
        /// only if the element's ParametersMap also lists it under its definition name.
        /// </summary>
        public static Parameter GetParameter(FamilyInstance inst, BuiltInParameter parameterId
            , bool bCheckParameterMap = false, bool bSymbol = false)
        {
            Parameter pm =
                bSymbol ? inst.Symbol.get_Parameter(parameterId) : inst.get_Parameter(parameterId);

            if (pm is not null && bCheckParameterMap == true)
            {
                // The ParameterMap is created for this check alone and disposed by the using block
                // as soon as the lookup is done.
                using (var parameterMap =
                    bSymbol ? inst.Symbol.ParametersMap : inst.ParametersMap)
                {
                    // A built-in parameter that get_Parameter returns but that isn't present in
                    // the map is treated as absent, so callers receive null.
                    if (parameterMap.Contains(pm.Definition.Name) == false) pm = null;
                }
            }

            return pm;
        }

        /// <summary>
        /// パラメータの値を変更(文字列、浮動小数点数のみ)
        /// </summary>
        public bool SetParameter(string parameterName, object value)
        {
            // Read-only and missing parameters both give false before any write is tried; the
            // actual conversion and write are left to RvCommonFuncs.SetParameterValue.
            Parameter pm = GetParameter(parameterName);

            if (pm is null || pm.IsReadOnly)
            {
                return false;
            }

            return RvCommonFuncs.SetParameterValue(pm, value);
        }

        /// <summary>
        /// パラメータの値を変更(文字列、浮動小数点数のみ)
        /// </summary>
        public bool SetParameter(BuiltInParameter parameterId, object value)
        {
            // Reads the instance parameter directly with no ParametersMap check and no type-level
            // fallback.
            Parameter pm = FamilyInstance.get_Parameter(parameterId);

            if (pm is null || pm.IsReadOnly)
            {
                return false;
            }

            return RvCommonFuncs.SetParameterValue(pm, value);
        }

        /// <summary>
        /// 値をRevitで扱う単位に変換する。
        /// </summary>
        public double UnitsToFeet(double value)
        {
            // Converts using the unit settings of the instance's own document.
            return RvGeomFuncs.DocumentUnitsToFeet(value, FamilyInstance.Document);
        }

        /// <summary>
        /// パラメータIDから高さ参照レベルを取得
        /// </summary>
        public Level GetLevel(BuiltInParameter parameterId)
        {
            // Reads the level from the wrapped instance.
            return GetLevel(FamilyInstance, parameterId);
        }
        /// <summary>
        /// Static helper shared by every level getter; returns null when the parameter is missing.
        /// </summary>
        public static Level GetLevel(FamilyInstance inst, BuiltInParameter parameterId)
        {
            Level ret = null;

            Parameter pm = GetParameter(inst, parameterId);

            if (pm is not null)
            {
                // An unset level parameter holds an invalid id, for which GetElement returns null,
                // so the cast then yields null.
                ElementId id = pm.AsElementId();

                // The direct cast throws if the referenced element exists but isn't a Level.
                ret = (Level)inst.Document.GetElement(id);
            }

            return ret;
        }

        /// <summary>
        /// スケジュール開始ラベルの取得
        /// </summary>
        public Level GetScheduleBaseLevel()
        {
            // Every level getter and setter in this group casts an RvParamId constant to
            // BuiltInParameter inside unchecked, so the cast isn't subject to overflow checking.
            return GetLevel(unchecked((BuiltInParameter)RvParamId.SCHEDULE_BASE_LEVEL_PARAM));
        }
        /// <summary>
        /// The level's ElementId is passed as an object to SetParameter, which refuses missing or
        /// read-only parameters.
        /// </summary>
        public bool SetScheduleBaseLevel(ElementId levelId)
        {
            return SetParameter(unchecked((BuiltInParameter)RvParamId.SCHEDULE_BASE_LEVEL_PARAM), levelId);
        }

        /// <summary>
        /// スケジュール終了ラベルの取得
        /// </summary>
        public Level GetScheduleTopLevel()
        {
            return GetLevel(unchecked((BuiltInParameter)RvParamId.SCHEDULE_TOP_LEVEL_PARAM));
        }
        /// <summary>
        /// Mirror of SetScheduleBaseLevel for the top schedule level parameter.
        /// </summary>
        public bool SetScheduleTopLevel(ElementId levelId)
        {
            return SetParameter(unchecked((BuiltInParameter)RvParamId.SCHEDULE_TOP_LEVEL_PARAM), levelId);
        }

        /// <summary>
        /// 族レベルの取得
        /// </summary>
        public Level GetFamilyBaseLevel()
        {
            return GetLevel(unchecked((BuiltInParameter)RvParamId.FAMILY_BASE_LEVEL_PARAM));
        }
        /// <summary>
        /// 族高さ基準レベル
        /// </summary>
        public static Level GetFamilyBaseLevel(FamilyInstance inst)
        {
            // Static form for callers that hold a bare FamilyInstance instead of an RvSteel
            // wrapper.
            return GetLevel(inst, unchecked((BuiltInParameter)RvParamId.FAMILY_BASE_LEVEL_PARAM));
        }
        /// <summary>
        /// Reads the family's top level parameter; null if it's missing or unset.
        /// </summary>
        public Level GetFamilyTopLevel()
        {
            return GetLevel(unchecked((BuiltInParameter)RvParamId.FAMILY_TOP_LEVEL_PARAM));
        }

        /// <summary>
        /// インスタンスレンス基準レベルの取得
        /// </summary>
        public Level GetInstanceReferenceLevel()
        {
            return GetLevel(unchecked((BuiltInParameter)RvParamId.INSTANCE_REFERENCE_LEVEL_PARAM));
        }
        /// <summary>
        /// Writes the reference level id; returns false when the parameter is missing or read-only.
        /// </summary>
        public bool SetInstanceReferenceLevel(ElementId levelId)
        {
            return SetParameter(unchecked((BuiltInParameter)RvParamId.INSTANCE_REFERENCE_LEVEL_PARAM), levelId);
        }

        /// <summary>
        /// 構造フレームの始終点レベルオフセット(端点指定)
        /// </summary>
        public bool GetStructualBeamEndElevation(ref double dValue, int nSe)
        {
            // Zeroed first so a failed lookup still leaves a defined value in the ref argument.
            dValue = 0;

            BuiltInParameter buildInParam;
            // nSe 0 selects the start end; any other value selects the end end.
            if (nSe == 0) buildInParam = unchecked((BuiltInParameter)RvParamId.STRUCTURAL_BEAM_END0_ELEVATION);
            else buildInParam = unchecked((BuiltInParameter)RvParamId.STRUCTURAL_BEAM_END1_ELEVATION);

            Parameter pm;
            pm = FamilyInstance.get_Parameter(buildInParam);
            // False means the elevation parameter doesn't exist on this instance; dValue is then
            // 0.
            if (pm is null) return false;

            // The value read back is in Revit's internal feet, whereas the matching setter takes
            // millimetres.
            dValue = pm.AsDouble();
            return true;
        }
        /// <summary>
        /// dValue is in millimetres; nSe selects the end as in the getter (0 start, otherwise end).
        /// </summary>
        public bool SetStructualBeamEndElevation(double dValue, int nSe)
        {
            BuiltInParameter buildInParam;
            if (nSe == 0) buildInParam = unchecked((BuiltInParameter)RvParamId.STRUCTURAL_BEAM_END0_ELEVATION);
            else buildInParam = unchecked((BuiltInParameter)RvParamId.STRUCTURAL_BEAM_END1_ELEVATION);

            Parameter pm;
            pm = FamilyInstance.get_Parameter(buildInParam);

            // Missing or read-only parameters are refused before any conversion.
            if (pm is null || pm.IsReadOnly)
            {
                return false;
            }

            // Only double-stored parameters are written; any other storage type returns false.
            if (pm is not null && pm.StorageType == StorageType.Double)
            {
                // Example: 500 mm becomes 500 / 304.8 ≈ 1.640 ft before it is written.
                double val = RvGeomFuncs.MmToFeet(dValue);
                return pm.Set(val);
            }

            return false;
        }

        /// <summary>
        /// パラメータ：Y/Z軸方向配置
        /// </summary>
        public YZJustificationOption GetParamYZJustification()
        {
            // Uniform is returned when the parameter is missing or isn't stored as an integer.
            YZJustificationOption nValue = YZJustificationOption.Uniform;
            // This and every justification, offset, extension and bend-angle accessor below use
            // the instance parameter (bSymbol false); the cutback getters are the only ones that
            // also ask for the ParametersMap check.
            Parameter pm = GetParameter(
                unchecked((BuiltInParameter)RvParamId.STRUCTURAL_BEAM_YZ_JUSTIFICATION),
                false, false);

            if (pm is not null &&
                pm.StorageType == StorageType.Integer)
            {
                // The stored integer is cast straight to the enum without a range check.
                nValue = (YZJustificationOption)pm.AsInteger();
            }

            return nValue;
        }
        /// <summary>
        /// Writes the enum's integer value and returns Parameter.Set's result; false if the
        /// parameter is missing.
        /// </summary>
        public bool SetParamYZJustification(YZJustificationOption value)
        {
            bool bReturn = false;
            Parameter pm = GetParameter(
                unchecked((BuiltInParameter)RvParamId.STRUCTURAL_BEAM_YZ_JUSTIFICATION),
                false, false);

            if (pm is not null)
            {
                // No storage-type or read-only check is made before writing here.
                bReturn = pm.Set((int)value);
            }

            return bReturn;
        }

        /// <summary>
        /// パラメータ：寸法を基準とした既定Y配置
        /// </summary>
        public YJustification GetParamYJustification()
        {
            // Origin is the default when the parameter is missing or isn't an integer.
            YJustification nValue = YJustification.Origin;
            Parameter pm = GetParameter(
                unchecked((BuiltInParameter)RvParamId.STRUCTURAL_BEAM_Y_JUSTIFICATION),
                false, false);

            if (pm is not null &&
                pm.StorageType == StorageType.Integer)
            {
                nValue = (YJustification)pm.AsInteger();
            }

            return nValue;
        }
        /// <summary>
        /// Same pattern as SetParamYZJustification, for the uniform Y justification.
        /// </summary>
        public bool SetParamYJustification(YJustification value)
        {
            bool bReturn = false;
            Parameter pm = GetParameter(
                unchecked((BuiltInParameter)RvParamId.STRUCTURAL_BEAM_Y_JUSTIFICATION),
                false, false);

            if (pm is not null)
            {
                bReturn = pm.Set((int)value);
            }

            return bReturn;
        }

        /// <summary>
        /// パラメータ：既定Y配置のオフセット値
        /// </summary>
        public double GetParamYOffset()
        {
            // Returns the raw internal-unit offset (feet), or 0 when missing or not a double.
            Parameter pm = this.GetParameter(
                unchecked((BuiltInParameter)RvParamId.STRUCTURAL_BEAM_Y_OFFSET_VALUE),
                false, false);

            if (pm is not null &&
                pm.StorageType == StorageType.Double)
            {
                return pm.AsDouble();
            }

            return 0;
        }
        /// <summary>
        /// dValue must already be in feet; it is written unconverted.
        /// </summary>
        public bool SetParamYOffset(double dValue)
        {
            Parameter pm = GetParameter(
                unchecked((BuiltInParameter)RvParamId.STRUCTURAL_BEAM_Y_OFFSET_VALUE),
                false, false);

            // The write happens inside the condition, so a false from Set also gives false.
            if (pm is not null &&
                pm.StorageType == StorageType.Double &&
                pm.Set(dValue))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// パラメータ：寸法を基準とした既定Z配置
        /// </summary>
        public ZJustification GetParamZJustification()
        {
            // Origin is the default when the parameter is missing or isn't an integer.
            ZJustification nValue = ZJustification.Origin;
            Parameter pm = GetParameter(
                unchecked((BuiltInParameter)RvParamId.STRUCTURAL_BEAM_Z_JUSTIFICATION),
                false, false);

            if (pm is not null &&
                pm.StorageType == StorageType.Integer)
            {
                nValue = (ZJustification)pm.AsInteger();
            }

            return nValue;
        }
        /// <summary>
        /// Same pattern as the Y justification setter, for Z.
        /// </summary>
        public bool SetParamZJustification(ZJustification value)
        {
            bool bReturn = false;
            Parameter pm = GetParameter(
                unchecked((BuiltInParameter)RvParamId.STRUCTURAL_BEAM_Z_JUSTIFICATION),
                false, false);

            if (pm is not null)
            {
                bReturn = pm.Set((int)value);
            }

            return bReturn;
        }

        /// <summary>
        /// パラメータ：既定Z配置のオフセット値
        /// </summary>
        public double GetParamZOffset()
        {
            // Raw internal-unit Z offset, or 0 when missing or not a double.
            Parameter pm = GetParameter(
                unchecked((BuiltInParameter)RvParamId.STRUCTURAL_BEAM_Z_OFFSET_VALUE),
                false, false);

            if (pm is not null &&
                pm.StorageType == StorageType.Double)
            {
                return pm.AsDouble();
            }

            return 0;
        }

        /// <summary>
        /// Takes feet, like SetParamYOffset.
        /// </summary>
        public bool SetParamZOffset(double dValue)
        {
            Parameter pm = GetParameter(
                unchecked((BuiltInParameter)RvParamId.STRUCTURAL_BEAM_Z_OFFSET_VALUE),
                false, false);

            if (pm is not null &&
                pm.StorageType == StorageType.Double &&
                pm.Set(dValue))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// パラメータ：始点の寸法を基準とした既定Y配置
        /// </summary>
        public YJustification GetParamStartYJustification()
        {
            // Start-end Y justification, read by GetJustificationLine only when the YZ option is
            // Independent; Origin by default.
            YJustification nValue = YJustification.Origin;
            Parameter pm = GetParameter(
                unchecked((BuiltInParameter)RvParamId.STRUCTURAL_BEAM_START_Y_JUSTIFICATION),
                false, false);

            if (pm is not null &&
                pm.StorageType == StorageType.Integer)
            {
                nValue = (YJustification)pm.AsInteger();
            }

            return nValue;
        }

        /// <summary>
        /// パラメータ：始点の既定Y配置のオフセット値
        /// </summary>
        public double GetParamStartYOffset()
        {
            // Start-end Y offset in feet, 0 when missing or not a double.
            Parameter pm = GetParameter(
                unchecked((BuiltInParameter)RvParamId.STRUCTURAL_BEAM_START_Y_OFFSET_VALUE),
                false, false);

            if (pm is not null &&
                pm.StorageType == StorageType.Double)
            {
                return pm.AsDouble();
            }

            return 0;
        }
        /// <summary>
        /// Writes the start Y offset in feet; false if missing, not a double, or the write fails.
        /// </summary>
        public bool SetParamStartYOffset(double dValue)
        {
            Parameter pm = GetParameter(
                unchecked((BuiltInParameter)RvParamId.STRUCTURAL_BEAM_START_Y_OFFSET_VALUE),
                false, false);

            if (pm is not null &&
                pm.StorageType == StorageType.Double &&
                pm.Set(dValue))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// パラメータ：始点の寸法を基準とした既定Z配置
        /// </summary>
        public ZJustification GetParamStartZJustification()
        {
            // Start-end Z justification for the Independent mode; Origin by default.
            ZJustification nValue = ZJustification.Origin;
            Parameter pm = GetParameter(
                unchecked((BuiltInParameter)RvParamId.STRUCTURAL_BEAM_START_Z_JUSTIFICATION),
                false, false);

            if (pm is not null &&
                pm.StorageType == StorageType.Integer)
            {
                nValue = (ZJustification)pm.AsInteger();
            }

            return nValue;
        }

        /// <summary>
        /// パラメータ：始端の既定Z配置のオフセット値
        /// </summary>
        public double GetParamStartZOffset()
        {
            // Start-end Z offset in feet, 0 when missing or not a double.
            Parameter pm = GetParameter(
                unchecked((BuiltInParameter)RvParamId.STRUCTURAL_BEAM_START_Z_OFFSET_VALUE),
                false, false);

            if (pm is not null &&
                pm.StorageType == StorageType.Double)
            {
                return pm.AsDouble();
            }

            return 0;
        }
        /// <summary>
        /// Writes the start Z offset in feet with the same checks as the other offset setters.
        /// </summary>
        public bool SetParamStartZOffset(double dValue)
        {
            Parameter pm = GetParameter(
                unchecked((BuiltInParameter)RvParamId.STRUCTURAL_BEAM_START_Z_OFFSET_VALUE),
                false, false);

            if (pm is not null &&
                pm.StorageType == StorageType.Double &&
                pm.Set(dValue))
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// パラメータ：終端の寸法を基準とした既定Y配置
        /// </summary>
        public YJustification GetParamEndYJustification()
        {
            // End-side Y justification for the Independent mode; Origin by default.
            YJustification nValue = YJustification.Origin;
            Parameter pm = GetParameter(
                unchecked((BuiltInParameter)RvParamId.STRUCTURAL_BEAM_END_Y_JUSTIFICATION),
                false, false);

            if (pm is not null &&
                pm.StorageType == StorageType.Integer)
            {
                nValue = (YJustification)pm.AsInteger();
            }

            return nValue;
        }

        /// <summary>
        /// パラメータ：終端の既定Y配置のオフセット値
        /// </summary>
        public double GetParamEndYOffset()
        {
            // End-side Y offset in feet, 0 when missing or not a double.
            Parameter pm = GetParameter(
                unchecked((BuiltInParameter)RvParamId.STRUCTURAL_BEAM_END_Y_OFFSET_VALUE),
                false, false);

            if (pm is not null &&
                pm.StorageType == StorageType.Double)
            {
                return pm.AsDouble();
            }

            return 0;
        }
        /// <summary>
        /// Writes the end Y offset in feet; false on a missing parameter, wrong storage or failed
        /// write.
        /// </summary>
        public bool SetParamEndYOffset(double dValue)
        {
            Parameter pm = GetParameter(
                unchecked((BuiltInParameter)RvParamId.STRUCTURAL_BEAM_END_Y_OFFSET_VALUE),
                false, false);

            if (pm is not null &&
                pm.StorageType == StorageType.Double &&
                pm.Set(dValue))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// パラメータ：終端の寸法を基準とした既定Z配置
        /// </summary>
        public ZJustification GetParamEndZJustification()
        {
            // End-side Z justification for the Independent mode; Origin by default.
            ZJustification nValue = ZJustification.Origin;
            Parameter pm = GetParameter(
                unchecked((BuiltInParameter)RvParamId.STRUCTURAL_BEAM_END_Z_JUSTIFICATION),
                false, false);

            if (pm is not null &&
                pm.StorageType == StorageType.Integer)
            {
                nValue = (ZJustification)pm.AsInteger();
            }

            return nValue;
        }

        /// <summary>
        /// パラメータ：終端の既定Z配置のオフセット値
        /// </summary>
        public double GetParamEndZOffset()
        {
            // End-side Z offset in feet, 0 when missing or not a double.
            Parameter pm = GetParameter(
                unchecked((BuiltInParameter)RvParamId.STRUCTURAL_BEAM_END_Z_OFFSET_VALUE),
                false, false);

            if (pm is not null &&
                pm.StorageType == StorageType.Double)
            {
                return pm.AsDouble();
            }

            return 0;
        }
        /// <summary>
        /// Writes the end Z offset in feet, with the same checks as the other offset setters.
        /// </summary>
        public bool SetParamEndZOffset(double dValue)
        {
            Parameter pm = GetParameter(
                unchecked((BuiltInParameter)RvParamId.STRUCTURAL_BEAM_END_Z_OFFSET_VALUE),
                false, false);

            if (pm is not null &&
                pm.StorageType == StorageType.Double &&
                pm.Set(dValue))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 参照レベルの取得（梁、ブレース）
        /// </summary>
        public Level GetParamReferenceLevel()
        {
            // Same parameter as GetInstanceReferenceLevel, read without the ParametersMap check
            // and resolved with a direct cast to Level.
            Parameter pm = GetParameter(
                unchecked((BuiltInParameter)RvParamId.INSTANCE_REFERENCE_LEVEL_PARAM),
                false, false);

            if (pm is not null)
            {
                ElementId id = pm.AsElementId();
                return (Level)FamilyInstance.Document.GetElement(id);
            }

            return null;
        }

        /// <summary>
        /// パラメータ：始端側にフレームを延長する
        /// </summary>
        public double GetParamStartExtension()
        {
            // Returns the start extension in internal feet, or 0 if the parameter is missing; the
            // storage type isn't checked.
            Parameter pm = GetParameter(
                unchecked((BuiltInParameter)RvParamId.STRUCTURAL_BEAM_START_EXTENSION),
                false, false);

            if (pm is not null)
            {
                return pm.AsDouble();
            }

            return 0;
        }
        /// <summary>
        /// Refuses missing or read-only parameters, then returns Set's own result.
        /// </summary>
        public bool SetParamStartExtension(double dValue)
        {
            Parameter pm = GetParameter(
                unchecked((BuiltInParameter)RvParamId.STRUCTURAL_BEAM_START_EXTENSION),
                false, false);

            if (pm is null || pm.IsReadOnly)
            {
                return false;
            }

            return pm.Set(dValue);
        }

        /// <summary>
        /// パラメータ：終端側にフレームを延長する
        /// </summary>
        public double GetParamEndExtension()
        {
            // End extension in feet, 0 if the parameter is missing.
            Parameter pm = GetParameter(
                unchecked((BuiltInParameter)RvParamId.STRUCTURAL_BEAM_END_EXTENSION),
                false, false);

            if (pm is not null)
            {
                return pm.AsDouble();
            }

            return 0;
        }
        /// <summary>
        /// Same checks as SetParamStartExtension, for the end side.
        /// </summary>
        public bool SetParamEndExtension(double dValue)
        {
            Parameter pm = GetParameter(
                unchecked((BuiltInParameter)RvParamId.STRUCTURAL_BEAM_END_EXTENSION),
                false, false);

            if (pm is null || pm.IsReadOnly)
            {
                return false;
            }

            return pm.Set(dValue);
        }

        /// <summary>
        /// 始端の接合切欠き
        /// </summary>
        public double GetParamStartJoinCutback()
        {
            // The ParametersMap check is on here, so the cutback reads as 0 unless the instance's
            // parameter map lists it.
            Parameter pm = GetParameter(
                unchecked((BuiltInParameter)RvParamId.STRUCTURAL_BEAM_START_JOIN_CUTBACK),
                true, false);

            if (pm is not null)
            {
                return pm.AsDouble();
            }

            return 0;
        }
        /// <summary>
        /// The setter looks the parameter up without the map check, so it can find a parameter that
        /// the getter reports as 0.
        /// </summary>
        public bool SetParamStartJoinCutback(double dValue)
        {
            Parameter pm = GetParameter(
                unchecked((BuiltInParameter)RvParamId.STRUCTURAL_BEAM_START_JOIN_CUTBACK),
                false, false);

            if (pm is null || pm.IsReadOnly)
            {
                return false;
            }

            return pm.Set(dValue);
        }

        /// <summary>
        /// 終端の接合切欠き
        /// </summary>
        public double GetParamEndJoinCutback()
        {
            // As the start getter: the map check is on, and 0 is returned when the cutback is
            // absent from the map.
            Parameter pm = GetParameter(
                unchecked((BuiltInParameter)RvParamId.STRUCTURAL_BEAM_END_JOIN_CUTBACK),
                true, false);

            if (pm is not null)
            {
                return pm.AsDouble();
            }

            return 0;
        }
        /// <summary>
        /// Writes the end cutback after the missing and read-only checks, without the map check.
        /// </summary>
        public bool SetParamEndJoinCutback(double dValue)
        {
            Parameter pm = GetParameter(
                unchecked((BuiltInParameter)RvParamId.STRUCTURAL_BEAM_END_JOIN_CUTBACK),
                false, false);

            if (pm is null || pm.IsReadOnly)
            {
                return false;
            }

            return pm.Set(dValue);
        }

        /// <summary>
        /// 構造曲げ方向角度
        /// </summary>
        public double GetStructuralBendDirAngle()
        {
            // The angle is returned in Revit's internal radians; 0 if the parameter is missing.
            double dAngle = 0;
            Parameter pm = GetParameter(
                unchecked((BuiltInParameter)RvParamId.STRUCTURAL_BEND_DIR_ANGLE),
                false, false);

            if (pm is not null)
            {
                dAngle = pm.AsDouble();
            }
            return dAngle;
        }
        /// <summary>
        /// Only a missing parameter is refused here; whether the write succeeds is left to
        /// Parameter.Set.
        /// </summary>
        public bool SetParamStructuralBendDirAngle(double dAngle)
        {
            Parameter pm = GetParameter(
                unchecked((BuiltInParameter)RvParamId.STRUCTURAL_BEND_DIR_ANGLE),
                false, false);

            if (pm is null)
            {
                return false;
            }

            return pm.Set(dAngle);
        }

        /// <summary>
        /// インスタンスの構造タイプ
        /// </summary>
        public StructuralInstanceUsage GetParamInstanceStructUsage()
        {
            // Delegates to RvCommonFuncs with the m_fmInst field.
            return RvCommonFuncs.GetParamInstanceStructUsage(m_fmInst);
        }
        /// <summary>
        /// Returns true and the raw attachment type integer when the end's attachment parameter is
        /// listed in the instance's parameter map; nSe 0 is the start, anything else the end. type
        /// stays 0 when it returns false.
        /// </summary>
        public bool IsAttached(int nSe, out int type)
        {
            bool bRet = false;
            type = 0;

            // The ternary chooses the RvParamId constant first, and only the chosen one is cast to
            // BuiltInParameter.
            BuiltInParameter parameterId = unchecked((BuiltInParameter)(
                nSe == 0 ?
                RvParamId.STRUCTURAL_BEAM_END0_ATTACHMENT_TYPE :
                RvParamId.STRUCTURAL_BEAM_END1_ATTACHMENT_TYPE));

            Parameter pm = HasBuiltInParameter(parameterId);

            if (pm is not null)
            {
                type = pm.AsInteger();
                bRet = true;
            }

            return bRet;
        }

        /// <summary>
        /// Despite its name it returns the Parameter, not a bool: null when the built-in parameter
        /// is absent or not in the parameter map. symbol true checks the type instead of the
        /// instance.
        /// </summary>
        public Parameter HasBuiltInParameter(
            BuiltInParameter bip,
            bool symbol = false)
        {
            return this.GetParameter(bip, true, symbol);
        }

        /// <summary>
        /// 解析モデルかチェック
        /// </summary>
        public bool IsAnalytical()
        {
            // The analytical element comes back through an out argument; a null result means the
            // member has no analytical counterpart.
            AnalyticalElement anEle;
            RvGeomFuncs.GetAnalyticalElement(FamilyInstance.Document, FamilyInstance, out anEle);

            if (anEle is not null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 三次元形状を取得する。
        /// </summary>
        public GeometryElement GetGeometryElement()
        {
            // Returns null for a missing or no longer valid instance instead of throwing.
            if (this.IsInstanceNull()) return null;

            // ComputeReferences makes the returned geometry carry references that can be used for
            // dimensions or further placement.
            Options options = new Options();
            options.ComputeReferences = true;

            return FamilyInstance.get_Geometry(options);
        }

        /// <summary>
        /// 部材を構成する要素のIDを取得する。
        /// 基底クラスは部材自身(ファミリインスタンス・ダイレクトシェイプ)で、子コンポーネントを持つ部材は派生クラスで定義する
        /// </summary>
        /// <param name="dicAssemblyParam">[out]アセンブリに設定する構成要素の情報(基底クラスでは設定しない)</param>
        /// <param name="dicTypePrefix">[out]要素毎のタイプ名の接頭辞(基底クラスでは設定しない)</param>
        /// <param name="nParamType">構成要素の共有パラメータ取得のタイプ</param>
        /// <returns>要素IDリスト</returns>
        public virtual IList<ElementId> GetElementIds(ref Dictionary<string, string> dicAssemblyParam, ref Dictionary<ElementId, string> dicTypePrefix, int nParamType = 0)
        {
            // Base behaviour: the member itself, with no sub-components; both ref dictionaries and
            // nParamType are left untouched here.
            IList<ElementId> elemList = new List<ElementId>();
            // The family instance id comes first in the list when both objects are present.
            if (!IsInstanceNull())
            {
                elemList.Add(FamilyInstance.Id);
            }
            // The DirectShape id is appended after it, so a member with both returns two ids.
            if (!IsDirectShapeNull())
            {
                elemList.Add(DirectShapeInstance.Id);
            }
            return elemList;
        }

        /// <summary>
        /// 配置座標
        /// </summary>
        public Transform GetTransform()
        {
            // Null for a missing or no longer valid instance.
            if (this.IsInstanceNull()) return null;

            return FamilyInstance.GetTransform();
        }

        /// <summary>
        /// 配置するLocation
        /// </summary>
        public Location GetLocation()
        {
            // Null for a missing or no longer valid instance; GetRotate and SetRotate depend on
            // this being non-null.
            if (this.IsInstanceNull()) return null;

            return FamilyInstance.Location;
        }
        /// <summary>
        /// 材料名の取得(スチール, 溶接以外はRVの材料名末尾なし)
        /// </summary>
        /// <param name="suffix">ref：末尾に追加</param>
        public virtual string GetStructuralMaterialName(string prefix = "", string suffix = "")
        {
            // Null when the material parameter is missing or its name resolves to null or empty.
            string sRet = null;
            // symbol true reads the structural material from the family type, and only when the
            // type's parameter map lists it.
            Parameter pm = HasBuiltInParameter(
                unchecked((BuiltInParameter)RvParamId.STRUCTURAL_MATERIAL_PARAM), true);

            if (pm is not null)
            {
                sRet = RvMaterialManager.GetMaterialName(
                    FamilyInstance.Document,
                    pm.AsElementId(),
                    prefix,
                    suffix);

                // An empty name is normalised to null so callers have one "no name" value to test.
                if (string.IsNullOrEmpty(sRet)) sRet = null;
            }
            return sRet;
        }
        /// <summary>
        /// 配置点の取得
        /// LocationPointはXYZ、LocationCurveは始点座標
        /// </summary>
        public XYZ GetLocationPoint()
        {
            // Null when Location is neither a point nor a curve.
            XYZ pt = null;

            // Location must not be null here; the type is compared exactly rather than with is.
            if (FamilyInstance.Location.GetType() == typeof(LocationPoint))
            {
                pt = (FamilyInstance.Location as LocationPoint).Point;
            }
            else if (FamilyInstance.Location.GetType() == typeof(LocationCurve))
            {
                // For a line-based member the start point (end index 0) stands in for the
                // placement point.
                pt = (FamilyInstance.Location as LocationCurve).Curve.GetEndPoint(0);
            }

            return pt;
        }

        /// <summary>
        /// 配置線の取得
        /// </summary>
        public bool GetLocationPoint(out XYZ start, out XYZ end)
        {
            // Both outputs start at the origin, so on a false return they hold (0,0,0) rather than
            // null.
            start = new XYZ();
            end = new XYZ();

            // Only curve-based members have a start and an end; point-based ones return false.
            if (FamilyInstance.Location.GetType() == typeof(LocationCurve))
            {
                start = (FamilyInstance.Location as LocationCurve).Curve.GetEndPoint(0);
                end = (FamilyInstance.Location as LocationCurve).Curve.GetEndPoint(1);
            }
            else
            {
                // GetSolidJustificationLine calls this as its fallback when no solid extents were
                // found.
                return false;
            }

            return true;
        }

        /// <summary>
        /// LocationPointまたはstructualBendDirAngleの取得
        /// </summary>
        public virtual double GetRotate()
        {
            // NaN marks a Location of any other kind; callers can test it with double.IsNaN.
            double dAngle = double.NaN;

            // 小梁などの場合
            Location location = this.GetLocation();

            // The instance must be valid, because GetLocation returns null otherwise and GetType
            // would then throw.
            if (location.GetType() == typeof(LocationPoint))
            {
                dAngle = (location as LocationPoint).Rotation;
            }
            else if (location.GetType() == typeof(LocationCurve))
            {
                // Line-based members such as beams take their rotation from the bend direction
                // angle parameter (radians).
                dAngle = this.GetStructuralBendDirAngle();
            }

            return dAngle;
        }
        /// <summary>
        /// LocationPointまたはstructualBendDirAngleの設定
        /// </summary>
        public bool SetRotate(double dAngle)
        {
            // False when Location is neither a point nor a curve, or when the chosen operation
            // reports failure.
            bool bReturn = false;

            // 小梁などの場合
            Location location = this.GetLocation();

            if (location.GetType() == typeof(LocationPoint))
            {
                LocationPoint locPoint = location as LocationPoint;
                // The rotation axis is a vertical unbounded line through the placement point.
                Line line = Line.CreateUnbound(locPoint.Point, XYZ.BasisZ);

                // LocationPoint.Rotate turns the member by dAngle from its current orientation,
                // whereas the curve branch below writes dAngle as the parameter's new value.
                bReturn = locPoint.Rotate(line, dAngle);
            }
            else if (location.GetType() == typeof(LocationCurve))
            {
                // Writes the bend direction angle parameter for curve-based members.
                bReturn = SetParamStructuralBendDirAngle(dAngle);
            }
            return bReturn;
        }

        /// <summary>
        /// 解析線を取得
        /// </summary>
        /// <param name="start">(mm)</param>
        /// <param name="end">(mm)</param>
        public bool GetAnalyticalPoint(out XYZ start, out XYZ end, bool bFeetToMm = true)
        {
            // With bFeetToMm true (the default) the analytical end points are returned in
            // millimetres; the conversion is done by RvGeomFuncs.
            return RvGeomFuncs.GetAnalyticalPoint(
                        FamilyInstance.Document, FamilyInstance,
                        out start, out end, bFeetToMm);
        }
        /// <summary>
        /// 解析モデル端点条件の取得
        /// </summary>
        /// <param name="start">始点端点条件</param>
        /// <param name="end">終点端点条件</param>
        public bool GetAnalyticalRelease(out ReleaseType start, out ReleaseType end)
        {
            // UserDefined is the value left in both outputs when the method returns false.
            start = ReleaseType.UserDefined;
            end = ReleaseType.UserDefined;

            AnalyticalElement anEle;
            // Looks up the analytical counterpart of the instance; without one the releases can't
            // be read.
            RvGeomFuncs.GetAnalyticalElement(FamilyInstance.Document, FamilyInstance, out anEle);

            if (anEle is null)
            {
                return false;
            }

            // Start and end releases are separate built-in parameters on the analytical element,
            // not on the family instance.
            Parameter pm = anEle.get_Parameter(
                unchecked((BuiltInParameter)RvParamId.STRUCTURAL_AN_STICK_START_RELEASE));
            if (pm is null)
            {
                return false;
            }
            // The stored integer is cast straight to ReleaseType without a range check.
            start = (ReleaseType)pm.AsInteger();

            // If the start is read but the end parameter is missing, false is returned with start
            // already set.
            pm = anEle.get_Parameter(
                unchecked((BuiltInParameter)RvParamId.STRUCTURAL_AN_STICK_END_RELEASE));
            if (pm is null)
            {
                return false;
            }
            end = (ReleaseType)pm.AsInteger();

            return true;
        }

        /// <summary>
        /// 解析モデル端点条件取得：(ピン、剛結のみ)
        /// </summary>
        /// <param name="start">始点端点条件</param>
        /// <param name="end">終点端点条件</param>
        public bool GetAnalyticalRelease(out string start, out string end)
        {
            // Both strings start null, so any release other than fixed or pinned stays null even
            // though the method returns true.
            start = end = null;
            ReleaseType sRel, eRel;

            // Reuses the enum overload; its failure cases (no analytical element, missing
            // parameter) pass straight through.
            if (GetAnalyticalRelease(out sRel, out eRel) == false)
            {
                return false;
            }

            // Fixed maps to the rigid joint name and Pinned to the pin joint name, both taken from
            // the KIND_CONDITION_CLI enum's ToString.
            if (sRel == ReleaseType.Fixed)
            {
                start = KIND_CONDITION_CLI.JOINT_RIGID.ToString();
            }
            else if (sRel == ReleaseType.Pinned)
            {
                start = KIND_CONDITION_CLI.JOINT_PIN.ToString();
            }

            if (eRel == ReleaseType.Fixed)
            {
                end = KIND_CONDITION_CLI.JOINT_RIGID.ToString();
            }
            else if (eRel == ReleaseType.Pinned)
            {
                end = KIND_CONDITION_CLI.JOINT_PIN.ToString();
            }

            return true;
        }

        /// <summary>
        /// 解析モデル端点条件を設定
        /// </summary>
        /// <param name="nEdgeSe">始終点0：始点, 1：終点</param>
        /// <param name="relType">端点条件</param>
        public bool SetAnalyticalRelease(int nEdgeSe, ReleaseType relType)
        {
            // False when the member has no analytical element.
            AnalyticalElement anEle;
            RvGeomFuncs.GetAnalyticalElement(FamilyInstance.Document, FamilyInstance, out anEle);

            if (anEle is null)
            {
                return false;
            }

            Parameter pm;
            // nEdgeSe 0 writes the start release; any other value writes the end release.
            if (nEdgeSe == 0)
            {
                pm = anEle.get_Parameter(
                    unchecked((BuiltInParameter)RvParamId.STRUCTURAL_AN_STICK_START_RELEASE));
            }
            else
            {
                pm = anEle.get_Parameter(
                    unchecked((BuiltInParameter)RvParamId.STRUCTURAL_AN_STICK_END_RELEASE));
            }

            if (pm is null)
            {
                return false;
            }

            // The result of Set isn't checked, so true means only that the parameter was found.
            pm.Set((int)relType);

            return true;
        }
        /// <summary>
        /// ファミリーの配置線を求める
        /// </summary>
        public int GetJustificationLine(
            out XYZ lineStart,
            out XYZ lineEnd,
            ZJustification nPosZ, YJustification nPosY,
            double dSizeH, double dSizeW,
            double dBaseZ, double dBaseY
            )
        {
            // Both outputs start at the origin so every early return leaves them defined.
            lineStart = new XYZ(0, 0, 0);
            lineEnd = new XYZ(0, 0, 0);

            // 座標変換を取得
            Transform trs = FamilyInstance.GetTransform();

            // 配置ラインを取得
            Location location = FamilyInstance.Location;

            // 配置寸法を取得
            double[] offsetY = new double[2];
            // Index 0 holds the start-end value and index 1 the end-end value in each of these
            // arrays.
            double[] offsetZ = new double[2];

            // With Uniform the one justification and offset are copied to both ends; with
            // Independent each end has its own parameters.
            YJustification[] yJustification = new YJustification[2];
            ZJustification[] zJustification = new ZJustification[2];

            // Any YZ option other than Uniform or Independent ends the method with 1 before any
            // geometry is read.
            var pmYZ = GetParamYZJustification();
            if (pmYZ == YZJustificationOption.Uniform)
            {
                yJustification[0] = yJustification[1] = GetParamYJustification();
                zJustification[0] = zJustification[1] = GetParamZJustification();
                offsetY[0] = offsetY[1] = GetParamYOffset();
                offsetZ[0] = offsetZ[1] = GetParamZOffset();
            }
            else if (pmYZ == YZJustificationOption.Independent)
            {
                // The Independent mode reads four justifications and four offsets, one of each per
                // end and per axis.
                yJustification[0] = GetParamStartYJustification();
                yJustification[1] = GetParamEndYJustification();
                zJustification[0] = GetParamStartZJustification();
                zJustification[1] = GetParamEndZJustification();
                offsetY[0] = GetParamStartYOffset();
                offsetY[1] = GetParamEndYOffset();
                offsetZ[0] = GetParamStartZOffset();
                offsetZ[1] = GetParamEndZOffset();
            }
            else
            {
                return 1; // NG
            }

            // For each end, dMoveY and dMoveZ become the local Y and Z shift from the location
            // curve to the requested reference line.
            double[] dMoveY = new double[2];
            double[] dMoveZ = new double[2];

            // First the instance's own justification is subtracted to reach the section centre,
            // then the requested justification nPosY or nPosZ is added back.
            for (int se = 0; se < 2; ++se)
            {
                // Example: a Left-justified member with offset 0 and width 0.5 gives offsetY =
                // -0.25; asking for Left again adds 0.25, so the move is 0 and the result lies on
                // the location line.
                if (yJustification[se] == YJustification.Left)
                {
                    offsetY[se] -= (dSizeW / 2);
                }
                else if (yJustification[se] == YJustification.Right)
                {
                    offsetY[se] += (dSizeW / 2);
                }
                else if (yJustification[se] == YJustification.Origin)
                {
                    // For Origin, subtracting dBaseY here and adding it back in the switch cancels
                    // out when both sides use Origin.
                    offsetY[se] -= dBaseY;
                }

                // Z works like Y, with dSizeH for the height: Top subtracts half the height and
                // Bottom adds it.
                if (zJustification[se] == ZJustification.Top)
                {
                    offsetZ[se] -= (dSizeH / 2);
                }
                else if (zJustification[se] == ZJustification.Bottom)
                {
                    offsetZ[se] += (dSizeH / 2);
                }
                else if (zJustification[se] == ZJustification.Origin)
                {
                    // Example: with dBaseZ = 150 from a section spanning Z -300 to 0, an
                    // Origin-justified member gets offsetZ reduced by 150.
                    offsetZ[se] -= dBaseZ;
                }

                // 左から配置
                dMoveY[se] = offsetY[se];
                // A requested Center has no case, so dMoveY stays equal to the centred offset.
                switch (nPosY)
                {
                    case YJustification.Left:
                        // Example: width 0.5 and a centred offset of -0.25 give dMoveY = 0 for
                        // Left; for Right the same start gives -0.5.
                        dMoveY[se] = offsetY[se] + (dSizeW / 2);
                        break;
                    case YJustification.Right:
                        dMoveY[se] = offsetY[se] - (dSizeW / 2);
                        break;
                    case YJustification.Origin:
                        // Adding dBaseY moves from the section centre back to the family origin.
                        dMoveY[se] = offsetY[se] + dBaseY;
                        break;
                }

                // Z gets the same default-then-switch treatment as Y; a Center request keeps the
                // centred offset.
                dMoveZ[se] = offsetZ[se];
                switch (nPosZ)
                {
                    case ZJustification.Top:
                        dMoveZ[se] = offsetZ[se] + (dSizeH / 2);
                        break;
                    case ZJustification.Bottom:
                        dMoveZ[se] = offsetZ[se] - (dSizeH / 2);
                        break;
                    case ZJustification.Origin:
                        dMoveZ[se] = offsetZ[se] + dBaseZ;
                        break;
                }
            }

            // The moves are computed first, but only a curve-based member can produce a line;
            // anything else returns 1.
            if (!(location is LocationCurve))
            {
                return 1; // NG                
            }

            // 線のオブジェクトを取得
            Curve curve = (location as LocationCurve).Curve;

            // No shift is made along the member axis; only Y and Z move the points.
            double dOffsetX = 0;    // X方向オフセット

            // 始終点
            for (int se = 0; se < 2; ++se)
            {
                // Copying the instance transform keeps its basis vectors, so the local Y and Z
                // moves follow the member's orientation; only the origin is replaced with each
                // curve end.
                Transform transform = new Transform(trs);
                transform.Origin = curve.GetEndPoint(se);

                if (se == 0)
                {
                    // OfPoint maps (0, dMoveY, dMoveZ) through the copied basis and adds the curve
                    // end point, giving the world position.
                    lineStart = transform.OfPoint(new XYZ(dOffsetX, dMoveY[se], dMoveZ[se]));
                }
                else
                {
                    lineEnd = transform.OfPoint(new XYZ(dOffsetX, dMoveY[se], dMoveZ[se]));
                }
            }

            // A zero-length result within RvGeomFuncs.AlwPnt tolerance is reported as failure (1).
            if (RvGeomFuncs.IsEqualXYZ(lineStart, lineEnd, RvGeomFuncs.AlwPnt) == true)
            {
                return 1; // NG
            }

            // Return codes are 0 for success and 1 for any failure.
            return 0; // OK
        }
        /// <summary>
        /// Convenience overload: the section is measured from the instance's solid geometry, using
        /// the local X axis as the member axis.
        /// </summary>
        public int GetJustificationLine(out XYZ lineStart, out XYZ lineEnd, ZJustification nPosZ, YJustification nPosY)
        {
            // The outputs are null, not the origin, when the section can't be measured.
            lineStart = lineEnd = null;

            // 配置寸法を取得
            double dSizeH, dSizeW, dBaseZ, dBaseY;

            // Fails with 1 when no solid on the instance yielded extents.
            if (!GetProfileSizeAndBase(XYZ.BasisX, out dSizeH, out dSizeW, out dBaseZ, out dBaseY))
            {
                return 1;
            }

            return GetJustificationLine(out lineStart, out lineEnd,
                          nPosZ, nPosY, dSizeH, dSizeW, dBaseZ, dBaseY);
        }
        /// <summary>
        /// Local-space UV box of the section seen along sideAxis; null unless sideAxis is one of
        /// the three basis vectors.
        /// </summary>
        public BoundingBoxUV GetProfileBoundingBox(XYZ sideAxis)
        {
            // Measured from the placed geometry (not the original geometry) with no side planes
            // collected.
            double[,] dMinMax = GetSolidMinMax(sideAxis);
            return GetProfileBoundingBox(dMinMax, GetSideAxisType(sideAxis));
        }

        /// <summary>
        /// 側面図の境界ボックスを計算
        /// </summary>
        private BoundingBoxUV GetProfileBoundingBox(double[,] dMinMax, int nSideAxisType)
        {
            // The axis type picks which two columns of dMinMax form the U and V directions.
            int nU, nV;
            if (!GetSideAxisUV(nSideAxisType, out nU, out nV))
            {
                return null;
            }

            // Row 0 of dMinMax holds the minima and row 1 the maxima, so U and V take their min
            // and max from the chosen columns.
            BoundingBoxUV bBoxUV = new BoundingBoxUV(
                dMinMax[0, nU], dMinMax[0, nV],
                dMinMax[1, nU], dMinMax[1, nV]);

            return bBoxUV;
        }

        /// <summary>
        /// 断面軸アクティビティパラメータからUV座標に戻す
        /// </summary>
        private bool GetSideAxisUV(int nSideAxisType, out int nU, out int nV)
        {
            // Types 0, 1 and 2 (axis X, Y and Z) map to the two remaining axes: X gives (Y, Z), Y
            // gives (X, Z), Z gives (X, Y).
            nU = nV = 0;
            // Any other value, including the -1 from GetSideAxisType, gives false with both
            // indices left at 0.
            if (nSideAxisType == 0) { nU = 1; nV = 2; }
            else if (nSideAxisType == 1) { nU = 0; nV = 2; }
            else if (nSideAxisType == 2) { nU = 0; nV = 1; }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 断面軸アクティビティパラメータを取得
        /// </summary>
        private int GetSideAxisType(XYZ sideAxis)
        {
            // -1 marks an axis that isn't almost equal to a positive basis vector; a reversed axis
            // such as -X also gives -1.
            int nSideAxisType = -1;

            // 形鋼本体
            if (sideAxis.IsAlmostEqualTo(XYZ.BasisX)) nSideAxisType = 0;
            else if (sideAxis.IsAlmostEqualTo(XYZ.BasisY)) nSideAxisType = 1;
            else if (sideAxis.IsAlmostEqualTo(XYZ.BasisZ)) nSideAxisType = 2;

            return nSideAxisType;
        }

        /// <summary>
        /// SweptSolidのプロファイルからドライビングカーブを計算
        /// </summary>
        public Curve GetSweptProfileDrivingCurve(FamilyInstance famInst)
        {
            // Null when the instance has no swept profile.
            Curve drivingCurve = null;

            if (famInst.HasSweptProfile())
            {
                SweptProfile swProfile = famInst.GetSweptProfile();

                if (swProfile is not null)
                {
                    drivingCurve = swProfile.GetDrivingCurve();
                }
            }

            return drivingCurve;
        }

        /// <summary>
        /// 簡易スイープ以外(通常の構造部材形状)はSolidからドライビングカーブを計算
        /// </summary>
        public int GetSolidJustificationLine(out XYZ lineStart, out XYZ lineEnd,
                                               ZJustification nPosZ, YJustification nPosY,
                                               XYZ sideAxis, bool bOriginalGeom = false)
        {
            // Return codes: 0 success, 1 no solid extents, 2 no section box, 3 unsupported side
            // axis, 4 unknown axis type while intersecting.
            int nRet = 0;
            lineStart = lineEnd = null;
            // Filled by GetSolidMinMax with one plane per face that isn't parallel to the member
            // axis; these become the end faces the line is clipped to.
            List<Plane> sidePlanes = new List<Plane>();
            int nSideAxisType = this.GetSideAxisType(sideAxis);

            // Solidの特定方向の側面(xy,yz,xz平面)と周囲の面を取得
            double[,] dMinMax = GetSolidMinMax(FamilyInstance, sidePlanes, sideAxis, bOriginalGeom);
            // All three minima still above their maxima means no solid point was recorded, because
            // the array starts at MaxValue and MinValue.
            if (dMinMax[0, 0] > dMinMax[1, 0] &&
                dMinMax[0, 1] > dMinMax[1, 1] &&
                dMinMax[0, 2] > dMinMax[1, 2])
            {
                // Without solids, the location curve's end points are returned instead, together
                // with code 1.
                this.GetLocationPoint(out lineStart, out lineEnd);
                return 1;
            }

            double dSizeH;      // 断面xy方向
            double dSizeW;      // 断面xy方向
            double dBaseZ;      // Z軸オフセット(カスタム設定のため不要)
            double dBaseY;      // Y軸オフセット(カスタム設定のため不要)
            // The base offsets are computed but not used below; only the width and height place
            // the line.
            if (!GetProfileSizeAndBase(dMinMax, nSideAxisType, out dSizeH, out dSizeW, out dBaseZ, out dBaseY))
            {
                return 2;
            }

            // ここから本来の配置線を求める-------

            // H, Wからmoveを求める
            double[] dMoveY = new double[2];
            // The line's position in the section is read from index 0 only; there's no separate
            // per-end value in this method.
            double[] dMoveZ = new double[2];
            double[] dOffsetY = new double[2];
            double[] dOffsetZ = new double[2];

            // indU and indV are the section's in-plane axes for the chosen member axis.
            int indU, indV;
            // 断面図形の軸
            if (!GetSideAxisUV(nSideAxisType, out indU, out indV))
            {
                return 3;
            }

            // Y positions are measured from the section minimum: Left is the minimum, Center adds
            // half the width, Right adds the full width. Origin has no branch and leaves the move
            // at 0.
            if (nPosY == YJustification.Left)
            {
                dMoveY[0] = dMinMax[0, indU];
            }
            else if (nPosY == YJustification.Center)
            {
                // Example: U spanning -0.25 to 0.25 gives dSizeW = 0.5 and a centre at -0.25 +
                // 0.25 = 0.
                dMoveY[0] = dMinMax[0, indU] + dSizeW / 2;
            }
            else if (nPosY == YJustification.Right)
            {
                // Right puts the line on the maximum U edge of the box.
                dMoveY[0] = dMinMax[0, indU] + dSizeW;
            }

            if (nPosZ == ZJustification.Bottom)
            {
                dMoveZ[0] = dMinMax[0, indV];
            }
            else if (nPosZ == ZJustification.Center)
            {
                dMoveZ[0] = dMinMax[0, indV] + dSizeH / 2;
            }
            else if (nPosZ == ZJustification.Top)
            {
                dMoveZ[0] = dMinMax[0, indV] + dSizeH;
            }

            // The line runs along the side axis through the chosen section point, in the
            // instance's local frame.
            Line line = null;
            // The two move values go into whichever coordinates aren't the axis; for X they become
            // Y and Z.
            if (nSideAxisType == 0)
            {
                line = Line.CreateUnbound(new XYZ(0, dMoveY[0], dMoveZ[0]), sideAxis);
            }
            else if (nSideAxisType == 1)
            {
                line = Line.CreateUnbound(new XYZ(dMoveY[0], 0, dMoveZ[0]), sideAxis);
            }
            else if (nSideAxisType == 2)
            {
                line = Line.CreateUnbound(new XYZ(dMoveY[0], dMoveZ[0], 0), sideAxis);
            }
            else
            {
                return 3;
            }

            // Starts inverted so the first qualifying intersection sets both the minimum and the
            // maximum.
            double[] RxMinMax = new double[] { Double.MaxValue, Double.MinValue };
            foreach (Plane pl in sidePlanes)
            {
                // Planes nearly parallel to the line, with a dot product within 0.1 of zero, are
                // skipped because they give no useful end point.
                double dParaVal = sideAxis.DotProduct(pl.Normal);
                // The intersection point is searched using the plane's normal and origin with the
                // RvGeomFuncs.AlwVec tolerance; null means no intersection.
                XYZ intersectPoint = RvGeomFuncs.GetPlaneLineIntersect(pl.Normal, pl.Origin, line, RvGeomFuncs.AlwVec);

                // The plane must both intersect the line and pass the 0.1 angle test before it can
                // change the range.
                if (intersectPoint is not null &&
                    RvGeomFuncs.CompareDouble(dParaVal, 0, 0.1) != 0)
                {
                    // Only the coordinate along the member axis is tracked, since the other two
                    // are fixed by the line.
                    if (nSideAxisType == 0)
                    {
                        if (intersectPoint.X < RxMinMax[0])
                            RxMinMax[0] = intersectPoint.X;
                        if (intersectPoint.X > RxMinMax[1])
                            RxMinMax[1] = intersectPoint.X;
                    }
                    else if (nSideAxisType == 1)
                    {
                        if (intersectPoint.Y < RxMinMax[0])
                            RxMinMax[0] = intersectPoint.Y;
                        if (intersectPoint.Y > RxMinMax[1])
                            RxMinMax[1] = intersectPoint.Y;
                    }
                    else if (nSideAxisType == 2)
                    {
                        if (intersectPoint.Z < RxMinMax[0])
                            RxMinMax[0] = intersectPoint.Z;
                        if (intersectPoint.Z > RxMinMax[1])
                            RxMinMax[1] = intersectPoint.Z;
                    }
                    else
                    {
                        return 4;
                    }
                }
            }

            //  線のオブジェクトを取得
            Transform transform = FamilyInstance.GetTransform();

            // The line is local, so the ends are mapped to world coordinates through the instance
            // transform.
            if (nSideAxisType == 0)
            {
                // Example: end faces met at local X = 0 and X = 20 give a line from (0, y, z) to
                // (20, y, z) before the transform.
                lineStart = transform.OfPoint(new XYZ(RxMinMax[0], line.Origin.Y, line.Origin.Z));
                lineEnd = transform.OfPoint(new XYZ(RxMinMax[1], line.Origin.Y, line.Origin.Z));
            }
            else if (nSideAxisType == 1)
            {
                lineStart = transform.OfPoint(new XYZ(line.Origin.X, RxMinMax[0], line.Origin.Z));
                lineEnd = transform.OfPoint(new XYZ(line.Origin.X, RxMinMax[1], line.Origin.Z));
            }
            else if (nSideAxisType == 2)
            {
                lineStart = transform.OfPoint(new XYZ(line.Origin.X, line.Origin.Y, RxMinMax[0]));
                lineEnd = transform.OfPoint(new XYZ(line.Origin.X, line.Origin.Y, RxMinMax[1]));
            }

            // Still 0 here, so reaching this point means success.
            return nRet;
        }
        /// <summary>
        /// ファミリーの断面形状（昔の操作パネルのStartX, EndXに相当）を求める
        /// </summary>
        public double[,] GetSolidMinMax(XYZ sideAxis)
        {
            // Uses the placed geometry and collects no side planes.
            return GetSolidMinMax(FamilyInstance, null, sideAxis, false);
        }
        /// <summary>
        /// bMinMax reports whether any solid contributed points; callers need it because the array
        /// alone always holds values.
        /// </summary>
        private static double[,] GetSolidMinMax(out bool bMinMax, FamilyInstance famInst,
               List<Plane> sidePlanes, XYZ sideAxis, bool bOriginalGeom = false)
        {
            // 行列の逆変換を取得
            Transform trs = famInst.GetTransform();
            // The inverse maps world-space solids back into the instance's local frame, so all
            // extents are measured in one coordinate system.
            Transform trsInv = trs.Inverse;

            // Fine detail level is requested so the solids include their full detail.
            Options options = new Options();
            options.DetailLevel = ViewDetailLevel.Fine;

            // Row 0 starts at MaxValue and row 1 at MinValue so that the first point recorded
            // replaces both rows.
            double[,] dMinMax = new double[2, 3] { { Double.MaxValue, Double.MaxValue, Double.MaxValue },
                                                         { Double.MinValue, Double.MinValue, Double.MinValue } };
            bMinMax = false;
            // bOriginalGeom selects GetOriginalGeometry; its solids are measured without any
            // transform.
            if (bOriginalGeom)
            {
                //  GetOriginalGeometryは形状マネージャでの配置を考慮しない
                GeometryElement geoElem = famInst.GetOriginalGeometry(options);

                // Only top-level solids are read in this branch; nested geometry instances aren't
                // expanded.
                foreach (GeometryObject geoObj in geoElem)
                {
                    if (geoObj is Solid &&
                        UpdateSolidMinMax(geoObj as Solid, dMinMax, sidePlanes, sideAxis, null))
                    {
                        bMinMax = true;
                    }
                }
            }
            else
            {
                //  GetGeometryElementは形状マネージャでの配置が考慮される
                GeometryElement geoElem = famInst.get_Geometry(options);

                // Geometry from get_Geometry may mix top-level solids with GeometryInstance
                // wrappers, and each kind is handled separately.
                foreach (GeometryObject geoObj in geoElem)
                {
                    if (geoObj is Solid)
                    {
                        // Top-level solids are in world coordinates, so their points and normals
                        // are passed through the inverse transform.
                        if (UpdateSolidMinMax(geoObj as Solid, dMinMax, sidePlanes, sideAxis, trsInv))
                        {
                            bMinMax = true;
                        }
                    }
                    else if (geoObj is GeometryInstance)
                    {
                        // 内部要素の場合
                        foreach (GeometryObject geoObj2 in (geoObj as GeometryInstance).SymbolGeometry)
                        {
                            // SymbolGeometry is expressed in the family symbol's own coordinates,
                            // so it is used without a transform.
                            if (geoObj2 is Solid &&
                                UpdateSolidMinMax(geoObj2 as Solid, dMinMax, sidePlanes, sideAxis, null))
                            {
                                bMinMax = true;
                            }
                        }
                    }
                }
            }

            // If no solid contributed, the array still holds its MaxValue and MinValue seeds.
            return dMinMax;
        }
        /// <summary>
        /// Variant for callers that don't need the found flag; they detect the empty case by
        /// finding min greater than max.
        /// </summary>
        private static double[,] GetSolidMinMax(FamilyInstance famInst, List<Plane> sidePlanes,
                                                XYZ sideAxis, bool bOriginalGeom = false)
        {
            bool bMinMax;
            // The found flag is discarded.
            return GetSolidMinMax(out bMinMax, famInst, sidePlanes, sideAxis, bOriginalGeom);
        }

        /// <summary>
        /// ファミリー構造部材のモデル線上断面形状を更新する
        /// </summary>
        private static bool UpdateSolidMinMax(Solid solid, double[,] dMinMax,
                                                    List<Plane> sidePlanes, XYZ sideAxis, Transform transform)
        {
            // 面がないならChamferされたものかGenericModel
            if (solid.Faces.Size == 0 || solid.Edges.Size == 0)
            {
                // Solids with no faces or edges add nothing and report false, which leaves the
                // caller's found flag as it was.
                return false;
            }

            // The axis line is used only for its direction when the face normals are tested.
            Line line = Line.CreateUnbound(XYZ.Zero, sideAxis);
            //  Solidの特定方向の側面(xy,yz,xz平面)と周囲の面を求める
            foreach (Face face in solid.Faces)
            {
                // The normal is taken at UV (0,0) of the face and is mapped by the same transform
                // as the points.
                XYZ faceNormal = face.ComputeNormal(UV.Zero);
                // Normals use OfVector, so the transform's translation doesn't shift them.
                if (transform is not null)
                {
                    faceNormal = transform.OfVector(faceNormal);
                }

                // The three counters find the first tessellated point of each face, which becomes
                // that face's plane origin.
                int nLoop = 0;
                foreach (EdgeArray edgeArr in face.EdgeLoops)
                {
                    int nEdge = 0;
                    foreach (Edge edge in edgeArr)
                    {
                        int nPnt = 0;
                        // Extents come from tessellated edge points, so a curved face counts only
                        // through its edge samples, not its interior.
                        foreach (XYZ pnt in edge.Tessellate())
                        {
                            // Each point is mapped into the local frame when a transform is given,
                            // before it updates the extents.
                            XYZ newPnt = pnt; // 座標変換
                            if (transform is not null)
                            {
                                newPnt = transform.OfPoint(pnt);
                            }

                            // Each axis keeps a running minimum in row 0 and a running maximum in
                            // row 1.
                            if (newPnt.X < dMinMax[0, 0]) dMinMax[0, 0] = newPnt.X;
                            if (newPnt.Y < dMinMax[0, 1]) dMinMax[0, 1] = newPnt.Y;
                            if (newPnt.Z < dMinMax[0, 2]) dMinMax[0, 2] = newPnt.Z;
                            if (newPnt.X > dMinMax[1, 0]) dMinMax[1, 0] = newPnt.X;
                            if (newPnt.Y > dMinMax[1, 1]) dMinMax[1, 1] = newPnt.Y;
                            if (newPnt.Z > dMinMax[1, 2]) dMinMax[1, 2] = newPnt.Z;

                            // 各面の最初の点で、軸方向と交差する面なら平面を登録
                            if (sidePlanes is not null &&
                                nLoop == 0 && nEdge == 0 && nPnt == 0)
                            {
                                // A face becomes a side plane only if its normal isn't
                                // perpendicular to the axis within the RvGeomFuncs.AlwVec
                                // tolerance.
                                if (RvGeomFuncs.CompareDouble(line.Direction.DotProduct(faceNormal), 0, RvGeomFuncs.AlwVec) != 0)
                                {
                                    // The plane passes through the face's first point with the
                                    // face normal, both in the same frame as the extents.
                                    Plane pl = Plane.CreateByNormalAndOrigin(faceNormal, newPnt);
                                    sidePlanes.Add(pl);
                                }
                            }
                            ++nPnt;
                        }
                        ++nEdge;
                    }
                    ++nLoop;
                }
            }

            // True once the solid has faces and edges, whether or not any plane was added.
            return true;
        }

        /// <summary>
        /// 鉄骨部材の断面寸法から配置線の寸法と基準位置を求める
        /// 
        /// dSizeW:側面図の横方向
        /// dSizeH:側面図の高さ方向
        /// </summary>
        public bool GetProfileSizeAndBase(double[,] dMinMax, int nSideAxisType, out double dSizeH, out double dSizeW,
                                               out double dBaseZ, out double dBaseY)
        {
            // All outputs are zeroed so that a false return still leaves defined values.
            dSizeW = dSizeH = dBaseZ = dBaseY = 0;

            // Null from the box means the axis type isn't 0, 1 or 2.
            BoundingBoxUV bBoxUV = GetProfileBoundingBox(dMinMax, nSideAxisType);

            if (bBoxUV is null)
            {
                return false;
            }

            // Width runs along U and height along V of the section box.
            dSizeW = bBoxUV.Max.U - bBoxUV.Min.U;
            dSizeH = bBoxUV.Max.V - bBoxUV.Min.V;
            // The base values are the negated box centre. Example: U -100..100 and V -300..0 give
            // dBaseY = 0 and dBaseZ = 150.
            dBaseY = 0 - (bBoxUV.Min.U + bBoxUV.Max.U) / 2;
            dBaseZ = 0 - (bBoxUV.Min.V + bBoxUV.Max.V) / 2;

            // True whenever the axis type is valid, even when dMinMax still holds its empty seed
            // values.
            return true;
        }

        /// <summary>
        /// 鉄骨部材の断面寸法から配置線の寸法と基準位置を求める
        /// 
        /// dSizeW:側面図の横方向
        /// dSizeH:側面図の高さ方向
        /// </summary>
        public bool GetProfileSizeAndBase(XYZ sideAxis, out double dSizeH, out double dSizeW,
                                               out double dBaseZ, out double dBaseY)
        {
            // Zeroed for the early return when no solid is found.
            dSizeH = dSizeW = dBaseZ = dBaseY = 0;

            bool bMinMax;
            // Measures the placed geometry in the local frame and keeps the found flag.
            double[,] dMinMax = GetSolidMinMax(out bMinMax, FamilyInstance, null, sideAxis);

            // Unlike the array overload, this one fails when no solid contributed any points.
            if (!bMinMax)
            {
                return false;
            }

            // The axis type comes from sideAxis, so an axis that isn't one of the three basis
            // vectors fails inside the array overload.
            return GetProfileSizeAndBase(dMinMax, GetSideAxisType(sideAxis),
                                         out dSizeH, out dSizeW, out dBaseZ, out dBaseY);
        }

        /// <summary>
        /// SweptSolidのプロファイルからドライビングカーブを求め、
        /// 指定に応じて始終端のセットバック分だけ端点を移動する。
        /// </summary>
        /// <param name="bStartSetBack">始端フレーム延長</param>
        /// <param name="bEndSetBack">終端フレーム延長</param>
        public Curve GetSweptProfileDrivingCurve(
            ZJustification nPosZ = ZJustification.Origin,
            YJustification nPosY = YJustification.Origin,
            bool bStartSetBack = false,
            bool bEndSetBack = false)
        {
            // The instance must have a swept profile; it supplies both the driving curve and the
            // start and end setback lengths.
            SweptProfile drivingProfile = FamilyInstance.GetSweptProfile();

            double[] dMoveY = new double[2];
            double[] dMoveZ = new double[2];
            double[] dOffsetY = new double[2];
            double[] dOffsetZ = new double[2];

            double dSizeW;      // 断面xy方向
            double dSizeH;      // 断面xy方向
            double dBaseZ;      // Z軸オフセット(カスタム設定のため不要)
            double dBaseY;      // Y軸オフセット(カスタム設定のため不要)
            // The section size and base are computed here, but the line returned below doesn't
            // depend on them or on nPosZ and nPosY.
            GetProfileSizeAndBase(XYZ.BasisX, out dSizeH, out dSizeW, out dBaseZ, out dBaseY);

            // ドライビングカーブを求める
            Curve curve = GetSweptProfileDrivingCurve(FamilyInstance);

            // Only the two end points of the driving curve are kept.
            XYZ pt1 = curve.GetEndPoint(0);
            XYZ pt2 = curve.GetEndPoint(1);

            // Each end is moved by its own setback only when its flag is set, and each move is
            // computed from the original end points.
            if (bStartSetBack || bEndSetBack)
            {
                XYZ normalVec;
                if (bStartSetBack)
                {
                    // The start moves along RvGeomFuncs.GetNormalVector(pt1, pt2) by StartSetBack.
                    normalVec = RvGeomFuncs.GetNormalVector(pt1, pt2);
                    pt1 = pt1 + (normalVec * drivingProfile.StartSetBack);
                }
                if (bEndSetBack)
                {
                    // The end moves along GetNormalVector(pt2, pt1) by EndSetBack, measured from
                    // the other end.
                    normalVec = RvGeomFuncs.GetNormalVector(pt2, pt1);
                    pt2 = pt2 + (normalVec * drivingProfile.EndSetBack);
                }
            }
            // A straight bound line is always returned, so a curved driving curve comes back as
            // its chord between the moved ends.
            return Line.CreateBound(pt1, pt2);
        }

        /// <summary>
        /// Y・Z方向のムーブ量を求める。
        /// </summary>
        private void SetMoveYZ(ZJustification nPosZ, YJustification nPosY,
                                double[] dMoveY, double[] dMoveZ, double[] dOffsetY, double[] dOffsetZ,
                                double dSizeW, double dSizeH, double dBaseY, double dBaseZ)
        {
            // Same mapping as the second half of GetJustificationLine: it turns centred offsets
            // into moves toward the requested Y and Z reference for both ends.
            for (int se = 0; se < 2; ++se)
            {
                // For a Y value with no case, such as Center, dMoveY keeps whatever the caller put
                // in it, because Y isn't reset to the offset first.
                switch (nPosY)
                {
                    case YJustification.Left: // 左端
                        dMoveY[se] = dOffsetY[se] + (dSizeW / 2);
                        break;
                    case YJustification.Right: // 右端
                        dMoveY[se] = dOffsetY[se] - (dSizeW / 2);
                        break;
                    case YJustification.Origin: // 原点
                        dMoveY[se] = dOffsetY[se] + dBaseY;
                        break;
                }

                // Z, by contrast, is reset to the offset first, so a Z value with no case gives a
                // move equal to the offset.
                dMoveZ[se] = dOffsetZ[se];
                switch (nPosZ)
                {
                    case ZJustification.Top:
                        dMoveZ[se] = dOffsetZ[se] + (dSizeH / 2);
                        break;
                    case ZJustification.Bottom:
                        dMoveZ[se] = dOffsetZ[se] - (dSizeH / 2);
                        break;
                    case ZJustification.Origin:
                        dMoveZ[se] = dOffsetZ[se] + dBaseZ;
                        break;
                }
            }
        }

        /// <summary>
        /// 名前付き参照点の位置を得るメソッド
        /// </summary>
        /// <param name="seFlg">始終点(0:始点、1:終点)</param>
        public XYZ GetPointPlacementReference(int seFlg)
        {
            //ファミリインスタンスから名前付き参照点のリストを取得
            IList<FamilyPointPlacementReference> fppr = FamilyInstance.GetFamilyPointPlacementReferences();

            //始終点の２つが取れなかったらnullを返す
            if (fppr.Count != 2)
            {
                return null;
            }

            //始終点の位置を参照し、座標を取得
            FamilyPointPlacementReference fpprSE = fppr[seFlg];
            // seFlg must be 0 or 1 because exactly two references were checked for; the position
            // is returned as a new XYZ copied from the reference's origin.
            return new XYZ(fpprSE.Location.Origin.X, fpprSE.Location.Origin.Y, fpprSE.Location.Origin.Z);
        }

        /// <summary>
        /// スチール部材情報出力予定
        /// </summary>
        public virtual int ExportStb(
            CCalStbManagerCLI stbMgr
            )
        {
            // Base export writes nothing and returns 0; derived member types override it.
            return 0;
        }

        /// <summary>
        /// スチール部材から値を取得する。
        /// </summary>
        public virtual int ImportStb(
            CCalStbManagerCLI stbMgr
            )
        {
            // Base import reads nothing and returns 0; derived member types override it.
            return 0;
        }

    }
}
