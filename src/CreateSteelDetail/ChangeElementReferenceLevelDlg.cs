/*
 * Collects the options for adjusting member reference levels: which member kinds to process, which
 * column ends, a target level or the nearest-level mode, a rounding tolerance and a force-change
 * flag. The constructor fills the level combo box from the level manager and sets defaults.
 * btnOK_Click copies the control states into the public properties and sets ResultStatus to
 * Result_OK, while cancel sets Result_CANCEL. Callers should check ResultStatus after the form
 * closes, since the properties reflect the controls only after OK.
 */
using RvCommon;
using System;
using System.Collections.Generic;
using System.Windows.Forms;


namespace CreateSteelDetail
{
    /// <summary>
    /// 部材の参照レベル指定ダイアログ
    /// </summary>
    public partial class ChangeElementReferenceLevelDlg : Form
    {
        public enum ResultStatusValue
        {
            Result_NONE,
           Result_OK,
           Result_CANCEL
        }
        public enum GroupColmEdge
        {
            EdgeBoth,		// 両端
            EdgeBottom,		// 柱脚部
            EdgeTop			// 柱頭部
        }

        /// <summary>
        /// Maps a combo box index to a level name. Key i+1 matches combo item i+1, so index 0, the
        /// nearest-level entry, has no key.
        /// </summary>
        private Dictionary<int, string> m_selectLevel = new Dictionary<int, string>();
        public Dictionary<int, string> SelectLevel { get { return m_selectLevel; } set { m_selectLevel = value; } }

        public ResultStatusValue ResultStatus { get; set; }
        public RvLevelManager LevelMgr { get; set; } = null;
        public bool IsCheckColumn { get; set; }		// 本柱
        public bool IsCheckPost { get; set; }		// 間柱
        public bool IsCheckGirder { get; set; }		// 大梁
        public bool IsCheckBeam { get; set; }			// 小梁
        public bool IsCheckBraceH { get; set; }		// 水平ブレース
        public GroupColmEdge RadioColmEdge { get; set; }
        /// <summary>
        /// Stays 0 until OK is pressed. After OK, -1 means the nearest-level entry was chosen.
        /// </summary>
        public int nLevelMgrIdx { get; set; } = 0;
        public double dLevelAlw { get; set; }
        public bool IsChangeFlg { get; set; }
        public ChangeElementReferenceLevelDlg(RvLevelManager lvMgr, double dAlw)
        {
            InitializeComponent();

            ResultStatus = ResultStatusValue.Result_NONE;
            this.chkColumn.Checked = true;
            this.chkPost.Checked = true;
            this.chkGirder.Checked = true;
            this.chkBeam.Checked = true;
            this.chkBraceH.Checked = true;
            // The "0.#" format keeps at most one decimal, so 12.34 shows as "12.3"; that text is
            // what OK parses back.
            this.txtLevelAlw.Text = dAlw.ToString("0.#");
            this.rdoColmAll.Checked = true;
            this.rdoColmBot.Checked = false;
            this.rdoColmTop.Checked = false;

            LevelMgr = lvMgr;
            // Entry 0 is the nearest-level option, which shifts every level to combo index i+1.
            cmbLevel.Items.Insert(0, "部材(端部)に近いレベルを参照レベルとする <全レベル対象>");
            for (int i = 0; i < LevelMgr.GetCount(); i++)
            {
                var lv = LevelMgr.Values[i];
                // Elevation is converted from feet to mm for display, so 10 ft appears as "name
                // (3048mm)".
                var dVal = RvGeom.RvGeomFuncs.FeetToMm(lv.Elevation);
                var newVal = dVal.ToString("0.#");
                var stLevelName = lv.Name;
                var stLevelVal = string.Format("{0} ({1}mm)", stLevelName, newVal);
                cmbLevel.Items.Insert(i + 1, stLevelVal);

                SelectLevel[i + 1] = stLevelName;
            }
            cmbLevel.SelectedIndex = 0;
            this.chkChangeFlg.Checked = true;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            IsCheckColumn = this.chkColumn.Checked;
            IsCheckPost = this.chkPost.Checked;
            IsCheckGirder = this.chkGirder.Checked;
            IsCheckBeam = this.chkBeam.Checked;
            IsCheckBraceH = this.chkBraceH.Checked;
            // Subtracting one undoes the offset added for entry 0.
            nLevelMgrIdx = this.cmbLevel.SelectedIndex - 1;
            // On a value outside 0.01 to 10000.0 the form stays open and ResultStatus is
            // unchanged. The check-box properties and nLevelMgrIdx are already updated, but
            // dLevelAlw and the later properties are not.
            if (!RvCommonFuncs.GetInputDouble(out double dVal, this.txtLevelAlw.Text, 0.01, 10000.0))
            {
                RvMessageBox.Error("レベル丸め許容値は(0.01～10000.0)の範囲で入力して下さい。", null);
                return;
            }
            dLevelAlw = dVal;
            IsChangeFlg = this.chkChangeFlg.Checked;
            // All three radio buttons sit in groupBox2, so at most one is checked; both ends is
            // the fallback.
            RadioColmEdge = GroupColmEdge.EdgeBoth;
            if(this.rdoColmBot.Checked)
            {
                RadioColmEdge = GroupColmEdge.EdgeBottom;
            }
            if (this.rdoColmTop.Checked)
            {
                RadioColmEdge = GroupColmEdge.EdgeTop;
            }

            ResultStatus = ResultStatusValue.Result_OK;
            this.Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            ResultStatus = ResultStatusValue.Result_CANCEL;
            this.Close();
        }

        private void txtLevelAlw_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Keys that CheckKeyPressNumbers rejects are discarded by marking the event handled,
            // so they never reach the text box.
            if (!RvCommonFuncs.CheckKeyPressNumbers(sender, e, false, true))
            {
                e.Handled = true;
            }
        }
    }
}
