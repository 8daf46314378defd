using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using RvGeom;
using RvCommon;

namespace RvSteel
{
    /// <summary>
    /// 鉄骨ブレースクラス
    /// </summary>
    public class RvSteelBrace : RvSteel
    {
        /// <summary>
        /// 方杖
        /// </summary>
        Autodesk.Revit.DB.Structure.StructuralType structuralType = Autodesk.Revit.DB.Structure.StructuralType.Beam;
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RvSteelBrace()
        {
            
        }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="fmInst">Revit装置</param>
        public RvSteelBrace(FamilyInstance fmInst)
            : base(fmInst)
        {
            
        }
        /// <summary>
        /// インスタンス作成（ブレース）
        /// </summary>
        /// <param name="rvtDoc">ドキュメント</param>
        /// <param name="fmSymbol">ファミリータイプ</param>
        /// <param name="baseLevel">ベースレベル</param>
        /// <param name="start">単位(ブレース頂部)</param>
        /// <param name="end">単位(ブレース頂部)</param>
        /// <returns></returns>
        public bool CreateInstance(Document rvtDoc, FamilySymbol fmSymbol, Level baseLevel, XYZ start, XYZ end)
        {
            // Inputs are in millimetres; the Revit API works in feet, so both ends are converted
            // before the line is built.
            XYZ startF = RvGeomFuncs.MmToFeet(start);
            XYZ endF = RvGeomFuncs.MmToFeet(end);
            Line line = Line.CreateBound(startF, endF);
            // A symbol must be active before an instance can be placed from it, so it is activated
            // on first use.
            if (!fmSymbol.IsActive)
                fmSymbol.Activate();

            // The brace is placed as a Beam structural type along the bound line, hosted on the
            // given base level.
            FamilyInstance = rvtDoc.Create.NewFamilyInstance(line, fmSymbol, baseLevel, structuralType);

            // Both end reference elevations are set from the placed line, so the line, not a
            // level offset, fixes the brace height.
            InitBuiltInParam( baseLevel );
            // Regenerate so parameter changes are reflected in the model before callers read
            // geometry.
            rvtDoc.Regenerate();

            return true;
        }
        /// <summary>
		/// 装置配置の基準になる要素のオフセットを設定
		/// </summary>
		/// <param name="baseLevel"></param>
        /// <returns></returns>
        public void InitBuiltInParam(Level baseLevel)
        {
            if ( FamilyInstance == null)
                return;
            Curve line = ((LocationCurve)FamilyInstance.Location).Curve;
            double levelZ = baseLevel == null ? 0.0 : baseLevel.Elevation;
            //参照レベル 位置（始）
            Parameter param = FamilyInstance.get_Parameter(BuiltInParameter.STRUCTURAL_BEAM_END0_ELEVATION );
            if (param != null)
                param.Set(line.GetEndPoint(0).Z - levelZ);
            //参照レベル 位置（終）
            param = FamilyInstance.get_Parameter(BuiltInParameter.STRUCTURAL_BEAM_END1_ELEVATION );
            if (param != null)
                param.Set(line.GetEndPoint(1).Z - levelZ);
        }

        /// <summary>
        /// ブレースの種類取得
        /// </summary>
        /// <returns>0：方杖、1：筋交、2：水平ブレース</returns>
        public int GetBraceType()
        {
            // Any usage other than Brace, KickerBracing or HorizontalBracing falls through to 0.
            int nRet = 0;    //方杖
            Autodesk.Revit.DB.Structure.StructuralInstanceUsage enmSut = this.GetParamInstanceStructUsage();
            // KickerBracing is grouped with Brace and reported as 1, not as its own value.
            if (enmSut == Autodesk.Revit.DB.Structure.StructuralInstanceUsage.Brace || enmSut == Autodesk.Revit.DB.Structure.StructuralInstanceUsage.KickerBracing )
                nRet = 1;    //筋交
            else if (enmSut == Autodesk.Revit.DB.Structure.StructuralInstanceUsage.HorizontalBracing)
                nRet = 2;     //水平ブレース

            return nRet;
        }
    }
}
