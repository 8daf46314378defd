/*
 * Offers three choices: enter a permission code, enter a term-extension code, or close. The choice
 * is recorded in ResultStatus for the caller, which does the actual code entry after the form
 * closes. Each button sets its value and closes the form, while closing by any other route leaves
 * Result_Null.
 */
using System;
using System.Windows.Forms;

namespace CreateSteelDetail
{
    /// <summary>
    /// ライセンス管理ダイアログ(許可コード・期限延長コードの入力の選択)
    /// </summary>
    public partial class LicenseManagerDlg : System.Windows.Forms.Form
    {
        /// <summary>
        /// ダイアログの終了状態
        /// </summary>
        public enum ResultStatusValue
        {
            /// <summary>
            /// Set in the constructor and replaced only by one of the three button handlers.
            /// </summary>
            Result_Null,    //!< ボタン以外で閉じた
            Result_ACODE,   //!< 許可コード(Aコード)の入力
            Result_TCODE,   //!< 期限延長コード(Tコード)の入力
            Result_CANCEL,  //!< 閉じる
        }

        /// <summary>
        /// ダイアログの終了状態
        /// </summary>
        public ResultStatusValue ResultStatus { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public LicenseManagerDlg()
        {
            InitializeComponent();
            ResultStatus = ResultStatusValue.Result_Null;
        }

        /// <summary>
        /// ボタンクリック:許可コード(Aコード)の入力
        /// </summary>
        private void btnACode_Click(object sender, EventArgs e)
        {
            // Only records the choice; no code is read or checked in this dialog.
            ResultStatus = ResultStatusValue.Result_ACODE;
            this.Close();
        }

        /// <summary>
        /// ボタンクリック:期限延長コード(Tコード)の入力
        /// </summary>
        private void btnTCode_Click(object sender, EventArgs e)
        {
            ResultStatus = ResultStatusValue.Result_TCODE;
            this.Close();
        }

        /// <summary>
        /// ボタンクリック:閉じる
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            ResultStatus = ResultStatusValue.Result_CANCEL;
            this.Close();
        }
    }
}
