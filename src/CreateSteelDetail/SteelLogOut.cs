using RvCommon;

namespace CreateSteelDetail
{
    /// <summary>
    /// 鉄骨詳細のログ出力。取り込み・作図の処理で共有するログと、処理毎の見出し
    /// </summary>
    public static class SteelLogOut
    {
        private static readonly RvLogOut m_instance = new RvLogOut();

        /// <summary>
        /// 共有のログ(開いていない場合は出力しない)
        /// </summary>
        public static RvLogOut Instance { get { return m_instance; } }

        /// <summary>仕口(パネルゾーン)作成の見出し</summary>
        public static readonly string HeaderPz = "[仕口]";
        /// <summary>プレート作成の見出し</summary>
        public static readonly string HeaderPlate = "[プレート]";
        /// <summary>継手(スプライス)作成の見出し</summary>
        public static readonly string HeaderSplice = "[継手]";
        /// <summary>柱脚作成の見出し</summary>
        public static readonly string HeaderCreateBase = "[柱脚]";
    }
}
