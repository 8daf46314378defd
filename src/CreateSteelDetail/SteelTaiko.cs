/*
 * Builds panel-zone steel pieces in a Revit document, either as face-hosted family instances or as
 * DirectShape elements. The static helpers look up the family definition for a FamilyKind in
 * SteelDefine and map dimension or material values to that family's parameter names.
 * GetDirectShapeInfo goes the other way: it reads stored values back from a SteelFamilySymbolInfo
 * to choose a section code, an ordered size list and shared-parameter values. The creation methods
 * feed those results into placement. Each creation method records the requested kind in
 * PanelZoneKind and stores the created element in the inherited FamilyInstance or
 * DirectShapeInstance.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace CreateSteelDetail
{
	/// <summary>
	/// 鉄骨柱脚按分クラス
	/// </summary>
	public class SteelTaiko : RvSteel.RvSteel
	{
		/// <summary>
		/// 単電柱脚の柱ファミリー種別
		/// </summary>
		public SteelDefine.FamilyKind PanelZoneKind { get; set; }

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public SteelTaiko() { FamilyInstance = null; }
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public SteelTaiko(FamilyInstance fmInst) : base(fmInst) { }

		/// <summary>
		/// ファミリーインスタンスの各パラメータ値を取得
		/// </summary>
		/// <param name="famName">[OUT]ファミリー名</param>
		/// <param name="stlDefKind">ファミリー定義種別</param>
		/// <param name="dWidth">幅</param>
		/// <param name="dHeight">せい</param>
		/// <param name="dThick">厚み</param>
		/// <param name="dLength">集中位置高さ</param>
		/// <param name="dFillet">フィレット半径</param>
		/// <param name="dUpSlopeWidth">上フランジ幅勾配</param>
		/// <param name="dUpSlopeHeight">上フランジ高さ勾配</param>
		/// <param name="dDnSlopeWidth">下フランジ幅勾配</param>
		/// <param name="dDnSlopeHeight">下フランジ高さ勾配</param>
		/// <param name="dAddVal1">Box/H/Pipe:偏心幅</param>
		/// <param name="dAddVal2">Box/H/Pipe:偏心せい</param>
		/// <param name="dAddVal3">H:内法幅</param>
		/// <param name="dAddVal4">未使用</param>
		/// <returns>ファミリーパラメータ一覧(Key:ファミリーパラメータ名 Value:値)</returns>
		/// <remarks>各デフォルト値は単位変換済みの値とする</remarks>
		public static Dictionary<string, RvCommon.RvCommonFuncs.ParamValue> GetFamilyParamValue(out string famName, SteelDefine.FamilyKind stlDefKind, double dWidth, double dHeight, double dThick, double dLength, double dFillet, double dUpSlopeWidth, double dUpSlopeHeight, double dDnSlopeWidth, double dDnSlopeHeight, double dAddVal1 = 0.0, double dAddVal2 = 0.0, double dAddVal3 = 0.0, double dAddVal4 = 0.0)
		{
			// The out parameter is assigned before the null check, so callers get an empty name
			// rather than an unassigned value when the kind has no definition.
			famName = "";

			// A kind with no definition yields null, not an empty dictionary, so callers can tell
			// "unknown kind" apart from "nothing to set".
			var fmDef = SteelDefine.Instance.GetFamilyDefine(stlDefKind);
			if (null == fmDef)
				return null;

			famName = fmDef.Name;

			// Keys are family parameter names and values are strings built with ToString. Two
			// ParamKeys resolving to the same name would make Add throw, so a definition is
			// expected to keep the names distinct.
			var paraList = new Dictionary<string, RvCommon.RvCommonFuncs.ParamValue>();

			// Each key is added only when the definition supplies a name for it, so the dictionary
			// holds only the parameters this family actually has.
			var paraName = fmDef.GetParameterName(SteelDefine.ParamKey.B, true);
			if (!string.IsNullOrEmpty(paraName))
				paraList.Add(paraName, new RvCommon.RvCommonFuncs.ParamValue(dWidth.ToString(), true));

			paraName = fmDef.GetParameterName(SteelDefine.ParamKey.A, true);
			if (!string.IsNullOrEmpty(paraName))
				paraList.Add(paraName, new RvCommon.RvCommonFuncs.ParamValue(dHeight.ToString(), true));

			paraName = fmDef.GetParameterName(SteelDefine.ParamKey.T, true);
			if (!string.IsNullOrEmpty(paraName))
				paraList.Add(paraName, new RvCommon.RvCommonFuncs.ParamValue(dThick.ToString(), true));

			paraName = fmDef.GetParameterName(SteelDefine.ParamKey.TAIKO_HEIGHT, true);
			if (!string.IsNullOrEmpty(paraName))
				paraList.Add(paraName, new RvCommon.RvCommonFuncs.ParamValue(dLength.ToString(), true));

			paraName = fmDef.GetParameterName(SteelDefine.ParamKey.R1, true);
			if (!string.IsNullOrEmpty(paraName))
				paraList.Add(paraName, new RvCommon.RvCommonFuncs.ParamValue(dFillet.ToString(), true));

			paraName = fmDef.GetParameterName(SteelDefine.ParamKey.TOP_SLOPE_W, true);
			if (!string.IsNullOrEmpty(paraName))
				paraList.Add(paraName, new RvCommon.RvCommonFuncs.ParamValue(dUpSlopeWidth.ToString(), true));

			paraName = fmDef.GetParameterName(SteelDefine.ParamKey.TOP_SLOPE_H, true);
			if (!string.IsNullOrEmpty(paraName))
				paraList.Add(paraName, new RvCommon.RvCommonFuncs.ParamValue(dUpSlopeHeight.ToString(), true));

			paraName = fmDef.GetParameterName(SteelDefine.ParamKey.BOTTOM_SLOPE_W, true);
			if (!string.IsNullOrEmpty(paraName))
				paraList.Add(paraName, new RvCommon.RvCommonFuncs.ParamValue(dDnSlopeWidth.ToString(), true));

			paraName = fmDef.GetParameterName(SteelDefine.ParamKey.BOTTOM_SLOPE_H, true);
			if (!string.IsNullOrEmpty(paraName))
				paraList.Add(paraName, new RvCommon.RvCommonFuncs.ParamValue(dDnSlopeHeight.ToString(), true));

			// Eccentricity offsets (dAddVal1, dAddVal2) apply only to the Box, H and Pipe kinds;
			// for other kinds those arguments are ignored.
			switch (stlDefKind)
			{
				case SteelDefine.FamilyKind.PzBox:
				case SteelDefine.FamilyKind.PzH:
				case SteelDefine.FamilyKind.PzPipe:
					paraName = fmDef.GetParameterName(SteelDefine.ParamKey.ECCENTRIC_W, true);
					if (!string.IsNullOrEmpty(paraName))
						paraList.Add(paraName, new RvCommon.RvCommonFuncs.ParamValue(dAddVal1.ToString(), true));

					paraName = fmDef.GetParameterName(SteelDefine.ParamKey.ECCENTRIC_H, true);
					if (!string.IsNullOrEmpty(paraName))
						paraList.Add(paraName, new RvCommon.RvCommonFuncs.ParamValue(dAddVal2.ToString(), true));
					break;
			}
			// Only the H kind also gets T2 from dAddVal3, which is placed after the eccentric
			// values set by the switch above.
			if (stlDefKind == SteelDefine.FamilyKind.PzH)
			{
				// H型柱の場合内法幅設定
				paraName = fmDef.GetParameterName(SteelDefine.ParamKey.T2, true);
				if (!string.IsNullOrEmpty(paraName))
					paraList.Add(paraName, new RvCommon.RvCommonFuncs.ParamValue(dAddVal3.ToString(), true));
			}

			// The result can be empty but not null once the definition was found.
			return paraList;
		}

		/// <summary>
		/// ファミリーインスタンスの各パラメータ値を取得
		/// </summary>
		/// <param name="stlDefKind">ファミリー定義種別</param>
		/// <param name="mat">材質要素</param>
		/// <param name="dAddVal1">PzB丸穴の径欠損率</param>
		/// <returns>ファミリーパラメータ一覧(Key:ファミリーパラメータ名 Value:値)</returns>
		public static Dictionary<string, string> GetFamilyInstParamValue(SteelDefine.FamilyKind stlDefKind, Material mat, double dAddVal1 = 0.0, double dAddVal2 = 0.0, double dAddVal3 = 0.0, double dAddVal4 = 0.0)
		{
			// Same lookup rule as GetFamilyParamValue: an unknown kind returns null, which
			// CreateInstance reports as a parameter failure (2).
			var fmDef = SteelDefine.Instance.GetFamilyDefine(stlDefKind);
			if (null == fmDef)
				return null;

			var paraList = new Dictionary<string, string>();

			var paraName = "";
			// The material is stored as its element id rendered to a string. When no material is
			// passed, the material parameter is left out entirely rather than cleared.
			if (null != mat)
			{
				paraName = fmDef.GetParameterName(SteelDefine.ParamKey.MATERIAL, true);
				if (!string.IsNullOrEmpty(paraName))
					paraList.Add(paraName, mat.Id.ToString());
			}

			// dAddVal1 is written to DIA_OFFSET only for PzBbox; the other additional values are
			// not read here.
			if (stlDefKind == SteelDefine.FamilyKind.PzBbox)
			{
				paraName = fmDef.GetParameterName(SteelDefine.ParamKey.DIA_OFFSET, true);
				if (!string.IsNullOrEmpty(paraName))
					paraList.Add(paraName, dAddVal1.ToString());
			}

			return paraList;
		}

		/// <summary>
		/// 直接体ファミリーシンボル情報を元に形状データを取得
		/// </summary>
		/// <param name="rvtDoc">ドキュメント</param>
		/// <param name="mate">材質要素</param>
		/// <param name="famInfo">ファミリー情報</param>
		/// <param name="code">セクションコード</param>
		/// <param name="size">形状サイズ</param>
		/// <param name="dicParam">共有パラメータ値</param>
		/// <returns>
		///		0:正常
		///		-1:異常
		/// </returns>
		public static int GetDirectShapeInfo(Document rvtDoc, Material mate, SteelFamilySymbolInfo famInfo, out RvCommon.RvSteelSection.SteelCode code, out List<double> size, out Dictionary<string, string> dicParam)
		{
			// The out values get defaults first so they are assigned on every early -1 return. Any
			// kind other than PzH or PzPipe keeps COLM and takes the COLM branch below.
			code = RvCommon.RvSteelSection.SteelCode.COLM;
			size = new List<double>();
			dicParam = new Dictionary<string, string>();

			// Every -1 below means a missing definition, a missing parameter name, or a null value
			// in famInfo.FamilyParam.
			var fmDef = SteelDefine.Instance.GetFamilyDefine(famInfo.FamilyKind);
			if (null == fmDef)
				return -1;

			if (famInfo.FamilyKind == SteelDefine.FamilyKind.PzH)
				// H形鋼
				code = RvCommon.RvSteelSection.SteelCode.H;
			else if(famInfo.FamilyKind == SteelDefine.FamilyKind.PzPipe)
				code = RvCommon.RvSteelSection.SteelCode.PIPE;

			RvCommon.RvCommonFuncs.ParamValue pv = null;

			// The TAIKO_HEIGHT value is read first but kept out of the size list. It becomes the
			// length shared parameter near the end.
			var paraName = fmDef.GetParameterName(SteelDefine.ParamKey.TAIKO_HEIGHT, true);
			if (string.IsNullOrEmpty(paraName))
				return -1;

			pv = famInfo.FamilyParam[paraName];
			if (null == pv)
				return -1;

			// Values are parsed back from the strings written by GetFamilyParamValue, so both
			// sides use the same ToString/Parse culture.
			double dTaikoHeight = double.Parse(pv.sValue);

			paraName = fmDef.GetParameterName(SteelDefine.ParamKey.A, true);
			if (string.IsNullOrEmpty(paraName))
				return -1;

			pv = famInfo.FamilyParam[paraName];
			if (null == pv)
				return -1;

			// A is always size[0]; the order of later entries depends on the code and decides
			// which index holds R1.
			size.Add(double.Parse(pv.sValue));

			// Pipe size is [A, T].
			if (code == RvCommon.RvSteelSection.SteelCode.PIPE)
			{
				paraName = fmDef.GetParameterName(SteelDefine.ParamKey.T, true);
				if (string.IsNullOrEmpty(paraName))
					return -1;

				pv = famInfo.FamilyParam[paraName];
				if (null == pv)
					return -1;

				size.Add(double.Parse(pv.sValue));
			}	
			else if (code == RvCommon.RvSteelSection.SteelCode.H)
			{
				// H size is [A, B, T, T2, R1], so R1 lands at index 4.
				paraName = fmDef.GetParameterName(SteelDefine.ParamKey.B, true);
				if (string.IsNullOrEmpty(paraName))
					return -1;

				pv = famInfo.FamilyParam[paraName];
				if (null == pv)
					return -1;

				size.Add(double.Parse(pv.sValue));

				paraName = fmDef.GetParameterName(SteelDefine.ParamKey.T, true);
				if (string.IsNullOrEmpty(paraName))
					return -1;

				pv = famInfo.FamilyParam[paraName];
				if (null == pv)
					return -1;

				size.Add(double.Parse(pv.sValue));

				paraName = fmDef.GetParameterName(SteelDefine.ParamKey.T2, true);
				if (string.IsNullOrEmpty(paraName))
					return -1;

				pv = famInfo.FamilyParam[paraName];
				if (null == pv)
					return -1;

				size.Add(double.Parse(pv.sValue));

				paraName = fmDef.GetParameterName(SteelDefine.ParamKey.R1, true);
				if (string.IsNullOrEmpty(paraName))
					return -1;

				pv = famInfo.FamilyParam[paraName];
				if (null == pv)
					return -1;

				size.Add(double.Parse(pv.sValue));

				// When IsZero reports R1 as zero, the section is reclassified from H to BH, which
				// changes both the geometry code and the mark prefix.
				if (RvGeom.RvGeomFuncs.IsZero(size[4]))
					code = RvCommon.RvSteelSection.SteelCode.BH;
			}
			else if (code == RvCommon.RvSteelSection.SteelCode.COLM)
			{
				// COLM size is [A, B, T, R1], so R1 lands at index 3.
				paraName = fmDef.GetParameterName(SteelDefine.ParamKey.B, true);
				if (string.IsNullOrEmpty(paraName))
					return -1;

				pv = famInfo.FamilyParam[paraName];
				if (null == pv)
					return -1;

				size.Add(double.Parse(pv.sValue));

				paraName = fmDef.GetParameterName(SteelDefine.ParamKey.T, true);
				if (string.IsNullOrEmpty(paraName))
					return -1;

				pv = famInfo.FamilyParam[paraName];
				if (null == pv)
					return -1;

				size.Add(double.Parse(pv.sValue));

				paraName = fmDef.GetParameterName(SteelDefine.ParamKey.R1, true);
				if (string.IsNullOrEmpty(paraName))
					return -1;

				pv = famInfo.FamilyParam[paraName];
				if (null == pv)
					return -1;

				size.Add(double.Parse(pv.sValue));

				// When IsZero reports R1 as zero here, the code becomes BBOX; otherwise it stays
				// COLM.
				if (RvGeom.RvGeomFuncs.IsZero(size[3]))
					code = RvCommon.RvSteelSection.SteelCode.BBOX;
			}

			// Joins the sizes with "x", each formatted with at most one decimal place. For
			// example, [300, 150, 6.5, 9, 0] gives "300x150x6.5x9x0".
			var sbSize = new StringBuilder();
			foreach (var item in size)
			{
				if (sbSize.Length > 0)
					sbSize.Append("x");

				sbSize.AppendFormat("{0}", item.ToString("0.#"));
			}
			// The mark is the code name, a hyphen, then the joined sizes. With the H example above
			// and R1 zero, the code is BH and the mark is "BH-300x150x6.5x9x0".
			var sMark = string.Format("{0}-{1}", code.ToString(), sbSize.ToString());

			// Builds the shared-parameter set from the mark and the steel material; the remaining
			// arguments are passed as zeros and empty strings.
			dicParam = RvCommon.RvDirectShape.GetSharedParamValue(sMark, SteelCommonFuncs.GetSteelMaterial(rvtDoc, mate), 0.0, "", "", "", "", "", 0.0);
			// These two calls update the same dictionary by ref. They add the TAIKO_HEIGHT value
			// as the length and then the material entries.
			RvCommon.RvDirectShape.GetSharedParamValueLen(dTaikoHeight, ref dicParam);
			RvCommon.RvDirectShape.GetSharedParamValueMaterial(mate, ref dicParam);

			return 0;
		}

		/// <summary>
		///	単電柱脚按分モデル生成をファミリーインスタンス配置にて実施する
		/// </summary>
		/// <param name="rvtDoc">ドキュメントオブジェクト</param>
		/// <param name="face">配置ファミリー配置面</param>
		/// <param name="pos">挿入座標</param>
		/// <param name="vec">挿入方向</param>
		/// <param name="famSymbol">ファミリーシンボル要素</param>
		/// <param name="stlDefKind">ファミリー定義種別</param>
		/// <param name="mat">材質要素</param>
		/// <param name="dAddVal1">付加値1</param>
		/// <param name="dAddVal2">付加値2</param>
		/// <param name="dAddVal3">付加値3</param>
		/// <param name="dAddVal4">付加値4</param>
		/// <returns>
		///		0:正常
		///		1:ファミリーインスタンス生成失敗
		///		2:パラメータ値設定失敗
		/// </returns>
		public int CreateInstance(Document rvtDoc, Face face, XYZ pos, XYZ vec, FamilySymbol famSymbol, SteelDefine.FamilyKind stlDefKind, Material mat, double dAddVal1 = 0.0, double dAddVal2 = 0.0, double dAddVal3 = 0.0, double dAddVal4 = 0.0)
		{
			// The symbol is activated before placement, because Revit requires an active
			// FamilySymbol for NewFamilyInstance.
			if (false == famSymbol.IsActive)
			{
				famSymbol.Activate();
			}

			// The kind is recorded before placement, so PanelZoneKind reflects the last request
			// even when creation fails.
			PanelZoneKind = stlDefKind;
			// ファミリーインスタンス生成
			try
			{
				// Any exception from placement, as well as a null result, is reported as code 1.
				FamilyInstance = rvtDoc.Create.NewFamilyInstance(face, pos, vec, famSymbol);

				if (null == FamilyInstance)
					return 1;
			}
			catch (Exception)
			{
				return 1;
			}

			// 寸法以外の部材の各パラメータ値取得
			var paraList = GetFamilyInstParamValue(PanelZoneKind, mat, dAddVal1, dAddVal2, dAddVal3, dAddVal4);
			// When the lookup succeeds but the list is empty, the method returns 0 without calling
			// SetParamaters.
			if (null == paraList)
				return 2;

			// ファミリーインスタンスの各パラメータ値設定
			if (paraList.Count() <= 0)
				return 0;
			// Parameter writes go through the shared helper under the Pz log header, acting on
			// this object's FamilyInstance.
			if (false == SteelCommonFuncs.SetParamaters(SteelLogOut.HeaderPz, this, paraList))
				return 2;

			return 0;
		}

		/// <summary>
		/// 直接体ファミリーシンボル情報から直接体生成
		/// </summary>
		/// <param name="rvtDoc">ドキュメントオブジェクト</param>
		/// <param name="mate">材質要素</param>
		/// <param name="famInfo">ファミリー情報</param>
		/// <param name="stlDefKind">ファミリー定義種別</param>
		/// <param name="topVec">上端通り芯のベクトル</param>
		/// <param name="startPnt">始端</param>
		/// <param name="endPnt">終端</param>
		/// <param name="startCutNorm">始端切断基準面法線</param>
		/// <param name="endCutNorm">終端切断基準面法線</param>
		/// <param name="trans">トランザクション</param>
		/// <returns>
		///		0:正常
		///		1:直接体生成失敗
		///		-1:形状データ取得失敗
		/// </returns>
		public int CreateDirectShape(Document rvtDoc, Material mate, SteelFamilySymbolInfo famInfo, SteelDefine.FamilyKind stlDefKind, XYZ topVec, XYZ startPnt, XYZ endPnt, XYZ startCutNorm = null, XYZ endCutNorm = null, Transaction trans = null)
		{
			// The helper is created with the caller's transaction (possibly null) and the
			// structural-connections category. The material id is set on it before geometry is
			// built.
			var drctShape = new RvCommon.RvDirectShape(rvtDoc, trans, "鉄骨ディテール生成", "Steel", null, null, BuiltInCategory.OST_StructConnections);
			if (null != mate)
				drctShape.MaterialId = mate.Id;

			PanelZoneKind = stlDefKind;

			RvCommon.RvSteelSection.SteelCode code;
			List<double> size;
			Dictionary<string, string> dicParam;
			// A negative result from GetDirectShapeInfo (-1) is passed through unchanged, which
			// keeps it distinct from the creation failure code 1.
			int res = GetDirectShapeInfo(rvtDoc, mate, famInfo, out code, out size, out dicParam);
			if (res < 0)
				return res;
				
			DirectShape drctSteel = null;
			// Geometry comes from the section code and size list, swept between startPnt and
			// endPnt and oriented by topVec. The optional normals control the end cuts.
			res = drctShape.CreateSteel(ref drctSteel, code, size, topVec, startPnt, endPnt, startCutNorm, endCutNorm, famInfo.FamilyType);
			if (0 != res)
				return 1;

			// パラメータ値設定
			RvCommon.RvSharedParameter.Instance.SetParameter(drctSteel, dicParam, false);

			// DirectShapeInstance is assigned only after creation succeeded and the shared
			// parameters were applied.
			DirectShapeInstance = drctSteel;

			return 0;
		}

		/// <summary>
		/// 鉄骨柱脚按分モデルを直接体で作成
		/// </summary>
		/// <param name="rvtDoc">ドキュメントオブジェクト</param>
		/// <param name="dsType">直接体タイプ</param>
		/// <param name="stlDefKind">ファミリー定義種別</param>
		/// <param name="sMark">マーク値</param>
		/// <param name="pos">挿入座標</param>
		/// <param name="vecX">ワークプレーンX方向</param>
		/// <param name="vecY">ワークプレーンY方向</param>
		/// <param name="dicParam">付与された共有パラメータ情報</param>
		/// <param name="trans">トランザクション</param>
		/// <returns>
		///		0:正常
		///		1:直接体生成失敗
		/// </returns>
		public int CreateDirectShape(Document rvtDoc, DirectShapeType dsType, SteelDefine.FamilyKind stlDefKind, string sMark, XYZ pos, XYZ vecX, XYZ vecY, Dictionary<string, string> dicParam, Transaction trans = null)
		{
			// This overload builds no geometry itself. It places an instance of an existing
			// DirectShapeType at pos, oriented by the work-plane X and Y vectors.
			PanelZoneKind = stlDefKind;

			// The helper is constructed with no transaction and empty name strings; only the
			// category matches the other overload.
			var drctShape = new RvCommon.RvDirectShape(rvtDoc, null, "", "", null, null, BuiltInCategory.OST_StructConnections);

			// 直接体型生成
			DirectShapeInstance = drctShape.CreateDirectShapeType(dsType, sMark, pos, vecX, vecY, dicParam, true);
			// A null result from CreateDirectShapeType is the only failure reported, as 1.
			if (null == DirectShapeInstance)
				return 1;

			return 0;
		}
	}
}
