namespace RvCommon
{
    /// <summary>
    /// ボルト(鉄筋部材)の定義
    /// </summary>
    public static class RvRebarMemberBolt
    {
        /// <summary>
        /// ボルトのタイプ(RvDirectShape.CreateBoltShape の nBoltType)
        /// </summary>
        public enum TYPE
        {
            PREFIX_ANCHOR = 1,  //!< アンカー(頭なし、首下を頭の位置から伸ばす)
        }
    }
}
