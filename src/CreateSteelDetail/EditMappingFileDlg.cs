/*
 * Lets the user choose one of three family-spec codes (0, 1 or 2) for the document named in the
 * title label, using three radio buttons. The constructor sets the buttons from the incoming code.
 * OK reads the buttons back into FamType. ResultStatus tells the caller how the dialog closed, so
 * FamType is meaningful only after Result_OK.
 */
using System;
using System.Windows.Forms;
using Autodesk.Revit.DB;

namespace CreateSteelDetail
{
    /// <summary>
    /// 使用するファミリマッピングの仕様を選択するダイアログ
    /// </summary>
    public partial class EditMappingFileDlg : System.Windows.Forms.Form
    {
        /// <summary>
        /// ダイアログの終了状態
        /// </summary>
        public enum ResultStatusValue
        {
            /// <summary>
            /// The constructor sets this value, and only the two button handlers change it, so
            /// closing by any other route leaves it in place.
            /// </summary>
            Result_Null,    //!< ボタン以外で閉じた
            Result_OK,      //!< OK
            Result_CANCEL,  //!< キャンセル
        }

        /// <summary>
        /// ダイアログの終了状態
        /// </summary>
        public ResultStatusValue ResultStatus { get; set; }

        /// <summary>
        /// 選択したファミリの仕様(0:旧ファミリ仕様 1:BIMS製準拠 2:RUG2022準拠)
        /// </summary>
        public int FamType { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="doc">対象のドキュメント(タイトルを表示する)</param>
        /// <param name="nFamType">現在のファミリの仕様(0:旧ファミリ仕様 1:BIMS製準拠 2:RUG2022準拠)</param>
        public EditMappingFileDlg(Document doc, int nFamType)
        {
            InitializeComponent();

            this.lblProject.Text = string.Format("プロジェクト：{0}", doc.Title);
            FamType = nFamType;
            // Any code other than 1 or 2, such as 5 or -1, falls back to the first button, so one
            // button always starts checked.
            this.rdoRug.Checked = (nFamType != 1 && nFamType != 2);
            this.rdoBimSummit.Checked = (nFamType == 1);
            this.rdoRug2022.Checked = (nFamType == 2);
            ResultStatus = ResultStatusValue.Result_Null;
        }

        /// <summary>
        /// ボタンクリック:OK
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            // Starting from 0 maps the first button to 0, so an out-of-range incoming code comes
            // back as 0 after OK.
            FamType = 0;
            if (this.rdoBimSummit.Checked)
            {
                FamType = 1;
            }
            else if (this.rdoRug2022.Checked)
            {
                FamType = 2;
            }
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
