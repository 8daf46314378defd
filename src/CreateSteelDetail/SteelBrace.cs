using Autodesk.Revit.DB;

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
        /// 断面寸法(H,W,tw,tf,φ)をマッピングのキー(A,B,T1,T2,R1)から取得する
        /// </summary>
        /// <param name="dSize">[out]寸法(フィート、5個)</param>
        /// <returns>せい・幅・ウェブ厚・フランジ厚が全て取得できた場合true</returns>
        private bool GetParamSteelSize(ref double[] dSize)
        {
            SteelDefine.ParamKey[] keys = new SteelDefine.ParamKey[]
            {
                SteelDefine.ParamKey.A, SteelDefine.ParamKey.B, SteelDefine.ParamKey.T1, SteelDefine.ParamKey.T2, SteelDefine.ParamKey.R1,
            };
            for (int i = 0; i < keys.Length && i < dSize.Length; i++)
            {
                // フィレットはないファミリもあるため、ログを出力せずに0とする
                Parameter param = SteelDefine.Instance.GetParameter(this, keys[i], i < 4 ? 1 : 0);
                if (param == null)
                {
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
            dBoltBaseT[0] = 0.0;
            dBoltBaseT[1] = 0.0;
            dBoltBaseT[2] = 0.0;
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
            SteelCommonFuncs.GetSteelSpliceJointHeight(ref splHigh, ref dWebT, 1, jntSe, 0, size, size, size);
            dBoltBaseT[0] = System.Math.Abs(splHigh[1] - splHigh[0]);
            dBoltBaseT[1] = System.Math.Abs(splHigh[4] - splHigh[3]);
            dBoltBaseT[2] = dWebT;

            Transform jntMat = new Transform(braceMat);
            jntMat.Origin = jntPos;
            SteelCommonFuncs.GetSteelSplicePlatePos(ref splPosList, 1, jntMat, dInsidePos, size, splHigh, dWebT);
            return 0;
        }
    }
}
