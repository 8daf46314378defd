/*
 * Wraps one bolt element on the RvSteel base, either as a family instance placed on a plate face
 * or as a direct shape. CreateInstance places the family instance, records its kind and then
 * writes thickness and material parameters. The two CreateDirectShape overloads build geometry
 * through RvDirectShape, one from a prepared type and one from bolt dimensions.
 * GetFamilyParamValue prepares family type values before placement, and GetModelPropParamValue
 * reads shared parameters back from a direct shape. The recorded kind stays Unknown for direct
 * shapes and for instances whose family has no definition.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using RvCommon;

namespace CreateSteelDetail
{
    /// <summary>
    /// ボルト(高力ボルト・アンカーボルト)のモデルクラス。
    /// ファミリインスタンス、またはダイレクトシェイプとして作成する
    /// </summary>
    public class SteelBolt : RvSteel.RvSteel
    {
        /// <summary>
        /// Set by the instance constructor from the family definition and by CreateInstance after a
        /// successful placement; nothing else here changes it.
        /// </summary>
        private SteelDefine.FamilyKind m_boltKind = SteelDefine.FamilyKind.FamilyKind_Unknown;

        /// <summary>
        /// ボルトの鉄骨種別(ファミリで作成した場合の種別。ダイレクトシェイプは不明)
        /// </summary>
        public SteelDefine.FamilyKind BoltKind
        {
            get { return m_boltKind; }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SteelBolt()
        {
        }

        /// <summary>
        /// コンストラクタ(ボルトのファミリインスタンス)
        /// </summary>
        public SteelBolt(FamilyInstance fmInst) : base(fmInst)
        {
            // A null instance or a family with no definition leaves the kind Unknown rather than
            // failing.
            SteelDefine.FamilyDefine def = fmInst == null ? null : SteelDefine.Instance.GetFamilyDefine(fmInst);
            if (def != null)
            {
                m_boltKind = def.FamilyKind;
            }
        }

        /// <summary>
        /// コンストラクタ(ボルトのダイレクトシェイプ)
        /// </summary>
        public SteelBolt(DirectShape dShape) : base(dShape)
        {
        }

        /// <summary>
        /// ボルト(アンカーボルト)のファミリタイプのパラメータ値。径(ファミリタイプのパラメータ)は径区分のタイプ、長さは指定の値
        /// </summary>
        /// <param name="famName">[out]ファミリ名</param>
        /// <param name="kind">ボルトの鉄骨種別</param>
        /// <param name="dLeng">ボルトの長さ(mm)</param>
        /// <param name="keiSymbolId">径区分のファミリタイプ(入れ子のファミリのタイプ)</param>
        /// <returns>パラメータ値(ファミリ定義がない場合null)</returns>
        public static Dictionary<string, RvCommonFuncs.ParamValue> GetFamilyParamValue(out string famName, SteelDefine.FamilyKind kind, double dLeng, ElementId keiSymbolId)
        {
            // famName is cleared first so that a null return still leaves the out value defined.
            famName = string.Empty;
            SteelDefine.FamilyDefine def = SteelDefine.Instance.GetFamilyDefine(kind);
            if (def == null)
            {
                return null;
            }
            famName = def.Name;
            Dictionary<string, RvCommonFuncs.ParamValue> dic = new Dictionary<string, RvCommonFuncs.ParamValue>();
            // Only keys the family definition maps get an entry. An unmapped diameter key or a
            // null symbol id leaves the diameter out, so the dictionary may be empty.
            string sKeyD = def.GetParameterName(SteelDefine.ParamKey.D, true);
            if (!string.IsNullOrEmpty(sKeyD) && keiSymbolId != null)
            {
                // The diameter is given as the nested type's element id in text and flagged false.
                // The length below is flagged true, the same length flag SteelBrace.GetTypeValues
                // passes for its dimensions.
                dic[sKeyD] = new RvCommonFuncs.ParamValue(keiSymbolId.Value.ToString(), false);
            }
            string sKeyL = def.GetParameterName(SteelDefine.ParamKey.BOLT_LEN, true);
            if (!string.IsNullOrEmpty(sKeyL))
            {
                dic[sKeyL] = new RvCommonFuncs.ParamValue(dLeng.ToString(), true);
            }
            return dic;
        }

        /// <summary>
        /// ボルトのファミリインスタンスを面に配置する
        /// </summary>
        /// <param name="rvtDoc">ドキュメント</param>
        /// <param name="face">ボルトを配置する面(板の面)</param>
        /// <param name="pos">配置点(フィート)</param>
        /// <param name="vec">参照方向</param>
        /// <param name="famSymbol">ボルトのファミリシンボル</param>
        /// <param name="stlDefKind">鉄骨種別(HTB・ANC等)</param>
        /// <param name="mat">材質(null可)</param>
        /// <param name="dBoltLength">ボルト長さ算出用の厚さ(mm)</param>
        /// <param name="dOffset">配置点から面の法線方向へずらす距離(mm)</param>
        /// <param name="bFlip">面の裏側へ向ける場合true</param>
        /// <returns>0:正常 1:配置できない 2:パラメータの設定に失敗</returns>
        public int CreateInstance(Document rvtDoc, Face face, XYZ pos, XYZ vec, FamilySymbol famSymbol,
            SteelDefine.FamilyKind stlDefKind, Material mat, double dBoltLength, double dOffset = 0, bool bFlip = false)
        {
            // Return code 1 covers every placement failure: a missing face or symbol, a null
            // instance, or any exception thrown by NewFamilyInstance.
            if (face == null || famSymbol == null)
            {
                return 1;
            }
            // Revit requires a family symbol to be active before an instance of it can be placed.
            if (!famSymbol.IsActive)
            {
                famSymbol.Activate();
            }

            XYZ location = pos;
            PlanarFace planar = face as PlanarFace;
            // The offset applies only on planar faces with a nonzero offset; on curved faces pos
            // is used as given. Example: dOffset 10 mm with bFlip false moves the point about
            // 0.0328 ft along the face normal.
            if (planar != null && !RvGeom.RvGeomFuncs.IsZero(dOffset))
            {
                XYZ normal = bFlip ? planar.FaceNormal.Negate() : planar.FaceNormal;
                location = pos + normal * RvGeom.RvGeomFuncs.MmToFeet(dOffset);
            }
            // bFlip reverses the reference direction as well as the offset normal, so a flipped
            // bolt faces the back of the plate.
            XYZ refDir = bFlip ? vec.Negate() : vec;
            try
            {
                FamilyInstance = rvtDoc.Create.NewFamilyInstance(face, location, refDir, famSymbol);
                if (FamilyInstance == null)
                {
                    return 1;
                }
            }
            catch (Exception)
            {
                return 1;
            }
            // The kind is recorded only once the instance exists, so a failed placement keeps the
            // previous kind.
            m_boltKind = stlDefKind;

            // ボルト長さ算出用の厚さと材質を設定する
            Dictionary<string, string> dic = SteelPlate.GetFamilyInstParamValue(stlDefKind, mat);
            // Code 2 means the instance already exists in the document but its parameters were not
            // written.
            if (dic == null)
            {
                return 2;
            }
            string sParam = SteelDefine.Instance.GetFamilyDefine(stlDefKind).GetParameterName(SteelDefine.ParamKey.BOLT_LEN, true);
            if (!string.IsNullOrEmpty(sParam))
            {
                dic.Add(sParam, dBoltLength.ToString());
            }
            // With nothing to write, placement alone counts as success.
            if (dic.Count <= 0)
            {
                return 0;
            }
            // Parameters are written under the splice log header, and any failure reported by
            // SetParamaters becomes code 2.
            return SteelCommonFuncs.SetParamaters(SteelLogOut.HeaderSplice, this, dic) ? 0 : 2;
        }

        /// <summary>
        /// ボルトのダイレクトシェイプタイプを配置する
        /// </summary>
        /// <param name="rvtDoc">ドキュメント</param>
        /// <param name="dsType">ボルトのダイレクトシェイプタイプ</param>
        /// <param name="sMark">符号(タイプID)</param>
        /// <param name="pos">配置点</param>
        /// <param name="vecX">X軸</param>
        /// <param name="vecY">Y軸</param>
        /// <param name="vecExtrud">押出し方向(軸方向)</param>
        /// <param name="dicParam">共有パラメータ</param>
        /// <param name="bMmToFeet">配置点がmmの場合true(フィートの場合false)</param>
        /// <param name="trans">トランザクション(警告を抑止する場合に指定)</param>
        /// <returns>0:正常 1:作成できない</returns>
        public int CreateDirectShape(Document rvtDoc, DirectShapeType dsType, string sMark,
            XYZ pos, XYZ vecX, XYZ vecY, XYZ vecExtrud, Dictionary<string, string> dicParam,
            bool bMmToFeet = false, Transaction trans = null)
        {
            if (dsType == null)
            {
                return 1;
            }
            // trans is handed to RvDirectShape for warning suppression, per the parameter note.
            // bMmToFeet tells it whether pos is in mm or feet.
            RvDirectShape rvDs = new RvDirectShape(rvtDoc, trans);
            // DirectShapeInstance is overwritten even on failure, so after a return of 1 it is
            // null.
            DirectShapeInstance = rvDs.CreateDirectShapeType(dsType, sMark, pos, vecX, vecY, vecExtrud, dicParam, bMmToFeet);
            if (DirectShapeInstance == null)
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// ボルト形状(頭部・軸・ナット)を押し出してダイレクトシェイプを作成する
        /// </summary>
        /// <param name="rvtDoc">ドキュメント</param>
        /// <param name="dDiameter">ボルト径(mm)</param>
        /// <param name="dLength">ボルト長さ算出用の厚さ(mm)</param>
        /// <param name="nBoltType">ボルトのタイプ</param>
        /// <param name="sMark">符号</param>
        /// <param name="pos">配置点(フィート)</param>
        /// <param name="vecX">X軸</param>
        /// <param name="vecY">Y軸</param>
        /// <param name="vecExtrud">押出し方向(軸方向)</param>
        /// <param name="dicParam">共有パラメータ</param>
        /// <param name="trans">トランザクション(警告を抑止する場合に指定)</param>
        /// <returns>0:正常 1:作成できない</returns>
        public int CreateDirectShape(Document rvtDoc, double dDiameter, double dLength, int nBoltType, string sMark,
            XYZ pos, XYZ vecX, XYZ vecY, XYZ vecExtrud, Dictionary<string, string> dicParam, Transaction trans = null)
        {
            RvDirectShape rvDs = new RvDirectShape(rvtDoc, trans);
            DirectShape directShape = null;
            // CreateBoltShape fills directShape through the ref argument; if no shape is made, it
            // stays null.
            rvDs.CreateBoltShape(ref directShape, nBoltType, rvtDoc, pos, vecX, vecY, vecExtrud,
                dDiameter, dLength, 0.0, sMark, true);
            if (directShape == null)
            {
                return 1;
            }
            // Shared parameters are written before DirectShapeInstance is assigned. On the failure
            // return above, the previous DirectShapeInstance is kept.
            if (dicParam != null && dicParam.Count > 0)
            {
                RvSharedParameter.Instance.SetParameter(directShape, dicParam, false);
            }
            DirectShapeInstance = directShape;
            return 0;
        }

        /// <summary>
        /// ダイレクトシェイプのボルトのモデルプロパティー(共有パラメータ)を取得する
        /// </summary>
        /// <param name="sKikaku">[out]規格</param>
        /// <param name="sMaterial">[out]材質</param>
        /// <param name="dDiameter">[out]ボルト径(mm)</param>
        /// <param name="dWeight">[out]重量</param>
        /// <returns>ダイレクトシェイプがない場合false</returns>
        public bool GetModelPropParamValue(out string sKikaku, out string sMaterial, out double dDiameter, out double dWeight)
        {
            // All out values are defaulted first, so a missing shape or a missing parameter yields
            // empty strings and zeros.
            sKikaku = string.Empty;
            sMaterial = string.Empty;
            dDiameter = 0;
            dWeight = 0;
            if (IsDirectShapeNull())
            {
                return false;
            }

            Parameter param;
            // A GetParameter result of 0 is treated as found. The four values are read
            // independently, so one missing parameter does not stop the others, and the method
            // still returns true.
            if (RvSharedParameter.Instance.GetParameter(DirectShapeInstance, RvSharedParameter.ParameterKey.Kikaku, out param) == 0
                && param != null && param.AsString() != null)
            {
                sKikaku = param.AsString();
            }
            if (RvSharedParameter.Instance.GetParameter(DirectShapeInstance, RvSharedParameter.ParameterKey.Material, out param) == 0
                && param != null)
            {
                // Material may be stored as a material element id, which is resolved to its name,
                // or as plain text.
                sMaterial = param.StorageType == StorageType.ElementId
                    ? RvMaterialManager.GetMaterialName(DirectShapeInstance.Document, param.AsElementId())
                    : (param.AsString() ?? string.Empty);
            }
            if (RvSharedParameter.Instance.GetParameter(DirectShapeInstance, RvSharedParameter.ParameterKey.BoltKei, out param) == 0
                && param != null)
            {
                // 径はフィートで保存されている
                dDiameter = RvGeom.RvGeomFuncs.FeetToMm(GetParamDouble(param));
            }
            if (RvSharedParameter.Instance.GetParameter(DirectShapeInstance, RvSharedParameter.ParameterKey.Weight, out param) == 0
                && param != null)
            {
                // Weight is returned as stored, with no unit conversion, unlike the diameter.
                dWeight = GetParamDouble(param);
            }
            return true;
        }

        /// <summary>
        /// 実数または文字列のパラメータの値を取得する
        /// </summary>
        private static double GetParamDouble(Parameter param)
        {
            // Double parameters are read directly; anything else is parsed as invariant-culture
            // text, and null or unparsable text gives 0. Example: "16.5" gives 16.5, while "16,5"
            // fails because thousands separators are not allowed by NumberStyles.Float, giving 0.
            if (param.StorageType == StorageType.Double)
            {
                return param.AsDouble();
            }
            double dValue;
            return double.TryParse(param.AsString(), System.Globalization.NumberStyles.Float,
                System.Globalization.CultureInfo.InvariantCulture, out dValue) ? dValue : 0;
        }
    }
}
