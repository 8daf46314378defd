/*
 * Edits a pair of level offsets in millimetres for a girder's start and end, plus a flag for
 * moving the analysis model. The constructor shows the given offsets, and key presses in both
 * boxes are filtered. OK parses both boxes, then stores them with the flag and sets Result_OK.
 * Cancel or closing leaves the passed offsets in the properties.
 */
using System;
using System.Globalization;
using System.Windows.Forms;

namespace CreateSteelDetail
{
    /// <summary>
    /// 梁の始端/終端レベル オフセット(mm)を入力するダイアログ
    /// </summary>
    public partial class SetGirderLevelOffsetDlg : Form
    {
        /// <summary>
        /// ダイアログの終了状態
        /// </summary>
        public enum ResultStatusValue
        {
            Result_NONE,    //!< ボタン以外で閉じた
            Result_OK,      //!< OK
            Result_CANCEL,  //!< キャンセル
        }

        /// <summary>ダイアログの終了状態</summary>
        public ResultStatusValue ResultStatus { get; set; }

        /// <summary>始端レベル オフセット(mm)</summary>
        public double dStartLvOfs { get; set; }

        /// <summary>終端レベル オフセット(mm)</summary>
        public double dEndLvOfs { get; set; }

        /// <summary>解析モデルを移動する場合true</summary>
        public bool bAnalyMoveSave { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dStart">始端レベル オフセット(mm)</param>
        /// <param name="dEnd">終端レベル オフセット(mm)</param>
        public SetGirderLevelOffsetDlg(double dStart, double dEnd)
        {
            InitializeComponent();
            dStartLvOfs = dStart;
            dEndLvOfs = dEnd;
            // The offsets are shown rounded to at most two decimals with a dot, e.g. 12.345
            // becomes "12.35" and -5 becomes "-5". Pressing OK without editing therefore returns
            // 12.35, not the value passed in.
            this.txtStart.Text = dStart.ToString("0.##", CultureInfo.InvariantCulture);
            this.txtEnd.Text = dEnd.ToString("0.##", CultureInfo.InvariantCulture);
            ResultStatus = ResultStatusValue.Result_NONE;
        }

        /// <summary>
        /// ボタンクリック:OK
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            double dStart;
            double dEnd;
            // Invariant culture with NumberStyles.Float accepts "-3.5" or "1e2" but rejects "1,5".
            // If either box fails, nothing is stored and the dialog stays open.
            if (!double.TryParse(this.txtStart.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out dStart)
                || !double.TryParse(this.txtEnd.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out dEnd))
            {
                RvCommon.RvMessageBox.Error("オフセットに正しい数値を入力してください。", this);
                return;
            }
            dStartLvOfs = dStart;
            dEndLvOfs = dEnd;
            // The constructor never sets this box, so it starts unchecked each time and the flag
            // stays false unless OK is pressed.
            bAnalyMoveSave = this.chkAnalyMove.Checked;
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
        /// オフセットの入力(数値・小数点・マイナス)
        /// </summary>
        private void txtOffset_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Marking the event handled drops the typed character so it never reaches the text
            // box.
            if (!RvCommon.RvCommonFuncs.CheckKeyPressNumbers(sender, e, false, true))
            {
                e.Handled = true;
            }
        }
    }
}
