/*
 * Reads a member's start and end joint distances from its family parameters and counts how many
 * hold a usable positive value. The joint-count parameter and the cantilever flag cap how many
 * joints are read, and a cantilever reads only the start joint.
 */
using Autodesk.Revit.DB;
using RvGeom;

namespace CreateSteelDetail
{
    public static partial class SteelCommonFuncs
    {
        /// <summary>
        /// 部材の継手距離(始端・終端の継手距離のファミリパラメータ)を取得する
        /// </summary>
        /// <param name="nCountMax">[out]継手を置ける数(継手数。片持ちは1まで、それ以外は2まで)</param>
        /// <param name="nCount">[out]継手距離を取得できた継手の数</param>
        /// <param name="dStartDist">[out]始端の継手距離(ない場合double.MinValue)</param>
        /// <param name="dEndDist">[out]終端の継手距離(ない場合double.MinValue)</param>
        /// <param name="steel">部材</param>
        /// <param name="nParamCount">継手数のパラメータ値</param>
        /// <param name="bCanti">片持ちの場合true(終端に継手を置かない)</param>
        /// <param name="bFeetToMM">継手距離をmmで返す場合true(falseの場合はフィート)</param>
        /// <returns>継手距離を取得できた継手の数</returns>
        public static int GetJointDist(out int nCountMax, out int nCount, out double dStartDist, out double dEndDist,
                                       RvSteel.RvSteel steel, int nParamCount, bool bCanti, bool bFeetToMM)
        {
            // The count is clamped to 0..1 for cantilevers and 0..2 otherwise: nParamCount 3 gives
            // 2, and -1 gives 0, so the loop never runs.
            nCountMax = System.Math.Max(0, System.Math.Min(nParamCount, bCanti ? 1 : 2));
            nCount = 0;
            dStartDist = double.MinValue;
            dEndDist = double.MinValue;
            SteelDefine.ParamKey[] keys = { SteelDefine.ParamKey.START_JOINT_DIST, SteelDefine.ParamKey.END_JOINT_DIST };
            for (int i = 0; i < 2 && nCount < nCountMax; i++)
            {
                // This stops the end joint being read for a cantilever even when the start joint
                // had no value and the count is still below the cap.
                if (i == 1 && bCanti)
                {
                    break;
                }
                Parameter param = SteelDefine.Instance.GetParameter(steel, keys[i], 0);
                // Missing, zero or negative distances are skipped and keep MinValue, and the loop
                // goes on so the end joint can still count.
                if (param == null || RvGeomFuncs.IsZero(param.AsDouble()) || param.AsDouble() < 0.0)
                {
                    continue;
                }
                double dDist = bFeetToMM ? RvGeomFuncs.FeetToMm(param.AsDouble()) : param.AsDouble();
                if (i == 0)
                {
                    dStartDist = dDist;
                }
                else
                {
                    dEndDist = dDist;
                }
                nCount++;
            }
            return nCount;
        }
    }
}
