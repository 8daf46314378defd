/*
 * Collects three non-negative tolerances in millimetres (above, below and horizontally from the
 * column top) and returns them in m_pzAlw. The constructor shows the starting values with
 * invariant formatting, and OK parses them back with the same culture. The extra button runs the
 * owning command's ComChk while the dialog stays open. Read m_pzAlw only when ResultStatus is
 * Result_OK; otherwise it still holds the values passed in.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using Autodesk.Revit.UI;

namespace CreateSteelDetail
{
    /// <summary>
    /// 個別仕口配置:パネルゾーン(仕口)の柱頭と梁端の許容範囲(mm)を入力するダイアログ
    /// </summary>
    partial class InputShiguchiArrangementDlg : Form
    {
        /// <summary>
        /// ダイアログの終了状態
        /// </summary>
        public enum ResultStatusValue
        {
            /// <summary>
            /// Kept when the dialog closes by any route other than the OK or Cancel button, such as
            /// the title-bar close box.
            /// </summary>
            Result_NONE,    //!< ボタン以外で閉じた
            Result_OK,      //!< OK
            Result_CANCEL,  //!< キャンセル
        }

        /// <summary>ダイアログの終了状態</summary>
        public ResultStatusValue ResultStatus { get; set; }

        /// <summary>入力された許容範囲</summary>
        public SteelDetail.PzAlw m_pzAlw;

        /// <summary>共通仕様の確認を実行するコマンド</summary>
        private readonly InputShiguchiArrangement m_cmd;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="pzAlw">許容範囲の初期値</param>
        /// <param name="cmd">共通仕様の確認(ComChk)を実行するコマンド</param>
        public InputShiguchiArrangementDlg(SteelDetail.PzAlw pzAlw, InputShiguchiArrangement cmd)
        {
            InitializeComponent();
            m_pzAlw = pzAlw;
            m_cmd = cmd;
            // Formats with at most two decimals and a period separator, so 12.5 shows as "12.5"
            // and 10.0 as "10", matching the invariant parse on OK.
            this.txtUpper.Text = pzAlw.dUpper.ToString("0.##", CultureInfo.InvariantCulture);
            this.txtLower.Text = pzAlw.dLower.ToString("0.##", CultureInfo.InvariantCulture);
            this.txtHorizontal.Text = pzAlw.dHorizontal.ToString("0.##", CultureInfo.InvariantCulture);
            ResultStatus = ResultStatusValue.Result_NONE;
        }

        /// <summary>
        /// ボタンクリック:共通仕様の確認(詳細プログラム)
        /// </summary>
        private void btnComChk_Click(object sender, EventArgs e)
        {
            // A Succeeded result shows nothing. Failed and Cancelled each show their own resource
            // message, and the dialog stays open in every case.
            Result ret = m_cmd.ComChk();
            if (ret == Result.Failed)
            {
                RvCommon.RvMessageBox.Error(Properties.Resources.DETAIL_SFX_ERR1, this);
            }
            else if (ret == Result.Cancelled)
            {
                RvCommon.RvMessageBox.Error(Properties.Resources.DETAIL_SFX_ERR2, this);
            }
        }

        /// <summary>
        /// ボタンクリック:OK
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            double dUpper;
            double dLower;
            double dHorizontal;
            // Evaluation stops at the first field that fails to parse or is negative. "1.5", "0"
            // and "1e3" pass, while "1,5" fails because the Float style does not allow group
            // separators. Any failure leaves the dialog open.
            if (!double.TryParse(this.txtUpper.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out dUpper) || dUpper < 0.0
                || !double.TryParse(this.txtLower.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out dLower) || dLower < 0.0
                || !double.TryParse(this.txtHorizontal.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out dHorizontal) || dHorizontal < 0.0)
            {
                RvCommon.RvMessageBox.Error("許容範囲に0以上の数値を入力してください。", this);
                return;
            }
            // A new PzAlw replaces the field only after all three values pass, so the field never
            // holds a partly updated set.
            m_pzAlw = new SteelDetail.PzAlw { dUpper = dUpper, dLower = dLower, dHorizontal = dHorizontal };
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

        /// <summary>
        /// 許容範囲の入力(数値・小数点)
        /// </summary>
        private void txtAlw_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Marking the event handled drops the character before it reaches the text box. Pasted
            // text does not raise KeyPress, so OK still validates the final text.
            if (!RvCommon.RvCommonFuncs.CheckKeyPressNumbers(sender, e, false, false))
            {
                e.Handled = true;
            }
        }
    }
}
