/*
 * Wraps a brace family instance on the RvSteelBrace base and reads the data later steps need:
 * section kind and slope, section dimensions, joints, and the splice positions and bolt
 * thicknesses at a joint. Dimensions come through the family definition's parameter-key mapping.
 * The private GetParamSteelSize fills A, B, T1, T2 and R1 and is shared by the public size query,
 * the bolt-thickness query and the splice-position query. Because a brace has one section along
 * its length, the same size array is passed to the splice helpers as the middle, start and end
 * section. Static builders turn section dimensions into family type values through one shared
 * helper.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using RvCommon;

namespace CreateSteelDetail
{
    /// <summary>
    /// ブレース情報クラス
    /// </summary>
    public class SteelBrace : RvSteel.RvSteelBrace
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="fmInst">ブレースのファミリインスタンス</param>
        public SteelBrace(FamilyInstance fmInst) : base(fmInst)
        {
        }

        /// <summary>
        /// コンストラクタ(インスタンスはCreateInstanceで作成する)
        /// </summary>
        public SteelBrace()
        {
        }

        /// <summary>
        /// H形鋼のブレースの場合true
        /// </summary>
        public bool IsHBrace()
        {
            // A null instance or a family without a definition reports false instead of throwing.
            SteelDefine.FamilyDefine def = IsInstanceNull() ? null : SteelDefine.Instance.GetFamilyDefine(FamilyInstance);
            return def != null && def.FamilyKind == SteelDefine.FamilyKind.BraceH;
        }

        /// <summary>
        /// 傾斜した(始端と終端の高さが異なる)ブレースの場合true
        /// </summary>
        public bool IsSlopeBrace()
        {
            XYZ start, end;
            // Without location points the brace is treated as level.
            if (!GetLocationPoint(out start, out end))
            {
                return false;
            }
            // Slope is judged only by the height difference of the two location points, within the
            // IsZero tolerance.
            return !RvGeom.RvGeomFuncs.IsZero(end.Z - start.Z);
        }

        /// <summary>
        /// 始端のウェブ出幅(フィート)を設定する
        /// </summary>
        public bool SetParamStartWebDehaba(double dValue)
        {
            // The value is in feet; the result is whatever SteelDefine.SetParameter reports.
            return SteelDefine.Instance.SetParameter(this, SteelDefine.ParamKey.START_WEB_DEHABA, dValue);
        }

        /// <summary>
        /// 終端のウェブ出幅(フィート)を設定する
        /// </summary>
        public bool SetParamEndWebDehaba(double dValue)
        {
            return SteelDefine.Instance.SetParameter(this, SteelDefine.ParamKey.END_WEB_DEHABA, dValue);
        }

        /// <summary>
        /// 断面寸法(H,W,tw,tf,φ)を取得する(ブレースは全長で同一断面)
        /// </summary>
        /// <param name="dSize">[out]寸法(5個以上)</param>
        /// <param name="nPos">断面取得位置(全長で同一のため参照しない)</param>
        /// <param name="nMmFlg">0:フィート 1:ミリメートル</param>
        /// <returns>1:成功 0:取得できない -1:配列サイズ不足</returns>
        public int GetParamSteelSize(ref double[] dSize, int nPos, int nMmFlg)
        {
            // The array must hold at least five entries; a shorter array returns -1 before any
            // parameter is read.
            if (dSize.Length < 5)
            {
                return -1;
            }
            // nPos is not read because the section is the same at every position.
            if (!GetParamSteelSize(ref dSize))
            {
                return 0;
            }
            // Only nMmFlg 1 converts; any other value leaves the first five entries in feet.
            // Example: about 0.984 ft becomes 300 mm.
            if (nMmFlg == 1)
            {
                for (int i = 0; i < 5; i++)
                {
                    dSize[i] = RvGeom.RvGeomFuncs.FeetToMm(dSize[i]);
                }
            }
            return 1;
        }

        /// <summary>
        /// 継手数(ファミリパラメータ)を取得する
        /// </summary>
        /// <param name="nCount">[out]継手数</param>
        /// <returns>0:失敗(継手数のパラメータがない) 1:成功</returns>
        public int GetParamJointCount(out int nCount)
        {
            // A negative count from SteelCommonFuncs means the parameter is missing; it is
            // reported as 0 with return code 0.
            nCount = SteelCommonFuncs.GetParamJointCount(this);
            if (nCount < 0)
            {
                nCount = 0;
                return 0;
            }
            return 1;
        }

        /// <summary>
        /// 継手の有無と継手位置(継手数・始端/終端の継手距離のパラメータから)を取得する
        /// </summary>
        /// <param name="nJntNum">[out]継手数</param>
        /// <param name="nJntFlg">[out]継手の有無 [0]:始端 [1]:終端</param>
        /// <param name="jntPos">[out]継手位置 [0]:始端 [1]:終端</param>
        /// <returns>ブレースの座標系</returns>
        public Transform GetJointInfo(ref int nJntNum, ref int[] nJntFlg, ref XYZ[] jntPos)
        {
            // The transform is taken first so that it is returned even when the location cannot be
            // read.
            Transform rvMat = GetTransform();
            nJntNum = 0;
            XYZ start, end;
            // nJntFlg and jntPos must each hold at least two entries. On this early return both
            // are left as the caller passed them.
            if (!GetLocationPoint(out start, out end))
            {
                return rvMat;
            }
            Parameter count = SteelDefine.Instance.GetParameter(this, SteelDefine.ParamKey.JOINT_COUNT, 0);
            // A missing joint-count parameter counts as no joints, which clears both flags below.
            nJntNum = count == null ? 0 : count.AsInteger();
            SteelDefine.ParamKey[] distKeys = { SteelDefine.ParamKey.START_JOINT_DIST, SteelDefine.ParamKey.END_JOINT_DIST };
            XYZ dir = (end - start).Normalize();
            for (int i = 0; i < 2; i++)
            {
                Parameter dist = SteelDefine.Instance.GetParameter(this, distKeys[i], 0);
                // A joint end needs both a positive joint count and a positive distance. When the
                // flag is 0, the matching jntPos entry is not written and keeps its old value.
                nJntFlg[i] = (nJntNum > 0 && dist != null && dist.AsDouble() > 0.0) ? 1 : 0;
                if (nJntFlg[i] == 1)
                {
                    // The start joint is measured forward from the start, and the end joint
                    // backward from the end, along the unit direction. Example: start (0,0,0), end
                    // (20,0,0) ft and both distances 3 ft give (3,0,0) and (17,0,0).
                    jntPos[i] = (i == 0) ? start + dir * dist.AsDouble() : end - dir * dist.AsDouble();
                }
            }
            return rvMat;
        }

        /// <summary>
        /// スプライスのボルト長さ算出用の厚さ(mm)を取得する
        /// </summary>
        /// <param name="dBoltLeng">[out]厚さ [0]:上側 [1]:下側 [2]:ウェブ</param>
        /// <param name="nSeFlg">0:始端 1:終端</param>
        public void GetSpliceBoltBaseLength(ref double[] dBoltLeng, int nSeFlg)
        {
            // If the size cannot be read, the method returns without touching dBoltLeng, so the
            // caller's values stay.
            double[] size = new double[5];
            if (!GetParamSteelSize(ref size))
            {
                return;
            }
            double[] splHigh = new double[5];
            double dWebT = 0.0;
            // The one section array is passed three times because the brace section is uniform.
            // The upper and lower thicknesses are the gaps between splHigh entries 0 and 1 and
            // between entries 3 and 4.
            SteelCommonFuncs.GetSteelSpliceJointHeight(ref splHigh, ref dWebT, 0, nSeFlg, 0, size, size, size);
            // Heights come back in feet and are converted here. Example: splHigh[0] 0.50 and
            // splHigh[1] 0.55 give 0.05 ft, about 15.24 mm.
            dBoltLeng[0] = RvGeom.RvGeomFuncs.FeetToMm(System.Math.Abs(splHigh[1] - splHigh[0]));
            dBoltLeng[1] = RvGeom.RvGeomFuncs.FeetToMm(System.Math.Abs(splHigh[4] - splHigh[3]));
            dBoltLeng[2] = RvGeom.RvGeomFuncs.FeetToMm(dWebT);
        }

        /// <summary>
        /// ファミリタイプのパラメータ値(マッピングに定義されたキーのみ)を作る
        /// </summary>
        private static Dictionary<string, RvCommonFuncs.ParamValue> GetTypeValues(out string famName, SteelDefine.FamilyKind kind,
            params (SteelDefine.ParamKey key, double value, bool bLength)[] values)
        {
            // With no definition for the kind, famName stays empty and null is returned.
            famName = string.Empty;
            SteelDefine.FamilyDefine fmDef = SteelDefine.Instance.GetFamilyDefine(kind);
            if (fmDef == null)
            {
                return null;
            }
            famName = fmDef.Name;
            Dictionary<string, RvCommonFuncs.ParamValue> dic = new Dictionary<string, RvCommonFuncs.ParamValue>();
            foreach (var (key, value, bLength) in values)
            {
                // Keys the family does not map are skipped, and a repeated parameter name keeps
                // the last value.
                string paramName = fmDef.GetParameterName(key, true);
                if (!string.IsNullOrEmpty(paramName))
                {
                    // Integer settings such as SIDE and BUILD arrive converted to double and are
                    // flagged false as non-lengths. Each value is written as text.
                    dic[paramName] = new RvCommonFuncs.ParamValue(value.ToString(), bLength);
                }
            }
            return dic;
        }

        /// <summary>丸鋼のブレースのタイプ値(径)</summary>
        public static Dictionary<string, RvCommonFuncs.ParamValue> GetFamilyTypeValueBraceReBar(out string famName, double dD, SteelDefine.FamilyKind kind)
        {
            return GetTypeValues(out famName, kind, (SteelDefine.ParamKey.D, dD, true));
        }

        /// <summary>山形鋼のブレースのタイプ値(A,B,t,r1,r2)</summary>
        public static Dictionary<string, RvCommonFuncs.ParamValue> GetFamilyTypeValueBraceAngle(out string famName, double dA, double dB, double dT, double dR1, double dR2, SteelDefine.FamilyKind kind)
        {
            return GetTypeValues(out famName, kind, (SteelDefine.ParamKey.A, dA, true), (SteelDefine.ParamKey.B, dB, true),
                (SteelDefine.ParamKey.T, dT, true), (SteelDefine.ParamKey.R1, dR1, true), (SteelDefine.ParamKey.R2, dR2, true));
        }

        /// <summary>山形鋼(抱き合わせ)のブレースのタイプ値(A,B,t,r1,r2,間隔,抱き合わせ方向)</summary>
        public static Dictionary<string, RvCommonFuncs.ParamValue> GetFamilyTypeValueBraceAngleDbl(out string famName, double dA, double dB, double dT, double dR1, double dR2,
            double dInterval, int nSide, SteelDefine.FamilyKind kind)
        {
            return GetTypeValues(out famName, kind, (SteelDefine.ParamKey.A, dA, true), (SteelDefine.ParamKey.B, dB, true),
                (SteelDefine.ParamKey.T, dT, true), (SteelDefine.ParamKey.R1, dR1, true), (SteelDefine.ParamKey.R2, dR2, true),
                (SteelDefine.ParamKey.INTERVAL, dInterval, true), (SteelDefine.ParamKey.SIDE, nSide, false));
        }

        /// <summary>溝形鋼のブレースのタイプ値(A,B,t1,t2,r1,r2)</summary>
        public static Dictionary<string, RvCommonFuncs.ParamValue> GetFamilyTypeValueBraceChannel(out string famName, double dA, double dB, double dT1, double dT2, double dR1, double dR2,
            SteelDefine.FamilyKind kind)
        {
            return GetTypeValues(out famName, kind, (SteelDefine.ParamKey.A, dA, true), (SteelDefine.ParamKey.B, dB, true),
                (SteelDefine.ParamKey.T1, dT1, true), (SteelDefine.ParamKey.T2, dT2, true), (SteelDefine.ParamKey.R1, dR1, true), (SteelDefine.ParamKey.R2, dR2, true));
        }

        /// <summary>溝形鋼(抱き合わせ)のブレースのタイプ値(A,B,t1,t2,r1,r2,間隔,抱き合わせ方向)</summary>
        public static Dictionary<string, RvCommonFuncs.ParamValue> GetFamilyTypeValueBraceChannelDbl(out string famName, double dA, double dB, double dT1, double dT2, double dR1, double dR2,
            double dInterval, int nSide, SteelDefine.FamilyKind kind)
        {
            return GetTypeValues(out famName, kind, (SteelDefine.ParamKey.A, dA, true), (SteelDefine.ParamKey.B, dB, true),
                (SteelDefine.ParamKey.T1, dT1, true), (SteelDefine.ParamKey.T2, dT2, true), (SteelDefine.ParamKey.R1, dR1, true), (SteelDefine.ParamKey.R2, dR2, true),
                (SteelDefine.ParamKey.INTERVAL, dInterval, true), (SteelDefine.ParamKey.SIDE, nSide, false));
        }

        /// <summary>リップ溝形鋼のブレースのタイプ値(H,A,C,t)</summary>
        public static Dictionary<string, RvCommonFuncs.ParamValue> GetFamilyTypeValueBraceLipChannel(out string famName, double dH, double dA, double dC, double dT, SteelDefine.FamilyKind kind)
        {
            return GetTypeValues(out famName, kind, (SteelDefine.ParamKey.H, dH, true), (SteelDefine.ParamKey.A, dA, true),
                (SteelDefine.ParamKey.C, dC, true), (SteelDefine.ParamKey.T, dT, true));
        }

        /// <summary>リップ溝形鋼(抱き合わせ)のブレースのタイプ値(H,A,C,t,間隔,抱き合わせ方向)</summary>
        public static Dictionary<string, RvCommonFuncs.ParamValue> GetFamilyTypeValueBraceLipChannelDbl(out string famName, double dH, double dA, double dC, double dT,
            double dInterval, int nSide, SteelDefine.FamilyKind kind)
        {
            return GetTypeValues(out famName, kind, (SteelDefine.ParamKey.H, dH, true), (SteelDefine.ParamKey.A, dA, true),
                (SteelDefine.ParamKey.C, dC, true), (SteelDefine.ParamKey.T, dT, true),
                (SteelDefine.ParamKey.INTERVAL, dInterval, true), (SteelDefine.ParamKey.SIDE, nSide, false));
        }

        /// <summary>平鋼のブレースのタイプ値(B,t)</summary>
        public static Dictionary<string, RvCommonFuncs.ParamValue> GetFamilyTypeValueBraceFB(out string famName, double dB, double dT, SteelDefine.FamilyKind kind)
        {
            return GetTypeValues(out famName, kind, (SteelDefine.ParamKey.B, dB, true), (SteelDefine.ParamKey.T, dT, true));
        }

        /// <summary>角形鋼管のブレースのタイプ値(A,B,t,r,組立,t1,t2)</summary>
        public static Dictionary<string, RvCommonFuncs.ParamValue> GetFamilyTypeValueBraceBox(out string famName, double dA, double dB, double dT, double dR,
            int nBuild, double dT1, double dT2, SteelDefine.FamilyKind kind)
        {
            // The single corner radius r is stored under the R1 key.
            return GetTypeValues(out famName, kind, (SteelDefine.ParamKey.A, dA, true), (SteelDefine.ParamKey.B, dB, true),
                (SteelDefine.ParamKey.T, dT, true), (SteelDefine.ParamKey.R1, dR, true), (SteelDefine.ParamKey.BUILD, nBuild, false),
                (SteelDefine.ParamKey.T1, dT1, true), (SteelDefine.ParamKey.T2, dT2, true));
        }

        /// <summary>鋼管のブレースのタイプ値(径,t)</summary>
        public static Dictionary<string, RvCommonFuncs.ParamValue> GetFamilyTypeValueBracePipe(out string famName, double dD, double dT, SteelDefine.FamilyKind kind)
        {
            return GetTypeValues(out famName, kind, (SteelDefine.ParamKey.D, dD, true), (SteelDefine.ParamKey.T, dT, true));
        }

        /// <summary>H形鋼のブレースのタイプ値(中央・始端・終端の H,W,tw,tf,r)</summary>
        public static Dictionary<string, RvCommonFuncs.ParamValue> GetFamilyTypeValueBraceH(out string famName, double[] dSize, double[] dSizeS, double[] dSizeE,
            double[] dPipeDiaWall, SteelDefine.FamilyKind kind)
        {
            // The middle section reads five entries of dSize and the start and end sections four
            // each, so those arrays need at least that many. H, W, tw, tf and r map to A, B, T1,
            // T2 and R1.
            return GetTypeValues(out famName, kind,
                (SteelDefine.ParamKey.A, dSize[0], true), (SteelDefine.ParamKey.B, dSize[1], true), (SteelDefine.ParamKey.T1, dSize[2], true),
                (SteelDefine.ParamKey.T2, dSize[3], true), (SteelDefine.ParamKey.R1, dSize[4], true),
                (SteelDefine.ParamKey.START_H, dSizeS[0], true), (SteelDefine.ParamKey.START_W, dSizeS[1], true), (SteelDefine.ParamKey.START_WEB_T, dSizeS[2], true),
                (SteelDefine.ParamKey.START_FLN_T, dSizeS[3], true), (SteelDefine.ParamKey.END_H, dSizeE[0], true), (SteelDefine.ParamKey.END_W, dSizeE[1], true),
                (SteelDefine.ParamKey.END_WEB_T, dSizeE[2], true), (SteelDefine.ParamKey.END_FLN_T, dSizeE[3], true));
        }

        /// <summary>
        /// 断面寸法(H,W,tw,tf,φ)をマッピングのキー(A,B,T1,T2,R1)から取得する
        /// </summary>
        /// <param name="dSize">[out]寸法(フィート、5個)</param>
        /// <returns>せい・幅・ウェブ厚・フランジ厚が全て取得できた場合true</returns>
        private bool GetParamSteelSize(ref double[] dSize)
        {
            // For this brace, A, B, T1, T2 and R1 hold height, width, web thickness, flange
            // thickness and fillet, in that order.
            SteelDefine.ParamKey[] keys = new SteelDefine.ParamKey[]
            {
                SteelDefine.ParamKey.A, SteelDefine.ParamKey.B, SteelDefine.ParamKey.T1, SteelDefine.ParamKey.T2, SteelDefine.ParamKey.R1,
            };
            // At most five entries are filled, fewer if dSize is shorter.
            for (int i = 0; i < keys.Length && i < dSize.Length; i++)
            {
                // フィレットはないファミリもあるため、ログを出力せずに0とする
                Parameter param = SteelDefine.Instance.GetParameter(this, keys[i], i < 4 ? 1 : 0);
                if (param == null)
                {
                    // A missing value among the first four stops at once with false, leaving the
                    // earlier entries already written.
                    if (i < 4)
                    {
                        return false;
                    }
                    dSize[i] = 0.0;
                    continue;
                }
                dSize[i] = param.AsDouble();
            }
            return true;
        }

        /// <summary>
        /// 継手位置のスプライスプレートの配置点を取得する(せい方向がZ軸、幅方向がY軸)
        /// </summary>
        /// <param name="braceMat">ブレースの座標系</param>
        /// <param name="jntPos">継手位置</param>
        /// <param name="jntSe">継手の始終端(0:始端 1:終端)</param>
        /// <param name="dInsidePos">継手位置から板までの材軸方向の距離</param>
        /// <param name="splPosList">[out]スプライスプレートの配置点(8個、GetSteelSplicePlatePosの並び)</param>
        /// <param name="dBoltBaseT">[out]ボルト長さ算出用の厚さ [0]:上側 [1]:下側 [2]:ウェブ</param>
        /// <returns>0:正常 1:配列サイズ不正／断面寸法を取得できない</returns>
        public int GetSpliceJointPosFace(Transform braceMat, XYZ jntPos, int jntSe, double dInsidePos, ref XYZ[] splPosList, ref double[] dBoltBaseT)
        {
            // Thicknesses are cleared first so that every failure return leaves zeros.
            dBoltBaseT[0] = 0.0;
            dBoltBaseT[1] = 0.0;
            dBoltBaseT[2] = 0.0;
            // Exactly eight positions are required to match the layout GetSteelSplicePlatePos
            // fills.
            if (splPosList.Length != 8)
            {
                return 1;
            }

            double[] size = new double[5];
            if (!GetParamSteelSize(ref size))
            {
                return 1;
            }

            // ブレースは全長で同一断面
            double[] splHigh = new double[5];
            double dWebT = 0.0;
            SteelCommonFuncs.GetSteelSpliceJointHeight(ref splHigh, ref dWebT, 0, jntSe, 0, size, size, size);
            // These thicknesses stay in the units GetSteelSpliceJointHeight returns; unlike
            // GetSpliceBoltBaseLength, nothing converts them to mm.
            dBoltBaseT[0] = System.Math.Abs(splHigh[1] - splHigh[0]);
            dBoltBaseT[1] = System.Math.Abs(splHigh[4] - splHigh[3]);
            dBoltBaseT[2] = dWebT;

            // The brace transform is copied, so moving its origin to the joint does not alter the
            // caller's braceMat.
            Transform jntMat = new Transform(braceMat);
            jntMat.Origin = jntPos;
            SteelCommonFuncs.GetSteelSplicePlatePos(ref splPosList, 1, jntMat, dInsidePos, size, splHigh, dWebT);
            return 0;
        }
    }
}
