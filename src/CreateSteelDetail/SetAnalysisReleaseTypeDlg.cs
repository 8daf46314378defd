/*
 * Lets the user pick which member kinds (girder, beam, post, cantilever) get analysis end
 * releases, and which release each end takes, then hands the choices back through read-only
 * properties. The constructor restores the last choices from two comma-separated system settings.
 * It matches each entry to a control by its position in CheckBoxes and ComboBoxes. On OK the
 * dialog requires at least one checked kind, copies every control into the properties, writes both
 * settings back in the same positional order and sets ResultStatus to Result_OK. Callers should
 * read the properties only after that status.
 */
using System;
using System.Windows.Forms;

namespace CreateSteelDetail
{
    /// <summary>
    /// 解析用のリリースタイプ(部材端の接合)を部材種類毎に設定するダイアログ。
    /// 設定はシステム共通設定に保存し、次回の初期値にする
    /// </summary>
    public partial class SetAnalysisReleaseTypeDlg : System.Windows.Forms.Form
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

        /// <summary>
        /// 部材端の接合(コンボボックスの項目順)
        /// </summary>
        public enum ReleaseType
        {
            Fix,    //!< 剛接合
            Pin,    //!< ピン接合
            Weld,   //!< 溶接接合(大梁・片持ち梁のみ)
        }

        /// <summary>ダイアログの終了状態</summary>
        public ResultStatusValue ResultStatus { get; set; }

        /// <summary>大梁を設定する場合true</summary>
        public bool IsCheckGirder { get; private set; }
        /// <summary>小梁を設定する場合true</summary>
        public bool IsCheckBeam { get; private set; }
        /// <summary>間柱を設定する場合true</summary>
        public bool IsCheckPost { get; private set; }
        /// <summary>片持ち梁を設定する場合true</summary>
        public bool IsCheckCanti { get; private set; }
        /// <summary>大梁 始端</summary>
        public ReleaseType GirderStartPinFix { get; private set; }
        /// <summary>大梁 終端</summary>
        public ReleaseType GirderEndPinFix { get; private set; }
        /// <summary>小梁 両端</summary>
        public ReleaseType BeamPinFix { get; private set; }
        /// <summary>間柱 始端(下端)</summary>
        public ReleaseType PostStartPinFix { get; private set; }
        /// <summary>間柱 終端(上端)</summary>
        public ReleaseType PostEndPinFix { get; private set; }
        /// <summary>片持ち梁 始端</summary>
        public ReleaseType CantiStartPinFix { get; private set; }
        /// <summary>片持ち梁 終端</summary>
        public ReleaseType CantiEndPinFix { get; private set; }

        /// <summary>
        /// Folder passed to both SaveParam calls on OK; the constructor reads the previous settings
        /// without it.
        /// </summary>
        private readonly string m_sAssemblyPath;

        /// <summary>
        /// コンストラクタ。前回の設定を表示する
        /// </summary>
        /// <param name="sAssemblyPath">システム共通設定のあるフォルダ</param>
        public SetAnalysisReleaseTypeDlg(string sAssemblyPath)
        {
            InitializeComponent();
            m_sAssemblyPath = sAssemblyPath;
            ResultStatus = ResultStatusValue.Result_Null;

            // Both settings are lists in the same order as CheckBoxes and ComboBoxes, e.g. checks
            // "1,0,1" and types "0,1,0,0,0,0,1".
            string[] checks = SteelSystemCommon.Instance.GetParamValue(SteelSystemCommon.ParamKey.TOOL_RELEASE_CHECK).Split(',');
            string[] types = SteelSystemCommon.Instance.GetParamValue(SteelSystemCommon.ParamKey.TOOL_RELEASE_TYPE).Split(',');
            CheckBox[] chks = CheckBoxes();
            ComboBox[] cmbs = ComboBoxes();
            // The loop stops at the shorter array. With "1,0,1" the girder and post boxes are
            // checked, the beam box is cleared and the cantilever box keeps its designer state.
            // Any entry other than "1" after trimming counts as unchecked.
            for (int n = 0; n < chks.Length && n < checks.Length; n++)
            {
                chks[n].Checked = checks[n].Trim() == "1";
            }
            for (int n = 0; n < cmbs.Length; n++)
            {
                int nType;
                // Missing, non-numeric or out-of-range entries fall back to Fix. For example,
                // types "2,x" gives index 2 to the girder start only if that combo has at least
                // three items, and Fix to the girder end and every later combo.
                if (n >= types.Length || !int.TryParse(types[n], out nType) || nType < 0 || nType >= cmbs[n].Items.Count)
                {
                    nType = (int)ReleaseType.Fix;
                }
                cmbs[n].SelectedIndex = nType;
            }
        }

        /// <summary>チェックボックス(大梁・小梁・間柱・片持ち梁の順)</summary>
        private CheckBox[] CheckBoxes()
        {
            // This order is the order of the saved check flags, so reordering it loads stored
            // settings into the wrong boxes.
            return new CheckBox[] { chkGirder, chkBeam, chkPost, chkCanti };
        }

        /// <summary>コンボボックス(大梁始端・終端・小梁・間柱始端・終端・片持ち梁始端・終端の順)</summary>
        private ComboBox[] ComboBoxes()
        {
            // This order is the order of the saved release types. The cast of SelectedIndex to
            // ReleaseType also relies on each combo listing its items in enum order.
            return new ComboBox[] { cmbGirderStart, cmbGirderEnd, cmbBeam, cmbPostStart, cmbPostEnd, cmbCantiStart, cmbCantiEnd };
        }

        /// <summary>
        /// ボタンクリック:OK。設定を保存して閉じる
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            CheckBox[] chks = CheckBoxes();
            // With no kind checked, an error is shown, the dialog stays open and nothing is saved.
            if (!Array.Exists(chks, c => c.Checked))
            {
                RvCommon.RvMessageBox.Error("設定する部材の種類を選択してください。", this);
                return;
            }
            IsCheckGirder = chkGirder.Checked;
            IsCheckBeam = chkBeam.Checked;
            IsCheckPost = chkPost.Checked;
            IsCheckCanti = chkCanti.Checked;
            // Every combo is read, including those of unchecked kinds, so callers should test the
            // IsCheck flags before using a release type.
            GirderStartPinFix = (ReleaseType)cmbGirderStart.SelectedIndex;
            GirderEndPinFix = (ReleaseType)cmbGirderEnd.SelectedIndex;
            BeamPinFix = (ReleaseType)cmbBeam.SelectedIndex;
            PostStartPinFix = (ReleaseType)cmbPostStart.SelectedIndex;
            PostEndPinFix = (ReleaseType)cmbPostEnd.SelectedIndex;
            CantiStartPinFix = (ReleaseType)cmbCantiStart.SelectedIndex;
            CantiEndPinFix = (ReleaseType)cmbCantiEnd.SelectedIndex;

            // Settings are saved only here, so Cancel or closing the window keeps the previous
            // values for next time.
            SteelSystemCommon.Instance.SaveParam(m_sAssemblyPath, SteelSystemCommon.ParamKey.TOOL_RELEASE_CHECK,
                string.Join(",", Array.ConvertAll(chks, c => c.Checked ? "1" : "0")), false, null);
            SteelSystemCommon.Instance.SaveParam(m_sAssemblyPath, SteelSystemCommon.ParamKey.TOOL_RELEASE_TYPE,
                string.Join(",", Array.ConvertAll(ComboBoxes(), c => c.SelectedIndex.ToString())), false, null);
            ResultStatus = ResultStatusValue.Result_OK;
            this.Close();
        }

        /// <summary>
        /// ボタンクリック:キャンセル
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Closing the window any other way leaves Result_Null. In both cases the properties
            // keep their defaults, false and Fix.
            ResultStatus = ResultStatusValue.Result_CANCEL;
            this.Close();
        }
    }
}
