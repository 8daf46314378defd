/*
 * Shows a dialog with seven check box and color button pairs, one per highlighting category,
 * seeded by the constructor with the caller's previous colors and on/off flags. Each color lives
 * only in its button's BackColor. Clicking a button opens a ColorDialog to change it, and the
 * read-only properties convert the button colors and check states back for the caller. The OK,
 * clear and cancel buttons set ResultStatus before closing, so the caller reads ResultStatus and
 * then the properties once the dialog returns.
 */
using System;
using System.Windows.Forms;
using Color = Autodesk.Revit.DB.Color;

namespace CreateSteelDetail
{
    /// <summary>
    /// 属性確認の表示色(間柱・自動レベル・中間梁・溶接梁・連携対象外)を設定するダイアログ
    /// </summary>
    public partial class SteelFamilyColorSetDlg : Form
    {
        /// <summary>
        /// ダイアログの終了状態
        /// </summary>
        public enum ResultStatusValue
        {
            Result_NONE,    //!< ボタン以外で閉じた
            Result_OK,      //!< OK(色を適用する)
            Result_CANCEL,  //!< キャンセル
            Result_DEL,     //!< 色解除
        }

        /// <summary>ダイアログの終了状態</summary>
        public ResultStatusValue ResultStatus { get; set; }

        /// <summary>
        /// Each getter builds a new Revit color from the button background at the moment it is
        /// read, so it returns the last color picked.
        /// </summary>
        public Color PostColor { get { return GetButtonColor(this.btnPostColor); } }
        public Color MiddleColor { get { return GetButtonColor(this.btnMiddleColor); } }
        public Color AutoLevelColor { get { return GetButtonColor(this.btnAutoLevelColor); } }
        public Color MiddleColor2 { get { return GetButtonColor(this.btnMiddleColor2); } }
        public Color WeldColor { get { return GetButtonColor(this.btnWeldColor); } }
        public Color ExclusionColor { get { return GetButtonColor(this.btnExclusionColor); } }
        public Color ExclusionColor2 { get { return GetButtonColor(this.btnExclusionColor2); } }

        /// <summary>
        /// Check states are read live from the controls and do not depend on ResultStatus, so the
        /// caller decides whether to use them.
        /// </summary>
        public bool IsPost { get { return this.chkPost.Checked; } }
        public bool IsMiddleBeam { get { return this.chkMiddleBeam.Checked; } }
        public bool IsAutoLevel { get { return this.chkAutoLevel.Checked; } }
        public bool IsMiddleBeam2 { get { return this.chkMiddleBeam2.Checked; } }
        public bool IsWeldBeam { get { return this.chkWeldBeam.Checked; } }
        public bool IsExclusion { get { return this.chkExclusion.Checked; } }
        public bool IsExclusion2 { get { return this.chkExclusion2.Checked; } }

        /// <summary>
        /// コンストラクタ(前回の色と適用の有無を表示する)
        /// </summary>
        public SteelFamilyColorSetDlg(Color postColor, Color middleColor, Color autoLevelColor, bool bAppPost, bool bAppMiddleBeam, bool bAppAutoLevel,
            Color middleColor2, bool bAppMiddleBeam2, Color kaigaiColor, Color kaigaiColor2, bool bKaigaiApp, bool bKaigaiApp2, Color weldColor, bool bAppWeld)
        {
            // The controls must exist before they can be filled, so InitializeComponent comes
            // first.
            InitializeComponent();
            SetButtonColor(this.btnPostColor, postColor);
            SetButtonColor(this.btnMiddleColor, middleColor);
            SetButtonColor(this.btnAutoLevelColor, autoLevelColor);
            SetButtonColor(this.btnMiddleColor2, middleColor2);
            SetButtonColor(this.btnWeldColor, weldColor);
            // The parameters named kaigai fill the two exclusion pairs: the colors here and the
            // check states below.
            SetButtonColor(this.btnExclusionColor, kaigaiColor);
            SetButtonColor(this.btnExclusionColor2, kaigaiColor2);
            this.chkPost.Checked = bAppPost;
            this.chkMiddleBeam.Checked = bAppMiddleBeam;
            this.chkAutoLevel.Checked = bAppAutoLevel;
            this.chkMiddleBeam2.Checked = bAppMiddleBeam2;
            this.chkWeldBeam.Checked = bAppWeld;
            this.chkExclusion.Checked = bKaigaiApp;
            this.chkExclusion2.Checked = bKaigaiApp2;
            // Starts as Result_NONE so that closing the dialog without any of the three buttons,
            // which runs no button handler, is reported as NONE.
            ResultStatus = ResultStatusValue.Result_NONE;
        }

        /// <summary>
        /// 色のボタンに色を表示する
        /// </summary>
        internal static void SetButtonColor(Button btn, Color color)
        {
            // Only red, green and blue are copied, so the back color is opaque. For example, a
            // Revit color of 255, 128, 0 shows as opaque orange and reads back through
            // GetButtonColor as 255, 128, 0.
            btn.BackColor = System.Drawing.Color.FromArgb(color.Red, color.Green, color.Blue);
        }

        /// <summary>
        /// 色のボタンの色を取得する
        /// </summary>
        internal static Color GetButtonColor(Button btn)
        {
            return new Color(btn.BackColor.R, btn.BackColor.G, btn.BackColor.B);
        }

        /// <summary>
        /// 色の選択(色の設定ダイアログ)
        /// </summary>
        internal static void ChooseButtonColor(Button btn, IWin32Window owner)
        {
            // The picker opens on the button's current color. If the picker is cancelled, the
            // button, and so the color returned later, stays as it was. The using block disposes
            // the picker after each use.
            using (ColorDialog dlg = new ColorDialog())
            {
                dlg.Color = btn.BackColor;
                if (dlg.ShowDialog(owner) == DialogResult.OK)
                {
                    btn.BackColor = dlg.Color;
                }
            }
        }

        /// <summary>
        /// Every color button routes to the shared picker, with this form as owner so the picker
        /// opens over the dialog.
        /// </summary>
        private void btnPostColor_Click(object sender, EventArgs e) { ChooseButtonColor(this.btnPostColor, this); }
        private void btnAutoLevelColor_Click(object sender, EventArgs e) { ChooseButtonColor(this.btnAutoLevelColor, this); }
        private void btnMiddleColor_Click(object sender, EventArgs e) { ChooseButtonColor(this.btnMiddleColor, this); }
        private void btnMiddleColor2_Click(object sender, EventArgs e) { ChooseButtonColor(this.btnMiddleColor2, this); }
        private void btnWeldColor_Click(object sender, EventArgs e) { ChooseButtonColor(this.btnWeldColor, this); }
        private void btnExclusionColor_Click(object sender, EventArgs e) { ChooseButtonColor(this.btnExclusionColor, this); }
        private void btnExclusionColor2_Click(object sender, EventArgs e) { ChooseButtonColor(this.btnExclusionColor2, this); }

        /// <summary>
        /// ボタンクリック:OK(色を適用する)
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            // All three buttons only set the status and close; applying or clearing the colors is
            // left to the code that shows the dialog.
            ResultStatus = ResultStatusValue.Result_OK;
            this.Close();
        }

        /// <summary>
        /// ボタンクリック:色解除
        /// </summary>
        private void btnDel_Click(object sender, EventArgs e)
        {
            ResultStatus = ResultStatusValue.Result_DEL;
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
