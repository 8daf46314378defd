/*
 * Gathers a DWG folder, an existing drafting-view type to copy from and a name for the new view
 * type. Call SetInfo before showing the form to fill the controls. OK validates the input, copies
 * it into FolderPath, ViewOrgName and ViewNewName, and sets Result_OK. Those properties are
 * written only on a successful OK.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using RvCommon;

namespace CreateSteelDetail
{
    /// <summary>
    /// DWGファイルを製図ビューにリンクするダイアログ
    /// </summary>
    public partial class LinkDwgToDraftingViewDlg : Form
    {
        public enum ResultStatusValue
        {
            Result_NONE,
            Result_OK,
            Result_CANCEL
        }

        public ResultStatusValue ResultStatus { get; set; }

        /// <summary>DWGファイルのフォルダ</summary>
        public string FolderPath { get; set; }

        /// <summary>複製元の製図ビューのビュータイプ名</summary>
        public string ViewOrgName { get; set; }

        /// <summary>作成する製図ビューのビュータイプ名</summary>
        public string ViewNewName { get; set; }

        public LinkDwgToDraftingViewDlg()
        {
            InitializeComponent();
            ResultStatus = ResultStatusValue.Result_NONE;
        }

        /// <summary>
        /// 初期値を設定する
        /// </summary>
        /// <param name="sFolderPath">DWGファイルのフォルダ</param>
        /// <param name="sViewNewName">作成する製図ビューのビュータイプ名</param>
        /// <param name="viewNames">製図ビューのビュータイプ名の一覧</param>
        public void SetInfo(string sFolderPath, string sViewNewName, List<string> viewNames)
        {
            txtFolder.Text = sFolderPath;
            txtViewName.Text = sViewNewName;
            cmbViewType.Items.Clear();
            cmbViewType.Items.AddRange(viewNames.ToArray());
            // Preselects the first name when the list has any. An empty list leaves no selection,
            // so OK refuses to proceed.
            cmbViewType.SelectedIndex = (viewNames.Count > 0) ? 0 : -1;
        }

        private void btnFolder_Click(object sender, EventArgs e)
        {
            RvFolderBrowserDialog dlg = new RvFolderBrowserDialog("DWGファイルを格納しているフォルダを選択してください。", txtFolder.Text, false);
            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
                // The text changes only when the browse dialog returns OK; the current text is its
                // starting folder.
                txtFolder.Text = dlg.SelectFolder;
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // The folder is checked on OK, so a typed path that does not exist is rejected here.
            if (!Directory.Exists(txtFolder.Text))
            {
                RvMessageBox.Error("DWGファイルのフォルダがありません。", null);
                return;
            }
            // Both a selected source type and a non-empty new name are required; a name of only
            // spaces still passes this length check.
            if (cmbViewType.SelectedIndex < 0 || txtViewName.Text.Length <= 0)
            {
                RvMessageBox.Error("製図ビューのビュータイプを指定してください。", null);
                return;
            }
            FolderPath = txtFolder.Text;
            ViewOrgName = (string)cmbViewType.SelectedItem;
            ViewNewName = txtViewName.Text;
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
