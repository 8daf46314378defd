/*
 * Shows a UTF-8 text file in a read-only box next to a check box for the startup popup. The caller
 * reads IsPopUp after the form closes to keep the user's choice.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace CreateSteelDetail
{
    /// <summary>
    /// バージョン情報(更新履歴)を表示するダイアログ
    /// </summary>
    public partial class SteelDetailVerInfo : System.Windows.Forms.Form
    {
        /// <summary>
        /// 起動時に更新情報をポップアップ表示する場合true
        /// </summary>
        public bool IsPopUp { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="sVerFilePath">バージョンファイルのフルパス</param>
        /// <param name="bPopup">起動時に更新情報をポップアップ表示する場合true</param>
        public SteelDetailVerInfo(string sVerFilePath, bool bPopup)
        {
            InitializeComponent();

            // Turns CRLF into LF first and then every LF into CRLF. Files with either line ending
            // then show their line breaks, and existing CRLFs are not doubled.
            this.txtVerInfo.Text = File.ReadAllText(sVerFilePath, System.Text.Encoding.UTF8).Replace("\r\n", "\n").Replace("\n", "\r\n");
            this.txtVerInfo.Select(0, 0);
            IsPopUp = bPopup;
            this.chkPopup.Checked = bPopup;
        }

        /// <summary>
        /// ボタンクリック:閉じる
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
            // Only the Close button copies the check box back. Closing the form any other way
            // keeps the value given to the constructor.
            IsPopUp = this.chkPopup.Checked;
            this.Close();
        }
    }
}
