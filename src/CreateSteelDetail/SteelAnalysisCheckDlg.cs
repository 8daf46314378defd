/*
 * Collects a distance range in millimetres and a log file path for a check of analysis lines,
 * returning them through public fields and ResultStatus. OnLoad fills the boxes from the fields
 * and derives a default log path next to the project file when DbDoc is saved. DbDoc and any
 * preset values must therefore be assigned before the dialog is shown. OK validates the range and
 * the log folder, writes the fields back and sets Result_OK; any failure keeps the dialog open
 * with an error.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Autodesk.Revit.DB;

namespace CreateSteelDetail
{
    /// <summary>
    /// 異常解析線チェックのダイアログ。確認する距離の範囲(mm)とログの出力先を入力する
    /// </summary>
    public partial class SteelAnalysisCheckDlg : System.Windows.Forms.Form
    {
        /// <summary>
        /// ダイアログの終了状態
        /// </summary>
        public enum ResultStatusValue
        {
            Result_Null,    //!< ボタン以外で閉じた
            Result_OK,      //!< OK
            Result_CANCEL,  //!< キャンセル
        }

        /// <summary>ダイアログの終了状態</summary>
        public ResultStatusValue ResultStatus { get; set; }

        /// <summary>対象のドキュメント(ログの出力先の初期値をプロジェクトと同じフォルダにする)</summary>
        public Document DbDoc { get; set; }

        /// <summary>確認範囲の最小値(mm)</summary>
        public double m_dMin = 0.0;

        /// <summary>確認範囲の最大値(mm)</summary>
        public double m_dMax = 10.0;

        /// <summary>ログの出力先(ファイルのフルパス)</summary>
        public string m_sDestinationPath = string.Empty;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SteelAnalysisCheckDlg()
        {
            InitializeComponent();
            ResultStatus = ResultStatusValue.Result_Null;
        }

        /// <summary>
        /// 表示時に初期値を設定する。ログはプロジェクトと同じフォルダの「プロジェクト名_異常解析線チェック.log」
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Callers may preset the public fields before showing the dialog; OK overwrites them
            // with the validated input.
            txtMin.Text = m_dMin.ToString(CultureInfo.InvariantCulture);
            txtMax.Text = m_dMax.ToString(CultureInfo.InvariantCulture);
            // A default path is built only when none was given and the document has been saved.
            // For example, folder\Tower.rvt gives folder\Tower_異常解析線チェック.log, while an unsaved
            // document leaves the box empty.
            if (string.IsNullOrEmpty(m_sDestinationPath) && DbDoc != null && !string.IsNullOrEmpty(DbDoc.PathName))
            {
                m_sDestinationPath = Path.Combine(Path.GetDirectoryName(DbDoc.PathName),
                    Path.GetFileNameWithoutExtension(DbDoc.PathName) + "_異常解析線チェック.log");
            }
            txtPath.Text = m_sDestinationPath;
        }

        /// <summary>
        /// ボタンクリック:OK。入力値を確認して閉じる
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            double dMin, dMax;
            // Both bounds must parse and satisfy 0 <= min <= max, so 0 to 0 passes while 5 to 3 or
            // -1 to 10 is rejected.
            if (!double.TryParse(txtMin.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out dMin)
                || !double.TryParse(txtMax.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out dMax)
                || dMin < 0.0 || dMax < dMin)
            {
                RvCommon.RvMessageBox.Error("確認範囲には0以上の数値を、最小値・最大値の順に入力してください。", this);
                return;
            }
            string sPath = txtPath.Text.Trim();
            // A relative path is resolved against the current directory. Only the folder has to
            // exist; the log file itself need not.
            if (sPath.Length == 0 || !Directory.Exists(Path.GetDirectoryName(Path.GetFullPath(sPath))))
            {
                RvCommon.RvMessageBox.Error("ログの出力先のフォルダがありません。", this);
                return;
            }
            m_dMin = dMin;
            m_dMax = dMax;
            m_sDestinationPath = sPath;
            ResultStatus = ResultStatusValue.Result_OK;
            this.Close();
        }

        /// <summary>
        /// ボタンクリック:キャンセル
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Esc also reaches this handler through the form's CancelButton, while closing the
            // window leaves Result_Null.
            ResultStatus = ResultStatusValue.Result_CANCEL;
            this.Close();
        }
    }
}
