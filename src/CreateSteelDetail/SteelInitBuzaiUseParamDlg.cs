/*
 * Dialog for choosing which member attributes to clear. OK copies each check box into its matching
 * Is property and closes the form only if at least one box is checked. Cancel just records its
 * status and closes. The caller reads ResultStatus and the flags after the form closes.
 */
using System;
using System.Windows.Forms;

namespace CreateSteelDetail
{
    /// <summary>
    /// 解除する属性(部材用途・自動レベル)を選択するダイアログ
    /// </summary>
    public partial class SteelInitBuzaiUseParamDlg : Form
    {
        /// <summary>
        /// ダイアログの終了状態
        /// </summary>
        public enum ResultStatusValue
        {
            /// <summary>
            /// The constructor sets this value, so it remains when the form is closed other than by
            /// a button.
            /// </summary>
            Result_NONE,    //!< ボタン以外で閉じた
            Result_OK,      //!< OK
            Result_CANCEL,  //!< キャンセル
        }

        /// <summary>ダイアログの終了状態</summary>
        public ResultStatusValue ResultStatus { get; set; }

        /// <summary>間柱を解除する場合true</summary>
        public bool IsPost { get; set; }

        /// <summary>柱の自動レベルを解除する場合true</summary>
        public bool IsColmAutoLevel { get; set; }

        /// <summary>中間梁を解除する場合true</summary>
        public bool IsMiddleBeam { get; set; }

        /// <summary>溶接梁を解除する場合true</summary>
        public bool IsBeamWeld { get; set; }

        /// <summary>連携対象外を解除する場合true</summary>
        public bool IsExclusion { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SteelInitBuzaiUseParamDlg()
        {
            InitializeComponent();
            ResultStatus = ResultStatusValue.Result_NONE;
        }

        /// <summary>
        /// ボタンクリック:OK
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            // The flags are filled only here, so after Cancel or a close by other means they keep
            // whatever value they held before.
            IsPost = this.chkPost.Checked;
            IsColmAutoLevel = this.chkColmAutoLevel.Checked;
            IsMiddleBeam = this.chkMiddleBeam.Checked;
            IsBeamWeld = this.chkBeamWeld.Checked;
            IsExclusion = this.chkExclusion.Checked;
            // If no box is checked, an error is shown and the handler returns without closing,
            // leaving ResultStatus unchanged, so the user can correct the choice.
            if (!IsPost && !IsColmAutoLevel && !IsMiddleBeam && !IsBeamWeld && !IsExclusion)
            {
                RvCommon.RvMessageBox.Error("解除する属性を選択してください。", this);
                return;
            }
            ResultStatus = ResultStatusValue.Result_OK;
            this.Close();
        }

        /// <summary>
        /// ボタンクリック:キャンセル
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Cancel does not touch the Is flags.
            ResultStatus = ResultStatusValue.Result_CANCEL;
            this.Close();
        }
    }
}
