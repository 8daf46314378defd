namespace RvCommon
{
    public partial class RvPolygon
    {
        /// <summary>
        /// 押出し方向フラグ（板の生成に渡す値）
        /// INSIDE: 押出しベクトル方向へ片側に押し出す（0）
        /// INDOUBLE: 押出しベクトルの反対方向へ片側に押し出す（2。生成前にベクトルを反転して INSIDE として渡す）
        /// 1 は基準面を中心とした両側押出し（CreatePlatePolygon などが直接解釈する）
        /// </summary>
        public enum ExtrudType
        {
            INSIDE = 0,
            INDOUBLE = 2
        }
    }
}
