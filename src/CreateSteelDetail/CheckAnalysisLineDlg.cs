/*
 * Collects the settings for checking connections between analytical lines: a connection tolerance
 * in mm and whether to highlight members that are unconnected at both ends or at one end. The
 * constructor seeds both the properties and the controls from the caller's values. Check validates
 * the tolerance and copies the controls into the properties, while Colour Off and Cancel only set
 * ResultStatus. The caller reads ResultStatus first to decide which action to take.
 */
using System;
using System.Globalization;
using System.Windows.Forms;

namespace CreateSteelDetail
{
    /// <summary>
    /// 解析線チェックのダイアログ。接続判定の許容値と、色分けする未接続の種類を入力する
    /// </summary>
    public partial class CheckAnalysisLineDlg : System.Windows.Forms.Form
    {
        /// <summary>
        /// ダイアログの終了状態
        /// </summary>
        public enum ResultStatusValue
        {
            Result_CANCEL,      //!< キャンセル(ボタン以外で閉じた場合も)
            Result_CHK,         //!< チェック
            Result_COLOROFF,    //!< 色解除
        }

        /// <summary>ダイアログの終了状態</summary>
        public ResultStatusValue ResultStatus { get; set; }

        /// <summary>接続判定許容値(mm)</summary>
        public double AlwPoint { get; private set; }

        /// <summary>両端部未接続の部材を表示する場合true</summary>
        public bool IsCheckBoth { get; private set; }

        /// <summary>片端部未接続の部材を表示する場合true</summary>
        public bool IsCheccSide { get; private set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dAlw">接続判定許容値(mm)</param>
        /// <param name="bCheckBoth">両端部未接続の部材を表示する場合true</param>
        /// <param name="bCheckSide">片端部未接続の部材を表示する場合true</param>
        public CheckAnalysisLineDlg(double dAlw, bool bCheckBoth, bool bCheckSide)
        {
            InitializeComponent();
            // The properties start with the caller's values, so after Colour Off or Cancel they
            // still return exactly what was passed in, not what was typed.
            AlwPoint = dAlw;
            IsCheckBoth = bCheckBoth;
            IsCheccSide = bCheckSide;
            txtAlw.Text = dAlw.ToString(CultureInfo.InvariantCulture);
            chkBoth.Checked = bCheckBoth;
            chkSide.Checked = bCheckSide;
            // Defaulting to Result_CANCEL means closing the window by any means other than a
            // button is treated as Cancel.
            ResultStatus = ResultStatusValue.Result_CANCEL;
        }

        /// <summary>
        /// ボタンクリック:チェック。許容値を確認して閉じる
        /// </summary>
        private void btnCheck_Click(object sender, EventArgs e)
        {
            double dAlw;
            // "abc" or "-0.5" is rejected and focus returns to the box. The invariant culture
            // requires '.' as the decimal point, so "1,5" fails.
            if (!double.TryParse(txtAlw.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out dAlw) || dAlw < 0.0)
            {
                RvCommon.RvMessageBox.Error("接続判定許容値には0以上の数値を入力してください。", this);
                txtAlw.Focus();
                return;
            }
            AlwPoint = dAlw;
            IsCheckBoth = chkBoth.Checked;
            IsCheccSide = chkSide.Checked;
            ResultStatus = ResultStatusValue.Result_CHK;
            this.Close();
        }

        /// <summary>
        /// ボタンクリック:色解除
        /// </summary>
        private void btnColorOff_Click(object sender, EventArgs e)
        {
            // This does not read or validate the text box or the checkboxes.
            ResultStatus = ResultStatusValue.Result_COLOROFF;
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
