/*
 * Failure handler that passes optional log output and a prefix to its base and presets
 * WarningSwallowerFlag to zero.
 */
namespace RvCommon
{
    // 簡易警告ポップアップを処理しない
    public class RvTransactionWarningSwallower : RvFailureHandler
    {
        public RvTransactionWarningSwallower(RvLogOut logOut = null, string logOutPrefix = null)
            : base(logOut, logOutPrefix)
        {
            WarningSwallowerFlag = 0; // 0: '次へ'を押したとみなす, 1: 'キャンセル'を押したとみなす
        }
    }
}
