/*
 * Places steel columns in a Revit document and reads or writes their placement, cut, offset and
 * attachment parameters. Both CreateInstance overloads take millimetre input and place either a
 * point-based column or a line-based column. Each may rotate the new column, then calls
 * SetParamaters to write levels, offsets, cut styles and analytical end releases, and finally
 * regenerates. GetColmFace finds an end face of an existing column: it first locates an end point
 * with GetColmPoint, falls back to GetSolidePoint, and picks the search direction from the cut
 * style that GetParamCutStyle reads. The remaining methods each wrap one built-in parameter and
 * return NaN, int.MinValue or false when that parameter is absent.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Structure;
using CalStbCLI;
using RvCommon;
using RvGeom;

namespace RvSteel
{
    /// <summary>
    /// 鉄骨柱クラス
    /// </summary>
    public class RvSteelColm : RvSteel
    {
        /// <summary>
        /// 柱
        /// </summary>
        Autodesk.Revit.DB.Structure.StructuralType structuralType = Autodesk.Revit.DB.Structure.StructuralType.Column;

        /// <summary>
        /// 定義
        /// </summary>
        public static class Define
        {
            /// <summary>
            /// あたま補正
            /// </summary>
            public const double dSetBackCorrect = 0.00001;
        }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RvSteelColm()
        {
        }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="fmInst">インスタンス</param>
        public RvSteelColm(FamilyInstance fmInst)
            : base(fmInst)
        {
        }
        /// <summary>
        /// インスタンス作成（柱）
        /// </summary>
        /// <param name="rvtDoc"></param>
        /// <param name="fmSymbol"></param>
        /// <param name="baseLevel"></param>
        /// <param name="topLevel"></param>
        /// <param name="pos"></param>
        /// <param name="ofsStart"></param>
        /// <param name="ofsEnd"></param>
        /// <param name="dRotate"></param>
        /// <param name="strConditionBottom"></param>
        /// <param name="strConditionTop"></param>
        /// <returns></returns>
        public bool CreateInstance(Document rvtDoc, FamilySymbol fmSymbol, Level baseLevel, Level topLevel, XYZ pos, double ofsStart = 0, double ofsEnd = 0, double dRotate = 0, string strConditionBottom = "", string strConditionTop = "")
        {
            // The position is in millimetres and is converted to feet, Revit's internal length
            // unit, before placement.
            XYZ posF = RvGeomFuncs.MmToFeet(pos);

            // An inactive family type is activated here because NewFamilyInstance needs an active
            // symbol.
            if (!fmSymbol.IsActive)
                fmSymbol.Activate();

            // This overload places the column on topLevel, not baseLevel; SetParamaters then
            // writes the base and top level parameters explicitly.
            FamilyInstance = rvtDoc.Create.NewFamilyInstance(posF, fmSymbol, topLevel, structuralType);
            // Returns false without writing any parameters when creation yields no instance.
            if (FamilyInstance == null) 
                return false;
          
            // 回転 
            if( !RvGeomFuncs.IsZero(dRotate) )
            {
                // dRotate is in degrees, e.g. 90 becomes π/2 radians, and it is skipped when
                // RvGeomFuncs.IsZero holds. The axis is the vertical line through the placement
                // point, so the column turns in plan without moving.
                double dVal = RvGeomFuncs.DegreeToRadian(dRotate);
                Line axis = Line.CreateUnbound(posF, XYZ.BasisZ);
                FamilyInstance.Location.Rotate(axis, dVal);
            }

            // Condition strings map to release types through GetReleaseType, so the default empty
            // strings give UserDefined.
            Autodesk.Revit.DB.Structure.ReleaseType typeConditionBottom = GetReleaseType(strConditionBottom);
            Autodesk.Revit.DB.Structure.ReleaseType typeConditionTop = GetReleaseType(strConditionTop);
            // This overload always writes cut style 1 at both ends. The offsets are still in
            // millimetres here and are converted inside SetParamaters.
            SetParamaters(baseLevel, topLevel, 1, 1, ofsStart , ofsEnd, typeConditionBottom, typeConditionTop);
            // Regeneration comes after every parameter write so that the column geometry reflects
            // them.
            rvtDoc.Regenerate();

            return true;
        }
        /// <summary>
        /// インスタンス作成（柱）
        /// </summary>
        /// <param name="rvtDoc"></param>
        /// <param name="fmSymbol"></param>
        /// <param name="baseLevel"></param>
        /// <param name="topLevel"></param>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <param name="baseCutStyle"></param>
        /// <param name="topCutStyle"></param>
        /// <param name="ofsStart"></param>
        /// <param name="ofsEnd"></param>
        /// <param name="dRotate"></param>
        /// <param name="strConditionBottom"></param>
        /// <param name="strConditionTop"></param>
        /// <returns></returns>
        public bool CreateInstance(Document rvtDoc, FamilySymbol fmSymbol, Level baseLevel, Level topLevel, XYZ start, XYZ end, int baseCutStyle = 0, int topCutStyle = 0,  double ofsStart = 0, double ofsEnd = 0, double dRotate = 0, string strConditionBottom = "", string strConditionTop = "" )
        {
            // 最終点は直線ずれさせる
            XYZ vecN = RvGeomFuncs.GetNormalVector(start, end);
            // The end point is shifted by Define.dSetBackCorrect along the vector GetNormalVector
            // derives from start and end. The shift happens before unit conversion, so it is
            // 0.00001 in the input's millimetres.
            XYZ endFix = RvGeomFuncs.GetMovePoint(end, vecN, Define.dSetBackCorrect);

            XYZ startF = RvGeomFuncs.MmToFeet(start);
            XYZ endF   = RvGeomFuncs.MmToFeet(endFix);
            // Line.CreateBound throws when the two points are too close together, so start and end
            // must be distinct.
            Line line  = Line.CreateBound(startF, endF);
            if (!fmSymbol.IsActive)
                fmSymbol.Activate();

            // Placing with a line on baseLevel gives a line-based column, whose Location is a
            // LocationCurve; GetColmPoint and GetRotate branch on that.
            FamilyInstance = rvtDoc.Create.NewFamilyInstance(line, fmSymbol, baseLevel, structuralType);
            if (FamilyInstance == null)
                return false;
            // 回転
            if (!RvGeomFuncs.IsZero(dRotate))
            {
                double dVal = RvGeomFuncs.DegreeToRadian(dRotate);
                // Here the rotation axis is the column's own line, so the section spins about its
                // length rather than about a vertical.
                FamilyInstance.Location.Rotate(line, dVal);
            }

            Autodesk.Revit.DB.Structure.ReleaseType typeConditionBottom = GetReleaseType(strConditionBottom);
            Autodesk.Revit.DB.Structure.ReleaseType typeConditionTop = GetReleaseType(strConditionTop);
            // Unlike the point overload, the caller's cut styles pass through; SetParamaters
            // clamps them to 0..2.
            SetParamaters(baseLevel, topLevel, baseCutStyle, topCutStyle, ofsStart, ofsEnd, typeConditionBottom, typeConditionTop);
            rvtDoc.Regenerate();
            return true;
        }
        /// <summary>
        /// パラメータ設定
        /// </summary>
        /// <param name="baseLevel">ベースレベル</param>
        /// <param name="topLevel">トップレベル</param>
        /// <param name="baseCutStyle">切断パラメータ(脚)</param>
        /// <param name="topCutStyle">切断パラメータ(頭)</param>
        /// <param name="ofsStart">躯体天端～柱天端長さ</param>
        /// <param name="ofsEnd">躯体天端～柱天端長さ</param>
        /// <param name="nConditionBottom">解放ステータス(脚)</param>
        /// <param name="nConditionTop">解放ステータス(頭)</param>
        public void SetParamaters(Level baseLevel, Level topLevel, int baseCutStyle = 0, int topCutStyle = 0,  double ofsStart = 0, double ofsEnd = 0, Autodesk.Revit.DB.Structure.ReleaseType nConditionBottom = Autodesk.Revit.DB.Structure.ReleaseType.UserDefined, Autodesk.Revit.DB.Structure.ReleaseType nConditionTop = Autodesk.Revit.DB.Structure.ReleaseType.UserDefined)
        {
            // Nothing is written when no instance is attached.
            if (FamilyInstance == null)
                return;

            // Offsets arrive in millimetres; for example, 500 mm becomes about 1.64 ft.
            double dOfsStart = RvGeomFuncs.MmToFeet(ofsStart);
            double dOfsEnd = RvGeomFuncs.MmToFeet(ofsEnd);

            // baseLevel and topLevel must be non-null, because their Id is read directly.
            SetParameter(BuiltInParameter.FAMILY_BASE_LEVEL_PARAM, baseLevel.Id);
            SetParameter(BuiltInParameter.FAMILY_TOP_LEVEL_PARAM, topLevel.Id);
            SetParameter(BuiltInParameter.FAMILY_BASE_LEVEL_OFFSET_PARAM, dOfsStart);
            SetParameter(BuiltInParameter.FAMILY_TOP_LEVEL_OFFSET_PARAM, dOfsEnd);

            // Cut styles outside 0..2 are written as 0; for example, 5 or -1 becomes 0.
            // GetColmFace reads 1 as a horizontal cut and 2 as no cut.
            int n = baseCutStyle;
            if (n < 0 || n > 2)
                n = 0;
            SetParameter(BuiltInParameter.SLANTED_COLUMN_BASE_CUT_STYLE, n);
            n = topCutStyle;
            if (n < 0 || n > 2)
                n = 0;
            SetParameter(BuiltInParameter.SLANTED_COLUMN_TOP_CUT_STYLE, n);

            AnalyticalElement aniEleColm;
            // Releases are written on the analytical element tied to the column, not on the
            // physical instance. When none is found, the releases stay unchanged.
            RvGeomFuncs.GetAnalyticalElement(FamilyInstance.Document, this.FamilyInstance, out aniEleColm);
            if (aniEleColm != null)
            {
                // The bottom and top release values come from the caller, usually via
                // GetReleaseType, and are applied through RvCommonFuncs.SetParameterValue.
                Parameter paramCondition = aniEleColm.get_Parameter(BuiltInParameter.STRUCTURAL_COLUMN_BOTTOM_RELEASE);
                RvCommon.RvCommonFuncs.SetParameterValue(paramCondition, nConditionBottom);

                paramCondition = aniEleColm.get_Parameter(BuiltInParameter.STRUCTURAL_COLUMN_TOP_RELEASE);
                RvCommon.RvCommonFuncs.SetParameterValue(paramCondition, nConditionTop);
            }
        }

        /// <summary>
        /// セットバック補正を考慮した点を返す
        /// </summary>
        /// <param name="seFlg">開始終了フラグ((0:開始点,1:終了点))</param>
        /// <returns></returns>
        public XYZ GetSolidePoint(int seFlg)
        {
            XYZ boundL, boundH;
            // Asks the base class for the solid's justification line at centre/centre, with BasisZ
            // as the reference direction. A nonzero status or a missing end yields null.
            int nRetBound = GetSolidJustificationLine(out boundL, out boundH, Autodesk.Revit.DB.Structure.ZJustification.Center, Autodesk.Revit.DB.Structure.YJustification.Center, XYZ.BasisZ );
            if (nRetBound != 0 || boundL == null || boundH == null )
                return null;

            // seFlg 1 selects the high end; any other value, not only 0, selects the low end.
            XYZ index = boundL; // 開始点
            if (seFlg == 1)
                index = boundH; // 終了点

            return index;
        }
        
        /// <summary>
		/// フェイス取得 
		/// </summary>
        /// <param name="seFlg">0:頭,1:脚</param>
        /// <returns>フェイス</returns>
        virtual public Face GetColmFace(int seFlg)
        {
            XYZ edgePnt;
            return GetColmFace(seFlg, out edgePnt);
        }

        /// <summary>
        /// フェイス取得 
        /// </summary>
        /// <param name="seFlg">0:頭,1:脚</param>
        /// <param name="edgePnt">部材の柱心柱頭点／柱脚点</param>
        /// <returns>フェイス</returns>
        virtual public Face GetColmFace(int seFlg, out XYZ edgePnt)
        {
            // edgePnt starts at XYZ.Zero and is still Zero on return when no instance is attached.
            edgePnt = XYZ.Zero;
            if (IsInstanceNull())
                return null;

            Face retFace = null;
            // The first attempt uses the end point on the column's axis from GetColmPoint; seFlg 0
            // is the base end there.
            XYZ point = GetColmPoint(seFlg);
            if (point != null)
            {
                // 柱心柱頭点／柱脚点で探す
                edgePnt = point;
                // edgePnt keeps this axis point even when this search and the fallback below both
                // fail to find a face.
                retFace = GetColmFace(seFlg, point);
                if (retFace != null)
                    return retFace;
            }

            // 中心線の線分上の端点で探す 
            point = GetSolidePoint(seFlg);
            // The fallback uses the end of the solid's centre line. edgePnt is replaced only when
            // this search finds a face.
            if (point != null)
            {
                retFace = GetColmFace(seFlg, point);
                if( retFace != null )
                    edgePnt = point;
            }

            // Null when neither point leads to a face, which includes every case where the end's
            // cut style is 2.
            return retFace;
        }

        /// <summary>
		/// フェイス取得 
		/// </summary>
        /// <param name="seFlg">0:頭,1:脚</param>
        /// <param name="edgePnt">変位後算出点</param>
        /// <returns>フェイス</returns>
        protected virtual Face GetColmFace( int seFlg, XYZ edgePnt)
        {
            if (IsInstanceNull())
                return null;

            XYZ point = edgePnt;
            // The default search direction is the instance's local Z. End 0 searches along its
            // negation, toward the base.
            Transform transform = FamilyInstance.GetTransform();
            XYZ norm = transform.BasisZ;
            if (seFlg == 0)
                norm = transform.BasisZ.Negate();

            // A cut style of -1 (parameter missing or not integer) falls through to the
            // instance-axis direction.
            int nCutStyle = GetParamCutStyle(seFlg);

            // カットしない 
            if (nCutStyle == 2)
                return null;
            //  水平でカット
            if (nCutStyle == 1)
            {
                // For cut style 1 the non-zero end uses world up instead of the instance axis; end
                // 0 uses world down.
                norm = RvGeomFuncs.GetXYZ(0, 0, 1.0);
                if (seFlg == 0)
                    norm = RvGeomFuncs.GetXYZ(0, 0, -1.0);
            }

            // The point and direction are handed to RvGeomFuncs.GetFaceNearest together with
            // RvGeomFuncs.AlwPnt.
            return RvGeomFuncs.GetFaceNearest(FamilyInstance, point, norm, RvGeomFuncs.AlwPnt, false);
        }

		/// <summary>
		/// インスタンスの柱心柱頭／柱脚座標値取得
		/// </summary>
        /// <param name="seFlg">0:柱脚の座標値を取得, 1:柱頭の座標値を取得</param>
		/// <returns>位置</returns>
        public XYZ GetColmPoint(int seFlg)
        {
            if (IsInstanceNull())
                return null;
            FamilyInstance.GetTransform();

            Location location = FamilyInstance.Location;

            // Both schedule levels must resolve, or null is returned; this holds even for a
            // line-based column whose result does not use them.
            Level levelOnBoard = GetScheduleBaseLevel();
            if (levelOnBoard == null)
                return null;
            // ProjectElevation is measured from the project base point, so the Z values built
            // below are in that frame.
            double dLevelOnBoard = levelOnBoard.ProjectElevation;

            Level levelColmTop = GetScheduleTopLevel();
            if (levelColmTop == null)
                return null;
            double dLevelTop = levelColmTop.ProjectElevation;

            XYZ retPoint;
            double dVal;
            // For point-based columns, Z is the matching level's project elevation plus that end's
            // level-offset parameter.
            if( location is LocationPoint)
            {    // 位置は柱心柱頭／柱脚取得
                dVal = 0;
                Parameter paramP;
                if (seFlg == 0)
                    paramP = this.GetParameter(BuiltInParameter.FAMILY_BASE_LEVEL_OFFSET_PARAM, false);
                else
                    paramP = this.GetParameter(BuiltInParameter.FAMILY_TOP_LEVEL_OFFSET_PARAM, false);

                if (paramP != null)
                {
                    // An offset stored as text is parsed with double.Parse, which throws on
                    // non-numeric text. Other storage types, or a missing parameter, leave the
                    // offset at 0.
                    if (paramP.StorageType == StorageType.Double)
                        dVal = paramP.AsDouble();
                    else if (paramP.StorageType == StorageType.Integer)
                        dVal = (double)paramP.AsInteger();
                    else if (paramP.StorageType == StorageType.String)
                        dVal = double.Parse( paramP.AsString() );
                }

                LocationPoint locationP = (LocationPoint)location;
                if (seFlg == 0)
                {
                    // Example: location (10, 20, z), base level at 3.0 ft and base offset 0.5 ft
                    // give (10, 20, 3.5). X and Y always come from the location point.
                    retPoint = new XYZ(locationP.Point.X, locationP.Point.Y, dLevelOnBoard + dVal);
                }
                else
                {
                    retPoint = new XYZ(locationP.Point.X, locationP.Point.Y, dLevelTop + dVal);
                }
            }
            else if (location is LocationCurve)
			{	// 柱心線座標値
                // For line-based columns, the curve's end 0 is returned for seFlg 0 and end 1 for
                // any other value, unchanged. Location types other than point or curve return
                // null.
                LocationCurve locationC = (LocationCurve)location;

                XYZ ptPill;
                if (seFlg == 0)
			    {
				    ptPill = locationC.Curve.GetEndPoint(0);
				    dVal = dLevelOnBoard;
			    }
			    else
			    {
				    ptPill = locationC.Curve.GetEndPoint(1);
                    dVal = dLevelTop;
			    }
                retPoint = new XYZ(ptPill.X, ptPill.Y, ptPill.Z);
            }
            else
                return null;

            return retPoint;
		}

        /// <summary>
        /// 柱頭・柱脚情報取得
        /// </summary>
        /// <param name="seFlg">0:柱脚の座標値を取得, 1:柱頭の座標値を取得</param>
        /// <returns></returns>
        public int GetParamCutStyle( int seFlg )
        {
            Parameter param;
            if ( seFlg == 0)
                param = this.GetParameter(BuiltInParameter.SLANTED_COLUMN_BASE_CUT_STYLE, false);
            else
                param = this.GetParameter(BuiltInParameter.SLANTED_COLUMN_TOP_CUT_STYLE, false);

            // Returns -1 when the parameter is missing or not integer-valued; GetColmFace relies
            // on that value falling outside 1 and 2.
            if (param == null)
                return -1;

            int nRet = -1;
            if (param.StorageType == StorageType.Integer)
                nRet = param.AsInteger();

            return nRet;
        }
        /// <summary>
        /// 方位角取得
        /// </summary>
        /// <returns></returns>
        public override double GetRotate()
        {
            // For line-based columns the inherited angle is negated; for example, a base result of
            // 30 becomes -30.
            double dRet = base.GetRotate();
            // 位置が ロケーションカーブの場合は角度取得を反転させる
            if (GetLocation().GetType() == typeof(LocationCurve))
                dRet = -dRet;
            return dRet;
        }

        /// <summary>
        /// 配置面の平面方向を基準にした各面端部のラジアン（横と縦に分けて返す）
        /// </summary>
        /// <param name="menVec"></param>
        /// <param name="dWidthRadian"></param>
        /// <param name="dHeightRadian"></param>
        public void GetEdgeSlopeRadian(XYZ menVec, ref double dWidthRadian, ref double dHeightRadian)
        {
            // The width angle uses the instance's local Z and Y axes and the height angle uses
            // local Z and negative X. Both go through RvGeomFuncs.GetPlaneRadian against menVec.
            Transform transF = GetTransform();
            dWidthRadian = RvGeomFuncs.GetPlaneRadian(menVec, transF.BasisZ, transF.BasisY);
            dHeightRadian = RvGeomFuncs.GetPlaneRadian(menVec, transF.BasisZ, transF.BasisX.Negate());
        }

        /// <summary>
        /// 躯体天端・鉄骨天端のオフセットを設定
        /// [SCHEDULE_TOP_LEVEL_OFFSET_PARAM]
        /// </summary>
        /// <param name="dValue">設定値</param>
        /// <returns>true:OK,false:NG</returns>
        public bool SetParamScheduleTopLevelOffset( double dValue )
        {
            // Returns false when the parameter is missing or read-only, otherwise the result of
            // Parameter.Set. dValue is written unconverted, so it is in Revit internal feet.
            Parameter param = GetParameter( BuiltInParameter.SCHEDULE_TOP_LEVEL_OFFSET_PARAM, false);
            if (param == null)
                return false;

            // パラメータ読み取り専用
            if (param.IsReadOnly == true)
                return false;

            return param.Set(dValue);
        }

        /// <summary>
        /// 躯体天端・鉄骨天端のオフセットを取得
        /// [SCHEDULE_TOP_LEVEL_OFFSET_PARAM]
        /// </summary>
        /// <returns>躯体天端・鉄骨天端のオフセット</returns>
        public double GetParamScheduleTopLevelOffset()
        {
            // NaN signals a missing parameter; the value is returned in feet, unconverted.
            Parameter param = GetParameter(BuiltInParameter.SCHEDULE_TOP_LEVEL_OFFSET_PARAM, false);
            if (param == null)
                return double.NaN;

            return param.AsDouble();
        }

        /// <summary>
        /// 躯体基準レベル・鉄骨基準レベルのオフセットを設定
        /// [SCHEDULE_BASE_LEVEL_OFFSET_PARAM]
        /// </summary>
        /// <param name="dValue">設定値</param>
        /// <returns>true:OK,false:NG</returns>
        public bool SetParamScheduleBaseLevelOffset( double dValue )
        {
            // Follows the same contract as the top-offset setter: false when the parameter is
            // missing or read-only, and dValue is in feet.
            Parameter param = GetParameter(BuiltInParameter.SCHEDULE_BASE_LEVEL_OFFSET_PARAM, false);
            if (param == null)
                return false;

            // パラメータ読み取り専用
            if (param.IsReadOnly == true)
                return false;

            return param.Set(dValue);
        }
        /// <summary>
        /// 躯体基準レベル・鉄骨基準レベルのオフセットを取得
        /// [SCHEDULE_BASE_LEVEL_OFFSET_PARAM]
        /// </summary>
        /// <returns>躯体基準レベル・鉄骨基準レベルのオフセット</returns>
        public double GetParamScheduleBaseLevelOffset()
        {
            // NaN signals a missing parameter; the value is in feet.
            Parameter param = GetParameter(BuiltInParameter.SCHEDULE_BASE_LEVEL_OFFSET_PARAM, false);
            if (param == null)
                return double.NaN;

            return param.AsDouble();
        }

        /// <summary>
        /// 斜め柱・垂直分割柱の区別 
        /// [SLANTED_COLUMN_TYPE_PARAM]
        /// </summary>
        /// <param name="nValue">設定値(斜め柱・垂直分割柱の区別)</param>
        /// <returns>true:OK,false:NG</returns>
        public bool SetParamSlantedColumnType( int nValue )
        {
            // Returns false when the parameter is missing, otherwise the result of Parameter.Set.
            Parameter param = GetParameter(BuiltInParameter.SLANTED_COLUMN_TYPE_PARAM , false);
            if (param == null)
                return false;

            return param.Set( nValue );
        }
        /// <summary>
        /// 分割柱の区別取得
        /// [SLANTED_COLUMN_TYPE_PARAM]
        /// </summary>
        /// <returns>分割柱の区別値(斜め柱・垂直分割柱の区別)</returns>
        public int GetParamSlantedColumnType()
        {
            // int.MinValue signals a missing parameter.
            Parameter param = GetParameter(BuiltInParameter.SLANTED_COLUMN_TYPE_PARAM, false);
            if (param == null)
                return int.MinValue;

            return param.AsInteger();
        }
        /// <summary>
        /// アタッチ状態値取得[COLUMN_TOP_ATTACHED_PARAM][COLUMN_BASE_ATTACHED_PARAM]
        /// </summary>
        public int GetParamAttached( int nSe )
        {
            // nSe 0 selects the base parameter; every other value selects the top.
            BuiltInParameter bip;
            if (nSe == 0)
                bip = BuiltInParameter.COLUMN_BASE_ATTACHED_PARAM; //脚
            else
                bip = BuiltInParameter.COLUMN_TOP_ATTACHED_PARAM;    //頭
            // int.MinValue signals a missing parameter.
            Parameter param = this.GetParameter( bip, false);
            if (param == null)
                return int.MinValue;

            return param.AsInteger();
        }
       
        /// <summary>
        /// 柱・脚のアタッチ配置を設定
        /// </summary>
        /// <returns>true:OK、false:NG</returns>
        public bool SetParamColumnAttachJustification(int nSe, int nValue)
        {
            // nSe 0 selects the base and any other value the top. Returns false when the parameter
            // is missing.
            BuiltInParameter bip;
            if (nSe == 0)
                bip = BuiltInParameter.COLUMN_BASE_ATTACHMENT_JUSTIFICATION_PARAM; // 脚
            else
                bip = BuiltInParameter.COLUMN_TOP_ATTACHMENT_JUSTIFICATION_PARAM;    // 頭
            Parameter param = this.GetParameter(bip, false);
            if (param == null)
                return false;
            return param.Set( nValue ); 
        }
        /// <summary>
        /// 柱・脚のアタッチ配置を取得
        /// </summary>
        /// <returns>柱・脚のアタッチ配置</returns>
        public int GetParamColumnAttachJustification(int nSe)
        {
            // nSe 0 reads the base and any other value the top; int.MinValue when the parameter is
            // missing.
            BuiltInParameter bip;
            if (nSe == 0)
                bip = BuiltInParameter.COLUMN_BASE_ATTACHMENT_JUSTIFICATION_PARAM; // 脚
            else
                bip = BuiltInParameter.COLUMN_TOP_ATTACHMENT_JUSTIFICATION_PARAM;    // 頭
            Parameter param = this.GetParameter(bip, false);
            if (param == null)
                return int.MinValue;

            return param.AsInteger();
        }
       
        /// <summary>
        /// 柱・脚アタッチ側レベルから測ったオフセットを設定
        /// </summary>
        /// <returns>true:OK、false:NG</returns>
        public bool SetParamColumnAttachmentOffset(int nSe, double dValue)
        {
            // nSe 0 selects the base and any other value the top. Returns false when the parameter
            // is missing or read-only; dValue is in feet.
            BuiltInParameter bip;
            if (nSe == 0)
                bip = BuiltInParameter.COLUMN_BASE_ATTACHMENT_OFFSET_PARAM; // 脚
            else
                bip = BuiltInParameter.COLUMN_TOP_ATTACHMENT_OFFSET_PARAM;    // 頭
            Parameter param = this.GetParameter(bip, false);
            if (param == null || param.IsReadOnly)
                return false;
            return param.Set(dValue);
        }

        /// <summary>
        /// 柱・脚アタッチ側レベルから測ったオフセットを取得
        /// </summary>
        /// <returns>柱・脚アタッチ側レベルから測ったオフセット</returns>
        public double GetParamColumnAttachmentOffset(int nSe)
        {
            BuiltInParameter bip;
            if (nSe == 0)
                bip = BuiltInParameter.COLUMN_BASE_ATTACHMENT_OFFSET_PARAM; //脚
            else
                bip = BuiltInParameter.COLUMN_TOP_ATTACHMENT_OFFSET_PARAM;    //頭
            // NaN when the selected parameter is missing; the value is in feet.
            Parameter param = this.GetParameter(bip, false);
            if (param == null)
                return double.NaN;

            return param.AsDouble();
        }

        /// <summary>
        /// 状態文字から解放列挙体を返却
        /// </summary>
        /// <param name="strConditionType"></param>
        /// <returns></returns>
        private Autodesk.Revit.DB.Structure.ReleaseType GetReleaseType( string strConditionType )
        {
            // Matches by the KIND_CONDITION_CLI member names from ToString: RIGID maps to Fixed
            // and HINGE to Pinned. Anything else, including the empty default, maps to
            // UserDefined.
            if( strConditionType== KIND_CONDITION_CLI.CONDITION_RIGID.ToString() )
                return Autodesk.Revit.DB.Structure.ReleaseType.Fixed;
            else if( strConditionType== KIND_CONDITION_CLI.CONDITION_HINGE.ToString() )
                return Autodesk.Revit.DB.Structure.ReleaseType.Pinned;

            return Autodesk.Revit.DB.Structure.ReleaseType.UserDefined;   
        }
    }
}
