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
        /// <summary>梁の編集(ウェブ出幅・端部の後退)の見出し</summary>
        public static readonly string HeaderEditBeam = "[梁編集]";
        /// <summary>その他の処理の見出し</summary>
        public static readonly string HeaderEtc = "[その他]";

        /// <summary>
        /// ログの出力レベルを取得する
        /// </summary>
        /// <param name="bDebug">デバッグ情報(経過時間・呼び出し元)も出力する場合true</param>
        /// <returns>出力レベル</returns>
        public static RvLogOut.logOutLevel GetOutLevelFlg(bool bDebug)
        {
            return bDebug ? RvLogOut.logOutLevel.Debug : RvLogOut.logOutLevel.Log;
        }
    }

    /// <summary>
    /// ログの呼び出し元の階層(RvLogOut.TraceのnCallerIndex)
    /// </summary>
    public static class LogHeadLevel
    {
        /// <summary>Traceを呼び出したメソッド</summary>
        public const int Zero = 0;
    }
}
