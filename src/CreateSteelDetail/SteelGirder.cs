/*
 * Wraps a placed steel beam family instance and adds placement, parameter reads and writes, joint,
 * haunch and splice-plate geometry queries, and the section list for ST-Bridge export. Parameter
 * access goes through the SteelDefine singleton, SteelCommonFuncs or RvCommonFuncs, which map
 * ParamKey values to the family's own parameter names. A missing parameter shows up as null, NaN,
 * Double.MinValue or a 0/-1 status rather than an exception. Section positions use one shared
 * code: 0 start, 1 end, 2 center, and -1 for the single uniform section when IsSameH holds.
 * GetJointDist and GetHaunchPos feed both the export list and the splice geometry, while the
 * static builders turn raw dimensions into name-to-value dictionaries per beam family kind.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using CalStbCLI;
using RvCommon;
using RvGeom;
using RvSteel;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Path = System.IO.Path;

namespace CreateSteelDetail
{
    /// <summary>
    /// 鋼製梁
    /// </summary>
    public class SteelGirder : RvSteelGirder
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SteelGirder()
        {
            // Leaves the wrapper unbound. SetParamaters returns without doing anything while
            // FamilyInstance is null, so an object built with this constructor has to be bound to
            // an instance before any of its parameter writes can take effect.
            FamilyInstance = null;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="fmInst">構造体フレームインスタンス</param>
        public SteelGirder(FamilyInstance fmInst) : base(fmInst)
        {
        }

        //--------------------------------------------------------------
        /// <summary>
        /// リビット鋼材梁を配置
        /// </summary>
        /// <param name="rvtDoc">Revitドキュメント</param>
        /// <param name="fmSymbol">ファミリーシンボル</param>
        /// <param name="baseLevel">基準階</param>
        /// <param name="start">開始座標</param>
        /// <param name="end">終了座標</param>
        /// <param name="startJnt">開始部継手距離 (ミリ）ゼロならパラメータ変更無し</param>
        /// <param name="endJnt">終了部継手距離 (ミリ）ゼロならパラメータ変更無し</param>
        /// <param name="secAngle">断面角度 (度）ゼロならパラメータ変更無し</param>
        /// <param name="offsetY">オフセットY（ミリ）ゼロならパラメータ変更無し</param>
        /// <param name="offsetZ">オフセットZ（ミリ）ゼロならパラメータ変更無し</param>
        /// <param name="startDehaba">開始部ウェブデハバ (mm）ゼロならパラメータ変更無し</param>
        /// <param name="endDehaba">終了部ウェブデハバ (mm）ゼロならパラメータ変更無し</param>
        /// <param name="startCutback">開始端部切欠き (mm）ゼロならパラメータ変更無し</param>
        /// <param name="endCutback">終了端部切欠き (mm）ゼロならパラメータ変更無し</param>
        /// <returns>成功したら true</returns>
        /// <remarks>リビット鋼材梁を配置して、必要なパラメータを設定して、リジェネレートを実行する。</remarks>
        //--------------------------------------------------------------
        public bool CreateInstance(Document rvtDoc, FamilySymbol fmSymbol, Level baseLevel, XYZ start, XYZ end
            , double startJnt, double endJnt, double secAngle, double offsetY = 0.0, double offsetZ = 0.0, double startDehaba = 0.0
            , double endDehaba = 0.0, double startCutback = 0.0, double endCutback = 0.0)
        {
            // Placement is delegated to the five-argument base overload. If it fails the method
            // stops here, so no parameter is written and no regeneration happens; the caller only
            // sees false and cannot tell from the result which part of the placement went wrong.
            if (CreateInstance(rvtDoc, fmSymbol, baseLevel, start, end) == false)
            {
                return false;
            }
            // Runs only after placement because every write targets the newly placed instance.
            // Each argument that is zero within the IsZero tolerance is skipped, so a call with
            // all zeros simply places the beam and keeps the family's default values for every
            // parameter.
            SetParamaters(startJnt, endJnt, secAngle, offsetY, offsetZ, startDehaba, endDehaba, startCutback, endCutback);

            // Regenerate makes Revit recompute the model so that geometry and dependent values
            // reflect the parameters just written before later queries read faces or locations.
            // Placement and the writes modify the document, so the whole call must run inside a
            // transaction the caller has opened.
            rvtDoc.Regenerate();

            return true;
        }
        //--------------------------------------------------------------

        //--------------------------------------------------------------
        /// <summary>
        /// パラメータを設定する
        /// </summary>
        /// <param name="paramKey">ファミリーパラメータキー</param>
        /// <param name="value">値</param>
        /// <returns>成功 = true</returns>
        //--------------------------------------------------------------
        public bool SetParameter(SteelDefine.ParamKey paramKey, object value)
        {
            // Pass-through: SteelDefine resolves paramKey to this family's parameter name and
            // writes the value. SetParamaters relies on it for the joint distances, handing over
            // values already converted by UnitsToFeet.
            return SteelDefine.Instance.SetParameter(this, paramKey, value);
        }
        //--------------------------------------------------------------

        //--------------------------------------------------------------
        /// <summary>
        /// パラメータを取得する
        /// </summary>
        /// <param name="paramKey">ファミリーパラメータキー</param>
        /// <param name="nLogOut">ログ出力の有無(0:ログ出力なし 1:ログ出力有り)</param>
        /// <returns>成功     : ファミリーパラメータ
        ///          失敗     : null</returns>
        /// <remarks>該当ファミリー名称のパラメータがなければ、共通パラメータでも確認する。</remarks>
        //--------------------------------------------------------------
        public Parameter GetParameter(SteelDefine.ParamKey paramKey, int nLogOut = 1)
        {
            // Also a pass-through to SteelDefine; a null result means no parameter exists for the
            // key. In this class the stud, build-H and joint-flag checks pass 0 to suppress
            // logging, while the size, taper and flange-slope reads pass 1.
            return SteelDefine.Instance.GetParameter(this, paramKey, nLogOut);
        }
        //--------------------------------------------------------------

        //--------------------------------------------------------------
        /// <summary>
        /// 鋼材梁パラメータを設定する。
        /// </summary>
        /// <param name="startJnt">開始部継手距離</param>
        /// <param name="endJnt">終了部継手距離</param>
        /// <param name="secAngle">断面角度 度</param>
        /// <param name="offsetY">オフセットY(ミリ単位)</param>
        /// <param name="offsetZ">オフセットZ(ミリ単位)</param>
        /// <param name="startDehaba">開始部ウェブデハバ</param>
        /// <param name="endDehaba">終了部ウェブデハバ</param>
        /// <param name="startCutback">開始端部切欠き</param>
        /// <param name="endCutback">終了端部切欠き</param>
        //--------------------------------------------------------------
        public void SetParamaters(double startJnt, double endJnt, double secAngle, double offsetY = 0.0, double offsetZ = 0.0, double startDehaba = 0.0, double endDehaba = 0.0, double startCutback = 0.0, double endCutback = 0.0)
        {
            // Nothing can be written without a bound instance, so an unbound wrapper returns
            // silently; the method has no return value that could report this to the caller.
            if (FamilyInstance == null)
                return;

            double setv;
            // IsZero works with a tolerance, so a value that is zero or merely very small counts
            // as "leave unchanged". As a consequence this method cannot set any of these
            // parameters to zero; that needs SetParameter or one of the specific setters called
            // directly.
            if (RvGeomFuncs.IsZero(startJnt) == false)
            {
                // Distances arrive in the caller's unit and are converted by UnitsToFeet, since
                // Revit holds length parameters in feet internally. The dehaba and cutback values
                // below go through the same conversion before being written.
                setv = UnitsToFeet(startJnt);
                SetParameter(SteelDefine.ParamKey.START_JOINT_DIST, setv);
            }
            if (RvGeomFuncs.IsZero(endJnt) == false)
            {
                setv = UnitsToFeet(endJnt);
                SetParameter(SteelDefine.ParamKey.END_JOINT_DIST, setv);
            }
            if (RvGeomFuncs.IsZero(secAngle) == false)
            {
                // The section angle is handed to its own setter as received, without the
                // UnitsToFeet step used for the lengths.
                SetParamStructuralBendDirAngle(secAngle);
            }
            if (RvGeomFuncs.IsZero(offsetY) == false)
            {
                // The Y and Z offsets use the BuiltInParameter overload of SetParameter instead of
                // a ParamKey, because these are built-in parameters of the framing instance and
                // not family-defined ones.
                SetParameter(BuiltInParameter.Y_OFFSET_VALUE, offsetY);
            }
            if (RvGeomFuncs.IsZero(offsetZ) == false)
            {
                SetParameter(BuiltInParameter.Z_OFFSET_VALUE, offsetZ);
            }
            if (RvGeomFuncs.IsZero(startDehaba) == false)
            {
                // The dehaba setters are defined further down and call SteelCommonFuncs; the
                // cutback setters come from the base class. Each of them receives its value in
                // feet.
                setv = UnitsToFeet(startDehaba);
                SetParamStartWebDehaba(setv);
            }
            if (RvGeomFuncs.IsZero(endDehaba) == false)
            {
                setv = UnitsToFeet(endDehaba);
                SetParamEndWebDehaba(setv);
            }
            if (RvGeomFuncs.IsZero(startCutback) == false)
            {
                setv = UnitsToFeet(startCutback);
                SetParamStartJoinCutback(setv);
            }
            if (RvGeomFuncs.IsZero(endCutback) == false)
            {
                setv = UnitsToFeet(endCutback);
                SetParamEndJoinCutback(setv);
            }
        }
        //--------------------------------------------------------------

        //--------------------------------------------------------------
        /// <summary>
        /// パラメータH鋼サイズを取得する
		/// ：H,W,tw,tf,φのパラメータでサイズを取得する。
        /// </summary>
        /// <param name="dSize">H,W,tw,tf,φのパラメータ値配列(サイズ：５）</param>
        /// <param name="nPos">断面取得位置(0:始端 1:終端 2:中央)</param>
		/// <param name="nMmFlg">0:単位変換なし(フィート) 1:ミリメートル (デフォ：0）</param>
        /// <returns>0:失敗(取得出来ない) 1:成功 -1：配列サイズ不足</returns>
        //--------------------------------------------------------------
        public int GetParamSteelSize(ref double[] dSize, int nPos, int nMmFlg = 0)
        {
            // The length check comes first so a short array is rejected with -1 before any read.
            // Indices 0 to 4 hold H, W, web thickness, flange thickness and fillet in that order,
            // the same layout the type-value builders expect in dSizeS, dSizeC and dSizeE.
            if (dSize.Length < 5)
            {
                return -1;
            }
            Parameter param;
            // Cantilever beams use a different key set in GetSecSteelParamKey, so the flag is read
            // once here and passed along with the section code.
            bool bIsCanti = IsCanti();

            int nSec = nPos;
            // A family whose sections are all the same stores one set of size parameters,
            // addressed with section code -1, so the requested position is ignored in that case.
            // Example: on a uniform beam nPos 0 reads exactly the same keys as nPos 2.
            if (IsSameH()) nSec = -1;
            SteelDefine.ParamKey keyH, keyW, keyTw, keyTf, keyFillet, keyFw;
            SteelDefine.GetSecSteelParamKey(nSec, out keyH, out keyW, out keyTw, out keyTf, out keyFillet, out keyFw, bIsCanti);

            // Each dimension is fetched with logging on; a missing one ends the method with 0 at
            // that point.
            param = GetParameter(keyH, 1);
            if (param == null)
                return 0;
            else
            {
				// nMmFlg 1 converts from feet to millimetres, any other value leaves the value in
				// feet. Example: a stored 0.5 ft height comes back as 152.4 with nMmFlg 1 and as
				// 0.5 otherwise.
				if (nMmFlg == 1)
					dSize[0] = RvGeomFuncs.FeetToMm(param.AsDouble());
				else
					dSize[0] = param.AsDouble();
			}

            // If the position-specific width key has no parameter, the center width is read
            // instead, so a family that only defines one width still yields a full set of sizes.
            // Only a missing center width makes the method fail here.
            param = GetParameter(keyW, 1);
            if (param == null)
            {
                keyW = SteelDefine.ParamKey.CENTER_W;
                param = GetParameter(keyW, 1);
                if (param == null)
                    return 0;
            }
            if (nMmFlg == 1)
                dSize[1] = RvGeomFuncs.FeetToMm(param.AsDouble());
            else
                dSize[1] = param.AsDouble();

            // A failure here or further down returns 0 after earlier elements have already been
            // overwritten, so callers must not use the contents of dSize after a 0 result.
            param = GetParameter(keyTw, 1);
            if (param == null)
                return 0;
            else
            {
				if (nMmFlg == 1)
					dSize[2] = RvGeomFuncs.FeetToMm(param.AsDouble());
				else
					dSize[2] = param.AsDouble();
			}

            param = GetParameter(keyTf, 1);
            if (param == null)
                return 0;
            else
            {
				if (nMmFlg == 1)
					dSize[3] = RvGeomFuncs.FeetToMm(param.AsDouble());
				else
					dSize[3] = param.AsDouble();
			}

            // The fillet is the fifth value. keyFw, also delivered by GetSecSteelParamKey, is not
            // read here; in this class only IsBuildH uses it.
            param = GetParameter(keyFillet, 1);
            if (param == null)
                return 0;
            else
            {
				if (nMmFlg == 1)
					dSize[4] = RvGeomFuncs.FeetToMm(param.AsDouble());
				else
					dSize[4] = param.AsDouble();
			}

            // 1 means all five elements were written in the unit chosen by nMmFlg.
            return 1;
        }

        //--------------------------------------------------------------
        /// <summary>
        /// パラメータ継手数を取得する
        /// </summary>
        /// <param name="nCount">(out)継手数 片持ちで継手パラメータがある場合は、その値が1なら1、それ以外は0</param>
        /// <returns>0:失敗 1:成功</returns>
        //--------------------------------------------------------------
        public int GetParamJointCount(out int nCount)
        {
            // nCount starts at zero, so the cantilever path below reports no joint unless the flag
            // value is exactly 1.
            nCount = 0;
            // The joint flag is read directly from SteelDefine with logging off, because its
            // absence is an expected case here and only decides which counting path is taken.
            Parameter param = SteelDefine.Instance.GetParameter(this, SteelDefine.ParamKey.JOINT, 0);
            // Cantilever families that carry the joint flag report at most one joint: value 1
            // means one joint, any other integer means none, and both cases count as success.
            // Example: a flag of 2 gives nCount 0 and a return of 1.
            if (IsCanti() && param != null)
            {
                if (param.AsInteger() == 1)
                    nCount = 1;
                return 1;
            }

            // Other beams, and cantilevers without the flag, take the count from SteelCommonFuncs.
            // A negative count is treated as a read failure and stays in nCount, so callers have
            // to check the return value before trusting the count.
            nCount = SteelCommonFuncs.GetParamJointCount(this);
            if (nCount < 0)
                return 0;
            else
                return 1;
        }
        //--------------------------------------------------------------

        //--------------------------------------------------------------
        /// <summary>
        /// 開始部継手距離取得
        /// </summary>
        /// <param name="dDist">(out)開始部継手距離のファミリパラメータ値</param>
        /// <returns>0:取得失敗 1:成功</returns>
        //--------------------------------------------------------------
        public int GetParamStartJointDist(ref double dDist)
        {
            // The NaN test uses CompareTo because NaN == NaN is false in C#, while
            // double.CompareTo treats two NaN values as equal. SteelCommonFuncs signals an
            // unreadable distance with NaN; a readable distance is left in feet for GetJointDist
            // to convert if asked.
            dDist = SteelCommonFuncs.GetParamStartJointDist(this, true);
            if (double.NaN.CompareTo(dDist) == 0)
            {
                return 0;
            }
            return 1;
        }
        //--------------------------------------------------------------

        //--------------------------------------------------------------
        /// <summary>
        /// 終了部継手距離取得
        /// </summary>
        /// <param name="dDist">(out)終了部継手距離のファミリパラメータ値</param>
        /// <returns>0:取得失敗 1:成功</returns>
        //--------------------------------------------------------------
        public int GetParamEndJointDist(ref double dDist)
        {
            // Same NaN convention as the start distance; on failure dDist holds NaN, not
            // Double.MinValue, until a caller such as GetJointDist replaces it.
            dDist = SteelCommonFuncs.GetParamEndJointDist(this, true);
            if (double.NaN.CompareTo(dDist) == 0)
            {
                return 0;
            }
            return 1;
        }
        //--------------------------------------------------------------

        //--------------------------------------------------------------
        /// <summary>
        /// 開始部ウェブデハバパラメータ取得
        /// </summary>
        /// <returns>結果 値 (フィート) 1.79769E+308の場合は値が読み取れなかった場合</returns>
        //--------------------------------------------------------------
        public double GetParamStartWebDehaba()
        {
            // The value in feet comes straight from SteelCommonFuncs; this class adds no checking
            // of its own.
            return SteelCommonFuncs.GetParamStartWebDehaba(this);
        }
        //--------------------------------------------------------------

        //--------------------------------------------------------------
        /// <summary>
        /// 開始部ウェブデハバパラメータ設定
        /// </summary>
        /// <param name="dValue">値(フィート）</param>
        /// <returns>成功 = true</returns>
        //--------------------------------------------------------------
        public bool SetParamStartWebDehaba(double dValue)
        {
            return SteelCommonFuncs.SetParamStartWebDehaba(this, dValue);
        }
        //--------------------------------------------------------------

        //--------------------------------------------------------------
        /// <summary>
        /// 終了部ウェブデハバパラメータ取得
        /// </summary>
        /// <returns>結果 値 (フィート) 1.79769E+308の場合は値が読み取れなかった場合</returns>
        //--------------------------------------------------------------
        public double GetParamEndWebDehaba()
        {
            return SteelCommonFuncs.GetParamEndWebDehaba(this);
        }
        //--------------------------------------------------------------

        //--------------------------------------------------------------
        /// <summary>
        /// 終了部ウェブデハバパラメータ設定
        /// </summary>
        /// <param name="dValue">値(フィート）</param>
        /// <returns>成功 = true</returns>
        //--------------------------------------------------------------
        public bool SetParamEndWebDehaba(double dValue)
        {
            return SteelCommonFuncs.SetParamEndWebDehaba(this, dValue);
        }
        //--------------------------------------------------------------

        //--------------------------------------------------------------
        /// <summary>
        /// 開始部テーパ端寸法パラメータ取得
        /// </summary>
        /// <returns>結果 値 (フィート) NaNの場合は値が読み取れなかった場合</returns>
        //--------------------------------------------------------------
        public double GetParamStartTaperSize()
        {
            // NaN marks a missing parameter; callers must test it with double.IsNaN, since
            // ordinary equality comparisons with NaN are false.
            Parameter param = GetParameter(SteelDefine.ParamKey.START_TAPER_SIZE, 1);
            if (param != null)
            {
                return param.AsDouble();
            }
            return double.NaN;
        }
        //--------------------------------------------------------------

        //--------------------------------------------------------------
        /// <summary>
        /// 開始部テーパ端寸法パラメータ設定
        /// </summary>
        /// <param name="dValue">値(フィート）</param>
        /// <returns>成功 = true</returns>
        //--------------------------------------------------------------
        public bool SetParamStartTaperSize(double dValue)
        {
            // The value is written as given without unit conversion, and the result is what
            // Parameter.Set reports; a family without this parameter yields false before any write
            // is attempted.
            Parameter param = GetParameter(SteelDefine.ParamKey.START_TAPER_SIZE, 1);
            if (param == null)
            {
                return false;
            }
            return param.Set(dValue);
        }
        //--------------------------------------------------------------

        //--------------------------------------------------------------
        /// <summary>
        /// 終了部テーパ端寸法パラメータ取得
        /// </summary>
        /// <returns>結果 値 (フィート) NaNの場合は値が読み取れなかった場合</returns>
        //--------------------------------------------------------------
        public double GetParamEndTaperSize()
        {
            Parameter param = GetParameter(SteelDefine.ParamKey.END_TAPER_SIZE, 1);
            if (param != null)
            {
                return param.AsDouble();
            }
            return double.NaN;
        }
        //--------------------------------------------------------------

        //--------------------------------------------------------------
        /// <summary>
        /// 終了部テーパ端寸法パラメータ設定
        /// </summary>
        /// <param name="dValue">値(フィート）</param>
        /// <returns>成功 = true</returns>
        //--------------------------------------------------------------
        public bool SetParamEndTaperSize(double dValue)
        {
            Parameter param = GetParameter(SteelDefine.ParamKey.END_TAPER_SIZE, 1);
            if (param == null)
            {
                return false;
            }
            return param.Set(dValue);
        }
        //--------------------------------------------------------------

        //--------------------------------------------------------------
        /// <summary>
        /// 開始部フランジ勾配パラメータ取得
        /// </summary>
        /// <returns>結果 値 (度) NaNの場合は値が読み取れなかった場合</returns>
        //--------------------------------------------------------------
        public double GetParamStartFlnAngle()
        {
            // Reads the raw stored double for the start flange slope; like the taper getters it
            // returns NaN instead of throwing when the family lacks the parameter.
            Parameter param = GetParameter(SteelDefine.ParamKey.START_FLN_ANGLE, 1);
            if (param != null)
            {
                return param.AsDouble();
            }
            return double.NaN;
        }
        //--------------------------------------------------------------

        //--------------------------------------------------------------
        /// <summary>
        /// 開始部フランジ勾配パラメータ設定
        /// </summary>
        /// <param name="dValue">角度(度）</param>
        /// <returns>成功 = true</returns>
        //--------------------------------------------------------------
        public bool SetParamStartFlnAngle(double dValue)
        {
            // The slope is written unconverted; the end-side setter below follows the same pattern
            // with its own key.
            Parameter param = GetParameter(SteelDefine.ParamKey.START_FLN_ANGLE, 1);
            if (param == null)
            {
                return false;
            }
            return param.Set(dValue);
        }
        //--------------------------------------------------------------

        //--------------------------------------------------------------
        /// <summary>
        /// 終了部フランジ勾配パラメータ取得
        /// </summary>
        /// <returns>結果 値 (度) NaNの場合は値が読み取れなかった場合</returns>
        //--------------------------------------------------------------
        public double GetParamEndFlnAngle()
        {
            Parameter param = GetParameter(SteelDefine.ParamKey.END_FLN_ANGLE, 1);
            if (param != null)
            {
                return param.AsDouble();
            }
            return double.NaN;
        }
        //--------------------------------------------------------------

        //--------------------------------------------------------------
        /// <summary>
        /// 終了部フランジ勾配パラメータ設定
        /// </summary>
        /// <param name="dValue">角度(度）</param>
        /// <returns>成功 = true</returns>
        //--------------------------------------------------------------
        public bool SetParamEndFlnAngle(double dValue)
        {
            Parameter param = GetParameter(SteelDefine.ParamKey.END_FLN_ANGLE, 1);
            if (param == null)
            {
                return false;
            }
            return param.Set(dValue);
        }
        //--------------------------------------------------------------

        //--------------------------------------------------------------
        /// <summary>
        /// 鋼材梁の符号を取得する
        /// </summary>
        /// <returns>""以外:符号 ""   :取得失敗</returns>
        /// <remarks>鋼材梁本体に符号がない場合、属する桁・ブレース等の符号を取得する。</remarks>
        //--------------------------------------------------------------
        public string GetFugo()
        {
            return SteelDefine.Instance.Common.GetFugo(FamilyInstance);
        }
        //--------------------------------------------------------------

        //--------------------------------------------------------------
        /// <summary>
        /// 鋼製梁：桁・わくぐみ　ブレースの区分を取得する
        /// </summary>
        /// <returns>鋼製梁：桁・ブレース・その他の場合、それぞれの区分(KIND_STEEL#)
		///		ブレースならGirderKind.NONE</returns>
        //--------------------------------------------------------------
        public SteelDefine.GirderKind GetGirderKind()
        {
			// The common classifier is called with null as its second argument; a BRACE result is
			// then folded into NONE, so callers of this method only ever see girder-type kinds or
			// NONE.
			SteelDefine.GirderKind kind = SteelDefine.Instance.Common.GetGirderKind(FamilyInstance, null);
			if(kind==SteelDefine.GirderKind.BRACE)
				kind= SteelDefine.GirderKind.NONE;

            return kind;
        }
        //--------------------------------------------------------------

        //--------------------------------------------------------------
        /// <summary>
        /// 部材マーク除外の確認
        /// </summary>
        /// <param name="nMode">0:両方 1:OBJストレージ（部材マーク） 2:ファミリモデル属性（構造用途）</param>
        /// <returns>true:設定されている false:設定されていない。</returns>
        //--------------------------------------------------------------
        public bool IsExclusion(int nMode)
        {
            // nMode selects the source: 0 checks both, 1 only the member-use mark stored on the
            // instance, 2 only the analytical state. Any other value checks nothing and ends in
            // false.
            if (nMode == 0 || nMode == 1)
            {
                if (RvCommonFuncs.IsParamInstanceBuzaiUse(FamilyInstance, SteelCommonConst.SharedParamValue.BUZAI_USE_EXCLUSION) == true)
                    return true;
            }
            if (nMode == 0 || nMode == 2)
            {
                // When IsAnalytical is false the instance counts as excluded under modes 0 and 2,
                // even without the exclusion mark.
                if (IsAnalytical() == false)
                    return true;
            }
            return false;
        }
        //--------------------------------------------------------------

        //--------------------------------------------------------------
        /// <summary>
        /// 片持ち鋼材梁か
        /// </summary>
        /// <returns>true:片持ち false:片持ちではない</returns>
        //--------------------------------------------------------------
        public bool IsCanti()
        {
            // Cantilever detection is delegated to the common object; this class uses the result
            // to choose key sets, to keep joints to the start end and to add the END export entry.
            return SteelDefine.Instance.Common.IsCanti(FamilyInstance);
        }
        //--------------------------------------------------------------

        /// <summary>
        /// 片持ち梁として出力するかを確認する
        /// </summary>
        /// <returns>片持ち梁として扱う場合にtrueを返却する</returns>
        /// <remarks>片持ち梁として扱う場合に、Revitファミリーのパラメータ「片持ち梁」の値が「片持ち」になっているかをチェックします。</remarks>
        public bool IsExportCanti()
        {
            return IsExportCanti(this);
        }

        /// <summary>
        /// 片持ち梁として出力するかを確認する
        /// </summary>
        /// <param name="rvSteel">処理対象のRvSteel</param>
        /// <returns>片持ち梁として扱う場合にtrueを返却する</returns>
        /// <remarks>片持ち梁として扱う場合に、Revitファミリーのパラメータ「片持ち梁」の値が「片持ち」になっているかをチェックします。</remarks>
        public static bool IsExportCanti(RvSteel.RvSteel rvSteel)
        {
            // A beam counts as an exported cantilever when the common check already says so;
            // otherwise the IS_CANTI family parameter decides, read with logging off, and only its
            // integer value 1 turns the result true. Example: a non-cantilever family with
            // IS_CANTI set to 1 returns true, and with the parameter absent it returns false.
            bool result = SteelDefine.Instance.Common.IsCanti(rvSteel.FamilyInstance);
            if (result)
                return result;

            Parameter param = SteelDefine.Instance.GetParameter(rvSteel, SteelDefine.ParamKey.IS_CANTI, 0);
            if ((param != null))
            {
                if (param.AsInteger() == 1)
                    result = true;
            }
            return result;
        }

        //--------------------------------------------------------------
        /// <summary>
        /// H断面同一かを取得する
        /// </summary>
        /// <returns>true:同一　false:異なる</returns>
        //--------------------------------------------------------------
        public bool IsSameH()
        {
            // Without a family definition the section is treated as varying, which sends size and
            // material lookups to the per-position keys instead of the shared -1 keys.
            SteelDefine.FamilyDefine fmDef = SteelDefine.Instance.GetFamilyDefine(FamilyInstance);
            if (fmDef == null)
                return false;

            return fmDef.IsSecSameH();
        }
        //--------------------------------------------------------------

        //--------------------------------------------------------------
        /// <summary>
        /// 桁橋脚の梁のどうかを取得する
        /// </summary>
        /// <param name="nMode">0:両方 1:OBJストレージ（部材マーク） 2:ファミリモデル属性（構造用途）</param>
        /// <returns>true:ある false:ない</returns>
        //--------------------------------------------------------------
        public bool IsMiddleBeam(int nMode)
        {
            // Same mode scheme as IsExclusion: 0 checks both, 1 the instance mark, 2 the
            // structural usage; any other value returns false.
            if (nMode == 0 || nMode == 1)
            {
                if (RvCommonFuncs.IsParamInstanceBuzaiUse(FamilyInstance, SteelCommonConst.SharedParamValue.BUZAI_USE_MIDDLE_BEAM) == true)
                    return true;
            }
            if (nMode == 0 || nMode == 2)
            {
                // Under modes 0 and 2 a structural usage of Brace is enough for the beam to count
                // as a middle beam, which matches what SetMiddleBeam writes on its default path.
                if (RvCommonFuncs.GetParamInstanceStructUsage(FamilyInstance) == StructuralInstanceUsage.Brace)
                    return true;
            }
            return false;
        }
        //--------------------------------------------------------------

        //--------------------------------------------------------------
        /// <summary>
        /// 桁橋脚の梁かを設定する
        /// </summary>
        /// <param name="isBuzaiUse">通常はfalse ただし部材マークを追加で行う場合はtrue</param>
        /// <returns>成功 = true</returns>
        //--------------------------------------------------------------
        public bool SetMiddleBeam(bool isBuzaiUse)
        {
            bool isSuccess = false;
            if (isBuzaiUse)
            {
                // The last argument false means the mark is added, not deleted. A result above 0
                // (already set, or attribute not present) still counts as success.
                if (RvCommonFuncs.SetParamInstanceBuzaiUse(FamilyInstance, SteelCommonConst.SharedParamValue.BUZAI_USE_MIDDLE_BEAM, false) >= 0)
                    isSuccess = true;
            }
            else
            {
                // Default path: the marker is the built-in structural usage parameter, not the
                // member-use mark; a family without that parameter makes the method return false.
                Parameter param = RvCommonFuncs.GetFamilyParameter(FamilyInstance, BuiltInParameter.STRUCTURAL_USAGE_PARAM, false);
                if (param == null)
                    return false;
                // The enum is cast to int because the structural usage parameter stores an integer
                // value.
                isSuccess = RvCommonFuncs.SetParameterValue(param, (int)StructuralInstanceUsage.Brace);
            }
            return isSuccess;
        }
        //--------------------------------------------------------------

        //--------------------------------------------------------------
        /// <summary>
        /// リリースとともに溶接リリースがある場合
        /// </summary>
        /// <param name="start">(out)始部リリース ないなら string.Empty</param>
        /// <param name="end">（out)終部リリース ないなら string.Empty</param>
        /// <returns>true:ある false: リリースなし</returns>
        //--------------------------------------------------------------
        public bool GetGirderRelease(out string start, out string end)
        {
            start = end = null;

            // Weld marks are only consulted when the analytical model reports releases; otherwise
            // the method returns false with whatever GetAnalyticalRelease wrote to the outputs.
            if (GetAnalyticalRelease(out start, out end) == false)
                return false;

            // A weld mark on an end overrides the analytical release for that end with the WELD
            // condition name, and an end without a mark keeps the analytical value. Example:
            // analytical strings A and B with only the start weld mark set give start WELD and end
            // B.
            if (GetGirderReleaseWeld(this, true) == true)
                start = KIND_CONDITION_CLI.WELD.ToString();
            if (GetGirderReleaseWeld(this, false) == true)
                end = KIND_CONDITION_CLI.WELD.ToString();

            return true;
        }
        //--------------------------------------------------------------

        //--------------------------------------------------------------
        /// <summary>
        /// 溶接リリースがあるか
        /// </summary>
        /// <returns>true:ある false: ない</returns>
        //--------------------------------------------------------------
        public bool IsReleaseWeld()
        {
            bool isRet = false;
            // The start end is checked first and short-circuits; the end mark is read only when
            // the start has none.
            isRet = GetGirderReleaseWeld(this, true);
            if (isRet)
                return isRet;
            isRet = GetGirderReleaseWeld(this, false);
            return isRet;
        }
        //--------------------------------------------------------------

        //--------------------------------------------------------------
        /// <summary>
        /// 溶接リリースがあるかをチェックする。
        /// </summary>
        /// <param name="rvSteel">鋼製梁情報</param>
        /// <param name="isStart">true:開始 false:終了</param>
        /// <returns>true:ある false: ない</returns>
        /// <remarks>部材マークの材料のプレフィックス(現場で溶接，工場で溶接）で行う</remarks>
        //--------------------------------------------------------------
        static public bool GetGirderReleaseWeld(RvSteel.RvSteel rvSteel, bool isStart)
        {
            // Both weld marks live in the member-use mark list on the instance, one value per end,
            // so the same lookup serves both ends with a different value string.
            string paramValue = SteelCommonConst.SharedParamValue.BUZAI_USE_WELD_START;
            if (isStart == false)
            {
                paramValue = SteelCommonConst.SharedParamValue.BUZAI_USE_WELD_END;
            }
            return RvCommonFuncs.IsParamInstanceBuzaiUse(rvSteel.FamilyInstance, paramValue);
        }
        //--------------------------------------------------------------

        //--------------------------------------------------------------
        /// <summary>
        /// 溶接を除外するマークを追加/削除する。
        /// </summary>
        /// <param name="rvSteel">鋼製梁情報</param>
        /// <param name="isStart">true:開始 false:終了</param>
        /// <param name="isDel">false:追加 true:削除</param>
        /// <returns>
        /// 結果 = 0（成功）
        ///        -1（エラーで更新失敗）
        ///         1（変更不要又は属性は存在しない）
        /// </returns>
        /// <remarks>部材マークの材料のプレフィックス(現場で溶接を除外する，工場で溶接を除外する）で行う</remarks>
        //--------------------------------------------------------------
        static public int SetGirderReleaseWeld(RvSteel.RvSteel rvSteel, bool isStart, bool isDel)
        {
            string paramValue = SteelCommonConst.SharedParamValue.BUZAI_USE_WELD_START;
            if (isStart == false)
            {
                paramValue = SteelCommonConst.SharedParamValue.BUZAI_USE_WELD_END;
            }
            // isDel is forwarded as the delete flag, so one call both adds and removes a mark; the
            // 0, 1 or -1 status comes straight from RvCommonFuncs.
            return RvCommonFuncs.SetParamInstanceBuzaiUse(rvSteel.FamilyInstance, paramValue, isDel);
        }
        //--------------------------------------------------------------

        //--------------------------------------------------------------
        /// <summary>
        /// 鋼材の材料使用パラメータキーを取得
        /// </summary>
        /// <param name="nSec">位置の取得 0:始部 1:終部 -1：断面同一 2:中央</param>
        /// <param name="nFlnWeb">0:フランジ 1:ウェブ</param>
        /// <param name="bIsCanti">片持ちか?</param>
        /// <returns>パラメータキー</returns>
        //--------------------------------------------------------------
        public static SteelDefine.ParamKey GetParamMaterialKey(int nSec, int nFlnWeb, bool bIsCanti = false)
        {
            SteelDefine.ParamKey keyW;
            // Codes 0 and 1 pick start and end keys, -1 the shared keys, and any other code the
            // center keys, except that a cantilever asking for code 2 gets the end keys. Example:
            // (2, 1, true) yields END_WEB_MATERIAL, (2, 1, false) yields CENTER_WEB_MATERIAL, and
            // an unexpected code such as 5 with part 0 yields CENTER_FLN_MATERIAL.
            if (nSec == 0)
            {
                // nFlnWeb 0 selects the flange key; any other value selects the web key, in every
                // branch below as well.
                if (nFlnWeb == 0)
                    keyW = SteelDefine.ParamKey.START_FLN_MATERIAL;
                else
                    keyW = SteelDefine.ParamKey.START_WEB_MATERIAL;
            }
            else if (nSec == 1 || ((nSec == 2) && bIsCanti))
            {
				if (nFlnWeb == 0)
					keyW = SteelDefine.ParamKey.END_FLN_MATERIAL;
				else
					keyW = SteelDefine.ParamKey.END_WEB_MATERIAL;
			}
			else if (nSec == -1)
			{
				if (nFlnWeb == 0)
					keyW = SteelDefine.ParamKey.FLN_MATERIAL;
				else
					keyW = SteelDefine.ParamKey.WEB_MATERIAL;
			}
            else
            {
                if (nFlnWeb == 0)
					keyW = SteelDefine.ParamKey.CENTER_FLN_MATERIAL;
                else
					keyW = SteelDefine.ParamKey.CENTER_WEB_MATERIAL;
            }
            return keyW;
        }
		//--------------------------------------------------------------



		//--------------------------------------------------------------
		/// <summary>
		/// 鋼材の材料使用取得
		/// </summary>
		/// <param name="rvSteel">鋼製材情報</param>
		/// <param name="nSec">位置の取得 0:始部 1:終部 -1：断面同一 2:中央</param>
		/// <param name="nFlnWeb">0:フランジ 1:ウェブ</param>
		/// <param name="bIsCanti">片持ちか?</param>
		/// <returns>取得できなかった場合はnull</returns>
		public static Autodesk.Revit.DB.Material GetParamMaterial(RvSteel.RvSteel rvSteel, int nSec, int nFlnWeb, bool bIsCanti = false)
        {
			Autodesk.Revit.DB.Material revitMat = null;
			// The first lookup uses the exact position key. The name is resolved with a last
			// argument of false, and when no name comes back the material read is skipped and
			// revitMat stays null.
			SteelDefine.ParamKey keyW = GetParamMaterialKey(nSec, nFlnWeb,bIsCanti);

			string paramName = SteelDefine.Instance.GetParameterName(rvSteel.FamilyInstance, keyW, false);
			if (paramName != null)
				revitMat = rvSteel.GetParameterMaterial(paramName);
			// Fallback: when nothing was found for the position, the shared (-1) flange or web key
			// is tried next, with the cantilever flag forced to false.
			if (revitMat == null)
			{
				if (SteelSystemCommon.Instance.UseFamilyType == SteelSystemCommon.UseFamilyTypeMode.RUG2010 || nSec<0)
					return revitMat;
				// No fallback happens in RUG2010 mode, nor when the request already used the
				// shared key (nSec below zero); in those cases the null from the first lookup is
				// returned as is.
				keyW = GetParamMaterialKey(-1, nFlnWeb,false);
				paramName = SteelDefine.Instance.GetParameterName(rvSteel.FamilyInstance, keyW, false);
				if (paramName != null)
					revitMat = rvSteel.GetParameterMaterial(paramName);
			}
			return revitMat;
		}

		//--------------------------------------------------------------
		/// <summary>
		/// 鋼材の材料使用取得
		/// </summary>
		/// <param name="nSec">位置の取得 0:始部 1:終部 -1：断面同一 2:中央</param>
		/// <param name="nFlnWeb">0:フランジ 1:ウェブ</param>
		/// <returns>取得できなかった場合はnull</returns>
		//--------------------------------------------------------------
		public Autodesk.Revit.DB.Material GetParamMaterial(int nSec, int nFlnWeb)
		{
			// Uses the default cantilever flag false, and unlike the instance GetMaterialName it
			// does not switch to code -1 for uniform sections, so the position key is tried first
			// and the shared key only as fallback.
			return GetParamMaterial(this, nSec, nFlnWeb);
		}
		//--------------------------------------------------------------



		//--------------------------------------------------------------
		/// <summary>
		/// マテリアル名を作成する
		/// </summary>
		/// <param name="steel">鋼製梁情報</param>
		/// <param name="nSec">位置の取得 0:始部 1:終部 -1：断面同一 2:中央</param>
		/// <param name="nFlwnWeb">0:フランジ 1:ウェブ</param>
		/// <param name="prefix">プレフィックス</param>
		/// <param name="suffix">サフィックス</param>
		/// <param name="bIsCanti">片持ちか?</param>
		/// <returns>マテリアル名 取得できなかった場合はnull</returns>
		public static string GetMaterialName(RvSteel.RvSteel steel, int nSec, int nFlwnWeb, string prefix = "", string suffix = "", bool bIsCanti = false)
        {
            string retName = null;
            // The material lookup follows GetParamMaterial including its shared-key fallback; the
            // name is only built when a material was found, so the result is null otherwise.
            Autodesk.Revit.DB.Material revitMat = GetParamMaterial(steel, nSec, nFlwnWeb, bIsCanti);
            if (revitMat != null)
            {
                retName = RvMaterialManager.GetMaterialName(revitMat, prefix, suffix);
            }
            return retName;
        }
        //--------------------------------------------------------------

        //--------------------------------------------------------------
        /// <summary>
        /// マテリアル名を作成する
        /// </summary>
        /// <param name="nSec">位置の取得 0:始部 1:終部 2:中央</param>
        /// <param name="nFlwnWeb">0:フランジ 1:ウェブ</param>
        /// <param name="prefix">プレフィックス</param>
        /// <param name="suffix">サフィックス</param>
        /// <param name="bIsCanti">片持ちか?</param>
        /// <returns>マテリアル名 取得できなかった場合はnull</returns>
        public string GetMaterialName(int nSec, int nFlwnWeb, string prefix = "", string suffix = "", bool bIsCanti = false)
        {
            // Uniform sections are stored under the shared keys, so the position is replaced by -1
            // here; because that code is negative, GetParamMaterial then skips its fallback step.
            int nSec2 = nSec;
            if (IsSameH())
                nSec2 = -1;
            return GetMaterialName(this, nSec2, nFlwnWeb,prefix, suffix, bIsCanti);
        }
        //--------------------------------------------------------------

        //--------------------------------------------------------------
        /// <summary>
        /// ST-Bridge鋼材梁リストを作成
        /// </summary>
        /// <param name="stbMgr">ST-Bridgeマネージャー</param>
        /// <returns>ST-Bridge鋼材梁リスト
        ///				失敗の場合 null が返る。</returns>
        //--------------------------------------------------------------
        public List<stStbSecSteelBeamCLI> GetStbSecSteelBeamList(CCalStbManagerCLI stbMgr)
        {
            // Only H-frame beams can yield more than one entry. Other shapes leave nCount at 0 and
            // produce a single ALL entry that uses section code 2.
            List<stStbSecSteelBeamCLI> secSteelBeams = new List<stStbSecSteelBeamCLI>();

            int nStartFlg = 0;
            int nEndFlg = 0;
            int nCount = 0;
            int nHunchFlg = 0;
            bool changeW1 = false, changeW2 = false;
            if (IsStructuralFrameH())
            {

                double dStartDist = 0.0;
                double dEndDist = 0.0;
                // Joint flags and count come from GetJointDist with distances kept in feet; the
                // distances are not used further in this method.
                nCount = GetJointDist(out nStartFlg, out nEndFlg, out dStartDist, out dEndDist, false);

                double dHamchStart = 0.0, dHamchEnd = 0.0;
                // Each haunch bit marks an extra section at that end: if no joint exists there the
                // section count grows by one, and the end flag is raised in either case. A failed
                // haunch read (-1) leaves flags and count unchanged.
                nHunchFlg = GetHaunchPos(out dHamchStart, out dHamchEnd, out changeW1, out changeW2);
                if (nHunchFlg >= 0)
                {
                    if ((nHunchFlg & 0x01) == 0x01)
                    {
                        if (nStartFlg == 0)//ハンチがあって継手がない場合は断面数を増やす。
                            nCount += 1;
                        nStartFlg = 1;
                    }
                    if ((nHunchFlg & 0x02) == 0x02)
                    {
                        if (nEndFlg == 0)
                            nCount += 1;
                        nEndFlg = 1;
                    }
                }
            }

            // No joints and no haunches give one ALL entry. Example: a start joint (nStartFlg 1,
            // nCount 1) plus an end haunch with no end joint gives nCount 2 and nEndFlg 1, so
            // START, END and CENTER entries are added in that order.
            if (nCount == 0)
            {
                if (AddSecSteelBeamList(stbMgr, "ALL", 2, secSteelBeams) == false)
                {
                    return null;
                }
            }
            else
            {
                // START is added only when the start flag is set. Any failing add returns null
                // here and below, discarding the entries already collected in the list.
                if (nStartFlg != 0 && AddSecSteelBeamList(stbMgr, "START", 0, secSteelBeams) == false)
                {
                    return null;
                }
                // A cantilever gets an END entry whenever nCount is nonzero, even when no end flag
                // was raised.
                if (nEndFlg != 0 || IsCanti())
                {
                    if (AddSecSteelBeamList(stbMgr, "END", 1, secSteelBeams) == false)
                    {
                        return null;
                    }
                }
                // CENTER is added for every split beam and always comes last in the list.
                if (AddSecSteelBeamList(stbMgr, "CENTER", 2, secSteelBeams) == false)
                {
                    return null;
                }
            }
            return secSteelBeams;
        }
        //--------------------------------------------------------------

        //--------------------------------------------------------------
        /// <summary>
        /// ST-Bridge鋼材梁を追加する
        /// </summary>
        /// <param name="stbMgr">ST-Bridgeマネージャ</param>
        /// <param name="pos">始部・終部・中央</param>
        /// <param name="nSec">0,1,2</param>
        /// <param name="secSteelBeams">追加するリスト</param>
        /// <returns>成功 true 失敗 false：断面名が取得できない</returns>
        //--------------------------------------------------------------
        bool AddSecSteelBeamList(CCalStbManagerCLI stbMgr, string pos, int nSec, List<stStbSecSteelBeamCLI> secSteelBeams)
        {
            // Prefix and suffix come from the system-wide settings and are applied to every
            // material name built for this entry, including the default name.
            string prefix = SteelSystemCommon.Instance.GetParamValue(SteelSystemCommon.ParamKey.MATERIAL_PREFIX);
            string suffix = SteelSystemCommon.Instance.GetParamValue(SteelSystemCommon.ParamKey.MATERIAL_SUFFIX);

            // The beam's overall material is the fallback when no flange or web material is found;
            // it can itself be null, which then leaves the strength fields null.
            string defMaterialName = GetStructuralMaterialName(prefix, suffix);

            stStbSecSteelBeamCLI secSteelBeam = new stStbSecSteelBeamCLI();
            // The section name is required: without one no entry is added and
            // GetStbSecSteelBeamList abandons the whole list.
            secSteelBeam.shape = GetSecSteelName(stbMgr, nSec);
            if (secSteelBeam.shape == null)
                return false;
            secSteelBeam.pos = pos;

            bool bIsCanti = IsCanti();

            // Flange material goes to strength_main and web material to strength_web.
            // GetMaterialName switches to the shared key for uniform sections, and the cantilever
            // flag redirects a code-2 request to the end keys.
            string name1 = GetMaterialName(nSec, 0, prefix, suffix, bIsCanti);
            string name2 = GetMaterialName(nSec, 1, prefix, suffix, bIsCanti);


            secSteelBeam.strength_main = ((name1 != null) ? name1 : defMaterialName);
            secSteelBeam.strength_web = ((name2 != null) ? name2 : defMaterialName);
            secSteelBeams.Add(secSteelBeam);

            return true;
        }
        //--------------------------------------------------------------

        //--------------------------------------------------------------
        /// <summary>
        /// ST-Bridge鋼材梁用の断面名を取得する。
        /// </summary>
        /// <param name="stbMgr">ST-Bridgeマネージャー</param>
        /// <param name="nSec">断面 0,1,2</param>
        /// <returns>成功 名前</returns>
        //--------------------------------------------------------------
        public string GetSecSteelName(CCalStbManagerCLI stbMgr, int nSec)
        {
            // The cantilever flag is passed along with the section code; a null result makes
            // AddSecSteelBeamList fail and drop the export list.
            return SteelDefine.Instance.GetSecSteelName(this, stbMgr, nSec, IsCanti());
        }
        //--------------------------------------------------------------

        //--------------------------------------------------------------
        /// <summary>
        /// 鋼材梁のマテリアル名を取得する
        /// </summary>
        /// <param name="prefix">マテリアル名の接頭子</param>
        /// <param name="suffix">マテリアル名の接尾子</param>
        /// <returns>成功 マテリアル名 失敗  null</returns>
        //--------------------------------------------------------------
        public override string GetStructuralMaterialName(string prefix = "", string suffix = "")
        {
            // The name of the parameter that holds the material comes from a common setting keyed
            // by MATERIAL; when none is configured, the base class's own lookup is used.
            string paramName = SteelDefine.Instance.Common.GetParamValue(SteelDefine.ParamKey.MATERIAL);
            string retName = null;
            if (string.IsNullOrEmpty(paramName))
            {
                retName = base.GetStructuralMaterialName(prefix, suffix);
            }
            else
            {
                // With a configured name the material is read from that instance parameter; a
                // missing material gives null without falling back to the base lookup.
                Material revitMat = GetParameterMaterial(paramName);
                if (revitMat != null)
                {
                    retName = RvMaterialManager.GetMaterialName(revitMat, prefix, suffix);
                }
            }
            return retName;
        }
        //--------------------------------------------------------------

        //--------------------------------------------------------------
        /// <summary>
        /// 継手距離取得
        /// </summary>
        /// <param name="nStartJnt">(out)始部取得フラグ 1:取得成功 0:取得失敗</param>
        /// <param name="nEndJnt">(out)終部取得フラグ 1:取得成功 0:取得失敗</param>
        /// <param name="dStartDist">(out)始部継手距離 取得失敗はDouble.MinValue</param>
        /// <param name="dEndDist">(out)終部継手距離 取得失敗はDouble.MinValue</param>
        /// <param name="bFeetToMM">継手距離の単位変換（true:ミリメートル  false:単位変換なし）</param>
        /// <returns>戻り値＝２：始部終部とも取得成功
        ///             ＝１：始部または終部のみ取得成功　０：両取得失敗、または、継手数０</returns>
        //--------------------------------------------------------------
        public int GetJointDist(out int nStartJnt, out int nEndJnt, out double dStartDist, out double dEndDist, bool bFeetToMM = false)
        {
            // Outputs are reset to 0 and Double.MinValue first, so every early return leaves
            // recognisable "not found" values.
            nStartJnt = 0;
            nEndJnt = 0;
            dStartDist = Double.MinValue;
            dEndDist = Double.MinValue;

            int nCount;
            // A failed count read, or a count of zero or less, ends the method with 0 before any
            // distance is read.
            int nCnt = GetParamJointCount(out nCount);
            if (nCnt == 0 || nCount <= 0)
                return 0;

            // The start joint counts only when its distance reads successfully and is nonzero;
            // otherwise the distance is reset to Double.MinValue, which also replaces the NaN left
            // by a failed read.
            if (GetParamStartJointDist(ref dStartDist) == 1 && (nCount >= 1)
                    && RvGeomFuncs.IsZero(dStartDist) == false)
                nStartJnt = 1;
            else
                dStartDist = Double.MinValue;

            // The end joint is considered only for non-cantilevers and only while the count is not
            // used up by the start. Example: nCount 1 with a nonzero start distance gives
            // nStartJnt 1 and 1 - 1 = 0, so the end is never read and the result is 1; with a zero
            // start distance the single joint is looked for at the end instead. nCount 2 with both
            // distances nonzero gives 2.
            if ((IsCanti() == false) && 0 < (nCount - nStartJnt))
            {
                if ((GetParamEndJointDist(ref dEndDist) == 1) && (nCount >= 1) &&
                    RvGeomFuncs.IsZero(dEndDist) == false)
                    nEndJnt = 1;
                else
                    dEndDist = Double.MinValue;
            }

            // 単位変換　ミリメートル単位にする(本体取得はフィート単位）
            if (bFeetToMM)
            {
                if (nStartJnt == 1)
                    dStartDist = RvGeomFuncs.FeetToMm(dStartDist);
                if (nEndJnt == 1)
                    dEndDist = RvGeomFuncs.FeetToMm(dEndDist);
            }

            // The result counts joints actually found, which can be lower than the family's joint
            // count when a distance is zero or unreadable.
            return nStartJnt + nEndJnt;
        }
        //--------------------------------------------------------------

        //--------------------------------------------------------------
        /// <summary>
        /// 継手位置の有無、XYZ座標を取得する
        /// </summary>
        /// <param name="nJntNum">(out)継手数</param>
        /// <param name="nJntFlg">(out)継手部配列々要素0:始部 1:終部 継手ありなし(配列）</param>
        /// <param name="jntPos">(out)継手部配列々要素0:始部 1:終部 のXYZ位置情報</param>
        /// <returns>鋼材の座標系</returns>
        //--------------------------------------------------------------
        public Transform GetJointInfo(ref int nJntNum, ref int[] nJntFlg, ref XYZ[] jntPos)
        {
            // The beam transform supplies the local axes: X along the beam, and the Y and Z
            // directions in which the offsets below are applied.
            Transform rvMat = GetTransform();
            Location location = GetLocation();
            double[] dJntDist = new double[2];
            // nJntFlg and jntPos must each hold at least two elements; distances stay in feet
            // because the last argument is false.
            nJntNum = GetJointDist(out nJntFlg[0], out nJntFlg[1], out dJntDist[0], out dJntDist[1], false);
            double[] dOffset = new double[2];
            // The instance's Y and Z offsets are added to each joint point so it lies on the
            // offset member axis rather than on the placement line.
            dOffset[0] = GetParamYOffset();
            dOffset[1] = GetParamZOffset();
            for (int nCnt = 0; nCnt < 2; ++nCnt)
            {
                // Only ends with a joint get a position; other elements of jntPos keep what the
                // caller passed, and so do all elements when the location is not a curve.
                if (nJntFlg[nCnt] == 1)
                {
                    double dOffX = 0.0;
                    Transform jntMat = new Transform(rvMat);
                    if (location is LocationCurve)  // 鋼材梁位置情報
                    {
                        LocationCurve locCurve = (LocationCurve)location;
                        Curve curv = locCurve.Curve;        // 梁の鉄骨線部分
                        // The copied transform keeps the beam's axes but moves its origin to the
                        // curve's start (0) or end (1) point.
                        jntMat.Origin = curv.GetEndPoint(nCnt); // 梁の鉄骨線部分の始終点
                        // The start joint lies inward along +X from the start point and the end
                        // joint inward along -X from the end point. Example: an end joint distance
                        // of 2 ft gives the local point (-2, yOffset, zOffset) relative to the end
                        // point.
                        if (nCnt == 0)
                            dOffX = dJntDist[nCnt];
                        else
                            dOffX = -dJntDist[nCnt];
                        XYZ jntOffsetPos = new XYZ(dOffX, dOffset[0], dOffset[1]);
                        jntPos[nCnt] = jntMat.OfPoint(jntOffsetPos);    // jntOffsetPosを座標変換する
                    }
                }
            }
            // The returned transform keeps its original origin; only the per-joint copies were
            // moved.
            return rvMat;
        }
        //--------------------------------------------------------------

        //--------------------------------------------------------------
        /// <summary>
        /// 継手位置のXYZ座標を取得する
        /// </summary>
        /// <param name="girderVec">(out)桁の単位ベクトル XYZ座標</param>
        /// <param name="startJntPos">(out)ｽﾌﾟﾗｲｽ始端座標位置 桁方向X、桁直角方向Y、高さ方向Z。</param>
        /// <param name="startJntFace">(out)ｽﾌﾟﾗｲｽ面(フランジ面）</param>
        /// <param name="endJntPos">(out)ｽﾌﾟﾗｲｽ終端座標位置 桁方向X、桁直角方向Y、高さ方向Z。</param>
        /// <param name="endJntFace">(out)ｽﾌﾟﾗｲｽ面(フランジ面）</param>
        /// <returns>継手取得フラグ
        ///				0:継手ゼロ
        ///				1：始部に継手あり
        ///				2：終部に継手あり
        ///				3：始部・終部に継手あり。</returns>
        /// <remarks>継手位置から5mm部材側に進めた位置で、鋼材梁のZ方向に最も近いFaceを取得する。</remarks>
        //--------------------------------------------------------------
        public int GetJointPosFace(ref XYZ girderVec, ref XYZ startJntPos, ref Face startJntFace, ref XYZ endJntPos, ref Face endJntFace)
        {
            Transform rvMat = GetTransform();
            Location location = GetLocation();

            // The beam direction is copied from the transform's X basis into a new vector for the
            // caller.
            girderVec = new XYZ(rvMat.BasisX.X, rvMat.BasisX.Y, rvMat.BasisX.Z);
            startJntPos = null;
            startJntFace = null;
            endJntPos = null;
            endJntFace = null;

            int[] nJntFlg = new int[2];
            double[] dJntDist = new double[2];
            // Joint flags and distances in feet; the returned count is not needed because the
            // flags carry the same information.
            GetJointDist(out nJntFlg[0], out nJntFlg[1], out dJntDist[0], out dJntDist[1], false);

            double[] dOffset = new double[2];
            dOffset[0] = GetParamYOffset();
            dOffset[1] = GetParamZOffset();
            double[] steelSize = new double[5];
            double[] dSize = new double[5];
            // Center section sizes in feet serve as the reference for the height difference at
            // each joint; the status is not checked, so a failed read leaves zeros in dSize.
            GetParamSteelSize(ref dSize, 2, 0);     // 中央断面の大きさを取得する。
            int[] faceFlg = new int[2];
            int retVal = 0;

            for (int nCnt = 0; nCnt < 2; ++nCnt)    // 0:始部 1:終部
            {
                if (nJntFlg[nCnt] == 1)
                {
                    // Sizes at the joint's own end, read on each pass into the shared steelSize
                    // array.
                    GetParamSteelSize(ref steelSize, nCnt, 0);

                    // Half the difference between the end height and the center height. Example:
                    // end H 1.0 ft and center H 0.8 ft give 0.1 ft, which lowers the reference Z
                    // below by 0.1 ft; equal heights give 0.
                    double dInsideFlg = (steelSize[0] - dSize[0]) / 2.0;    // 梁の内側
                    double dOffX = 0.0;
                    double dSearchX = 0.0;

                    Transform jntMat = new Transform(rvMat);
                    if (location is LocationCurve)
                    {
                        LocationCurve locCurve = (LocationCurve)location;
                        Curve curv = locCurve.Curve;
                        jntMat.Origin = curv.GetEndPoint(nCnt);             // 始部 or 終部
                        dOffX = dJntDist[nCnt];                             // 継手距離
                        // The search point lies 5 mm further from the beam end than the joint,
                        // converted to feet by MmToFeet, so the face lookup starts just past the
                        // joint toward the span.
                        dSearchX = dOffX + RvGeomFuncs.MmToFeet(5);         // この方向に継手位置(スプライス板）がある。
                        // For the end joint both distances are negated so they point back from the
                        // end point toward the span.
                        if (nCnt == 1)
                        {
                            dOffX = -dOffX;
                            dSearchX = -dSearchX;
                        }
                        // The vertical offset is corrected by the height difference so the
                        // reference point follows the changed section at the joint.
                        double dOffZ = dOffset[1] - dInsideFlg;             // 梁の高さ方向位置

                        XYZ jntOffsetPos = new XYZ(dOffX, dOffset[0], dOffZ);
                        XYZ jntFacePos = jntMat.OfPoint(jntOffsetPos);      // jntOffsetPosを座標変換する

                        XYZ min_Jnt = new XYZ(dSearchX, dOffset[0], dOffZ);
                        // min_Jnt is the local search point and max_Jnt its model-space form; the
                        // nearest face is then sought from there along the beam's Z axis.
                        XYZ max_Jnt = jntMat.OfPoint(min_Jnt);
                        // Faceの交差を取得。
                        Face face = GetNearFace(max_Jnt, rvMat.BasisZ, true, true, false, true);
                        // Without a face the end is reported as having no joint face, and its
                        // position and face outputs stay null even though a joint exists there.
                        if (face != null)
                        {
                            if (nCnt == 0)
                            {
                                startJntPos = jntFacePos;   // 継手始端座標(参照位置)
                                startJntFace = face;        // スプライス始端Face
                            }
                            else
                            {
                                endJntPos = jntFacePos;     // 継手終端座標(参照位置)
                                endJntFace = face;          // スプライス終端Face
                            }
                            faceFlg[nCnt] = 1;              // 継手Faceあり
                        }
                    }
                }
            }
            // The two face flags combine into the result: start only 1, end only 2, both 3, none
            // 0.
            if (faceFlg[0] == 1 && faceFlg[1] == 0)
                retVal = 1;
            else if (faceFlg[0] == 0 && faceFlg[1] == 1)
                retVal = 2;
            else if (faceFlg[0] == 1 && faceFlg[1] == 1)
                retVal = 3;

            return retVal;
        }
        //--------------------------------------------------------------

        //--------------------------------------------------------------
        /// <summary>
        /// スプライスプレートのサイズ情報取得
        /// </summary>
        /// <param name="dBoltLeng">(out)高力ボルト長さ(ミリ) 要素0:上側 1:下側 2:腹板</param>
        /// <param name="nSeFlg">始部・終部取得フラグ（0：始部、1：終部）</param>
        //--------------------------------------------------------------
        public void GetSpliceBoltBaseLength(ref double[] dBoltLeng, int nSeFlg)
        {
            bool changeW1, changeW2;
            double dHamchStart, dHamchEnd;

            // The haunch code goes straight into the plate height calculation; a failure result of
            // -1 is nonzero there and is therefore treated like a haunch.
            int nHanch = GetHaunchPos(out dHamchStart, out dHamchEnd, out changeW1, out changeW2);
            double[] dSplHigh = new double[5];
            double[] dBoltBaseT = new double[3];
            double dWebT = 0.0;
            // Plate heights and web thickness come back in feet; only the bolt base thicknesses
            // are used here.
            GetSplicePlateHight(ref dSplHigh, ref dWebT, ref dBoltBaseT, nSeFlg, nHanch);
            // Each thickness is converted to millimetres, so dBoltLeng must hold at least three
            // elements. Example: 0.1 ft becomes 30.48 mm.
            dBoltLeng[0] = RvGeomFuncs.FeetToMm(dBoltBaseT[0]);         //高力ボルト長さ（上側）
            dBoltLeng[1] = RvGeomFuncs.FeetToMm(dBoltBaseT[1]);         //高力ボルト長さ（下側）
            dBoltLeng[2] = RvGeomFuncs.FeetToMm(dBoltBaseT[2]);         //高力ボルト長さ（腹板）
        }
        //--------------------------------------------------------------

        //--------------------------------------------------------------
        /// <summary>
        /// スプライスプレートのサイズ情報取得
        /// </summary>
        /// <param name="dSplHigh">(out)上・下添え板の高さ位置(上添え板, 下添え板）</param>
        /// <param name="dWebT">(out)腹板厚さ</param>
        /// <param name="dBoltBaseT">(out)高力ボルト長さ算出用の厚さ 要素0:上側 1:下側 2:腹板</param>
        /// <param name="nSeFlg">始部・終部取得フラグ（0：始部、1：終部）</param>
        /// <param name="nHanch">　ハンチフラグ(0:ハンチなし 1:始部ハンチあり 2:終部ハンチあり 3:始部・終部ハンチあり)</param>
        //--------------------------------------------------------------
        public void GetSplicePlateHight(ref double[] dSplHigh, ref double dWebT, ref double[] dBoltBaseT, int nSeFlg, int nHanch)
        {
            int nW1 = 0;
            int nW2 = 1;
            double[] steelSize1 = new double[5];
            // With any nonzero haunch code, both the start and end sizes are replaced by the
            // center section sizes; without one, sections 0 and 1 are read.
            if (nHanch != 0)
                nW1 = 2;

            // Read statuses are ignored here and below, so an unreadable section leaves its array
            // filled with zeros.
            GetParamSteelSize(ref steelSize1, nW1, 0);

            double[] steelSize2 = new double[5];
            if (nHanch != 0)
                nW2 = 2;
            GetParamSteelSize(ref steelSize2, nW2, 0);

            double[] steelSize3 = new double[5];
            GetParamSteelSize(ref steelSize3, 2, 0);

            // Sizes are passed in start, center, end order (steelSize1, steelSize3, steelSize2);
            // the literal 1 is forwarded as given.
            SteelCommonFuncs.GetSteelSpliceJointHeight(ref dSplHigh, ref dWebT, 1, nSeFlg, nHanch, steelSize1, steelSize3, steelSize2);

            // Bolt base thicknesses are spans between plate height values: the upper one uses
            // elements 0 and 1, the lower one elements 3 and 4, and the web one is the web
            // thickness. Example: heights 0.50 and 0.45 ft give 0.05 ft; Math.Abs keeps it
            // positive whichever value is higher.
            dBoltBaseT[0] = Math.Abs(dSplHigh[1] - dSplHigh[0]);
            dBoltBaseT[1] = Math.Abs(dSplHigh[4] - dSplHigh[3]);
            dBoltBaseT[2] = dWebT;
        }
        //--------------------------------------------------------------

        //--------------------------------------------------------------
        /// <summary>
        /// スプライス位置のXYZ座標を取得する
        /// </summary>
        /// <param name="girderMat">座標系</param>
        /// <param name="nHanch">ハンチフラグ(0:ハンチなし 1:始部ハンチあり 2:終部ハンチあり 3:始部・終部ハンチあり)</param>
        /// <param name="jntPos">桁本体の継手座標位置</param>
        /// <param name="nJntCnt">継手数</param>
        /// <param name="jntSe">継手始端終端フラグ(0:始部 1:終部)</param>
        /// <param name="dInsidePos">内側位置</param>
        /// <param name="splPosList">取得スプライス位置(8個)</param>
        /// <param name="splFaceList">取得スプライスFace(8個)</param>
        /// <param name="splFaceMatList">取得スプライスFaceの座標系(8個)</param>
        /// <param name="dBoltBaseT">高力ボルト長さ算出用の厚さ 要素0:上側 1:下側 2:腹板</param>
        /// <returns>0:正常 1：配列サイズ不正</returns>
        //--------------------------------------------------------------
        public int GetSpliceJointPosFace(Transform girderMat, int nHanch, XYZ jntPos, int nJntCnt, int jntSe, double dInsidePos,ref XYZ[] splPosList, ref Face[] splFaceList, ref Transform[] splFaceMatList, ref double[] dBoltBaseT)
	    {
            // Bolt thicknesses are cleared first so a rejected call returns zeros.
            dBoltBaseT[0] = 0.0;
            dBoltBaseT[1] = 0.0;
            dBoltBaseT[2] = 0.0;

			// Only the position and face arrays are size-checked; splFaceMatList is indexed 0 to 7
			// in the loop below as well, so it needs eight elements too.
			if (splPosList.Length != 8 || splFaceList.Length != 8)
                return 1;

            // By default the plate group is sized from the center section.
            int nW2 = 2;
            double[] steelSize = new double[5];
            // 継手があって片持ち梁である場合に対応
            bool bIsCanti = IsCanti();
            // For a cantilever with one joint the opposite end's section is used: jntSe 0 gives (0
            // + 1) % 2 = 1 and jntSe 1 gives (1 + 1) % 2 = 0.
            if (nJntCnt == 1 && bIsCanti)
            {
                nW2 = (jntSe + 1) % 2;         // プレート群取得対象部材Web
            }
            GetParamSteelSize(ref steelSize, nW2, 0);   // プレート群取得対象部材の寸法取得

            double[] splHigh = new double[5];
            double webT = 0.0;
            // Plate heights also fill dBoltBaseT, which goes back to the caller in feet.
            GetSplicePlateHight(ref splHigh, ref webT, ref dBoltBaseT, jntSe, nHanch);

            // The plate frame copies the girder axes with its origin moved to the joint position.
            Transform jntMat = new Transform(girderMat);
            jntMat.Origin = jntPos;
            // Fills the eight plate positions from the frame, the inside position, the section
            // sizes, the plate heights and the web thickness; the literal 1 is forwarded as given.
            SteelCommonFuncs.GetSteelSplicePlatePos(ref splPosList, 1, jntMat, dInsidePos, steelSize, splHigh, webT);

            for (int nSplJnt = 0; nSplJnt < 8; ++nSplJnt)
            {
                splFaceList[nSplJnt] = null;
                XYZ direction;
                // Each plate is probed in a fixed direction: indices 0, 5 and 6 upward (+Z), 1, 2
                // and 7 downward (-Z), 3 along +Y and 4 along -Y. A face that is not found leaves
                // its entry null.
                if (nSplJnt == 0 || nSplJnt == 5 || nSplJnt == 6)
                {
                    direction = jntMat.BasisZ;                  // スプライス板の上側 Z方向 TOP
                }
                else if (nSplJnt == 1 || nSplJnt == 2 || nSplJnt == 7)
                {
                    direction = jntMat.BasisZ.Negate();         // スプライス板の下側 -Z BOTTOM
                }
                else if (nSplJnt == 3)
                {
                    direction = jntMat.BasisY;                  // スプライス板の表面 Y方向 外側板
                }
                else
                {
                    direction = jntMat.BasisY.Negate();         // スプライス板の裏側 -Y 腹板側
                }
                // The slot splFaceMatList[nSplJnt] is passed by ref to receive the face's
                // transform for the same plate index.
                Face face = GetNearFace(ref splFaceMatList[nSplJnt], splPosList[nSplJnt], direction, true, false, false, true);
                if (face != null)
                    splFaceList[nSplJnt] = face;
            }

            // 0 is returned even when some or all faces were not found, so each entry has to be
            // checked for null.
            return 0;
        }
        //--------------------------------------------------------------

        //--------------------------------------------------------------
        /// <summary>
        /// 桁応力が H型鋼かを取得する
        /// </summary>
        /// <returns>true：H型鋼, false：H型鋼ではない</returns>
        //--------------------------------------------------------------
        public bool IsStructuralFrameH()
        {
            // A missing family definition counts as not being an H frame.
            SteelDefine.FamilyDefine fmDef = SteelDefine.Instance.GetFamilyDefine(FamilyInstance);
            if(fmDef == null || fmDef.IsStructuralFrameH() == false)
            {
                return false;
            }
            return true;
        }
        //--------------------------------------------------------------

        //--------------------------------------------------------------
        /// <summary>
        /// 全断面が建込みのH型鋼かを取得する
        /// </summary>
        /// <returns>建込みのH型鋼ではない場合は false</returns>
        //--------------------------------------------------------------
        public bool IsBuildH()
        {
            // Only H frames can qualify as built-up H shapes.
            if (IsStructuralFrameH() == false)
                return false;

            int nJointCount;
			// An unreadable joint count is treated as no joints, so only one section is checked.
			if (GetParamJointCount(out nJointCount) != 1)
                nJointCount = 0;

            bool bSameH = false;
			// A uniform section is checked once, using the shared key -1.
			if (IsSameH()== true)
            {
                bSameH = true;
                nJointCount = 0;
            }

            // Checks section codes 0 through nJointCount. Example: two joints check codes 0, 1 and
            // 2, one joint checks 0 and 1, and none checks only 0.
            for (int nCnt = 0; nCnt < nJointCount + 1; ++nCnt)
            {
                int nKeyId = nCnt;
                if (bSameH)
                    nKeyId = -1;
                SteelDefine.ParamKey keyH, keyW, keyTw, keyTf, keyFillet, keyFw;
                if (SteelDefine.GetSecSteelParamKey(nKeyId, out keyH, out keyW, out keyTw, out keyTf, out keyFillet, out keyFw, IsCanti()) == false)
                    return false;

                // The build flag is read without logging; a value of 0 for any section means not
                // built-up, and any nonzero integer passes.
                Parameter param = GetParameter(keyFw, 0);

                // パラメータが存在しない場合は、もう一方のパラメータがゼロならH型鋼とみなす。
                if (param == null)
                {
                    Parameter secPar;
                    secPar = GetParameter(keyFillet, 0);
                    // When the build flag parameter is absent the fillet decides: a missing or
                    // nonzero fillet means not built-up, a zero fillet lets the section pass.
                    if (secPar == null || RvGeomFuncs.IsZero(secPar.AsDouble()) == false)
                    {
                        return false;
                    }
                }
                else
                {
                    if(param.AsInteger() == 0)
                    {
                        return false;
                    }
                }
            }

            // Reached only when every checked section passed.
            return true;
        }
        //--------------------------------------------------------------

        //--------------------------------------------------------------
        /// <summary>
        /// 断面寸法とハンチ長よりハンチ位置を特定する。
        /// </summary>
        /// <param name="dStart">(out)始部　ハンチ長(左から右は梁の流れ方向）</param>
        /// <param name="dEnd">(out)終部  ハンチ長(右から左は梁の流れ方向）</param>
        /// <param name="bChangeStartW">(out)true:始部ウェブ変化あり false: なし</param>
        /// <param name="bChangeEndW">（out）true:終部ウェブ変化あり false: なし</param>
        /// <returns> 戻り値&0X01:始部にハンチあり 戻り値&0X02:終部にハンチあり
        ///				ハンチなしは０、取得失敗は-1を返却する</returns>
        //--------------------------------------------------------------
        public int GetHaunchPos(out double dStart, out double dEnd, out bool bChangeStartW, out bool bChangeEndW)
        {
            // Outputs start at Double.MinValue and false, so a 0 or -1 return leaves no stale
            // lengths or flags.
            dStart = dEnd = double.MinValue;
            bChangeStartW = bChangeEndW = false;

            // Non-H frames and uniform sections have no haunch and return 0 straight away.
            if (IsStructuralFrameH() == false)
                return 0;
            if (IsSameH())
                return 0;

            // verion is passed as the logging argument of GetParameter: 0 (no log output) in
            // RUG2019 and RUG2022 modes, 1 otherwise.
            int verion = 1;
            if (SteelSystemCommon.Instance.UseFamilyType == SteelSystemCommon.UseFamilyTypeMode.RUG2019 || SteelSystemCommon.Instance.UseFamilyType == SteelSystemCommon.UseFamilyTypeMode.RUG2022)
                verion = 0;

            double[] dSizeHeight = new double[3] { 0.0, 0.0, 0.0 };
            double[] dSizeWidth = new double[3] { 0.0, 0.0, 0.0 };
            double[] dSizeWBTHi = new double[3] { 0.0, 0.0, 0.0 };
            double[] dSizeFWTHi = new double[3] { 0.0, 0.0, 0.0 };
            Parameter param;
            int nIndex;
            // Reads height, width, web thickness and flange thickness for codes 0, 1 and 2; any
            // missing value makes the whole method return -1. Fillets are not compared.
            for (nIndex = 0; nIndex < 3; ++nIndex)
            {
                SteelDefine.ParamKey keyH, keyW, keyTw, keyTf, keyFillet, keyFw;
                if (SteelDefine.GetSecSteelParamKey(nIndex, out keyH, out keyW, out keyTw, out keyTf,out keyFillet, out keyFw, IsCanti()) == false)
                    return -1;

                param = GetParameter(keyH, verion);
                if (param == null)
                    return -1;
                dSizeHeight[nIndex] = param.AsDouble();

                // A missing width falls back to the center width as in GetParamSteelSize; that
                // fallback read always logs, whatever verion is.
                param = GetParameter(keyW, verion);
                if (param == null)
                {
                    param = GetParameter(SteelDefine.ParamKey.CENTER_W, 1);
                    if (param == null)
                        return -1;
                }
                dSizeWidth[nIndex] = param.AsDouble();

                param = GetParameter(keyTw, verion);
                if (param == null)
                    return -1;
                dSizeWBTHi[nIndex] = param.AsDouble();

                param = GetParameter(keyTf, verion);
                if (param == null)
                    return -1;
                dSizeFWTHi[nIndex] = param.AsDouble();
            }

            // nIndex is reused from here on as the result bit mask.
            nIndex = 0;
            // The start end is a haunch candidate when any of its four sizes differs from the
            // center according to CompareDouble.
            if (RvGeomFuncs.CompareDouble(dSizeHeight[0], dSizeHeight[2]) != 0 ||
                    RvGeomFuncs.CompareDouble(dSizeWidth[0], dSizeWidth[2]) != 0 ||
                    RvGeomFuncs.CompareDouble(dSizeWBTHi[0], dSizeWBTHi[2]) != 0 ||
                    RvGeomFuncs.CompareDouble(dSizeFWTHi[0], dSizeFWTHi[2]) != 0)
            {
                // Once sizes differ the haunch length parameter must exist, otherwise -1 is
                // returned; a zero length leaves the bit clear, but the width flag below can still
                // be set.
                param = GetParameter(SteelDefine.ParamKey.START_HANCH_L, 1);
                if (param == null)
                    return -1;
                if (RvGeomFuncs.IsZero(param.AsDouble()) == false)
                {
                    // The reported length adds the start cutback to the stored haunch length.
                    // Example: haunch 1.5 ft and cutback 0.1 ft give dStart 1.6 ft and set bit
                    // 0x01.
                    dStart = param.AsDouble() + GetParamStartJoinCutback();
                    nIndex |= 0x01;
                }
                if (RvGeomFuncs.CompareDouble(dSizeWidth[0], dSizeWidth[2]) != 0)
                    bChangeStartW = true;
            }

            // The end side repeats the test against the center and sets bit 0x02 and bChangeEndW.
            // Example: both ends differing with nonzero haunch lengths give a result of 3.
            if (RvGeomFuncs.CompareDouble(dSizeHeight[1], dSizeHeight[2]) != 0 ||
                    RvGeomFuncs.CompareDouble(dSizeWidth[1], dSizeWidth[2]) != 0 ||
                    RvGeomFuncs.CompareDouble(dSizeWBTHi[1], dSizeWBTHi[2]) != 0 ||
                    RvGeomFuncs.CompareDouble(dSizeFWTHi[1], dSizeFWTHi[2]) != 0)
            {
                param = GetParameter(SteelDefine.ParamKey.END_HANCH_L, 1);
                if (param == null)
                    return -1;
                if (RvGeomFuncs.IsZero(param.AsDouble()) == false)
                {
                    dEnd = param.AsDouble() + GetParamEndJoinCutback();
                    nIndex |= 0x02;
                }
                if (RvGeomFuncs.CompareDouble(dSizeWidth[1], dSizeWidth[2]) != 0)
                    bChangeEndW = true;
            }
            // 0 means no haunch with a nonzero length, which is not the same as all sections being
            // equal.
            return nIndex;
        }
        //--------------------------------------------------------------

        //--------------------------------------------------------------
        /// <summary>
        /// スタッドパラメータ取得
        /// </summary>
        /// <param name="dD">(out) スタッド直径 取得失敗 Double.MinValue</param>
        /// <param name="dLen">(out) スタッド長さ 取得失敗 Double.MinValue</param>
        /// <param name="dHashi">(out) スタッド横方向ピッチ 取得失敗 Double.MinValue</param>
        /// <param name="dPit">(out) スタッド縦方向ピッチ 取得失敗 Double.MinValue</param>
        /// <param name="nCol">(out) スタッド列数（フランジ方向本数） 取得失敗 int.MinValue</param>
        //--------------------------------------------------------------
        public void GetStudParameter(out double dD, out double dLen, out double dHashi, out double dPit, out int nCol)
        {
            // Stud values are returned in millimetres; each missing parameter yields
            // Double.MinValue (int.MinValue for the column count) on its own, so some outputs can
            // be valid while others are not.
            Parameter param = GetParameter(SteelDefine.ParamKey.STUD_D, 0);
            dD = (param == null) ? Double.MinValue : RvGeomFuncs.FeetToMm(param.AsDouble());
            param = GetParameter(SteelDefine.ParamKey.STUD_LEN, 0);
            dLen = (param == null) ? Double.MinValue : RvGeomFuncs.FeetToMm(param.AsDouble());
            param = GetParameter(SteelDefine.ParamKey.STUD_HASHI, 0);
            dHashi = (param == null) ? Double.MinValue : RvGeomFuncs.FeetToMm(param.AsDouble());
            param = GetParameter(SteelDefine.ParamKey.STUD_PIT, 0);
            dPit = (param == null) ? Double.MinValue : RvGeomFuncs.FeetToMm(param.AsDouble());
            param = GetParameter(SteelDefine.ParamKey.STUD_COL, 0);
            nCol = (param == null) ? int.MinValue : param.AsInteger();
        }
        //--------------------------------------------------------------

        //--------------------------------------------------------------
        /// <summary>
        /// H型鋼の鋼製梁 ファミリタイプ属性値を取得する
        /// </summary>
        /// <param name="famName">(out)ファミリ名称(ファミリ初期化用）</param>
        /// <param name="dSizeS">始部の鋼材サイズ　要素0から順番に H,W,腹板厚,フランジ厚,すみ肉</param>
        /// <param name="dSizeC">中央部の鋼材サイズ　要素0から順番に H,W,腹板厚,フランジ厚,すみ肉</param>
        /// <param name="dSizeE">終部の鋼材サイズ　要素0から順番に H,W,腹板厚,フランジ厚,すみ肉</param>
        /// <param name="dHunch">ハンチ寸法 要素0から順に始端ハンチ長,終端ハンチ長</param>
        /// <param name="defFamKind">ファミリの種類</param>
        /// <returns>ファミリタイプ属性値を返却する(ファミリ定義がなければnull)。</returns>
        //--------------------------------------------------------------
        public static Dictionary<string, RvCommonFuncs.ParamValue> GetFamilyTypeValueBeamH(out string famName
            , double[] dSizeS, double[] dSizeC, double[] dSizeE, double[] dHunch, SteelDefine.FamilyKind defFamKind = SteelDefine.FamilyKind.BeamH)
        {
            // famName is set to empty first so it is defined when no family definition exists and
            // null is returned.
            famName = string.Empty;
            // The definition is looked up by family kind rather than by instance, so this static
            // method works before any beam exists.
            SteelDefine.FamilyDefine fmDef = SteelDefine.Instance.GetFamilyDefine(defFamKind);
            if (fmDef == null)
                return null;
            famName = fmDef.Name;

            // Each entry maps a family parameter name to a ParamValue holding the number as text;
            // every dimension here uses the flag true.
            Dictionary<string, RvCommonFuncs.ParamValue> values = new Dictionary<string, RvCommonFuncs.ParamValue>();

            string paramName;
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.START_H, true);
            // A key is skipped when the definition has no name for it, so families with different
            // parameter sets share this method. Dictionary.Add throws if two keys resolve to the
            // same name.
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, new RvCommonFuncs.ParamValue(dSizeS[0].ToString(), true));
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.START_W, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, new RvCommonFuncs.ParamValue(dSizeS[1].ToString(), true));
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.START_WEB_T, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, new RvCommonFuncs.ParamValue(dSizeS[2].ToString(), true));
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.START_FLN_T, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, new RvCommonFuncs.ParamValue(dSizeS[3].ToString(), true));
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.START_FILLET, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, new RvCommonFuncs.ParamValue(dSizeS[4].ToString(), true));
             // Only the start haunch length is taken from dHunch[0]; dHunch needs two elements
             // because the end length is read from dHunch[1] further down. ToString formats with
             // the current culture.
             paramName = fmDef.GetParameterName(SteelDefine.ParamKey.START_HANCH_L,true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, new RvCommonFuncs.ParamValue(dHunch[0].ToString(), true));

            // Center sizes come from dSizeC with the same five-element layout as dSizeS.
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.CENTER_H, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, new RvCommonFuncs.ParamValue(dSizeC[0].ToString(), true));
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.CENTER_W, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, new RvCommonFuncs.ParamValue(dSizeC[1].ToString(), true));
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.CENTER_WEB_T, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, new RvCommonFuncs.ParamValue(dSizeC[2].ToString(), true));
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.CENTER_FLN_T, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, new RvCommonFuncs.ParamValue(dSizeC[3].ToString(), true));
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.CENTER_FILLET, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, new RvCommonFuncs.ParamValue(dSizeC[4].ToString(), true));

            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.END_H, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, new RvCommonFuncs.ParamValue(dSizeE[0].ToString(), true));
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.END_W, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, new RvCommonFuncs.ParamValue(dSizeE[1].ToString(), true));
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.END_WEB_T, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, new RvCommonFuncs.ParamValue(dSizeE[2].ToString(), true));
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.END_FLN_T, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, new RvCommonFuncs.ParamValue(dSizeE[3].ToString(), true));
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.END_FILLET, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, new RvCommonFuncs.ParamValue(dSizeE[4].ToString(), true));
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.END_HANCH_L,true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, new RvCommonFuncs.ParamValue(dHunch[1].ToString(), true));

            return values;
        }
        //--------------------------------------------------------------

        //--------------------------------------------------------------
        /// <summary>
        /// H型鋼の鋼製梁 インスタンス属性値を取得する
        /// </summary>
        /// <param name="nJntNum">継手数</param>
        /// <param name="dStartJntDist">始部継手距離</param>
        /// <param name="dEndJntDist">終部継手距離</param>
        /// <param name="dStartFlnAngle">始部勾配</param>
        /// <param name="dEndFlnAngle">終部勾配</param>
        /// <param name="dStartWebDehaba">始部腹板デハバ</param>
        /// <param name="dEndWebDehaba">終部腹板デハバ</param>
        /// <param name="dStartTaperSize">始部テーパ端寸法</param>
        /// <param name="dEndTaperSize">終部テーパ端寸法</param>
        /// <param name="defFamKind">ファミリの種類</param>
        /// <returns>ファミリインスタンス属性値を返却する</returns>
        //--------------------------------------------------------------
        public static Dictionary<string, string> GetFamilyInstValueBeamH(int nJntNum, double dStartJntDist, double dEndJntDist
            , double dStartFlnAngle, double dEndFlnAngle, double dStartWebDehaba, double dEndWebDehaba
            , double dStartTaperSize, double dEndTaperSize, SteelDefine.FamilyKind defFamKind = SteelDefine.FamilyKind.BeamH)
        {
            // Instance values are returned as plain strings instead of ParamValue, with the
            // definition looked up by family kind.
            SteelDefine.FamilyDefine fmDef = SteelDefine.Instance.GetFamilyDefine(defFamKind);
            Dictionary<string, string> values = new Dictionary<string, string>();

            string paramName;
            // The joint count is written as an integer string, the distances, slopes, dehaba and
            // taper values as doubles formatted by ToString.
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.JOINT_COUNT, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, nJntNum.ToString());

            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.START_JOINT_DIST, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, dStartJntDist.ToString());
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.END_JOINT_DIST, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, dEndJntDist.ToString());

            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.START_FLN_ANGLE, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, dStartFlnAngle.ToString());
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.END_FLN_ANGLE, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, dEndFlnAngle.ToString());

            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.START_WEB_DEHABA, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, dStartWebDehaba.ToString());
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.END_WEB_DEHABA, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, dEndWebDehaba.ToString());

            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.START_TAPER_SIZE, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, dStartTaperSize.ToString());
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.END_TAPER_SIZE, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, dEndTaperSize.ToString());

            return values;
        }
        //--------------------------------------------------------------

        //--------------------------------------------------------------
        /// <summary>
        /// BOX型の鋼製梁 ファミリタイプ属性値を取得する
        /// </summary>
        /// <param name="famName">(out)ファミリ名称(ファミリ初期化用）</param>
        /// <param name="dA">はりの高さ</param>
        /// <param name="dB">流れ方向への幅</param>
        /// <param name="dT">基板A部厚さ</param>
        /// <param name="dR1">基板B部フィレット角部　半径</param>
        /// <param name="dBuildT1T2">t1/t2指定値 0より大きい場合はt2にdBboxT2を使用する</param>
        /// <param name="dBboxT1">基板B部フランジ厚</param>
        /// <param name="dBboxT2">基板B部ウェブ厚</param>
        /// <param name="defFamKind">ファミリの種類</param>
        /// <returns>ファミリタイプ属性値を返却する(ファミリ定義がなければnull)。</returns>
        //--------------------------------------------------------------
        public static Dictionary<string, RvCommonFuncs.ParamValue> GetFamilyTypeValueBeamBox(out string famName
            , double dA, double dB, double dT, double dR1, double dBuildT1T2 ,double dBboxT1, double dBboxT2, SteelDefine.FamilyKind defFamKind = SteelDefine.FamilyKind.BeamBox)
        {
            // Same pattern as the H builder: empty famName and null when the family kind has no
            // definition.
            famName = string.Empty;
            SteelDefine.FamilyDefine fmDef = SteelDefine.Instance.GetFamilyDefine(defFamKind);
            if (fmDef == null)
                return null;
            famName = fmDef.Name;

            Dictionary<string, RvCommonFuncs.ParamValue> values = new Dictionary<string, RvCommonFuncs.ParamValue>();

            string paramName;
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.A, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, new RvCommonFuncs.ParamValue(dA.ToString(), true));
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.B, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, new RvCommonFuncs.ParamValue(dB.ToString(), true));
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.T, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, new RvCommonFuncs.ParamValue(dT.ToString(), true));
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.R1, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, new RvCommonFuncs.ParamValue(dR1.ToString(), true));

            // In RUG2019 and RUG2022 modes only T2 is written: dBboxT2 when dBuildT1T2 is greater
            // than zero, otherwise the base thickness dT. Example: dBuildT1T2 0 and dT 0.05 write
            // 0.05; dBuildT1T2 1 writes dBboxT2.
            if (SteelSystemCommon.Instance.UseFamilyType == SteelSystemCommon.UseFamilyTypeMode.RUG2019 || SteelSystemCommon.Instance.UseFamilyType == SteelSystemCommon.UseFamilyTypeMode.RUG2022)
            {
                paramName = fmDef.GetParameterName(SteelDefine.ParamKey.T2, true);

                if (string.IsNullOrEmpty(paramName) == false)
                {
                    if (RvGeomFuncs.CompareDouble(dBuildT1T2, 0.0) > 0)
                        values.Add(paramName, new RvCommonFuncs.ParamValue(dBboxT2.ToString(), true));
                    else
                        values.Add(paramName, new RvCommonFuncs.ParamValue(dT.ToString(), true));
                }

            }
            else
            {
                // Other modes write the t1/t2 switch value itself together with both T1 and T2
                // unchanged.
                paramName = fmDef.GetParameterName(SteelDefine.ParamKey.BUILD_T1_T2, true);
                if (string.IsNullOrEmpty(paramName) == false)
                    values.Add(paramName, new RvCommonFuncs.ParamValue(dBuildT1T2.ToString(), true));
                paramName = fmDef.GetParameterName(SteelDefine.ParamKey.T1, true);
                if (string.IsNullOrEmpty(paramName) == false)
                    values.Add(paramName, new RvCommonFuncs.ParamValue(dBboxT1.ToString(), true));
                paramName = fmDef.GetParameterName(SteelDefine.ParamKey.T2, true);
                if (string.IsNullOrEmpty(paramName) == false)
                {
                    values.Add(paramName, new RvCommonFuncs.ParamValue(dBboxT2.ToString(), true));
                }
            }


            return values;
        }
        //--------------------------------------------------------------

        //--------------------------------------------------------------
        /// <summary>
        /// BOX型の鋼製梁 インスタンス属性値を取得する
        /// </summary>
        /// <param name="dStartFlnAngle">始部勾配</param>
        /// <param name="dEndFlnAngle">終部勾配</param>
        /// <param name="dStartTaperSize">始部テーパ端寸法</param>
        /// <param name="dEndTaperSize">終部テーパ端寸法</param>
        /// <param name="defFamKind">ファミリの種類</param>
        /// <returns>ファミリインスタンス属性値を返却する</returns>
        //--------------------------------------------------------------
        public static Dictionary<string, string> GetFamilyInstValueBeamBox(double dStartFlnAngle, double dEndFlnAngle
            , double dStartTaperSize, double dEndTaperSize, SteelDefine.FamilyKind defFamKind = SteelDefine.FamilyKind.BeamBox)
        {
            // Box instance values are limited to the two flange slopes and the two taper sizes.
            SteelDefine.FamilyDefine fmDef = SteelDefine.Instance.GetFamilyDefine(defFamKind);
            Dictionary<string, string> values = new Dictionary<string, string>();

            string paramName;
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.START_FLN_ANGLE, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, dStartFlnAngle.ToString());
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.END_FLN_ANGLE, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, dEndFlnAngle.ToString());

            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.START_TAPER_SIZE, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, dStartTaperSize.ToString());
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.END_TAPER_SIZE, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, dEndTaperSize.ToString());

            return values;
        }
        //--------------------------------------------------------------

        //--------------------------------------------------------------
        /// <summary>
        /// 鋼管の鋼製梁 ファミリタイプ属性値を取得する
        /// </summary>
        /// <param name="famName">(out)ファミリ名称(ファミリ初期化用）</param>
        /// <param name="dDiameter">直径</param>
        /// <param name="dPlateT">鋼板厚</param>
        /// <param name="defFamKind">ファミリの種類</param>
        /// <returns>ファミリタイプ属性値を返却する(ファミリ定義がなければnull)。</returns>
        //--------------------------------------------------------------
        public static Dictionary<string, RvCommonFuncs.ParamValue> GetFamilyTypeValueBeamPipe(out string famName
            , double dDiameter, double dPlateT, SteelDefine.FamilyKind defFamKind = SteelDefine.FamilyKind.BeamPipe)
        {
            // Pipe types carry only a diameter and a plate thickness.
            famName = string.Empty;
            SteelDefine.FamilyDefine fmDef = SteelDefine.Instance.GetFamilyDefine(defFamKind);
            if (fmDef == null)
                return null;
            famName = fmDef.Name;

            Dictionary<string, RvCommonFuncs.ParamValue> values = new Dictionary<string, RvCommonFuncs.ParamValue>();

            string paramName;
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.D, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, new RvCommonFuncs.ParamValue(dDiameter.ToString(), true));
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.T, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, new RvCommonFuncs.ParamValue(dPlateT.ToString(), true));

            return values;
        }
        //--------------------------------------------------------------

        //--------------------------------------------------------------
        /// <summary>
        /// 鋼管の鋼製梁 インスタンス属性値を取得する
        /// </summary>
        /// <param name="dStartFlnAngle">始部勾配</param>
        /// <param name="dEndFlnAngle">終部勾配</param>
        /// <param name="dStartTaperSize">始部テーパ端寸法</param>
        /// <param name="dEndTaperSize">終部テーパ端寸法</param>
        /// <param name="defFamKind">ファミリの種類</param>
        /// <returns>ファミリインスタンス属性値を返却する</returns>
        //--------------------------------------------------------------
        public static Dictionary<string, string> GetFamilyInstValueBeamPipe(double dStartFlnAngle, double dEndFlnAngle
            , double dStartTaperSize, double dEndTaperSize, SteelDefine.FamilyKind defFamKind = SteelDefine.FamilyKind.BeamPipe)
        {
            // Same key set as the box instance builder; only the default family kind differs.
            SteelDefine.FamilyDefine fmDef = SteelDefine.Instance.GetFamilyDefine(defFamKind);
            Dictionary<string, string> values = new Dictionary<string, string>();

            string paramName;
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.START_FLN_ANGLE, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, dStartFlnAngle.ToString());
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.END_FLN_ANGLE, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, dEndFlnAngle.ToString());

            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.START_TAPER_SIZE, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, dStartTaperSize.ToString());
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.END_TAPER_SIZE, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, dEndTaperSize.ToString());

            return values;
        }
        //--------------------------------------------------------------

        //--------------------------------------------------------------
        /// <summary>
        /// 溝形鋼の鋼製梁 ファミリタイプ属性値を取得する
        /// </summary>
        /// <param name="famName">(out)ファミリ名称(ファミリ初期化用）</param>
        /// <param name="dA">上下鋼板寸法</param>
        /// <param name="dB">高さ寸法</param>
        /// <param name="dT1">上下鋼板厚さ</param>
        /// <param name="dT2">腹板厚さ</param>
        /// <param name="dR1">R1寸法</param>
        /// <param name="dR2">R2寸法</param>
        /// <param name="defFamKind">ファミリの種類</param>
        /// <returns>ファミリタイプ属性値を返却する(ファミリ定義がなければnull)。</returns>
        //--------------------------------------------------------------
        public static Dictionary<string, RvCommonFuncs.ParamValue> GetFamilyTypeValueBeamChannel(out string famName
            , double dA, double dB, double dT1, double dT2, double dR1, double dR2, SteelDefine.FamilyKind defFamKind = SteelDefine.FamilyKind.BeamChannel)
        {
            // Channel types write six dimensions, each skipped when the definition lacks its name.
            famName = string.Empty;
            SteelDefine.FamilyDefine fmDef = SteelDefine.Instance.GetFamilyDefine(defFamKind);
            if (fmDef == null)
                return null;
            famName = fmDef.Name;

            Dictionary<string, RvCommonFuncs.ParamValue> values = new Dictionary<string, RvCommonFuncs.ParamValue>();

            string paramName;
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.A, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, new RvCommonFuncs.ParamValue(dA.ToString(), true));
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.B, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, new RvCommonFuncs.ParamValue(dB.ToString(), true));
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.T1, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, new RvCommonFuncs.ParamValue(dT1.ToString(), true));
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.T2, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, new RvCommonFuncs.ParamValue(dT2.ToString(), true));
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.R1, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, new RvCommonFuncs.ParamValue(dR1.ToString(), true));
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.R2, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, new RvCommonFuncs.ParamValue(dR2.ToString(), true));

            return values;
        }
        //--------------------------------------------------------------

        //--------------------------------------------------------------
        /// <summary>
        /// 溝形鋼の鋼製梁 インスタンス属性値を取得する
        /// </summary>
        /// <param name="dStartFlnAngle">始部勾配</param>
        /// <param name="dEndFlnAngle">終部勾配</param>
        /// <param name="dStartTaperSize">始部テーパ端寸法</param>
        /// <param name="dEndTaperSize">終部テーパ端寸法</param>
        /// <param name="defFamKind">ファミリの種類</param>
        /// <returns>ファミリインスタンス属性値を返却する</returns>
        //--------------------------------------------------------------
        public static Dictionary<string, string> GetFamilyInstValueBeamChannel(double dStartFlnAngle, double dEndFlnAngle
            , double dStartTaperSize, double dEndTaperSize, SteelDefine.FamilyKind defFamKind = SteelDefine.FamilyKind.BeamChannel)
        {
            // Same four instance keys as the other open-section builders.
            SteelDefine.FamilyDefine fmDef = SteelDefine.Instance.GetFamilyDefine(defFamKind);
            Dictionary<string, string> values = new Dictionary<string, string>();

            string paramName;
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.START_FLN_ANGLE, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, dStartFlnAngle.ToString());
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.END_FLN_ANGLE, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, dEndFlnAngle.ToString());

            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.START_TAPER_SIZE, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, dStartTaperSize.ToString());
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.END_TAPER_SIZE, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, dEndTaperSize.ToString());

            return values;
        }
        //--------------------------------------------------------------

        //--------------------------------------------------------------
        /// <summary>
        /// 溝形鋼の鋼製梁(２本組) ファミリタイプ属性値を取得する
        /// </summary>
        /// <param name="famName">(out)ファミリ名称(ファミリ初期化用）</param>
        /// <param name="dA">上下鋼板寸法</param>
        /// <param name="dB">高さ寸法</param>
        /// <param name="dT1">上下鋼板厚さ</param>
        /// <param name="dT2">腹板厚さ</param>
        /// <param name="dR1">R1寸法</param>
        /// <param name="dR2">R2寸法</param>
        /// <param name="dInterval">桁間隔</param>
        /// <param name="nSide">0:左 1:右</param>
        /// <param name="defFamKind">ファミリの種類</param>
        /// <returns>ファミリタイプ属性値を返却する(ファミリ定義がなければnull)。</returns>
        //--------------------------------------------------------------
        public static Dictionary<string, RvCommonFuncs.ParamValue> GetFamilyTypeValueBeamChannelDbl(out string famName
           , double dA, double dB, double dT1, double dT2, double dR1, double dR2, double dInterval, int nSide, SteelDefine.FamilyKind defFamKind = SteelDefine.FamilyKind.BeamChannelDbl)
        {
            // Paired channels add the spacing and side entries to the single-channel set.
            famName = string.Empty;
            SteelDefine.FamilyDefine fmDef = SteelDefine.Instance.GetFamilyDefine(defFamKind);
            if (fmDef == null)
                return null;
            famName = fmDef.Name;

            Dictionary<string, RvCommonFuncs.ParamValue> values = new Dictionary<string, RvCommonFuncs.ParamValue>();

            string paramName;
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.A, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, new RvCommonFuncs.ParamValue(dA.ToString(), true));
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.B, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, new RvCommonFuncs.ParamValue(dB.ToString(), true));
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.T1, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, new RvCommonFuncs.ParamValue(dT1.ToString(), true));
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.T2, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, new RvCommonFuncs.ParamValue(dT2.ToString(), true));
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.R1, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, new RvCommonFuncs.ParamValue(dR1.ToString(), true));
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.R2, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, new RvCommonFuncs.ParamValue(dR2.ToString(), true));
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.INTERVAL, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, new RvCommonFuncs.ParamValue(dInterval.ToString(), true));
            // SIDE is stored as an integer with the ParamValue flag false, unlike the dimension
            // entries.
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.SIDE, true);
            if (string.IsNullOrEmpty(paramName) == false)
            {
                if (SteelSystemCommon.Instance.UseFamilyType == SteelSystemCommon.UseFamilyTypeMode.RUG2019 || SteelSystemCommon.Instance.UseFamilyType == SteelSystemCommon.UseFamilyTypeMode.RUG2022)
                {
                    // In RUG2019 and RUG2022 modes the side is inverted: 0 becomes 1 and any other
                    // value becomes 0. Example: nSide 1 writes 0, and nSide 2 also writes 0.
                    int nSide2 = nSide == 0 ? 1 : 0;
                    values.Add(paramName, new RvCommonFuncs.ParamValue(nSide2.ToString(), false));
                }
                else
                {
                    values.Add(paramName, new RvCommonFuncs.ParamValue(nSide.ToString(), false));
                }
            }

            return values;
        }
        //--------------------------------------------------------------

        //--------------------------------------------------------------
        /// <summary>
        /// 溝形鋼の鋼製梁(２本組) インスタンス属性値を取得する
        /// </summary>
        /// <param name="dStartFlnAngle">始部勾配</param>
        /// <param name="dEndFlnAngle">終部勾配</param>
        /// <param name="dStartTaperSize">始部テーパ端寸法</param>
        /// <param name="dEndTaperSize">終部テーパ端寸法</param>
        /// <param name="defFamKind">ファミリの種類</param>
        /// <returns>ファミリインスタンス属性値を返却する</returns>
        //--------------------------------------------------------------
        public static Dictionary<string, string> GetFamilyInstValueBeamChannelDbl(double dStartFlnAngle, double dEndFlnAngle
            , double dStartTaperSize, double dEndTaperSize, SteelDefine.FamilyKind defFamKind = SteelDefine.FamilyKind.BeamChannelDbl)
        {
            SteelDefine.FamilyDefine fmDef = SteelDefine.Instance.GetFamilyDefine(defFamKind);
            Dictionary<string, string> values = new Dictionary<string, string>();

            string paramName;
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.START_FLN_ANGLE, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, dStartFlnAngle.ToString());
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.END_FLN_ANGLE, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, dEndFlnAngle.ToString());

            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.START_TAPER_SIZE, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, dStartTaperSize.ToString());
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.END_TAPER_SIZE, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, dEndTaperSize.ToString());

            return values;
        }
        //--------------------------------------------------------------

        //--------------------------------------------------------------
        /// <summary>
        /// アングル形鋼の鋼製梁 ファミリタイプ属性値を取得する
        /// </summary>
        /// <param name="famName">(out)ファミリ名称(ファミリ初期化用）</param>
        /// <param name="dA">高さ寸法</param>
        /// <param name="dB">幅 寸法</param>
        /// <param name="dT">鋼板厚</param>
        /// <param name="dR1">R1寸法</param>
        /// <param name="dR2">R2寸法</param>
        /// <param name="defFamKind">ファミリの種類</param>
        /// <returns>ファミリタイプ属性値を返却する(ファミリ定義がなければnull)。</returns>
        //--------------------------------------------------------------
        public static Dictionary<string, RvCommonFuncs.ParamValue> GetFamilyTypeValueBeamAngle(out string famName
            , double dA, double dB, double dT, double dR1, double dR2, SteelDefine.FamilyKind defFamKind = SteelDefine.FamilyKind.BeamAngle)
        {
            // Angle types write A, B, T, R1 and R2, each only when the definition names it.
            famName = string.Empty;
            SteelDefine.FamilyDefine fmDef = SteelDefine.Instance.GetFamilyDefine(defFamKind);
            if (fmDef == null)
                return null;
            famName = fmDef.Name;

            Dictionary<string, RvCommonFuncs.ParamValue> values = new Dictionary<string, RvCommonFuncs.ParamValue>();

            string paramName;
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.A, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, new RvCommonFuncs.ParamValue(dA.ToString(), true));
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.B, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, new RvCommonFuncs.ParamValue(dB.ToString(), true));
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.T, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, new RvCommonFuncs.ParamValue(dT.ToString(), true));
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.R1, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, new RvCommonFuncs.ParamValue(dR1.ToString(), true));
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.R2, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, new RvCommonFuncs.ParamValue(dR2.ToString(), true));

            return values;
        }
        //--------------------------------------------------------------

        //--------------------------------------------------------------
        /// <summary>
        /// アングル形鋼の鋼製梁 インスタンス属性値を取得する
        /// </summary>
        /// <param name="dStartFlnAngle">始部勾配</param>
        /// <param name="dEndFlnAngle">終部勾配</param>
        /// <param name="dStartTaperSize">始部テーパ端寸法</param>
        /// <param name="dEndTaperSize">終部テーパ端寸法</param>
        /// <param name="defFamKind">ファミリの種類</param>
        /// <returns>ファミリインスタンス属性値を返却する</returns>
        //--------------------------------------------------------------
        public static Dictionary<string, string> GetFamilyInstValueBeamAngle(double dStartFlnAngle, double dEndFlnAngle
            , double dStartTaperSize, double dEndTaperSize, SteelDefine.FamilyKind defFamKind = SteelDefine.FamilyKind.BeamAngle)
        {
            SteelDefine.FamilyDefine fmDef = SteelDefine.Instance.GetFamilyDefine(defFamKind);
            Dictionary<string, string> values = new Dictionary<string, string>();

            string paramName;
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.START_FLN_ANGLE, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, dStartFlnAngle.ToString());
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.END_FLN_ANGLE, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, dEndFlnAngle.ToString());

            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.START_TAPER_SIZE, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, dStartTaperSize.ToString());
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.END_TAPER_SIZE, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, dEndTaperSize.ToString());

            return values;
        }
        //--------------------------------------------------------------

        //--------------------------------------------------------------
        /// <summary>
        /// アングル形鋼の鋼製梁(２本組) ファミリタイプ属性値を取得する
        /// </summary>
        /// <param name="famName">(out)ファミリ名称(ファミリ初期化用）</param>
        /// <param name="dA">高さ寸法</param>
        /// <param name="dB">幅 寸法</param>
        /// <param name="dT">鋼板厚</param>
        /// <param name="dR1">R1寸法</param>
        /// <param name="dR2">R2寸法</param>
        /// <param name="dInterval">桁間隔</param>
        /// <param name="nSide">0:左 1:右</param>
        /// <param name="defFamKind">ファミリの種類</param>
        /// <returns>ファミリタイプ属性値を返却する(ファミリ定義がなければnull)。</returns>
        //--------------------------------------------------------------
        public static Dictionary<string, RvCommonFuncs.ParamValue> GetFamilyTypeValueBeamAngleDbl(out string famName
            , double dA, double dB, double dT, double dR1, double dR2, double dInterval
            , int nSide, SteelDefine.FamilyKind defFamKind = SteelDefine.FamilyKind.BeamAngleDbl)
        {
            // Paired angle types follow the paired channel pattern, including INTERVAL and the
            // side inversion.
            famName = string.Empty;
            SteelDefine.FamilyDefine fmDef = SteelDefine.Instance.GetFamilyDefine(defFamKind);
            if (fmDef == null)
                return null;
            famName = fmDef.Name;

            Dictionary<string, RvCommonFuncs.ParamValue> values = new Dictionary<string, RvCommonFuncs.ParamValue>();

            string paramName;
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.A, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, new RvCommonFuncs.ParamValue(dA.ToString(), true));
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.B, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, new RvCommonFuncs.ParamValue(dB.ToString(), true));
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.T, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, new RvCommonFuncs.ParamValue(dT.ToString(), true));
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.R1, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, new RvCommonFuncs.ParamValue(dR1.ToString(), true));
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.R2, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, new RvCommonFuncs.ParamValue(dR2.ToString(), true));
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.INTERVAL, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, new RvCommonFuncs.ParamValue(dInterval.ToString(), true));
            // Side handling matches the channel pair: inverted under RUG2019 and RUG2022, passed
            // through otherwise.
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.SIDE, true);
            if (string.IsNullOrEmpty(paramName) == false)
            {
                if (SteelSystemCommon.Instance.UseFamilyType == SteelSystemCommon.UseFamilyTypeMode.RUG2019 || SteelSystemCommon.Instance.UseFamilyType == SteelSystemCommon.UseFamilyTypeMode.RUG2022)
                {
                    int nSide2 = nSide == 0 ? 1 : 0;
                    values.Add(paramName, new RvCommonFuncs.ParamValue(nSide2.ToString(), false));
                }
                else
                {
                    values.Add(paramName, new RvCommonFuncs.ParamValue(nSide.ToString(), false));
                }
            }

            return values;
        }
        //--------------------------------------------------------------

        //--------------------------------------------------------------
        /// <summary>
        /// アングル形鋼の鋼製梁(２本組) インスタンス属性値を取得する
        /// </summary>
        /// <param name="dStartFlnAngle">始部勾配</param>
        /// <param name="dEndFlnAngle">終部勾配</param>
        /// <param name="dStartTaperSize">始部テーパ端寸法</param>
        /// <param name="dEndTaperSize">終部テーパ端寸法</param>
        /// <param name="defFamKind">ファミリの種類</param>
        /// <returns>ファミリインスタンス属性値を返却する</returns>
        //--------------------------------------------------------------
        public static Dictionary<string, string> GetFamilyInstValueBeamAngleDbl(double dStartFlnAngle, double dEndFlnAngle
            , double dStartTaperSize, double dEndTaperSize, SteelDefine.FamilyKind defFamKind = SteelDefine.FamilyKind.BeamAngleDbl)
        {
            SteelDefine.FamilyDefine fmDef = SteelDefine.Instance.GetFamilyDefine(defFamKind);
            Dictionary<string, string> values = new Dictionary<string, string>();

            string paramName;
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.START_FLN_ANGLE, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, dStartFlnAngle.ToString());
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.END_FLN_ANGLE, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, dEndFlnAngle.ToString());

            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.START_TAPER_SIZE, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, dStartTaperSize.ToString());
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.END_TAPER_SIZE, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, dEndTaperSize.ToString());

            return values;
        }
            //--------------------------------------------------------------

        /// <summary>
        /// リップ溝形鋼の鋼製梁 ファミリタイプ属性値を取得する
        /// </summary>
        /// <param name="famName">(out)ファミリ名称(ファミリ初期化用）</param>
        /// <param name="dH">溝形鋼の高さ寸法</param>
        /// <param name="dA">溝形鋼のウエブ上下の長さ</param>
        /// <param name="dC">溝形鋼のリップの長さ</param>
        /// <param name="dT">板厚</param>
        /// <param name="defFamKind">ファミリの種類</param>
        /// <returns>ファミリタイプ属性値を返却する(ファミリ定義がなければnull)。</returns>
        public static Dictionary<string, RvCommonFuncs.ParamValue> GetFamilyTypeValueBeamLipChannel(out string famName
            , double dH, double dA, double dC, double dT, SteelDefine.FamilyKind defFamKind = SteelDefine.FamilyKind.BeamLipChannel)
        {
            // Lip channels are described by H, A, C and T only; no fillet radii are written.
            famName = string.Empty;
            SteelDefine.FamilyDefine fmDef = SteelDefine.Instance.GetFamilyDefine(defFamKind);
            if (fmDef == null)
                return null;
            famName = fmDef.Name;

            Dictionary<string, RvCommonFuncs.ParamValue> values = new Dictionary<string, RvCommonFuncs.ParamValue>();

            string paramName;
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.H, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, new RvCommonFuncs.ParamValue(dH.ToString(), true));
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.A, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, new RvCommonFuncs.ParamValue(dA.ToString(), true));
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.C, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, new RvCommonFuncs.ParamValue(dC.ToString(), true));
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.T, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, new RvCommonFuncs.ParamValue(dT.ToString(), true));

            return values;
        }
        //--------------------------------------------------------------

        //--------------------------------------------------------------
        /// <summary>
        /// リップ溝形鋼の鋼製梁 インスタンス属性値を取得する
        /// </summary>
        /// <param name="dStartFlnAngle">始部勾配</param>
        /// <param name="dEndFlnAngle">終部勾配</param>
        /// <param name="dStartTaperSize">始部テーパ端寸法</param>
        /// <param name="dEndTaperSize">終部テーパ端寸法</param>
        /// <param name="defFamKind">ファミリの種類</param>
        /// <returns>ファミリインスタンス属性値を返却する</returns>
        public static Dictionary<string, string> GetFamilyInstValueBeamLipChannel(double dStartFlnAngle, double dEndFlnAngle
            , double dStartTaperSize, double dEndTaperSize, SteelDefine.FamilyKind defFamKind = SteelDefine.FamilyKind.BeamLipChannel)
        {
            SteelDefine.FamilyDefine fmDef = SteelDefine.Instance.GetFamilyDefine(defFamKind);
            Dictionary<string, string> values = new Dictionary<string, string>();

            string paramName;
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.START_FLN_ANGLE, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, dStartFlnAngle.ToString());
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.END_FLN_ANGLE, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, dEndFlnAngle.ToString());

            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.START_TAPER_SIZE, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, dStartTaperSize.ToString());
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.END_TAPER_SIZE, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, dEndTaperSize.ToString());

            return values;
        }
        //--------------------------------------------------------------

        //--------------------------------------------------------------
        /// <summary>
        /// リップ溝形鋼の鋼製梁(２本組) ファミリタイプ属性値を取得する
        /// </summary>
        /// <param name="famName">(out)ファミリ名称(ファミリ初期化用）</param>
        /// <param name="dH">溝形鋼の高さ寸法</param>
        /// <param name="dA">溝形鋼のウエブ上下の長さ</param>
        /// <param name="dC">溝形鋼のリップの長さ</param>
        /// <param name="dT">板厚</param>
        /// <param name="dInterval">桁間隔</param>
        /// <param name="nSide">0:左 1:右</param>
        /// <param name="defFamKind">ファミリの種類</param>
        /// <returns>ファミリタイプ属性値を返却する(ファミリ定義がなければnull)。</returns>
        //--------------------------------------------------------------
        public static Dictionary<string, RvCommonFuncs.ParamValue> GetFamilyTypeValueBeamLipChannelDbl(out string famName
            , double dH, double dA, double dC, double dT, double dInterval, int nSide, SteelDefine.FamilyKind defFamKind = SteelDefine.FamilyKind.BeamLipChannelDbl)
        {
            // Paired lip channels add INTERVAL and SIDE to the lip channel set.
            famName = string.Empty;
            SteelDefine.FamilyDefine fmDef = SteelDefine.Instance.GetFamilyDefine(defFamKind);
            if (fmDef == null)
                return null;
            famName = fmDef.Name;

            Dictionary<string, RvCommonFuncs.ParamValue> values = new Dictionary<string, RvCommonFuncs.ParamValue>();

            string paramName;
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.H, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, new RvCommonFuncs.ParamValue(dH.ToString(), true));
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.A, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, new RvCommonFuncs.ParamValue(dA.ToString(), true));
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.C, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, new RvCommonFuncs.ParamValue(dC.ToString(), true));
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.T, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, new RvCommonFuncs.ParamValue(dT.ToString(), true));
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.INTERVAL, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, new RvCommonFuncs.ParamValue(dInterval.ToString(), true));
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.SIDE, true);
            if (string.IsNullOrEmpty(paramName) == false)
            {
                if (SteelSystemCommon.Instance.UseFamilyType == SteelSystemCommon.UseFamilyTypeMode.RUG2019 || SteelSystemCommon.Instance.UseFamilyType == SteelSystemCommon.UseFamilyTypeMode.RUG2022)
                {
                    int nSide2 = nSide == 0 ? 1 : 0;
                    values.Add(paramName, new RvCommonFuncs.ParamValue(nSide2.ToString(), false));
                }
                else
                {
                    values.Add(paramName, new RvCommonFuncs.ParamValue(nSide.ToString(), false));
                }
            }

            return values;
        }
        //--------------------------------------------------------------

        //--------------------------------------------------------------
        /// <summary>
        /// リップ溝形鋼の鋼製梁(２本組) インスタンス属性値を取得する
        /// </summary>
        /// <param name="dStartFlnAngle">始部勾配</param>
        /// <param name="dEndFlnAngle">終部勾配</param>
        /// <param name="dStartTaperSize">始部テーパ端寸法</param>
        /// <param name="dEndTaperSize">終部テーパ端寸法</param>
        /// <param name="defFamKind">ファミリの種類</param>
        /// <returns>ファミリインスタンス属性値を返却する</returns>
        //--------------------------------------------------------------
        public static Dictionary<string, string> GetFamilyInstValueBeamLipChannelDbl(double dStartFlnAngle, double dEndFlnAngle
            , double dStartTaperSize, double dEndTaperSize, SteelDefine.FamilyKind defFamKind = SteelDefine.FamilyKind.BeamLipChannelDbl)
        {
            SteelDefine.FamilyDefine fmDef = SteelDefine.Instance.GetFamilyDefine(defFamKind);
            Dictionary<string, string> values = new Dictionary<string, string>();

            string paramName;
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.START_FLN_ANGLE, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, dStartFlnAngle.ToString());
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.END_FLN_ANGLE, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, dEndFlnAngle.ToString());

            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.START_TAPER_SIZE, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, dStartTaperSize.ToString());
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.END_TAPER_SIZE, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, dEndTaperSize.ToString());

            return values;
        }
        //--------------------------------------------------------------

        //--------------------------------------------------------------
        /// <summary>
        /// 軽溝形鋼の鋼製梁 ファミリタイプ属性値を取得する
        /// </summary>
        /// <param name="famName">(out)ファミリ名称(ファミリ初期化用）</param>
        /// <param name="dH">溝形鋼の高さ寸法</param>
        /// <param name="dA">溝形鋼の上下の長さ</param>
        /// <param name="dB">ウエブ厚</param>
        /// <param name="dT">上下鋼板厚さ</param>
        /// <param name="dR1">フランジ-ウェブフィレット</param>
        /// <param name="defFamKind">ファミリの種類</param>
        /// <returns>ファミリタイプ属性値を返却する(ファミリ定義がなければnull)。</returns>
        //--------------------------------------------------------------
        public static Dictionary<string, RvCommonFuncs.ParamValue> GetFamilyTypeValueBeamLightChannel(out string famName
            , double dH, double dA, double dB, double dT, double dR1, SteelDefine.FamilyKind defFamKind = SteelDefine.FamilyKind.BeamLightChannel)
        {
            // Light channel types write H, A, B, T and R1.
            famName = string.Empty;
            SteelDefine.FamilyDefine fmDef = SteelDefine.Instance.GetFamilyDefine(defFamKind);
            if (fmDef == null)
                return null;
            famName = fmDef.Name;

            Dictionary<string, RvCommonFuncs.ParamValue> values = new Dictionary<string, RvCommonFuncs.ParamValue>();

            string paramName;
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.H, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, new RvCommonFuncs.ParamValue(dH.ToString(), true));
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.A, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, new RvCommonFuncs.ParamValue(dA.ToString(), true));
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.B, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, new RvCommonFuncs.ParamValue(dB.ToString(), true));
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.T, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, new RvCommonFuncs.ParamValue(dT.ToString(), true));
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.R1, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, new RvCommonFuncs.ParamValue(dR1.ToString(), true));

            return values;
        }
        //--------------------------------------------------------------

        //--------------------------------------------------------------
        /// <summary>
        /// 軽溝形鋼の鋼製梁 インスタンス属性値を取得する
        /// </summary>
        /// <param name="dStartFlnAngle">始部勾配</param>
        /// <param name="dEndFlnAngle">終部勾配</param>
        /// <param name="dStartTaperSize">始部テーパ端寸法</param>
        /// <param name="dEndTaperSize">終部テーパ端寸法</param>
        /// <param name="defFamKind">ファミリの種類</param>
        /// <returns>ファミリインスタンス属性値を返却する</returns>
        //--------------------------------------------------------------
        public static Dictionary<string, string> GetFamilyInstValueBeamLightChannel(double dStartFlnAngle, double dEndFlnAngle
            , double dStartTaperSize, double dEndTaperSize, SteelDefine.FamilyKind defFamKind = SteelDefine.FamilyKind.BeamLightChannel)
        {
            SteelDefine.FamilyDefine fmDef = SteelDefine.Instance.GetFamilyDefine(defFamKind);
            Dictionary<string, string> values = new Dictionary<string, string>();

            string paramName;
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.START_FLN_ANGLE, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, dStartFlnAngle.ToString());
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.END_FLN_ANGLE, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, dEndFlnAngle.ToString());

            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.START_TAPER_SIZE, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, dStartTaperSize.ToString());
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.END_TAPER_SIZE, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, dEndTaperSize.ToString());

            return values;
        }
        //--------------------------------------------------------------

        //--------------------------------------------------------------
        /// <summary>
        /// 軽溝形鋼の鋼製梁(２本組) ファミリタイプ属性値を取得する
        /// </summary>
        /// <param name="famName">(out)ファミリ名称(ファミリ初期化用）</param>
        /// <param name="dH">溝形鋼の高さ寸法</param>
        /// <param name="dA">溝形鋼の上下の長さ</param>
        /// <param name="dB">ウエブ厚</param>
        /// <param name="dT">上下鋼板厚さ</param>
        /// <param name="dR1">フランジ-ウェブフィレット</param>
        /// <param name="dInterval">桁間隔</param>
        /// <param name="nSide">0：左 1右</param>
        /// <param name="defFamKind">ファミリの種類</param>
        /// <returns>ファミリタイプ属性値を返却する(ファミリ定義がなければnull)。</returns>
        //--------------------------------------------------------------
        public static Dictionary<string, RvCommonFuncs.ParamValue> GetFamilyTypeValueBeamLightChannelDbl(out string famName
            , double dH, double dA, double dB, double dT, double dR1, double dInterval, int nSide, SteelDefine.FamilyKind defFamKind = SteelDefine.FamilyKind.BeamLightChannelDbl)
        {
            // Paired light channels add INTERVAL and SIDE, with the side inverted in RUG2019 and
            // RUG2022 modes as for the other pairs.
            famName = string.Empty;
            SteelDefine.FamilyDefine fmDef = SteelDefine.Instance.GetFamilyDefine(defFamKind);
            if (fmDef == null)
                return null;
            famName = fmDef.Name;

            Dictionary<string, RvCommonFuncs.ParamValue> values = new Dictionary<string, RvCommonFuncs.ParamValue>();

            string paramName;
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.H, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, new RvCommonFuncs.ParamValue(dH.ToString(), true));
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.A, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, new RvCommonFuncs.ParamValue(dA.ToString(), true));
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.B, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, new RvCommonFuncs.ParamValue(dB.ToString(), true));
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.T, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, new RvCommonFuncs.ParamValue(dT.ToString(), true));
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.R1, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, new RvCommonFuncs.ParamValue(dR1.ToString(), true));
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.INTERVAL, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, new RvCommonFuncs.ParamValue(dInterval.ToString(), true));
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.SIDE, true);
            if (string.IsNullOrEmpty(paramName) == false)
            {
                if (SteelSystemCommon.Instance.UseFamilyType == SteelSystemCommon.UseFamilyTypeMode.RUG2019 || SteelSystemCommon.Instance.UseFamilyType == SteelSystemCommon.UseFamilyTypeMode.RUG2022)
                {
                    int nSide2 = nSide == 0 ? 1 : 0;
                    values.Add(paramName, new RvCommonFuncs.ParamValue(nSide2.ToString(), false));
                }
                else
                {
                    // In this non-RUG2019/2022 branch the side value is passed with flag false,
                    // as the other paired families do here.
                    values.Add(paramName, new RvCommonFuncs.ParamValue(nSide.ToString(), false));
                }
            }

            return values;
        }
        //--------------------------------------------------------------

        //--------------------------------------------------------------
        /// <summary>
        /// 軽溝形鋼の鋼製梁(２本組) インスタンス属性値を取得する
        /// </summary>
        /// <param name="dStartFlnAngle">始部勾配</param>
        /// <param name="dEndFlnAngle">終部勾配</param>
        /// <param name="dStartTaperSize">始部テーパ端寸法</param>
        /// <param name="dEndTaperSize">終部テーパ端寸法</param>
        /// <param name="defFamKind">ファミリの種類</param>
        /// <returns>ファミリインスタンス属性値を返却する</returns>
        //--------------------------------------------------------------
        public static Dictionary<string, string> GetFamilyInstValueBeamLightChannelDbl(double dStartFlnAngle, double dEndFlnAngle
            , double dStartTaperSize, double dEndTaperSize, SteelDefine.FamilyKind defFamKind = SteelDefine.FamilyKind.BeamLightChannelDbl)
        {
            SteelDefine.FamilyDefine fmDef = SteelDefine.Instance.GetFamilyDefine(defFamKind);
            Dictionary<string, string> values = new Dictionary<string, string>();

            string paramName;
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.START_FLN_ANGLE, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, dStartFlnAngle.ToString());
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.END_FLN_ANGLE, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, dEndFlnAngle.ToString());

            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.START_TAPER_SIZE, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, dStartTaperSize.ToString());
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.END_TAPER_SIZE, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, dEndTaperSize.ToString());

            return values;
        }
        //--------------------------------------------------------------

        //--------------------------------------------------------------
        /// <summary>
        /// 片持ちH型鋼の鋼製梁 ファミリタイプ属性値を取得する
        /// </summary>
        /// <param name="famName">(out)ファミリ名称(ファミリ初期化用）</param>
        /// <param name="nBuild">建込み 要素0:始部 1:終部</param>
        /// <param name="dSizeS">始部の鋼材サイズ　要素0から順番に H,W,腹板厚,フランジ厚,すみ肉</param>
        /// <param name="dSizeE">終部の鋼材サイズ　要素0から順番に H,W,腹板厚,フランジ厚,すみ肉</param>
        /// <param name="dHunch">ハンチ寸法 </param>
        /// <param name="defFamKind">ファミリの種類</param>
        /// <returns>ファミリタイプ属性値を返却する(ファミリ定義がなければnull)。</returns>
        //--------------------------------------------------------------
        public static Dictionary<string, RvCommonFuncs.ParamValue> GetFamilyTypeValueCantiBeamH(out string famName, int[] nBuild
            , double[] dSizeS, double[] dSizeE, double dHunch, SteelDefine.FamilyKind defFamKind = SteelDefine.FamilyKind.CantiBeamH)
        {
            // Cantilever H types have start and end sections only, with no center sizes and a
            // single haunch length.
            famName = string.Empty;
            SteelDefine.FamilyDefine fmDef = SteelDefine.Instance.GetFamilyDefine(defFamKind);
            if (fmDef == null)
                return null;
            famName = fmDef.Name;

            Dictionary<string, RvCommonFuncs.ParamValue> values = new Dictionary<string, RvCommonFuncs.ParamValue>();

            string paramName;
            // Build flags are integer entries with flag false: nBuild[0] for the start and
            // nBuild[1] for the end, so nBuild needs two elements.
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.START_BUILD, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, new RvCommonFuncs.ParamValue(nBuild[0].ToString(), false));
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.END_BUILD, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, new RvCommonFuncs.ParamValue(nBuild[1].ToString(), false));

            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.START_H, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, new RvCommonFuncs.ParamValue(dSizeS[0].ToString(), true));
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.START_W, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, new RvCommonFuncs.ParamValue(dSizeS[1].ToString(), true));
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.START_WEB_T, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, new RvCommonFuncs.ParamValue(dSizeS[2].ToString(), true));
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.START_FLN_T, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, new RvCommonFuncs.ParamValue(dSizeS[3].ToString(), true));
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.START_FILLET, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, new RvCommonFuncs.ParamValue(dSizeS[4].ToString(), true));

            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.END_H, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, new RvCommonFuncs.ParamValue(dSizeE[0].ToString(), true));
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.END_W, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, new RvCommonFuncs.ParamValue(dSizeE[1].ToString(), true));
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.END_WEB_T, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, new RvCommonFuncs.ParamValue(dSizeE[2].ToString(), true));
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.END_FLN_T, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, new RvCommonFuncs.ParamValue(dSizeE[3].ToString(), true));
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.END_FILLET, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, new RvCommonFuncs.ParamValue(dSizeE[4].ToString(), true));

            // The single haunch length is written to the start haunch key.
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.START_HANCH_L, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, new RvCommonFuncs.ParamValue(dHunch.ToString(), true));

            return values;
        }
        //--------------------------------------------------------------

        //--------------------------------------------------------------
        /// <summary>
        /// 片持ちH型鋼の鋼製梁 インスタンス属性値を取得する
        /// </summary>
        /// <param name="dStartFlnAngle">始部勾配</param>
        /// <param name="dStartWebDehaba">始部腹板デハバ</param>
        /// <param name="dStartTaperSize">始部テーパ端寸法</param>
        /// <param name="dEndFlnAngle">終部勾配</param>
        /// <param name="dEndWebDehaba">終部腹板デハバ</param>
        /// <param name="dEndTaperSize">終部テーパ端寸法</param>
        /// <param name="nJntNum">継手数</param>
        /// <param name="dJntDist">継手距離</param>
        /// <param name="defFamKind">ファミリの種類</param>
        /// <returns>ファミリインスタンス属性値を返却する</returns>
        //--------------------------------------------------------------
        public static Dictionary<string, string> GetFamilyInstValueCantiBeamH(double dStartFlnAngle, double dStartWebDehaba, double dStartTaperSize
            , double dEndFlnAngle, double dEndWebDehaba, double dEndTaperSize, int nJntNum = 0, double dJntDist = 0.0,SteelDefine.FamilyKind defFamKind = SteelDefine.FamilyKind.CantiBeamH)
        {
            // Cantilever instance values cover slope, dehaba and taper for both ends plus the
            // joint entries; the defaults nJntNum 0 and dJntDist 0.0 are still written when the
            // names exist.
            SteelDefine.FamilyDefine fmDef = SteelDefine.Instance.GetFamilyDefine(defFamKind);
            Dictionary<string, string> values = new Dictionary<string, string>();

            string paramName;
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.START_FLN_ANGLE, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, dStartFlnAngle.ToString());
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.START_WEB_DEHABA, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, dStartWebDehaba.ToString());
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.START_TAPER_SIZE, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, dStartTaperSize.ToString());

            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.END_FLN_ANGLE, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, dEndFlnAngle.ToString());
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.END_WEB_DEHABA, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, dEndWebDehaba.ToString());
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.END_TAPER_SIZE, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, dEndTaperSize.ToString());

            // The joint flag name is resolved with last argument false, unlike the other keys
            // here. nJntNum is written as the value of the flag that GetParamJointCount reads on a
            // cantilever, where only 1 counts as one joint.
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.JOINT, false);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName, nJntNum.ToString());
            // The single cantilever joint distance goes to the start joint key.
            paramName = fmDef.GetParameterName(SteelDefine.ParamKey.START_JOINT_DIST, true);
            if (string.IsNullOrEmpty(paramName) == false)
                values.Add(paramName,dJntDist.ToString());

            return values;
        }
        //--------------------------------------------------------------

    }
}
