/*
 * Creates and describes steel plate elements in a Revit document, either as placed family
 * instances or as DirectShape solids. The static helpers turn a plate kind and loose numeric
 * values into parameter-name dictionaries, resolving names through the SteelDefine family
 * definition for that kind. The instance methods build geometry through RvDirectShape and then
 * write shared parameters onto the result. The inherited FamilyInstance and DirectShapeInstance
 * members carry the created element between calls. CreatePzplDirectShape reads back the PzPl
 * values that GetFamilyParamValue stores, so the two must use the same parameter keys.
 */
using Autodesk.Revit.DB;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using RvCommon;
using RvPolygon = RvCommon.RvPolygon;
using RvDirectShape = RvCommon.RvDirectShape;
using static RvCommon.RvCommonFuncs;
using static RvGeom.RvGeomFuncs;
using static CreateSteelDetail.SteelCommonFuncs;

namespace CreateSteelDetail
{
    /// <summary>
    /// 鉄骨_座板
    /// </summary>
    public class SteelPlate : RvSteel.RvSteel
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SteelPlate()
        {
            // The parameterless form starts with no family instance; CreateInstance assigns one
            // later.
            FamilyInstance = null;
        }

        /// <summary>
        /// Wraps an already placed family instance through the base class.
        /// </summary>
        public SteelPlate(FamilyInstance fmInst) : base(fmInst) { }

        #region static function
        /// <summary>
        /// ファミリのパラメータを取得
        /// </summary>
        /// <param name="famName">ファミリ名</param>
        /// <param name="stlDefKind">鉄骨部材種別</param>
        /// <param name="dThick">板厚</param>
        /// <param name="dWidth">幅</param>
        /// <param name="dHeight">高さ</param>
        /// <param name="dAddVal1">追加値1</param>
        /// <param name="dAddVal2">追加値2</param>
        /// <param name="dAddVal3">追加値3</param>
        /// <param name="dAddVal4">追加値4</param>
        /// <returns>パラメータ</returns>
        public static Dictionary<string, ParamValue> GetFamilyParamValue(out string famName, SteelDefine.FamilyKind stlDefKind, double dThick, double dWidth, double dHeight, double dAddVal1 = 0, double dAddVal2 = 0, double dAddVal3 = 0, double dAddVal4 = 0)
        {
            // The out name is assigned before the lookup, so it is empty rather than unassigned
            // when the method returns null.
            famName = "";
            SteelDefine.FamilyDefine famDefine = SteelDefine.Instance.GetFamilyDefine(stlDefKind);
            // Null means the kind has no family definition. An empty dictionary means the
            // definition exists but none of its parameters were named.
            if (famDefine == null) return null;

            famName = famDefine.Name;

            Dictionary<string, ParamValue> dic = new Dictionary<string, ParamValue>();
            string sParam = "";

            // Each value is added only when the definition maps the key to a non-empty parameter
            // name. Numbers become text through ToString, which uses the current culture.
            sParam = famDefine.GetParameterName(SteelDefine.ParamKey.PL_THICK);
            if (!string.IsNullOrEmpty(sParam)) dic.Add(sParam, new ParamValue(dThick.ToString(), true));
            sParam = famDefine.GetParameterName(SteelDefine.ParamKey.PL_WIDTH);
            if (!string.IsNullOrEmpty(sParam)) dic.Add(sParam, new ParamValue(dWidth.ToString(), true));
            sParam = famDefine.GetParameterName(SteelDefine.ParamKey.PL_HEIGHT);
            if (!string.IsNullOrEmpty(sParam)) dic.Add(sParam, new ParamValue(dHeight.ToString(), true));

            // For the base plate kinds the extra values mean mortar thickness, eccentric width and
            // eccentric height. The corner cut length is added only for BasePlateCut and
            // BasePlateCutAng, and only when it is non-zero. For example, BasePlateCut2 with
            // dAddVal4 = 15 gets no corner cut entry.
            if (stlDefKind == SteelDefine.FamilyKind.BasePlate ||
                stlDefKind == SteelDefine.FamilyKind.BasePlateCut ||
                stlDefKind == SteelDefine.FamilyKind.BasePlateCutAng ||
                stlDefKind == SteelDefine.FamilyKind.BasePlateCut2 ||
                stlDefKind == SteelDefine.FamilyKind.BasePlateCutAng2)
            {
                sParam = famDefine.GetParameterName(SteelDefine.ParamKey.BASE_MORTAR_T);
                if (!string.IsNullOrEmpty(sParam)) dic.Add(sParam, new ParamValue(dAddVal1.ToString(), true));
                sParam = famDefine.GetParameterName(SteelDefine.ParamKey.ECCENTRIC_W);
                if (!string.IsNullOrEmpty(sParam)) dic.Add(sParam, new ParamValue(dAddVal2.ToString(), true));
                sParam = famDefine.GetParameterName(SteelDefine.ParamKey.ECCENTRIC_H);
                if (!string.IsNullOrEmpty(sParam)) dic.Add(sParam, new ParamValue(dAddVal3.ToString(), true));
                if ((stlDefKind == SteelDefine.FamilyKind.BasePlateCut || stlDefKind == SteelDefine.FamilyKind.BasePlateCutAng) && !IsZero(dAddVal4))
                {
                    sParam = famDefine.GetParameterName(SteelDefine.ParamKey.PL_CORNER_CUT_LEN);
                    if (!string.IsNullOrEmpty(sParam)) dic.Add(sParam, new ParamValue(dAddVal4.ToString(), true));
                }
            }
            else if (stlDefKind == SteelDefine.FamilyKind.PzPl)
            {
                // For PzPl the extra values become the upper width, the left height and the upper
                // position. GetPzplDirectShapeInfo later reads these back from the family
                // parameters.
                sParam = famDefine.GetParameterName(SteelDefine.ParamKey.TAIKO_WIDTH_UP);
                if (!string.IsNullOrEmpty(sParam)) dic.Add(sParam, new ParamValue(dAddVal1.ToString(), true));
                sParam = famDefine.GetParameterName(SteelDefine.ParamKey.TAIKO_HEIGHT_L);
                if (!string.IsNullOrEmpty(sParam)) dic.Add(sParam, new ParamValue(dAddVal2.ToString(), true));
                sParam = famDefine.GetParameterName(SteelDefine.ParamKey.TAIKO_UP_POS);
                if (!string.IsNullOrEmpty(sParam)) dic.Add(sParam, new ParamValue(dAddVal3.ToString(), true));
            }
            else if(stlDefKind == SteelDefine.FamilyKind.SplicePlate2)
            {
                // The slope and edge angles arrive in degrees and are stored in radians. For
                // example, dAddVal1 = 45 is stored as about 0.785.
                sParam = famDefine.GetParameterName(SteelDefine.ParamKey.SLOPE_ANGLE);
                if (!string.IsNullOrEmpty(sParam)) dic.Add(sParam, new ParamValue(DegreeToRadian(dAddVal1).ToString(), true));
                sParam = famDefine.GetParameterName(SteelDefine.ParamKey.EDGE_ANGLE);
                if (!string.IsNullOrEmpty(sParam)) dic.Add(sParam, new ParamValue(DegreeToRadian(dAddVal2).ToString(), true));
            }
            else if(stlDefKind == SteelDefine.FamilyKind.InnerDiaphragm)
            {
                // 角カット種別
                if (!IsZero(dAddVal1))
                {
                    // The corner cut kind is written only for a non-zero dAddVal1. A value of 1
                    // maps to kind 1 and any other non-zero value maps to kind 0. For example,
                    // dAddVal1 = 2 stores 0, while dAddVal1 = 0 stores nothing.
                    sParam = famDefine.GetParameterName(SteelDefine.ParamKey.PL_CORNER_CUT_KIND);
                    int nKind = 0;
                    if (CompareDouble(dAddVal1, 1) == 0) nKind = 1;

                    if (!string.IsNullOrEmpty(sParam)) dic.Add(sParam, new ParamValue(nKind.ToString(), true));
                }

                // 角カット切欠寸法
                if (!IsZero(dAddVal2))
                {
                    sParam = famDefine.GetParameterName(SteelDefine.ParamKey.PL_CORNER_CUT_LEN);
                    if (!string.IsNullOrEmpty(sParam)) dic.Add(sParam, new ParamValue(dAddVal2.ToString(), true));
                }
            }

            // Kinds not matched above get only the thickness, width and height entries.
            return dic;
        }

        /// <summary>
        /// ファミリインスタンスのパラメータを取得
        /// </summary>
        /// <param name="stlDefKind">鉄骨部材種別</param>
        /// <param name="mat">材質</param>
        /// <param name="dAddVal1">追加値1</param>
        /// <param name="dAddVal2">追加値2</param>
        /// <param name="dAddVal3">追加値3</param>
        /// <returns></returns>
        public static Dictionary<string, string> GetFamilyInstParamValue(SteelDefine.FamilyKind stlDefKind, Material mat, double dAddVal1 = 0, double dAddVal2 = 0, double dAddVal3 = 0, double dAddVal4 = 0)
        {
            // As in GetFamilyParamValue, null signals a kind without a family definition.
            SteelDefine.FamilyDefine famDefine = SteelDefine.Instance.GetFamilyDefine(stlDefKind);
            if (famDefine == null) return null;

            Dictionary<string, string> dic = new Dictionary<string, string>();
            string sParam = "";

            if(mat != null)
            {
                // The material is written as the text of its element id, and only when a material
                // is supplied.
                sParam = famDefine.GetParameterName(SteelDefine.ParamKey.MATERIAL);
                if (!string.IsNullOrEmpty(sParam)) dic.Add(sParam, mat.Id.ToString());
            }

            if (stlDefKind == SteelDefine.FamilyKind.Diaphragm ||
                stlDefKind == SteelDefine.FamilyKind.InnerDiaphragm)
            {
                // For both diaphragm kinds, dAddVal1 to dAddVal3 become the offset, slope width
                // and slope height, written as given without conversion.
                sParam = famDefine.GetParameterName(SteelDefine.ParamKey.DIA_OFFSET);
                if (!string.IsNullOrEmpty(sParam)) dic.Add(sParam, dAddVal1.ToString());
                sParam = famDefine.GetParameterName(SteelDefine.ParamKey.PL_SLOPE_W);
                if (!string.IsNullOrEmpty(sParam)) dic.Add(sParam, dAddVal2.ToString());
                sParam = famDefine.GetParameterName(SteelDefine.ParamKey.PL_SLOPE_H);
                if (!string.IsNullOrEmpty(sParam)) dic.Add(sParam, dAddVal3.ToString());
            }
            else if (stlDefKind == SteelDefine.FamilyKind.PzPl)
            {
                // The PzPl swing angle is written as given, unlike the SplicePlate2 angles, which
                // GetFamilyParamValue converts from degrees.
                sParam = famDefine.GetParameterName(SteelDefine.ParamKey.SWING_ANGLE);
                if (!string.IsNullOrEmpty(sParam)) dic.Add(sParam, dAddVal1.ToString());
            }

            // The result may be empty, for example for an unmatched kind with no material.
            // CreateInstance treats that as success with nothing to set.
            return dic;
        }

        /// <summary>
        /// ダイレクトシェイプインスタンスの情報取得
        /// </summary>
        /// <param name="mate">Material</param>
        /// <param name="famInfo">ファミリ情報</param>
        /// <returns></returns>
        public static int GetPzplDirectShapeInfo(
            Document rvtDoc, Material mate, SteelFamilySymbolInfo famInfo,
            out double dBotWidth, out double dTopWidth, out double dRHeight, out double dLHeight, 
            out double dAdjust, out double dThick, out Dictionary<string, string> dicParam)
        {
            // All outputs are reset first, so every early return of -1 leaves zeros and an empty
            // dictionary.
            dBotWidth = 0;
            dTopWidth = 0;
            dRHeight = 0;
            dLHeight = 0;
            dAdjust = 0;
            dThick = 0;
            dicParam = new Dictionary<string, string>();

            SteelDefine.FamilyDefine famDefine = SteelDefine.Instance.GetFamilyDefine(famInfo.FamilyKind);
            // -1 covers a missing definition, a missing parameter name and a null stored value
            // alike. Callers cannot tell which step failed.
            if (famDefine == null) return -1;

            string sParam;
            ParamValue value = null;

            sParam = famDefine.GetParameterName(SteelDefine.ParamKey.PL_THICK);
            if (string.IsNullOrEmpty(sParam)) return -1;
            value = famInfo.FamilyParam[sParam];
            if (value == null) return -1;
            // double.Parse uses the current culture and throws on text that is not a number.
            dThick = double.Parse(value.sValue);

            sParam = famDefine.GetParameterName(SteelDefine.ParamKey.PL_WIDTH);
            if (string.IsNullOrEmpty(sParam)) return -1;
            value = famInfo.FamilyParam[sParam];
            if (value == null) return -1;
            // PL_WIDTH is treated as the bottom width and TAIKO_WIDTH_UP as the top width.
            // PL_HEIGHT is the right height and TAIKO_HEIGHT_L the left height.
            dBotWidth = double.Parse(value.sValue);

            sParam = famDefine.GetParameterName(SteelDefine.ParamKey.TAIKO_WIDTH_UP);
            if (string.IsNullOrEmpty(sParam)) return -1;
            value = famInfo.FamilyParam[sParam];
            if (value == null) return -1;
            dTopWidth = double.Parse(value.sValue);

            sParam = famDefine.GetParameterName(SteelDefine.ParamKey.PL_HEIGHT);
            if (string.IsNullOrEmpty(sParam)) return -1;
            value = famInfo.FamilyParam[sParam];
            if (value == null) return -1;
            dRHeight = double.Parse(value.sValue);

            sParam = famDefine.GetParameterName(SteelDefine.ParamKey.TAIKO_HEIGHT_L);
            if (string.IsNullOrEmpty(sParam)) return -1;
            value = famInfo.FamilyParam[sParam];
            if (value == null) return -1;
            dLHeight = double.Parse(value.sValue);

            sParam = famDefine.GetParameterName(SteelDefine.ParamKey.TAIKO_UP_POS);
            if (string.IsNullOrEmpty(sParam)) return -1;
            value = famInfo.FamilyParam[sParam];
            if (value == null) return -1;
            // TAIKO_UP_POS becomes the adjustment value that CreatePzPlate receives.
            dAdjust = double.Parse(value.sValue);

            // The size text always has the form PL-thickness x width x height. A differing top
            // width or left height is appended in parentheses. For example, thickness 12, widths
            // 300 and 250, and heights 400 and 400 give "PL-12x300(250)x400".
            StringBuilder sb = new StringBuilder("PL-");
            sb.AppendFormat("{0}x{1}", dThick.ToString("0.#"), dBotWidth.ToString("0.#"));
            if (CompareDouble(dBotWidth, dTopWidth) != 0)
                sb.AppendFormat("({0})", dTopWidth.ToString("0.#"));
            sb.AppendFormat("x{0}", dRHeight.ToString("0.#"));
            if (CompareDouble(dRHeight, dLHeight) != 0)
                sb.AppendFormat("({0})", dLHeight.ToString("0.#"));

            // The size text and the steel material name seed the shared parameter dictionary. The
            // thickness and material are then merged into it by reference.
            dicParam = RvDirectShape.GetSharedParamValue(sb.ToString(), GetSteelMaterial(rvtDoc, mate), 0, "", "", "", "", "", 0);

            // 共通パラメータへ板厚設定
            RvDirectShape.GetSharedParamValuePlateThick(dThick, ref dicParam);

            // 共通パラメータへ材質設定
            RvDirectShape.GetSharedParamValueMaterial(mate, ref dicParam);

            // 0 is the only success code; every failure above returns -1.
            return 0;
        }

        /// <summary>
        /// ダイレクトシェイプインスタンスのモデルプロパティー取得
        /// </summary>
        /// <param name="sSize">サイズ</param>
        /// <param name="sThick">板厚</param>
        /// <param name="sKikaku">規格</param>
        /// <param name="dWeight">重量</param>
        /// <returns></returns>
        public bool GetModelPropParamValue(
            out string sSize, out string sThick, out string sKikaku, out double dWeight)
        {
            // Outputs default to empty and zero, so a parameter that cannot be read simply stays
            // at its default.
            sSize = String.Empty;
            sThick = String.Empty;
            sKikaku = String.Empty;
            dWeight = 0;

            // False is returned only when there is no direct shape. Missing individual parameters
            // do not cause a false result.
            if (IsDirectShapeNull()) return false;

            Parameter param;

            // サイズ取得
            if (RvSharedParameter.Instance.GetParameter(DirectShapeInstance,
                RvSharedParameter.ParameterKey.Size, out param) == 0)
            {
                // AsString yields null for parameters that do not hold text, which leaves sSize
                // empty.
                if (param != null && param.AsString() != null)
                    sSize = param.AsString();
            }

            // 板厚取得
            if (RvSharedParameter.Instance.GetParameter(DirectShapeInstance,
                RvSharedParameter.ParameterKey.PLThick, out param) == 0)
            {
                if (param != null && param.AsString() != null)
                    sThick = param.AsString();
            }

            // 規格取得
            if (RvSharedParameter.Instance.GetParameter(DirectShapeInstance,
                RvSharedParameter.ParameterKey.Kikaku, out param) == 0)
            {
                if (param != null && param.AsString() != null)
                    sKikaku = param.AsString();
            }

            // 重量取得
            if (RvSharedParameter.Instance.GetParameter(DirectShapeInstance,
                RvSharedParameter.ParameterKey.Weight, out param) == 0)
            {
                // The weight is read as a double only when the parameter stores a double; any other
                // storage type leaves dWeight at 0.
                if (param != null && param.StorageType == StorageType.Double)
                    dWeight = param.AsDouble();
            }

            // True is returned even if none of the four parameters could be read.
            return true;
        }
        #endregion

        #region 座板生成
        /// <summary>
        /// 座板インスタンス作成
        /// </summary>
        /// <param name="rvtDoc">ドキュメント</param>
        /// <param name="face">フェイス</param>
        /// <param name="pos">位置</param>
        /// <param name="vec">法線</param>
        /// <param name="famSymbol">ファミリシンボル</param>
        /// <param name="stlDefKind">鉄骨部材種別</param>
        /// <param name="mat">材質</param>
        /// <param name="dAddVal1">追加値1</param>
        /// <param name="dAddVal2">追加値2</param>
        /// <param name="dAddVal3">追加値3</param>
        /// <returns></returns>
        public int CreateInstance(Document rvtDoc, Face face, XYZ pos, XYZ vec, FamilySymbol famSymbol,
            SteelDefine.FamilyKind stlDefKind, Material mat,
            double dAddVal1 = 0, double dAddVal2 = 0, double dAddVal3 = 0, double dAddVal4 = 0)
        {
            // Revit requires a family symbol to be active before it can be placed.
            if (!famSymbol.IsActive)
                famSymbol.Activate();

            try
            {
                // Places a face-based instance at pos, with vec as the reference direction. Both
                // an exception and a null result give code 1.
                FamilyInstance = rvtDoc.Create.NewFamilyInstance(face, pos, vec, famSymbol);
                if (FamilyInstance == null) return 1;
            }
            catch (Exception)
            {
                return 1;
            }

            // Codes are 1 when placement fails, 2 when the definition is missing or setting
            // parameters fails, and 0 otherwise. With code 2, the placed instance stays assigned
            // to FamilyInstance.
            Dictionary<string, string> dic = GetFamilyInstParamValue(stlDefKind, mat, dAddVal1, dAddVal2, dAddVal3, dAddVal4);
            if (dic == null) return 2;
            if (dic.Count() <= 0) return 0;

            // Parameters are written to this object's instance, with HeaderPlate as the log
            // header.
            if (!SteelCommonFuncs.SetParamaters(SteelLogOut.HeaderPlate, this, dic))
                return 2;

            return 0;
        }

        /// <summary>
        /// ダイレクトシェイプ作成（ポリゴン押出し形状）
        /// </summary>
        /// <param name="rvtDoc"></param>
        /// <param name="mate"></param>
        /// <param name="rvPoly">ポリゴン</param>
        /// <param name="dThick">押出し寸法</param>
        /// <param name="nExtrudFlg">押出し方向フラグ 0:z軸プラス方向 1:z軸マイナス方向</param>
        /// <param name="pos">配置点</param>
        /// <param name="vecX">x軸</param>
        /// <param name="vecY">y軸</param>
        /// <param name="vecExtrud">押出し方向</param>
        /// <param name="sMark">符号</param>
        /// <param name="trans"></param>
        /// <returns></returns>
        public int CreateDirectShape(Document rvtDoc, Material mate,
            RvPolygon rvPoly, double dThick,
            int nExtrudFlg, XYZ pos, XYZ vecX, XYZ vecY, XYZ vecExtrud, string sMark,
            Transaction trans = null)
        {
            // The wrapper creates elements in the structural connection plates category, inside
            // the supplied transaction when one is given.
            RvDirectShape rvDs = new RvDirectShape(rvtDoc,
                trans,
                "鉄骨ディテール生成", "Plate", null, null,
                BuiltInCategory.OST_StructConnectionPlates);

            // The material id is set only when a material is supplied. GetSteelMaterial below
            // still receives the possibly null material.
            if (mate != null)
                rvDs.MaterialId = mate.Id;

            DirectShape directShape = null;

            int nErr = rvDs.CreatePlatePolygon(
                ref directShape, rvPoly, dThick, nExtrudFlg,
                pos, vecX, vecY, vecExtrud, sMark);
            // Any non-zero error from the geometry call becomes 1.
            if (nErr != 0) return 1;

            Dictionary<string, string> dicParm = RvDirectShape.GetSharedParamValuePlatePoly(
                dThick,
                GetSteelMaterial(rvtDoc, mate), mate
                );

            // DirectShapeInstance is replaced only on success, so a failed call keeps the previous
            // shape.
            RvSharedParameter.Instance.SetParameter(directShape, dicParm, false);
            DirectShapeInstance = directShape;

            return 0;
        }

        /// <summary>
        /// ダイレクトシェイプ作成（押出し形状）
        /// </summary>
        /// <param name="rvtDoc"></param>
        /// <param name="mate">材質</param>
        /// <param name="dWidth">幅寸法</param>
        /// <param name="dHeight">高さ寸法</param>
        /// <param name="dThick">押出し寸法</param>
        /// <param name="nExtrudFlg">押出し方向フラグ 0:z軸プラス方向 1:z軸マイナス方向</param>
        /// <param name="pos">配置点</param>
        /// <param name="vecX">x軸</param>
        /// <param name="vecY">y軸</param>
        /// <param name="sMark">符号</param>        
        /// <param name="trans"></param>
        /// <param name="conerType"></param>
        /// <param name="dConerR"></param>
        /// <returns></returns>
        public int CreateDirectShape(Document rvtDoc, Material mate,
            double dWidth, double dHeight, double dThick,
            int nExtrudFlg, XYZ pos, XYZ vecX, XYZ vecY, string sMark,
            Transaction trans = null, 
            RvPolygon.VertexType conerType = RvPolygon.VertexType.POINT, double dConerR = 0
            )
        {
            // 押出し方向
            XYZ vecExtrud = vecX.CrossProduct(vecY).Normalize();
            // A flag of 2 reverses the extrusion direction and passes 0 to the creator. For
            // example, with vecX = (1,0,0) and vecY = (0,1,0) the direction (0,0,1) becomes
            // (0,0,-1). Any other flag is passed through unchanged with the unreversed direction.
            int nFlg = nExtrudFlg;
            if(nExtrudFlg == 2)
            {
                vecExtrud = vecExtrud.Negate();
                nFlg = 0;
            }

            RvDirectShape rvDs = new RvDirectShape(rvtDoc,
                trans,
                "鉄骨ディテール生成", "Plate", null, null,
                BuiltInCategory.OST_StructConnectionPlates);

            if (mate != null)
                rvDs.MaterialId = mate.Id;

            DirectShape directShape = null;

            // The corner type and radius are passed straight through to the rectangle creator.
            int nErr = rvDs.CreatePlateRectangle(
                ref directShape, dWidth, dHeight, dThick,
                nFlg, pos, vecX, vecY, vecExtrud, sMark, conerType, dConerR);
            if (nErr != 0) return 1;

            // The shared parameters record the thickness, width and height as given.
            Dictionary<string, string> dicParm = RvDirectShape.GetSharedParamValuePlateRect(
                dThick, dWidth, dHeight, 
                GetSteelMaterial(rvtDoc, mate), mate
                );

            RvSharedParameter.Instance.SetParameter(directShape, dicParm, false);
            DirectShapeInstance = directShape;

            return 0;
        }

        /// <summary>
        /// ダイレクトシェイプ作成（丸座板押出し形状）
        /// </summary>
        public int CreateRoundDirectShape(Document rvtDoc, Material mate,
            double dDiameterh, double dThick, int nExtrudFlg, 
            XYZ pos, XYZ vecX, XYZ vecY, 
            string sMark, Transaction trans = null)
        {
            // 押出し方向
            XYZ vecExtrud = vecX.CrossProduct(vecY).Normalize();
            // Flag 2 is handled the same way as in the rectangular overload: the direction is
            // reversed and flag 0 is used.
            int nFlg = nExtrudFlg;
            if (nExtrudFlg == 2)
            {
                vecExtrud = vecExtrud.Negate();
                nFlg = 0;
            }

            RvDirectShape rvDs = new RvDirectShape(rvtDoc,
                trans,
                "鉄骨ディテール生成", "Plate", null, null,
                BuiltInCategory.OST_StructConnectionPlates);

            if (mate != null)
                rvDs.MaterialId = mate.Id;

            DirectShape directShape = null;

            int nErr = rvDs.CreatePlateRound(ref directShape, dDiameterh, dThick,
                nFlg, pos, vecX, vecY, vecExtrud, sMark);
            if (nErr != 0) return 1;

            // The diameter is recorded as the width, with a height of 0.
            Dictionary<string, string> dicParm = RvDirectShape.GetSharedParamValuePlateRect(
                dThick, dDiameterh, 0, 
                GetSteelMaterial(rvtDoc, mate), mate
                );

            RvSharedParameter.Instance.SetParameter(directShape, dicParm, false);
            DirectShapeInstance = directShape;

            return 0;
        }

        /// <summary>
        /// ダイレクトシェイプ作成（押出し形状）
        /// </summary>
        /// <param name="rvtDoc"></param>
        /// <param name="mate">材質</param>
        /// <param name="dWidth">幅寸法</param>
        /// <param name="dHeight">高さ寸法</param>
        /// <param name="dThick">押出し寸法</param>
        /// <param name="nExtrudFlg">押出し方向フラグ 0:z軸プラス方向 1:z軸マイナス方向</param>
        /// <param name="dHenWidth">変更後幅寸法</param>
        /// <param name="dHenHeight">変更後高さ寸法</param>
        /// <param name="corner">角カット</param>
        /// <param name="pos">配置点</param>
        /// <param name="vecX">x軸</param>
        /// <param name="vecY">y軸</param>
        /// <param name="sMark">符号</param>        
        /// <param name="trans"></param>
        /// <returns></returns>
        public int CreateBaseDirectShape(Document rvtDoc, Material mate, double dWidth, double dHeight, double dThick,
            int nExtrudFlg, double dHenWidth, double dHenHeight, List<RvSteelSection.CornerCut> corner,
            XYZ pos, XYZ vecX, XYZ vecY, string sMark, Transaction trans = null)
        {
            // The extrusion direction is always the reversed normal of vecX and vecY. nExtrudFlg
            // is passed on unchanged, with no special case for 2.
            XYZ vecExtrud = vecX.CrossProduct(vecY).Normalize();
            vecExtrud = vecExtrud.Negate();

            int nErr = 0;
            RvDirectShape rvDs = new RvDirectShape(rvtDoc, trans,
                "鉄骨ディテール生成", "Plate", null, null,
                BuiltInCategory.OST_StructConnectionPlates);
            if (mate != null)
                rvDs.MaterialId = mate.Id;

            DirectShape directShape = null;

            // ベースプレート
            if (IsZero(dWidth) || IsZero(dHeight))
            {
                // A zero width or height selects a round plate whose diameter is the other
                // dimension. For example, width 0 and height 500 give a 500 diameter. If both are
                // zero, the height is used.
                double dVal = dWidth;
                if (IsZero(dWidth)) dVal = dHeight;

                nErr = rvDs.CreatePlateRound(ref directShape, dVal, dThick,
                    nExtrudFlg, pos, vecX, vecY, vecExtrud, sMark);
            }
            else
            {
                // The changed width, changed height and corner cut list are used only on the
                // rectangular path.
                nErr = rvDs.CreateBasePlate(ref directShape,
                    dWidth, dHeight, dHenWidth, dHenHeight, corner,
                    dThick, nExtrudFlg,
                    pos, vecX, vecY, vecExtrud, sMark);
            }
            if (nErr != 0) return 1;

            // The original width and height are recorded even on the round path, so one of them is
            // zero there.
            Dictionary<string, string> dicParm = RvDirectShape.GetSharedParamValuePlateRect(
                dThick, dWidth, dHeight,
                GetSteelMaterial(rvtDoc, mate), mate
                );

            RvSharedParameter.Instance.SetParameter(directShape, dicParm, false);
            DirectShapeInstance = directShape;

            return 0;
        }

        /// <summary>
        /// ダイレクトシェイプ作成（ひし形PLの場合）
        /// </summary>
        /// <param name="rvtDoc"></param>
        /// <param name="mate"></param>
        /// <param name="famInfo"></param>
        /// <param name="pos"></param>
        /// <param name="vecX"></param>
        /// <param name="vecY"></param>
        /// <param name="sMark"></param>
        /// <param name="trans"></param>
        /// <param name="dSwindAngle"></param>
        /// <returns></returns>
        public int CreatePzplDirectShape(Document rvtDoc, Material mate, 
            SteelFamilySymbolInfo famInfo, double dSwindAngle,
            XYZ pos, XYZ vecX, XYZ vecY,
            Transaction trans = null)
        {
            RvDirectShape rvDs = new RvDirectShape(rvtDoc, trans,
                "鉄骨ディテール生成", "Plate", null, null,
                BuiltInCategory.OST_StructConnectionPlates);
            if (mate != null)
                rvDs.MaterialId = mate.Id;

            // Unlike CreateBaseDirectShape, the extrusion direction here is not reversed.
            XYZ vecExtrud = vecX.CrossProduct(vecY).Normalize();

            SteelDefine.FamilyDefine famDefine = SteelDefine.Instance.GetFamilyDefine(famInfo.FamilyKind);
            // This lookup repeats the one in GetPzplDirectShapeInfo and returns -1 early.
            if (famDefine == null) return -1;

            double dBotWidth, dTopWidth, dRHeight, dLHeight, dAdjust, dThick;
            Dictionary<string, string> dicParm = null;
            int nErr = GetPzplDirectShapeInfo(rvtDoc, mate, famInfo,
                out dBotWidth, out dTopWidth, out dRHeight, out dLHeight, out dAdjust, out dThick,
                out dicParm);
            // Negative codes from the info read are passed back unchanged. A geometry failure
            // later returns 1.
            if (nErr < 0) return nErr;

            // スウィング角度に合わせて、原点を移動させる
            XYZ ptOri = pos;
            // A non-zero swing angle shifts the origin along vecY by half the thickness times tan
            // of the absolute angle, in radians. For example, thickness 12 and 0.5236 rad give 6 ×
            // 0.577 ≈ 3.46. The shift is positive whatever the sign of the angle.
            if (IsZero(dSwindAngle) == false)
            {
                double len = (dThick / 2) * Math.Tan(Math.Abs(dSwindAngle));
                ptOri = GetMovePoint(pos, vecY, len);
            }
            
            DirectShape directShape = null;
            // The extrusion flag is fixed at 1, and the family type name is used as the mark.
            nErr = rvDs.CreatePzPlate(ref directShape, dBotWidth, dTopWidth, dRHeight, dLHeight,
                dAdjust, dThick, 1,
                ptOri, vecX, vecY, vecExtrud, famInfo.FamilyType);
            if (nErr != 0) return 1;

            // The parameters written are those built by GetPzplDirectShapeInfo, including the PL
            // size text.
            RvSharedParameter.Instance.SetParameter(directShape, dicParm, false);
            DirectShapeInstance = directShape;

            return 0;
        }

        /// <summary>
        /// ダイレクトシェイプ作成
        /// </summary>
        /// <param name="rvtDoc"></param>
        /// <param name="dsType"></param>
        /// <param name="sMark"></param>
        /// <param name="pos"></param>
        /// <param name="vecX"></param>
        /// <param name="vecY"></param>
        /// <param name="dicParam"></param>
        /// <param name="trans"></param>
        /// <returns></returns>
        public int CreateDirectShape(Document rvtDoc, DirectShapeType dsType,
            string sMark, XYZ pos, XYZ vecX, XYZ vecY,
            Dictionary<string, string> dicParam,
            Transaction trans = null)
        {
            // The shape comes from an existing DirectShapeType at pos, oriented by vecX and vecY,
            // with dicParam applied by the wrapper.
            RvDirectShape rvDs = new RvDirectShape(rvtDoc, null);
            DirectShapeInstance = rvDs.CreateDirectShapeType(dsType, sMark, pos,
                vecX, vecY, dicParam);
            // DirectShapeInstance is overwritten even when creation fails, so after a failure it
            // is null.
            if(DirectShapeInstance == null) return 1;
            return 0;
        }
        #endregion
    }
}
