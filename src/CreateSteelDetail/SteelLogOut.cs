/*
 * Provides the shared log used by the steel-detail import and drawing code, together with
 * bracketed header strings that mark which processing step a log line came from. GetOutLevelFlg
 * maps a debug flag to an RvLogOut level. LogHeadLevel holds the caller index value passed to
 * RvLogOut.Trace. Everything is static, so every command in the process shares the same log and
 * the same headers.
 */
using RvCommon;

namespace CreateSteelDetail
{
    /// <summary>
    /// 鉄骨詳細のログ出力。取り込み・作図の処理で共有するログと、処理毎の見出し
    /// </summary>
    public static class SteelLogOut
    {
        /// <summary>
        /// Created once when the type is initialized, and returned unchanged by Instance. This is
        /// why a log opened by one step (for example, the import that runs before SteelImportCBR in
        /// Skeleton mode) receives the output that SteelImportCBR, RvImportCBR and RvSpanLevel
        /// write through SteelLogOut.Instance.
        /// </summary>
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
        /// <summary>柱作成の見出し</summary>
        public static readonly string HeaderCreateColumn = "[柱作成]";
        /// <summary>梁作成の見出し</summary>
        public static readonly string HeaderCreateBeam = "[梁作成]";
        /// <summary>ブレース作成の見出し</summary>
        public static readonly string HeaderCreateBrace = "[ブレース作成]";
        /// <summary>柱編集の見出し</summary>
        public static readonly string HeaderEditColumn = "[柱編集]";
        /// <summary>ブレース編集の見出し</summary>
        public static readonly string HeaderEditBrace = "[ブレース編集]";
        /// <summary>柱脚編集の見出し</summary>
        public static readonly string HeaderEditBase = "[柱脚編集]";
        /// <summary>ガセット作成の見出し</summary>
        public static readonly string HeaderGus = "[ガセット]";
        /// <summary>詳細部材作成の見出し</summary>
        public static readonly string HeaderDetail = "[詳細部材]";
        /// <summary>アセンブリ化の見出し</summary>
        public static readonly string HeaderAssembly = "[アセンブリ]";
        /// <summary>連携データ読み込みの見出し</summary>
        public static readonly string HeaderStbImp = "[STB読込]";
        /// <summary>連携データ出力・処理設定の見出し</summary>
        public static readonly string HeaderStbExp = "[STB出力]";
        /// <summary>共通情報の見出し</summary>
        public static readonly string HeaderExportCommon = "[共通]";
        /// <summary>通り芯の見出し</summary>
        public static readonly string HeaderExportGrid = "[通り芯]";
        /// <summary>梁の見出し</summary>
        public static readonly string HeaderExportBeam = "[梁]";
        /// <summary>梁の編集(ウェブ出幅・端部の後退)の見出し</summary>
        public static readonly string HeaderEditBeam = "[梁編集]";
        /// <summary>柱の出力の見出し</summary>
        public static readonly string HeaderExportColm = "[柱]";
        /// <summary>ブレースの出力の見出し</summary>
        public static readonly string HeaderExportBrace = "[ブレース]";
        /// <summary>ブレース補正の見出し</summary>
        public static readonly string HeaderAdjustBrace = "[ブレース補正]";
        /// <summary>その他の処理の見出し</summary>
        public static readonly string HeaderEtc = "[その他]";

        /// <summary>
        /// ログの出力レベルを取得する
        /// </summary>
        /// <param name="bDebug">デバッグ情報(経過時間・呼び出し元)も出力する場合true</param>
        /// <returns>出力レベル</returns>
        public static RvLogOut.logOutLevel GetOutLevelFlg(bool bDebug)
        {
            // true maps to Debug and false maps to Log; these are the only two levels this helper
            // returns.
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
