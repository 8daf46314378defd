/*
 * Places steel girders as line-based beam instances and finds faces on them. CreateInstance
 * converts millimetre end points to feet, places a beam on the base level, sets both end reference
 * elevations to 0.0 through InitBuiltInParam, and regenerates. GetNearFace brings a query point
 * into feet, optionally into the instance's local frame, and hands it to
 * RvGeomFuncs.GetFaceNearest. GetCrestCenterLine is a fixed top/centre case of the inherited
 * GetJustificationLine.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Structure;
using CalStbCLI;
using RvCommon;
using RvGeom;

namespace RvSteel
{
    /// <summary>
    /// 鉄骨桁クラス
    /// </summary>
    public class RvSteelGirder : RvSteel
    {

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RvSteelGirder()
        {
        }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="fmInst">Revit装置</param>
        public RvSteelGirder(FamilyInstance fmInst)
            : base(fmInst)
        {
        }

        /// <summary>
        /// インスタンス作成（桁）
        /// </summary>
        /// <param name="rvtDoc">ドキュメント</param>
        /// <param name="fmSymbol">ファミリータイプ</param>
        /// <param name="baseLevel">ベースレベル</param>
        /// <param name="start">単位(桁下面)</param>
        /// <param name="end">単位(桁下面)</param>
        /// <returns></returns>
        public bool CreateInstance(Document rvtDoc, FamilySymbol fmSymbol, Level baseLevel, XYZ start, XYZ end )
        {
            // End points arrive in millimetres and become feet before the line is built;
            // Line.CreateBound throws if they are too close together.
            XYZ startF = RvGeomFuncs.MmToFeet(start);
            XYZ endF = RvGeomFuncs.MmToFeet(end);
            Autodesk.Revit.DB.Structure.StructuralType structuralType = Autodesk.Revit.DB.Structure.StructuralType.Beam;
            Line line = Line.CreateBound(startF, endF);
            if (!fmSymbol.IsActive)
                fmSymbol.Activate();
            // Returns false, without setting elevations or regenerating, when no instance is
            // created.
            FamilyInstance = rvtDoc.Create.NewFamilyInstance(line, fmSymbol, baseLevel, structuralType);
            if (FamilyInstance == null)
                return false;

            InitBuiltInParam();
            rvtDoc.Regenerate();

            return true;
        }

        /// <summary>
		/// 装置配置の基準になる要素のオフセットを設定
		/// </summary>
        /// <returns></returns>
        public void InitBuiltInParam()
        {
            // Does nothing without an instance. Each end elevation is written only if the
            // parameter exists, and always as 0.0.
            if ( FamilyInstance == null)
                return;
            //参照レベル 位置（始）
            Parameter param = FamilyInstance.get_Parameter(BuiltInParameter.STRUCTURAL_BEAM_END0_ELEVATION );
            if (param != null)
                param.Set(0.0);
            //参照レベル 位置（終）
            param = FamilyInstance.get_Parameter(BuiltInParameter.STRUCTURAL_BEAM_END1_ELEVATION );
            if (param != null)
                param.Set(0.0);
        }

        /// <summary>
        /// 取得検索方向に沿った最近傍面を取得
        /// </summary>
        /// <param name="point">点</param>
        /// <param name="norm">探査方向</param>
        /// <param name="bUnitFeet">呼び出し側単位フィート設定フラグ</param>
        /// <param name="bInclude">含み判定</param>
        /// <param name="bInverse">インスタンスローカル座標化フラグ</param>
        /// <param name="bSymbolGeometry">取得ファミリ フラグ</param>
        /// <returns>面</returns>
        public Face GetNearFace(XYZ point, XYZ norm, bool bUnitFeet = true, bool bInclude = true, bool bInverse = false, bool bSymbolGeometry = true)
        {
            // This overload discards the face transform by passing a local null reference.
            Transform geomMatrix = null;
            return GetNearFace(ref geomMatrix, point, norm, bUnitFeet, bInclude, bInverse, bSymbolGeometry);
        }
        /// <summary>
        /// 取得検索方向に沿った最近傍面を取得
        /// </summary>
        /// <param name="faceGeomMatrix">面の取得幾何変換</param>
        /// <param name="point">点</param>
        /// <param name="norm">探査方向</param>
        /// <param name="bUnitFeet">呼び出し側単位フィート設定フラグ</param>
        /// <param name="bInclude">含み判定</param>
        /// <param name="bInverse">インスタンスローカル座標化フラグ</param>
        /// <param name="bSymbolGeometry">取得ファミリ フラグ</param>
        /// <returns>面</returns>
        public Face GetNearFace(ref Transform faceGeomMatrix, XYZ point, XYZ norm, bool bUnitFeet = true, bool bInclude = true, bool bInverse = false, bool bSymbolGeometry = true)

        {
            XYZ ptConv;
            // bUnitFeet true means the point is already in feet; false converts it from
            // millimetres.
            if (bUnitFeet)
                ptConv = point;
            else
                ptConv = RvGeomFuncs.MmToFeet(point);

            Face retFace;
            if (bInverse)
            {   // ファミリローカル座標化
                // bInverse maps the point into the instance's local coordinates through the
                // inverse transform. norm is passed unchanged in both branches.
                Transform trfm = this.GetTransform();
                XYZ ptLocal = trfm.Inverse.OfPoint(ptConv);
                // faceGeomMatrix is passed by reference, so the caller receives whatever transform
                // GetFaceNearest sets; bInclude and bSymbolGeometry are forwarded as given.
                retFace = RvGeomFuncs.GetFaceNearest(ref faceGeomMatrix, this.FamilyInstance, ptLocal, norm, RvGeomFuncs.AlwPnt, bInclude, bSymbolGeometry);
            }
            else
                retFace = RvGeomFuncs.GetFaceNearest(ref faceGeomMatrix, this.FamilyInstance, ptConv, norm, RvGeomFuncs.AlwPnt, bInclude, bSymbolGeometry);

            return retFace;
        }

        /// <summary>
        /// 桁基準線を取得（上横、直交、天端基準）
        /// </summary>
        /// <param name="lineStart">桁基準線の始点</param>
        /// <param name="lineEnd">桁基準線の終端</param>
        /// <param name="dSizeH">系寸法(H)</param>
        /// <param name="dSizeW">系寸法(W)</param>
        /// <param name="dBaseZ">原点(z)</param>
        /// <param name="dBaseY">原点(Y)</param>
        /// <returns>0</returns>
        public int GetCrestCenterLine(out XYZ lineStart, out XYZ lineEnd, double dSizeH, double dSizeW, double dBaseZ, double dBaseY)
        {
            // Fixes the Z justification to Top and the Y justification to Center, and forwards the
            // sizes and base values unchanged.
            return GetJustificationLine(out lineStart, out lineEnd,
                                        Autodesk.Revit.DB.Structure.ZJustification.Top,Autodesk.Revit.DB.Structure.YJustification.Center,
                                        dSizeH, dSizeW, dBaseZ, dBaseY);
        }
        /// <summary>
        /// stb出力（桁）
        /// </summary>
        /// <returns></returns>
        public override int ExportStb(CCalStbManagerCLI stbMgr)
        {
            // Reads the family name and the analytical curve's end points, and returns 0 in every
            // path.
            string sValue = FamilyInstance.Symbol.FamilyName;

            AnalyticalElement analyticGir;
            RvGeomFuncs.GetAnalyticalElement(this.FamilyInstance.Document, this.FamilyInstance, out analyticGir);
            if (analyticGir != null)
            {
                Curve curveGir = analyticGir.GetCurve();
                XYZ point0 = curveGir.GetEndPoint(0);
                XYZ point1 = curveGir.GetEndPoint(1);
            }

            return 0;
        }
    }
}
