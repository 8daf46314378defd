namespace CreateSteelDetail
{
    /// <summary>
    /// 梁(構造フレーム)の部材端の定義
    /// </summary>
    public class SteelCommandFramingGirder
    {
        /// <summary>
        /// 部材端(始端・終端)。MAXは部材端の数
        /// </summary>
        public enum NODE
        {
            START,  //!< 始端
            END,    //!< 終端
            /// <summary>
            /// MAX equals the number of ends, so it can size arrays indexed by START and END.
            /// </summary>
            MAX,    //!< 部材端の数
        }
    }
}
