/*
 * Lets the user choose whether the temporary base goes at the top, the bottom or both ends of a
 * post, starting from the caller's previous choice. IsTop and IsBase are set in the constructor
 * and overwritten only by a valid OK, so after Cancel or any other close they still hold the
 * initial values, and ResultStatus tells which way the form ended.
 */
using System;
using System.Windows.Forms;

namespace CreateSteelDetail
{
    /// <summary>
    /// 仮ベースの配置位置(間柱の上端・下端)を選択するダイアログ
    /// </summary>
    public partial class SteelCreatePriBaseDlg : Form
    {
        /// <summary>
        /// ダイアログの終了状態
        /// </summary>
        public enum ResultStatusValue
        {
            None,           //!< ボタン以外で閉じた
            Result_OK,      //!< OK
            Result_CANCEL,  //!< キャンセル
        }

        /// <summary>ダイアログの終了状態</summary>
        public ResultStatusValue ResultStatus { get; set; }

        /// <summary>間柱の上端に配置する場合true</summary>
        public bool IsTop { get; set; }

        /// <summary>間柱の下端に配置する場合true</summary>
        public bool IsBase { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="bTop">上端に配置する(初期値)</param>
        /// <param name="bBase">下端に配置する(初期値)</param>
        public SteelCreatePriBaseDlg(bool bTop, bool bBase)
        {
            InitializeComponent();
            IsTop = bTop;
            IsBase = bBase;
            this.chkTop.Checked = bTop;
            this.chkBase.Checked = bBase;
            ResultStatus = ResultStatusValue.None;
        }

        /// <summary>
        /// ボタンクリック:OK
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            // At least one end must be checked; otherwise an error is shown and the form stays
            // open with ResultStatus unchanged.
            if (!this.chkTop.Checked && !this.chkBase.Checked)
            {
                RvCommon.RvMessageBox.Error("配置位置を選択してください。", this);
                return;
            }
            IsTop = this.chkTop.Checked;
            IsBase = this.chkBase.Checked;
            ResultStatus = ResultStatusValue.Result_OK;
            this.Close();
        }

        /// <summary>
        /// ボタンクリック:キャンセル
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            ResultStatus = ResultStatusValue.Result_CANCEL;
            this.Close();
        }
    }
}
