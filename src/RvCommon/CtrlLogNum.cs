namespace RvCommon
{
    /// <summary>
    /// ログ出力の呼び出し元指定(RvLogOut.Trace の nCallerIndex に渡す値)
    /// </summary>
    public static class CtrlLogNum
    {
        /// <summary>
        /// 呼び出し元の関数名・行番号を出力しない
        /// (RvLogOut.LogOut はスタック位置が負のとき呼び出し元を調べない)
        /// </summary>
        public const int None = -2;
    }
}
