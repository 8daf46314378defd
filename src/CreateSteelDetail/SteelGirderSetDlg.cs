/*
 * Dialog with one checkbox, preset from the constructor argument, that reports through
 * ResultStatus how it was closed and, on OK, the checkbox state.
 */
using System;
using System.Windows.Forms;

namespace CreateSteelDetail
{
    /// <summary>
    /// 梁の部材用途(中間梁)を設定するダイアログ
    /// </summary>
    public partial class SteelGirderSetDlg : Form
    {
        /// <summary>
        /// ダイアログの終了状態
        /// </summary>
        public enum ResultStatusValue
        {
            Result_Unknown, //!< ボタン以外で閉じた
            Result_OK,      //!< OK
            Result_CANCEL,  //!< キャンセル
        }

        /// <summary>ダイアログの終了状態</summary>
        public ResultStatusValue ResultStatus { get; set; }

        /// <summary>中間梁を部材用途(Middle)で設定する場合true、構造用途で設定する場合false</summary>
        public bool IsBuzaiUse { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="bBuzaiUse">部材用途で設定する(初期値)</param>
        public SteelGirderSetDlg(bool bBuzaiUse)
        {
            InitializeComponent();
            this.chkBuzaiUse.Checked = bBuzaiUse;
            // Stays Result_Unknown if the form is closed any way other than the two buttons.
            ResultStatus = ResultStatusValue.Result_Unknown;
        }

        /// <summary>
        /// ボタンクリック:OK
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            // IsBuzaiUse is copied from the checkbox only on OK. After Cancel or another close it
            // keeps its earlier value, so callers should check ResultStatus first.
            IsBuzaiUse = this.chkBuzaiUse.Checked;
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
