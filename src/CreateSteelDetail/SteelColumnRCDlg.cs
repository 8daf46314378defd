/*
 * Shows one checkbox for the document's RCS-joint flag, loaded from the stored common data record
 * when the form is built. On OK the record is read again, only its flag is replaced, and it is
 * written back to the document; the dialog closes only if that write succeeds. The caller reads
 * ResultStatus and RcsFlg after the form closes, and only an OK path changes stored data.
 */
using System;
using System.Windows.Forms;
using Autodesk.Revit.DB;

namespace CreateSteelDetail
{
    /// <summary>
    /// RCS接合部(RC柱とS梁の混合構造)の有無を設定するダイアログ
    /// </summary>
    public partial class SteelColumnRCDlg : System.Windows.Forms.Form
    {
        /// <summary>
        /// ダイアログの終了状態
        /// </summary>
        public enum ResultStatusValue
        {
            /// <summary>
            /// Set in the constructor, so it stays the result when the form is closed by anything
            /// other than its two buttons.
            /// </summary>
            Result_Null,    //!< ボタン以外で閉じた
            Result_OK,      //!< OK(ドキュメントに保存済み)
            Result_CANCEL,  //!< キャンセル
        }

        /// <summary>
        /// ダイアログの終了状態
        /// </summary>
        public ResultStatusValue ResultStatus { get; set; }

        /// <summary>
        /// RCS接合部ありの場合true
        /// </summary>
        public bool RcsFlg { get; set; }

        /// <summary>
        /// Kept so btnOK_Click can read and write the same document's record that the constructor
        /// loaded from.
        /// </summary>
        private Document m_doc;

        /// <summary>
        /// コンストラクタ。ドキュメントに保存されたRCS接合部の設定を表示する
        /// </summary>
        /// <param name="doc">対象のドキュメント</param>
        public SteelColumnRCDlg(Document doc)
        {
            InitializeComponent();

            m_doc = doc;
            // The record is filled through ref into a fresh instance, and only its isRcSFlg field
            // is used to set up the form.
            SteelCreateDataStorage.CommonData01 data = new SteelCreateDataStorage.CommonData01();
            SteelCreateDataStorage.Instance.GetCommonData01(ref data, m_doc);
            RcsFlg = data.isRcSFlg;
            this.chkRcs.Checked = RcsFlg;
            // Set after loading so a close without a button press reports Result_Null.
            ResultStatus = ResultStatusValue.Result_Null;
        }

        /// <summary>
        /// ボタンクリック:OK。RCS接合部の設定をドキュメントに保存する
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            // The record is read again instead of reusing the constructor's copy, so every other
            // field goes back to the document as it is now and only the RCS flag changes.
            SteelCreateDataStorage.CommonData01 data = new SteelCreateDataStorage.CommonData01();
            SteelCreateDataStorage.Instance.GetCommonData01(ref data, m_doc);
            data.isRcSFlg = this.chkRcs.Checked;
            // If the write fails, the dialog stays open with RcsFlg and ResultStatus unchanged, so
            // the user can retry or cancel.
            if (!SteelCreateDataStorage.Instance.SetCommonData01(data, m_doc, null, RvCommon.RvCommonFuncs.RbnBtnRcsText))
            {
                RvCommon.RvMessageBox.Error("RCS接合部の設定を保存できませんでした。", this);
                return;
            }
            // Updated only after a successful write, so after OK the property matches the stored
            // value.
            RcsFlg = data.isRcSFlg;
            ResultStatus = ResultStatusValue.Result_OK;
            this.Close();
        }

        /// <summary>
        /// ボタンクリック:キャンセル
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // RcsFlg is left at the value loaded in the constructor, which is still the stored
            // value.
            ResultStatus = ResultStatusValue.Result_CANCEL;
            this.Close();
        }
    }
}
