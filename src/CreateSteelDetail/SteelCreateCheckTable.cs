namespace CreateSteelDetail
{
    /// <summary>
    /// 比較チェック表(CSV)の名称と、連携判定結果の判定記号。
    /// 連携判定結果のCSVは1行に「判定記号,要素ID,要素ID,...」を持つ(改行はCRLF、Shift_JIS)
    /// </summary>
    public static class SteelCreateCheckTable
    {
        /// <summary>連携判定結果のCSV(プロジェクト名に付ける接尾辞と拡張子)</summary>
        public const string CsvPrefixJudgementResult = "_連携判定結果.csv";

        /// <summary>判定記号:△判定(誤差が○判定と×判定の間)</summary>
        public const string CsvJudgementResultWarning = "△";

        /// <summary>判定記号:×判定</summary>
        public const string CsvJudgementResultError = "×";

        /// <summary>判定記号:連携NG(連携できなかった要素)</summary>
        public const string CsvJudgementResultUnlink = "連携NG";
    }
}
