/*
 * Places a ready-made steel column base family under an existing RvSteelColm and reads its anchor
 * and maker data. CreateInstanceBaseReadyMade takes the column's base point from GetColmPoint(0),
 * places a one-level-based family at that plan position on the given level, and returns a numeric
 * status. CreateInstanceHiBase runs that placement without regenerating, applies parameter values
 * supplied by RvSteelReadyMadeManager, then regenerates once. The getters read anchor and maker
 * parameters from the placed instance and convert lengths from feet to millimetres.
 */
using System;
using Autodesk.Revit.DB;
using RvCommon;
using RvGeom;
using System.Collections.Generic;

namespace RvSteel
{
    /// <summary>
    /// 鉄骨柱脚クラス
    /// </summary>
    public class RvSteelColmBase : RvSteel
    {
        /// <summary>
        /// Type reads and writes m_nType, which starts at -1; nothing in this class reads it.
        /// </summary>
        public int Type
        {
            get { return m_nType; }
            set { m_nType = value; }
        }

        /// <summary>
        /// 柱
        /// </summary>
        Autodesk.Revit.DB.Structure.StructuralType structuralType = Autodesk.Revit.DB.Structure.StructuralType.Column;

        private int m_nType = -1;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RvSteelColmBase()
        {
        }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="fmInst"></param>
        public RvSteelColmBase(FamilyInstance fmInst)
            : base(fmInst)
        {
        }
        /// <summary>
        /// インスタンスの生成
        /// </summary>
        /// <param name="rvtDoc"></param>
        /// <param name="fmSymbol"></param>
        /// <param name="fmColm"></param>
        /// <param name="baseLevel"></param>
        /// <returns></returns>
        public bool CreateInstanceBasePL(Document rvtDoc, FamilySymbol fmSymbol, FamilyInstance fmColm, Level baseLevel)
        {
            return true;
        }
        /// <summary>
        /// インスタンスの生成
        /// </summary>
        /// <param name="rvtDoc"></param>
        /// <param name="fmSymbol"></param>
        /// <param name="steelColm"></param>
        /// <param name="baseLevel"></param>
        /// <param name="bRegene"></param>
        /// <returns></returns>
        public int CreateInstanceBaseReadyMade(Document rvtDoc, FamilySymbol fmSymbol, RvSteelColm steelColm, Level baseLevel, bool bRegene = true )
        {
            // Status codes: 0 on success, 1 when the column has no transform, location or base
            // point, -1 when the family is not one-level-based, and 2 when creation yields no
            // instance.
            Transform transfm = steelColm.GetTransform();
            Location location = steelColm.GetLocation();
            XYZ ptBase = steelColm.GetColmPoint(0);

            if (transfm == null || location == null || ptBase == null)
                return 1;
            // The column's base point becomes the transform origin, and only its X and Y are used
            // below.
            transfm.Origin = ptBase;

            if (fmSymbol.Family.FamilyPlacementType == FamilyPlacementType.OneLevelBased)
            {
                // Z is forced to 0 so the height comes from baseLevel; for example, a column base
                // at (5, 8, 12.3) is placed at (5, 8, 0) on that level.
                XYZ ptPill = new XYZ(transfm.Origin.X, transfm.Origin.Y, 0.0);
                
                if (!fmSymbol.IsActive)
                    fmSymbol.Activate();

                FamilyInstance = rvtDoc.Create.NewFamilyInstance(ptPill, fmSymbol, baseLevel, structuralType);
                if (FamilyInstance == null)
                    return 2;
            }
            else
                return -1;

            // Passing bRegene false defers regeneration; CreateInstanceHiBase does this so it
            // regenerates only once, after writing its parameters.
            if (bRegene)
                rvtDoc.Regenerate();

            return 0;
        }
        /// <summary>
        /// インスタンスの生成
        /// </summary>
        /// <param name="rvtDoc"></param>
        /// <param name="fmSymbol"></param>
        /// <param name="steelColm"></param>
        /// <param name="baseLevel"></param>
        /// <param name="anchorLeng"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        public int CreateInstanceHiBase(Document rvtDoc, FamilySymbol fmSymbol, RvSteelColm steelColm, Level baseLevel, double anchorLeng, double offset)
        {
            // A nonzero placement status is returned unchanged, and no parameters are written in
            // that case.
            int nRet = CreateInstanceBaseReadyMade(rvtDoc, fmSymbol, steelColm, baseLevel, false);
            if (nRet != 0)
                return nRet;

            // HiベースのアンカーＭ寸法設定
            Dictionary<string, string> keyValues = RvSteelReadyMadeManager.Instance.GetHiBaseParamValue(steelColm.FamilyInstance, anchorLeng, offset);
            // Name-keyed values are computed by RvSteelReadyMadeManager from the column instance,
            // anchor length and offset, then written through the inherited dictionary overload.
            SetParamaters(keyValues);

            rvtDoc.Regenerate();
            return 0;
        }
        /// <summary>
        /// パラメータ設定
        /// </summary>
        /// <param name="baseLevel">脚レベル</param>
        /// <param name="topLevel">頭レベル</param>
        public void SetParamaters(Level baseLevel, Level topLevel, double ofsStart = 0, double ofsEnd = 0)
        {
            if (FamilyInstance == null)
                return;

            // Each level parameter is written only if the instance has it; baseLevel and topLevel
            // must be non-null whenever it does.
            Parameter param = FamilyInstance.get_Parameter(BuiltInParameter.FAMILY_BASE_LEVEL_PARAM);
            if (param != null)
            {
				ElementId idLevel = baseLevel.Id;
				param.Set(idLevel);
            }

            param = FamilyInstance.get_Parameter(BuiltInParameter.FAMILY_TOP_LEVEL_PARAM);
            if (param != null)
            {
				ElementId idLevel = topLevel.Id;
				param.Set(idLevel);
            }
            // オフセット0
            param = FamilyInstance.get_Parameter(BuiltInParameter.FAMILY_BASE_LEVEL_OFFSET_PARAM);
            // Both level offsets are written as 0.0.
            if (param != null)
            {
                param.Set(0.0);
            }
			param = FamilyInstance.get_Parameter(BuiltInParameter.FAMILY_TOP_LEVEL_OFFSET_PARAM);
			if (param != null)
			{
				param.Set(0.0);
			}

        }
        /// <summary>
        /// アンカー長さ取得
        /// </summary>
        /// <returns>アンカー長さ</returns>
        public double GetHiBaseAnchorLeng()
        {
            double dRet = 0.0;

            // The parameter is looked up by the ANCHOR_LENG key name and converted from feet to
            // millimetres; the result is 0 when it is missing.
            Parameter param = RvSteelReadyMadeManager.Instance.GetHiBaseParameter(FamilyInstance, RvSteelReadyMadeHiBase.ParamKey.ANCHOR_LENG.ToString());
            if (param != null)
                dRet = param.AsDouble().FeetToMm();

            return dRet;
        }
		/// <summary>
		/// アンカーボルトのサイズ取得
		/// </summary>
		/// <returns>アンカー径</returns>
        public double GetHiBaseAnchorKei()
		{
            double dRet = 0.0;
            string sVal = string.Empty;

			Parameter param = RvSteelReadyMadeManager.Instance.GetHiBaseParameter(FamilyInstance, RvSteelReadyMadeHiBase.ParamKey.ANCHOR_BOLT.ToString());
			if (param != null)
			{
                // A double-valued parameter is returned converted to millimetres. Other non-string
                // types leave sVal empty, which gives 0 below.
                if (param.StorageType == StorageType.String)
                    sVal = param.AsString();

                else if (param.StorageType == StorageType.Double)
                    return RvGeomFuncs.FeetToMm(param.AsDouble());

                if (sVal == null)
		            return 0.0;

	            // Text is split on 'M'; for example, "M16" gives "" and "16", so 16. Text without
	            // exactly one 'M' gives 0, and a non-numeric remainder makes double.Parse throw.
	            string[] sDivVal = sVal.Split('M');
	            if (sDivVal.Length == 2)
                    dRet = double.Parse(sDivVal[1]);

            }

            return dRet;
        }
        /// <summary>
        /// メーカー取得
        /// </summary>
        /// <returns>文字列</returns>
        public string GetMaker()
        {
            string sRetVal = null;

            // Reads the manufacturer through RvCommonFuncs.GetFamilyParameter; null when the
            // parameter is absent.
            Parameter param = RvCommonFuncs.GetFamilyParameter(FamilyInstance, BuiltInParameter.ALL_MODEL_MANUFACTURER, true);
            if (param != null)
            {
                sRetVal = param.AsString();
            }

            return sRetVal;
        }
    }
}
