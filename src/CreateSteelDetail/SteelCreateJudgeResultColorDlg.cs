/*
 * Shows the judgement result CSV path and three colored buttons with checkboxes, starting from the
 * values the caller passes in, and hands the edited values back through public properties. The
 * buttons hold the colors: the constructor paints them, the click handlers let the user repick
 * them through SteelFamilyColorSetDlg, and the OK handler reads them back. Callers should read the
 * properties only when ResultStatus is Result_OK, because only the OK handler fills them.
 */
using System;
using System.IO;
using System.Windows.Forms;
using RvCommon;
using Color = Autodesk.Revit.DB.Color;

namespace CreateSteelDetail
{
    /// <summary>
    /// 判定結果のCSVと、判定毎(△・×・連携NG)の表示色を指定するダイアログ
    /// </summary>
    public partial class SteelCreateJudgeResultColorDlg : Form
    {
        /// <summary>
        /// ダイアログの終了状態
        /// </summary>
        public enum ResultStatusValue
        {
            /// <summary>
            /// Stays in place when the form closes without the OK or Cancel handler running, so
            /// callers can tell it apart from an explicit cancel.
            /// </summary>
            Result_NONE,    //!< ボタン以外で閉じた
            Result_OK,      //!< OK
            Result_CANCEL,  //!< キャンセル
        }

        /// <summary>ダイアログの終了状態</summary>
        public ResultStatusValue ResultStatus { get; set; }

        /// <summary>判定結果のCSVファイル</summary>
        public string sCsvFile { get; set; }

        /// <summary>
        /// Filled only by the OK handler; until then these, the color properties and sCsvFile keep
        /// their default values, not the constructor arguments.
        /// </summary>
        public bool IsCheckWarningColor { get; set; }
        public bool IsCheckErrorColor { get; set; }
        public bool IsCheckUnlinkColor { get; set; }

        public Color crWarning { get; set; }
        public Color crError { get; set; }
        public Color crUnlink { get; set; }

        /// <summary>
        /// コンストラクタ(前回の色と適用の有無を表示する)
        /// </summary>
        /// <param name="sPath">判定結果のCSVファイル(初期値)</param>
        public SteelCreateJudgeResultColorDlg(string sPath, bool bChkWarning, bool bChkError, bool bChkUnlink, Color colWarning, Color colError, Color colUnlink)
        {
            InitializeComponent();
            this.txtCsvFile.Text = sPath;
            this.chkWarning.Checked = bChkWarning;
            this.chkError.Checked = bChkError;
            this.chkUnlink.Checked = bChkUnlink;
            SteelFamilyColorSetDlg.SetButtonColor(this.btnWarningColor, colWarning);
            SteelFamilyColorSetDlg.SetButtonColor(this.btnErrorColor, colError);
            SteelFamilyColorSetDlg.SetButtonColor(this.btnUnlinkColor, colUnlink);
            ResultStatus = ResultStatusValue.Result_NONE;
        }

        /// <summary>
        /// Each handler passes its own button and this form to the shared helper, so the chosen
        /// color lives on the button until OK reads it back.
        /// </summary>
        private void btnWarningColor_Click(object sender, EventArgs e) { SteelFamilyColorSetDlg.ChooseButtonColor(this.btnWarningColor, this); }
        private void btnErrorColor_Click(object sender, EventArgs e) { SteelFamilyColorSetDlg.ChooseButtonColor(this.btnErrorColor, this); }
        private void btnUnlinkColor_Click(object sender, EventArgs e) { SteelFamilyColorSetDlg.ChooseButtonColor(this.btnUnlinkColor, this); }

        /// <summary>
        /// ボタンクリック:CSVファイルの選択
        /// </summary>
        private void btnCsvFile_Click(object sender, EventArgs e)
        {
            string sFile = this.txtCsvFile.Text;
            RvOpenFileDialog dlg = new RvOpenFileDialog("判定結果のCSVファイルを選択してください。", "CSVファイル(*.csv)|*.csv",
                Path.GetDirectoryName(sFile), Path.GetFileName(sFile));
            // The text box is replaced only when ShowDialog returns 1; any other result keeps the
            // previous path. The current text supplies the starting folder and file name.
            if (dlg.ShowDialog() == 1)
            {
                this.txtCsvFile.Text = dlg.FileName;
            }
        }

        /// <summary>
        /// ボタンクリック:OK
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            // Nothing is checked here; whatever the text box holds, even an empty string, is
            // copied out before ResultStatus is set and the form closes.
            sCsvFile = this.txtCsvFile.Text;
            IsCheckWarningColor = this.chkWarning.Checked;
            IsCheckErrorColor = this.chkError.Checked;
            IsCheckUnlinkColor = this.chkUnlink.Checked;
            crWarning = SteelFamilyColorSetDlg.GetButtonColor(this.btnWarningColor);
            crError = SteelFamilyColorSetDlg.GetButtonColor(this.btnErrorColor);
            crUnlink = SteelFamilyColorSetDlg.GetButtonColor(this.btnUnlinkColor);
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
