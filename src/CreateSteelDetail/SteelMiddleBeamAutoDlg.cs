/*
 * Shows the conditions for assigning middle beams automatically and hands the user's choices back
 * to the caller. The constructor fills the controls from previous values and sets ResultStatus to
 * Result_Unknown. OK parses the tolerance with the invariant culture, copies every control into
 * the read-only properties, sets Result_OK and closes. The caller should read the properties only
 * when ResultStatus is Result_OK, because they are filled nowhere else.
 */
using System;
using System.Globalization;
using System.Windows.Forms;

namespace CreateSteelDetail
{
    /// <summary>
    /// 中間梁を自動で設定する条件(端部の高さの許容値・対象の梁・断面の回転・設定方法)のダイアログ
    /// </summary>
    public partial class SteelMiddleBeamAutoDlg : Form
    {
        /// <summary>
        /// ダイアログの終了状態
        /// </summary>
        public enum ResultStatusValue
        {
            /// <summary>
            /// Stays set when the form is closed from the title bar, because only the two button
            /// handlers change ResultStatus after the constructor.
            /// </summary>
            Result_Unknown, //!< ボタン以外で閉じた
            Result_OK,      //!< OK
            Result_CANCEL,  //!< キャンセル
        }

        /// <summary>
        /// 対象の梁の断面の回転
        /// </summary>
        public enum AngleTypeValue
        {
            AngleAll,       //!< 全ての梁
            Angle90,        //!< 断面を回転した梁のみ(0°・180°を除く)
        }

        /// <summary>
        /// 中間梁の設定方法
        /// </summary>
        public enum UseTypeValue
        {
            StructUsage,    //!< 構造用途(水平ブレース)
            BuzaiUse,       //!< 部材用途(Middle)
        }

        /// <summary>ダイアログの終了状態</summary>
        public ResultStatusValue ResultStatus { get; set; }

        /// <summary>端部の高さの許容値(mm)</summary>
        public double AlwHeight { get; private set; }

        /// <summary>大梁を対象とする場合true</summary>
        public bool IsCheckGirder { get; private set; }

        /// <summary>小梁を対象とする場合true</summary>
        public bool IsCheckBeam { get; private set; }

        /// <summary>対象の梁の断面の回転</summary>
        public AngleTypeValue AngleType { get; private set; }

        /// <summary>中間梁の設定方法</summary>
        public UseTypeValue UseType { get; private set; }

        /// <summary>
        /// コンストラクタ(前回値を表示する)
        /// </summary>
        /// <param name="dAlwH">端部の高さの許容値(mm)</param>
        /// <param name="bGirder">大梁を対象とする</param>
        /// <param name="bBeam">小梁を対象とする</param>
        /// <param name="bAngle90">断面を回転した梁のみ</param>
        /// <param name="bBuzaiUse">部材用途で設定する</param>
        public SteelMiddleBeamAutoDlg(double dAlwH, bool bGirder, bool bBeam, bool bAngle90, bool bBuzaiUse)
        {
            InitializeComponent();
            this.picMiddle.Image = Properties.Resources.中間梁の認識;
            // The invariant culture keeps the decimal point a period, so 2.5 is shown as "2.5" and
            // btnOK_Click parses it back with the same culture.
            this.txtAlwH.Text = dAlwH.ToString(CultureInfo.InvariantCulture);
            this.chkGirder.Checked = bGirder;
            this.chkBeam.Checked = bBeam;
            // Each pair of radio buttons is set as complements, so exactly one button in each
            // group starts checked.
            this.rdoAngle90.Checked = bAngle90;
            this.rdoAngleAll.Checked = !bAngle90;
            this.rdoBuzaiUse.Checked = bBuzaiUse;
            this.rdoStructUsage.Checked = !bBuzaiUse;
            ResultStatus = ResultStatusValue.Result_Unknown;
        }

        /// <summary>
        /// ボタンクリック:OK
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            double dAlwH;
            // For text such as "2,5" or an empty box, an error is shown and the dialog stays open
            // with the properties untouched.
            if (!double.TryParse(this.txtAlwH.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out dAlwH))
            {
                RvCommon.RvMessageBox.Error("高さの許容値に正しい数値を入力してください。", this);
                return;
            }
            // After Cancel these properties keep their type defaults: 0, false, false, AngleAll
            // and StructUsage.
            AlwHeight = dAlwH;
            IsCheckGirder = this.chkGirder.Checked;
            IsCheckBeam = this.chkBeam.Checked;
            // Only the Angle90 and BuzaiUse buttons are tested, since each one is the sole
            // alternative in its group.
            AngleType = this.rdoAngle90.Checked ? AngleTypeValue.Angle90 : AngleTypeValue.AngleAll;
            UseType = this.rdoBuzaiUse.Checked ? UseTypeValue.BuzaiUse : UseTypeValue.StructUsage;
            ResultStatus = ResultStatusValue.Result_OK;
            this.Close();
        }

        /// <summary>
        /// ボタンクリック:キャンセル
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // The properties are not updated, so the caller must check ResultStatus before reading
            // them.
            ResultStatus = ResultStatusValue.Result_CANCEL;
            this.Close();
        }
    }
}
