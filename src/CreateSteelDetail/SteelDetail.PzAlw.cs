/*
 * Decides whether a beam end point joins a column top point, using three tolerances. The
 * horizontal distance in the XY plane is checked first. The height difference is then bounded
 * above by dUpper and below by dLower, in the same units as the points.
 */
using Autodesk.Revit.DB;

namespace CreateSteelDetail
{
    public partial class SteelDetail : SteelCommandBase
    {
        /// <summary>
        /// パネルゾーン(仕口)を作成する柱頭と梁端の許容範囲(mm)
        /// </summary>
        public class PzAlw
        {
            public double dUpper;       //!< 柱頭から上の許容値
            public double dLower;       //!< 柱頭から下の許容値
            public double dHorizontal;  //!< 水平方向の許容値

            /// <summary>
            /// 柱頭の点に梁端の点が接続するか(水平距離と上下の差が許容範囲内か)
            /// </summary>
            /// <param name="colmPoint">柱頭の点</param>
            /// <param name="point">梁端の点</param>
            public bool IsConnected(XYZ colmPoint, XYZ point)
            {
                double dx = point.X - colmPoint.X;
                double dy = point.Y - colmPoint.Y;
                double dz = point.Z - colmPoint.Z;
                if (System.Math.Sqrt(dx * dx + dy * dy) > dHorizontal)
                {
                    return false;
                }
                // Example: column top Z=100 and beam end Z=95 give dz=-5, which passes only if
                // dLower is at least 5. A beam end above the top instead needs dz to be no more
                // than dUpper.
                return dz <= dUpper && -dz <= dLower;
            }
        }
    }
}
