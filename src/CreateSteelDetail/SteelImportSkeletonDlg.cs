/*
 * Dialog that collects the CST and CBR file paths. After the form closes, the caller reads
 * ResultStatus to learn which button ended it, then reads the trimmed paths.
 */
using System;
using System.Windows.Forms;

namespace CreateSteelDetail
{
    /// <summary>
    /// 詳細プログラムの連携データ(CST)と部材のソリッド(CBR)のファイルを指定するダイアログ
    /// </summary>
    public partial class SteelImportSkeletonDlg : Form
    {
        /// <summary>
        /// ダイアログの終了状態
        /// </summary>
        public enum ResultStatusValue
        {
            /// <summary>
            /// The constructor sets this value, so it stays in place when the form is closed any
            /// way other than the two buttons.
            /// </summary>
            Result_Unknown, //!< ボタン以外で閉じた
            Result_OK,      //!< OK
            Result_CANCEL,  //!< キャンセル
        }

        /// <summary>ダイアログの終了状態</summary>
        public ResultStatusValue ResultStatus { get; set; }

        /// <summary>連携データ(CST)ファイル</summary>
        public string CstPath
        {
            // The text is trimmed on read, so surrounding spaces are ignored and a blank box gives
            // an empty string.
            get { return this.txtCst.Text.Trim(); }
            set { this.txtCst.Text = value; }
        }

        /// <summary>部材のソリッド(CBR)ファイル</summary>
        public string CbrPath
        {
            get { return this.txtCbr.Text.Trim(); }
            set { this.txtCbr.Text = value; }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SteelImportSkeletonDlg()
        {
            InitializeComponent();
            // Only the two button handlers change this value afterwards.
            ResultStatus = ResultStatusValue.Result_Unknown;
        }

        /// <summary>
        /// ボタンクリック:OK
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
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
