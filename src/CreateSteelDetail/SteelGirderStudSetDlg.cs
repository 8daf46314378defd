/*
 * Dialog that edits stud diameter, length, pitch and column count. It starts from a given StudInfo
 * and replaces it with a new one only when all four fields parse. The double values are written
 * and read with the invariant culture, so the decimal point is a period in any locale. How the
 * dialog closed is reported through ResultStatus.
 */
using System;
using System.Globalization;
using System.Windows.Forms;

namespace CreateSteelDetail
{
    /// <summary>
    /// 梁のスタッド(径・長さ・ピッチ・列数)を設定するダイアログ
    /// </summary>
    public partial class SteelGirderStudSetDlg : Form
    {
        /// <summary>
        /// ダイアログの終了状態
        /// </summary>
        public enum ResultStatusValue
        {
            Result_Unknown, //!< ボタン以外で閉じた
            Result_OK,      //!< OK
            Result_CANCEL,  //!< キャンセル
        }

        /// <summary>
        /// スタッドの情報
        /// </summary>
        public class StudInfo
        {
            /// <summary>
            /// Values are set only through the constructor, so an instance does not change after it
            /// is created.
            /// </summary>
            public double D { get; private set; }      //!< 径(mm)
            public double Len { get; private set; }    //!< 長さ(mm)
            public double Pit { get; private set; }    //!< ピッチ(mm)
            public int Col { get; private set; }       //!< 列数

            public StudInfo(double dD, double dLen, double dPit, int nCol)
            {
                D = dD;
                Len = dLen;
                Pit = dPit;
                Col = nCol;
            }
        }

        /// <summary>ダイアログの終了状態</summary>
        public ResultStatusValue ResultStatus { get; set; }

        /// <summary>入力されたスタッドの情報</summary>
        public StudInfo ResultStudInfo { get; private set; }

        /// <summary>
        /// コンストラクタ(前回値を表示する)
        /// </summary>
        /// <param name="info">スタッドの情報</param>
        public SteelGirderStudSetDlg(StudInfo info)
        {
            InitializeComponent();
            // info must not be null, since it is dereferenced here.
            this.txtD.Text = info.D.ToString(CultureInfo.InvariantCulture);
            this.txtLen.Text = info.Len.ToString(CultureInfo.InvariantCulture);
            this.txtPit.Text = info.Pit.ToString(CultureInfo.InvariantCulture);
            this.txtCol.Text = info.Col.ToString(CultureInfo.InvariantCulture);
            // Preset to the input, so ResultStudInfo returns the earlier values when the dialog is
            // cancelled or closed without OK.
            ResultStudInfo = info;
            ResultStatus = ResultStatusValue.Result_Unknown;
        }

        /// <summary>
        /// ボタンクリック:OK
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            double dD, dLen, dPit;
            int nCol;
            // NumberStyles.Float allows a sign, a decimal point and an exponent but no thousands
            // separator: "1e2" gives 100, while "12,5" fails. The column count must be an integer,
            // so "2.0" fails.
            if (!double.TryParse(this.txtD.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out dD)
                || !double.TryParse(this.txtLen.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out dLen)
                || !double.TryParse(this.txtPit.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out dPit)
                || !int.TryParse(this.txtCol.Text, out nCol))
            {
                // On any parse failure an error is shown and the dialog stays open, with
                // ResultStudInfo and ResultStatus unchanged.
                RvCommon.RvMessageBox.Error("スタッドに正しい数値を入力してください。", this);
                return;
            }
            ResultStudInfo = new StudInfo(dD, dLen, dPit, nCol);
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
