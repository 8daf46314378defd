/*
 * Shows the given mapping file names in a drop-down list with the current one preselected, and
 * lets the user confirm or cancel. After the dialog closes, the caller reads ResultStatus and
 * SelectFile. SelectFile keeps the current name unless OK is pressed while an item is selected.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using RvCommon;

namespace CreateSteelDetail
{
    /// <summary>
    /// マッピングファイル選択ダイアログ
    /// </summary>
    public partial class SteelDetailMappingFileSetDlg : Form
    {
        public enum ResultStatusValue
        {
            Result_NONE,
            Result_OK,
            Result_CANCEL
        }

        /// <summary>
        /// This stays Result_NONE if the form is closed without pressing either button, for example
        /// from the title bar.
        /// </summary>
        public ResultStatusValue ResultStatus { get; set; }

        /// <summary>選択されたマッピングファイル名</summary>
        public string SelectFile { get; set; }

        /// <param name="lstMapFiles">マッピングファイル名の一覧</param>
        /// <param name="sNowFile">現在のマッピングファイル名</param>
        public SteelDetailMappingFileSetDlg(List<string> lstMapFiles, string sNowFile)
        {
            InitializeComponent();
            ResultStatus = ResultStatusValue.Result_NONE;
            SelectFile = sNowFile;
            cmbFile.Items.AddRange(lstMapFiles.ToArray());
            // IndexOf returns -1 when the current name is not in the list, which leaves nothing
            // selected. With duplicate names, the first match is chosen.
            cmbFile.SelectedIndex = lstMapFiles.IndexOf(sNowFile);
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (cmbFile.SelectedIndex < 0)
            {
                RvMessageBox.Error("マッピングファイルが選択されていません。", null);
                return;
            }
            SelectFile = (string)cmbFile.SelectedItem;
            ResultStatus = ResultStatusValue.Result_OK;
            this.Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            ResultStatus = ResultStatusValue.Result_CANCEL;
            this.Close();
        }
    }
}
