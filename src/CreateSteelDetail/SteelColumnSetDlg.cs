/*
 * Shows four column attribute checkboxes preset from values the caller passes in, and saves
 * nothing itself. On OK all four states are copied into nullable properties and the result becomes
 * Result_OK. Those properties are assigned only in the OK handler, so after Cancel or any other
 * close they stay null, and the caller can tell a confirmed choice from an abandoned one. The
 * caller reads them after the form closes.
 */
using System;
using System.Windows.Forms;

namespace CreateSteelDetail
{
    /// <summary>
    /// 柱の属性(間柱・グループ化・自動レベル)を設定するダイアログ
    /// </summary>
    public partial class SteelColumnSetDlg : Form
    {
        /// <summary>
        /// ダイアログの終了状態
        /// </summary>
        public enum ResultStatusValue
        {
            /// <summary>
            /// Set in the constructor, so closing from the title bar leaves this value.
            /// </summary>
            Result_NONE,    //!< ボタン以外で閉じた
            Result_OK,      //!< OK
            Result_CANCEL,  //!< キャンセル
        }

        /// <summary>ダイアログの終了状態</summary>
        public ResultStatusValue ResultStatus { get; set; }

        /// <summary>間柱以外の柱をグループ化する場合true</summary>
        public bool? IsGroupColm { get; set; }

        /// <summary>自動レベルを設定する場合true</summary>
        public bool? IsCheckAutoLevel { get; set; }

        /// <summary>選択した柱を間柱に設定する場合true</summary>
        public bool? IsGroupPost { get; set; }

        /// <summary>間柱を部材用途で設定する場合true</summary>
        public bool? IsBuzaiUse { get; set; }

        /// <summary>
        /// コンストラクタ(前回値を表示する)
        /// </summary>
        /// <param name="bGroupColm">柱をグループ化する</param>
        /// <param name="bGroupPost">間柱に設定する</param>
        /// <param name="bAutoLevel">自動レベルを設定する</param>
        /// <param name="bBuzaiUse">間柱を部材用途で設定する</param>
        public SteelColumnSetDlg(bool bGroupColm, bool bGroupPost, bool bAutoLevel, bool bBuzaiUse)
        {
            // Parameters are assigned by meaning, not by their order: bGroupColm sets the grouping
            // box and bGroupPost sets the post box at the top of the form.
            InitializeComponent();
            this.chkColm.Checked = bGroupColm;
            this.chkPost.Checked = bGroupPost;
            this.chkAutoLevel.Checked = bAutoLevel;
            this.chkBuzaiUse.Checked = bBuzaiUse;
            ResultStatus = ResultStatusValue.Result_NONE;
        }

        /// <summary>
        /// ボタンクリック:OK
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            // The four properties are written only here, so a null property means OK was never
            // pressed.
            IsGroupColm = this.chkColm.Checked;
            IsCheckAutoLevel = this.chkAutoLevel.Checked;
            IsGroupPost = this.chkPost.Checked;
            IsBuzaiUse = this.chkBuzaiUse.Checked;
            ResultStatus = ResultStatusValue.Result_OK;
            this.Close();
        }

        /// <summary>
        /// ボタンクリック:キャンセル
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // The four nullable properties are not touched and stay null.
            ResultStatus = ResultStatusValue.Result_CANCEL;
            this.Close();
        }
    }
}
