/*
 * A WinForms dialog for editing where a detail tag sits and how its leader is drawn, working on a
 * SteelCommonFuncs.DetailTagSettingInfo handed in by the caller. The constructor builds the
 * controls, adds the nine position labels and attaches image tooltips. The Load event copies the
 * settings into the controls through ValueIO(0). OK runs ValueIO(1), which checks every numeric
 * box and then writes back into m_info, which SettingInfo exposes. The three elbow radio buttons
 * and SetRadioElbowType keep the elbow mode and the enabled state of the elbow X box in step.
 */
using Autodesk.Revit.ApplicationServices;
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Autodesk.Revit.Exceptions;
using RvCommon;
using System.Collections.Generic;
using Autodesk.Revit.UI.Selection;
using System.Windows.Forms;

namespace CreateSteelDetail
{
    /// <summary>
    /// <br>Class Name : DetailTagSettingDlg</br>
    /// <br>Note       : 詳細部材タグの配置を詳細設定するダイアログです</br>
    /// </summary>
    public class DetailTagSettingDlg : System.Windows.Forms.Form
    {
        #region メンバ、プロパティ

        /// <summary>ダイアログの入力結果</summary>
        public enum ResultStatusValue
        {
            /// <summary>
            /// Only the OK and Cancel handlers change this value, so closing the form any other
            /// way, such as with the title-bar close box, leaves Result_NONE.
            /// </summary>
            Result_NONE   // 未入力
            , Result_OK    // OK
            , Result_CANCEL // キャンセル
        }

        /// <summary>ダイアログの入力結果</summary>
        public ResultStatusValue ResultStatus { get; set; }

        /// <summary>アセンブリパス</summary>
        private string m_sAssemblyPath;

        /// <summary>アセンブリパス</summary>
        private string AssemblyPath
        {
            get { return m_sAssemblyPath; }
            set { m_sAssemblyPath = value; }
        }

        /// <summary>線の折れ曲がり種別</summary>
        public enum ElbowType
        {
            /// <summary>
            /// The underlying values 0, 1 and 2 match the nLeaderElbowType codes read and written
            /// by ValueIO and SetRadioElbowType, so the member order must not change.
            /// </summary>
            ElbType_MoveX
            , ElbType_Angle60
            , ElbType_Angle45
        }

        /// <summary>タグ配置情報</summary>
        SteelCommonFuncs.DetailTagSettingInfo m_info;

        /// <summary>タグ配置情報</summary>
        public SteelCommonFuncs.DetailTagSettingInfo SettingInfo
        {
            get { return m_info; }
            set { m_info = value; }
        }

        /// <summary>初期化フラグ</summary>
        public bool bInitFlag { get; set; }

        /// <summary>ツールチップ</summary>
        public RvCommon.RvToolTip InputToolTip { get; set; }
        #endregion


        #region 構造体、列挙定義、定数定義

        /// <summary>各部位置リスト</summary>
        private static string[] m_sPosLabel =
        {
              "左上"    // 0
            , "上"      // 1
            , "右上"    // 2
            , "左芯"    // 3
            , "芯"      // 4
            , "右芯"    // 5
            , "左下"    // 6
            , "下"      // 7
            , "右下"    // 8
        };

        /// <summary>
        /// InitializeComponent has to run before anything else here touches a control. The label
        /// texts read for the tooltip titles and the combo items both need the controls to exist,
        /// and ValueIO(0) in Load selects a combo item by its label.
        /// </summary>
        public DetailTagSettingDlg(SteelCommonFuncs.DetailTagSettingInfo info, string sAssemblyPath)
        {
            double dScale;
            bInitFlag = false;
            m_info = info;
            m_sAssemblyPath = sAssemblyPath;
            this.ResultStatus = DetailTagSettingDlg.ResultStatusValue.Result_NONE;

            InitializeComponent();
            this.cmbPos.Items.AddRange(m_sPosLabel);

            // ツールチップ
            if (!double.TryParse(SteelSystemCommon.Instance.GetParamValue(SteelSystemCommon.ParamKey.TOOLTIP_SCALE), out dScale))
            {
                // When the TOOLTIP_SCALE system parameter is missing or is not a number, the
                // tooltip falls back to a scale of 1.0.
                dScale = 1.0;
            }
            this.InputToolTip = new RvToolTip(dScale, 30000, 500, 500);
            this.InputToolTip.Draw += new System.Windows.Forms.DrawToolTipEventHandler(this.InputToolTip_Draw);
            this.InputToolTip.Popup += new System.Windows.Forms.PopupEventHandler(this.InputToolTip_Popup);
            this.InputToolTip.SetInputToolTip(this.cmbPos, grpPos.Text, string.Empty);
            this.InputToolTip.SetInputToolTip(this.txtPosX, this.lblOffset.Text, this.lblPosX.Text);
            this.InputToolTip.SetInputToolTip(this.txtPosY, this.lblOffset.Text, this.lblPosY.Text);
            this.InputToolTip.SetInputToolTip(this.chkLeader, this.chkLeader.Text, "有無を指定します");
            this.InputToolTip.SetInputToolTip(txtElbX, lblElb.Text, rdoMoveX.Text);
            this.InputToolTip.SetInputToolTip(txtElbY, lblElb.Text, lblElbY.Text);
            this.InputToolTip.SetInputToolTip(rdoAng45, lblElb.Text, rdoAng45.Text);
            this.InputToolTip.SetInputToolTip(rdoAng60, lblElb.Text, rdoAng60.Text);
            this.InputToolTip.SetInputToolTip(rdoMoveX, lblElb.Text, rdoMoveX.Text);
            this.InputToolTip.SetInputToolTip(txtTextX, lblText.Text, lblTextX.Text);
            this.InputToolTip.SetInputToolTip(txtTextY, lblText.Text, lblTextY.Text);
            this.InputToolTip.SetInputToolTip(rdoTextDirL, lblText.Text, rdoTextDirL.Text);
            this.InputToolTip.SetInputToolTip(rdoTextDirR, lblText.Text, rdoTextDirR.Text);

            // The text Y box stays hidden. ValueIO fills it with "0" so that it passes validation,
            // and it always saves the Y offset as 0.0.
            this.lblTextY.Hide();
            this.txtTextY.Hide();

            // 入出力
            ElbowType elbType = ElbowType.ElbType_MoveX;
            // Code 1 maps to 60 degrees, code 2 to 45 degrees, and any other code, for example 5,
            // falls back to the X-offset mode.
            if (m_info.nLeaderElbowType == 1)
            {
                elbType = ElbowType.ElbType_Angle60;
            }
            else if (m_info.nLeaderElbowType == 2)
            {
                elbType = ElbowType.ElbType_Angle45;
            }
            SetRadioElbowType((int)elbType);

            bInitFlag = true;
        }

        /// <summary>
        /// 入出力(メンバ⇔コントロール)
        /// </summary>
        int ValueIO(int nMode)
        {
            // nMode 0 copies m_info into the controls. Any other value validates the controls and
            // copies them into m_info, returning 1 when validation fails and 0 otherwise.
            if (nMode == 0) // Set
            {
                // The item is selected by its label text, so nLeaderBasePos must be an index from
                // 0 to 8 into m_sPosLabel.
                this.cmbPos.SelectedItem = m_sPosLabel[m_info.nLeaderBasePos];
                this.txtPosX.Text = m_info.dLeaderBaseOfsX.ToString();
                this.txtPosY.Text = m_info.dLeaderBaseOfsY.ToString();
                this.chkLeader.Checked = m_info.bLeaderDisp;
                this.SetRadioElbowType(m_info.nLeaderElbowType);
                this.txtElbX.Text = m_info.dLeaderElbowOfsX.ToString();
                this.txtElbY.Text = m_info.dLeaderElbowOfsY.ToString();
                this.txtTextX.Text = m_info.dLeaderLavelOfsX.ToString();
                this.txtTextY.Text = "0";
                // Only -1 means left. Any other stored value shows as right and is saved back as
                // 1.
                if (m_info.nLeaderTextDir == -1)
                {
                    this.rdoTextDirR.Checked = false;
                    this.rdoTextDirL.Checked = true;
                }
                else
                {
                    this.rdoTextDirR.Checked = true;
                    this.rdoTextDirL.Checked = false;
                }
            }
            else // Get
            {
                // 入力チェック
                double dVal;
                // All six boxes share the range -1000 to 1000.
                double dMin = -1000.0; // 値域制限(最小値)
                double dMax = 1000.0; // 値域制限(最大値)
                string sMsg = string.Empty;
                // Each box is checked on its own, and every failing field name is added to a
                // comma-separated list so one message reports all of them.
                if (!RvCommonFuncs.GetInputDouble(out dVal, this.txtPosX.Text, dMin, dMax))
                {
                    sMsg = "オフセットX";
                }
                if (!RvCommonFuncs.GetInputDouble(out dVal, this.txtPosY.Text, dMin, dMax))
                {
                    if (sMsg != string.Empty)
                    {
                        sMsg += ",";
                    }
                    sMsg += "オフセットY";
                }
                if (!RvCommonFuncs.GetInputDouble(out dVal, this.txtElbX.Text, dMin, dMax))
                {
                    if (sMsg != string.Empty)
                    {
                        sMsg += ",";
                    }
                    sMsg += "折れ曲がり位置X";
                }
                if (!RvCommonFuncs.GetInputDouble(out dVal, this.txtElbY.Text, dMin, dMax))
                {
                    if (sMsg != string.Empty)
                    {
                        sMsg += ",";
                    }
                    sMsg += "折れ曲がり位置Y";
                }
                if (!RvCommonFuncs.GetInputDouble(out dVal, this.txtTextX.Text, dMin, dMax))
                {
                    if (sMsg != string.Empty)
                    {
                        sMsg += ",";
                    }
                    sMsg += "テキスト位置X";
                }
                if (!RvCommonFuncs.GetInputDouble(out dVal, this.txtTextY.Text, dMin, dMax))
                {
                    if (sMsg != string.Empty)
                    {
                        sMsg += ",";
                    }
                    sMsg += "テキスト位置Y";
                }
                if (sMsg != string.Empty)
                {
                    // If X offset and elbow Y both fail, the message reads
                    // "オフセットX,折れ曲がり位置Yに数値(-1000～1000)を入力して下さい。" because -1000.0 formats as
                    // "-1000".
                    sMsg += string.Format("に数値({0}～{1})を入力して下さい。", dMin, dMax);
                    RvCommon.RvMessageBox.Error(sMsg);
                    // Returning before any assignment leaves m_info untouched, so a failed OK
                    // never saves a partial set of values.
                    return 1;
                }

                // With nothing selected (SelectedIndex -1), the previous base position is kept.
                if (this.cmbPos.SelectedIndex >= 0)
                {
                    m_info.nLeaderBasePos = this.cmbPos.SelectedIndex;
                }
                // These parses run only after all six GetInputDouble checks above have passed.
                m_info.dLeaderBaseOfsX = double.Parse(this.txtPosX.Text);
                m_info.dLeaderBaseOfsY = double.Parse(this.txtPosY.Text);
                m_info.bLeaderDisp = this.chkLeader.Checked;
                // This reverses the code mapping used when loading: 60 degrees is 1, 45 degrees is
                // 2, and X mode is 0.
                if (this.rdoAng60.Checked)
                {
                    m_info.nLeaderElbowType = 1;
                }
                else if (this.rdoAng45.Checked)
                {
                    m_info.nLeaderElbowType = 2;
                }
                else
                {
                    m_info.nLeaderElbowType = 0;
                }
                m_info.dLeaderElbowOfsX = double.Parse(this.txtElbX.Text);
                m_info.dLeaderElbowOfsY = double.Parse(this.txtElbY.Text);
                m_info.dLeaderLavelOfsX = double.Parse(this.txtTextX.Text);
                m_info.dLeaderLavelOfsY = 0.0;
                if (this.rdoTextDirL.Checked)
                {
                    m_info.nLeaderTextDir = -1;
                }
                else
                {
                    m_info.nLeaderTextDir = 1;
                }
            }
            return 0;
        }

        #endregion

        /// <summary>
        /// components is disposed only when it is not null, and base.Dispose runs in every case.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout of the two groups, the radio panels and the buttons. Layout is suspended while
        /// controls are added and resumed at the end. Radio buttons that share a panel are mutually
        /// exclusive, which keeps the text side pair apart from the elbow mode trio.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DetailTagSettingDlg));
            this.grpLead = new System.Windows.Forms.GroupBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.rdoTextDirL = new System.Windows.Forms.RadioButton();
            this.rdoTextDirR = new System.Windows.Forms.RadioButton();
            this.panel1 = new System.Windows.Forms.Panel();
            this.rdoMoveX = new System.Windows.Forms.RadioButton();
            this.rdoAng45 = new System.Windows.Forms.RadioButton();
            this.rdoAng60 = new System.Windows.Forms.RadioButton();
            this.chkLeader = new System.Windows.Forms.CheckBox();
            this.txtTextY = new System.Windows.Forms.TextBox();
            this.lblTextY = new System.Windows.Forms.Label();
            this.txtTextX = new System.Windows.Forms.TextBox();
            this.lblTextX = new System.Windows.Forms.Label();
            this.lblText = new System.Windows.Forms.Label();
            this.txtElbY = new System.Windows.Forms.TextBox();
            this.lblElbY = new System.Windows.Forms.Label();
            this.txtElbX = new System.Windows.Forms.TextBox();
            this.lblElb = new System.Windows.Forms.Label();
            this.grpPos = new System.Windows.Forms.GroupBox();
            this.lblOffset = new System.Windows.Forms.Label();
            this.txtPosY = new System.Windows.Forms.TextBox();
            this.lblPosY = new System.Windows.Forms.Label();
            this.txtPosX = new System.Windows.Forms.TextBox();
            this.lblPosX = new System.Windows.Forms.Label();
            this.cmbPos = new System.Windows.Forms.ComboBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.grpLead.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.grpPos.SuspendLayout();
            this.SuspendLayout();
            // 
            // grpLead
            // 
            this.grpLead.Controls.Add(this.panel2);
            this.grpLead.Controls.Add(this.panel1);
            this.grpLead.Controls.Add(this.chkLeader);
            this.grpLead.Controls.Add(this.txtTextY);
            this.grpLead.Controls.Add(this.lblTextY);
            this.grpLead.Controls.Add(this.txtTextX);
            this.grpLead.Controls.Add(this.lblTextX);
            this.grpLead.Controls.Add(this.lblText);
            this.grpLead.Controls.Add(this.txtElbY);
            this.grpLead.Controls.Add(this.lblElbY);
            this.grpLead.Controls.Add(this.txtElbX);
            this.grpLead.Controls.Add(this.lblElb);
            this.grpLead.Location = new System.Drawing.Point(13, 78);
            this.grpLead.Name = "grpLead";
            this.grpLead.Size = new System.Drawing.Size(408, 122);
            this.grpLead.TabIndex = 1;
            this.grpLead.TabStop = false;
            this.grpLead.Text = "■ 折れ曲がり／テキスト位置";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.rdoTextDirL);
            this.panel2.Controls.Add(this.rdoTextDirR);
            this.panel2.Location = new System.Drawing.Point(100, 43);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(127, 26);
            this.panel2.TabIndex = 13;
            // 
            // rdoTextDirL
            // 
            this.rdoTextDirL.AutoSize = true;
            this.rdoTextDirL.Location = new System.Drawing.Point(7, 7);
            this.rdoTextDirL.Name = "rdoTextDirL";
            this.rdoTextDirL.Size = new System.Drawing.Size(47, 16);
            this.rdoTextDirL.TabIndex = 1;
            this.rdoTextDirL.TabStop = true;
            this.rdoTextDirL.Text = "左側";
            this.rdoTextDirL.UseVisualStyleBackColor = true;
            // 
            // rdoTextDirR
            // 
            this.rdoTextDirR.AutoSize = true;
            this.rdoTextDirR.Location = new System.Drawing.Point(62, 7);
            this.rdoTextDirR.Name = "rdoTextDirR";
            this.rdoTextDirR.Size = new System.Drawing.Size(47, 16);
            this.rdoTextDirR.TabIndex = 0;
            this.rdoTextDirR.TabStop = true;
            this.rdoTextDirR.Text = "右側";
            this.rdoTextDirR.UseVisualStyleBackColor = true;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.rdoMoveX);
            this.panel1.Controls.Add(this.rdoAng45);
            this.panel1.Controls.Add(this.rdoAng60);
            this.panel1.Location = new System.Drawing.Point(99, 77);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(152, 29);
            this.panel1.TabIndex = 12;
            // 
            // rdoMoveX
            // 
            this.rdoMoveX.AutoSize = true;
            this.rdoMoveX.Location = new System.Drawing.Point(118, 7);
            this.rdoMoveX.Name = "rdoMoveX";
            this.rdoMoveX.Size = new System.Drawing.Size(30, 16);
            this.rdoMoveX.TabIndex = 2;
            this.rdoMoveX.TabStop = true;
            this.rdoMoveX.Text = "X";
            this.rdoMoveX.UseVisualStyleBackColor = true;
            this.rdoMoveX.CheckedChanged += new System.EventHandler(this.rdoMoveX_CheckedChanged);
            // 
            // rdoAng45
            // 
            this.rdoAng45.AutoSize = true;
            this.rdoAng45.Location = new System.Drawing.Point(63, 7);
            this.rdoAng45.Name = "rdoAng45";
            this.rdoAng45.Size = new System.Drawing.Size(47, 16);
            this.rdoAng45.TabIndex = 1;
            this.rdoAng45.TabStop = true;
            this.rdoAng45.Text = "45度";
            this.rdoAng45.UseVisualStyleBackColor = true;
            this.rdoAng45.CheckedChanged += new System.EventHandler(this.rdoAng45_CheckedChanged);
            // 
            // rdoAng60
            // 
            this.rdoAng60.AutoSize = true;
            this.rdoAng60.Location = new System.Drawing.Point(8, 7);
            this.rdoAng60.Name = "rdoAng60";
            this.rdoAng60.Size = new System.Drawing.Size(47, 16);
            this.rdoAng60.TabIndex = 0;
            this.rdoAng60.TabStop = true;
            this.rdoAng60.Text = "60度";
            this.rdoAng60.UseVisualStyleBackColor = true;
            this.rdoAng60.CheckedChanged += new System.EventHandler(this.rdoAng60_CheckedChanged);
            // 
            // chkLeader
            // 
            this.chkLeader.AutoSize = true;
            this.chkLeader.Location = new System.Drawing.Point(16, 22);
            this.chkLeader.Name = "chkLeader";
            this.chkLeader.Size = new System.Drawing.Size(60, 16);
            this.chkLeader.TabIndex = 0;
            this.chkLeader.Text = "引出線";
            this.chkLeader.UseVisualStyleBackColor = true;
            // 
            // txtTextY
            // 
            this.txtTextY.Location = new System.Drawing.Point(334, 49);
            this.txtTextY.MaxLength = 7;
            this.txtTextY.Name = "txtTextY";
            this.txtTextY.Size = new System.Drawing.Size(56, 19);
            this.txtTextY.TabIndex = 2;
            this.txtTextY.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtTextY_KeyPress);
            // 
            // lblTextY
            // 
            this.lblTextY.AutoSize = true;
            this.lblTextY.Location = new System.Drawing.Point(317, 52);
            this.lblTextY.Name = "lblTextY";
            this.lblTextY.Size = new System.Drawing.Size(12, 12);
            this.lblTextY.TabIndex = 11;
            this.lblTextY.Text = "Y";
            // 
            // txtTextX
            // 
            this.txtTextX.Location = new System.Drawing.Point(252, 49);
            this.txtTextX.MaxLength = 7;
            this.txtTextX.Name = "txtTextX";
            this.txtTextX.Size = new System.Drawing.Size(56, 19);
            this.txtTextX.TabIndex = 1;
            this.txtTextX.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtTextX_KeyPress);
            // 
            // lblTextX
            // 
            this.lblTextX.AutoSize = true;
            this.lblTextX.Location = new System.Drawing.Point(233, 52);
            this.lblTextX.Name = "lblTextX";
            this.lblTextX.Size = new System.Drawing.Size(12, 12);
            this.lblTextX.TabIndex = 8;
            this.lblTextX.Text = "X";
            // 
            // lblText
            // 
            this.lblText.AutoSize = true;
            this.lblText.Location = new System.Drawing.Point(14, 52);
            this.lblText.Name = "lblText";
            this.lblText.Size = new System.Drawing.Size(65, 12);
            this.lblText.TabIndex = 7;
            this.lblText.Text = "テキスト位置";
            // 
            // txtElbY
            // 
            this.txtElbY.Location = new System.Drawing.Point(334, 83);
            this.txtElbY.MaxLength = 7;
            this.txtElbY.Name = "txtElbY";
            this.txtElbY.Size = new System.Drawing.Size(56, 19);
            this.txtElbY.TabIndex = 4;
            this.txtElbY.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtElbY_KeyPress);
            // 
            // lblElbY
            // 
            this.lblElbY.AutoSize = true;
            this.lblElbY.Location = new System.Drawing.Point(317, 86);
            this.lblElbY.Name = "lblElbY";
            this.lblElbY.Size = new System.Drawing.Size(12, 12);
            this.lblElbY.TabIndex = 4;
            this.lblElbY.Text = "Y";
            // 
            // txtElbX
            // 
            this.txtElbX.Location = new System.Drawing.Point(252, 83);
            this.txtElbX.MaxLength = 7;
            this.txtElbX.Name = "txtElbX";
            this.txtElbX.Size = new System.Drawing.Size(56, 19);
            this.txtElbX.TabIndex = 3;
            this.txtElbX.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtElbX_KeyPress);
            // 
            // lblElb
            // 
            this.lblElb.AutoSize = true;
            this.lblElb.Location = new System.Drawing.Point(14, 86);
            this.lblElb.Name = "lblElb";
            this.lblElb.Size = new System.Drawing.Size(82, 12);
            this.lblElb.TabIndex = 0;
            this.lblElb.Text = "折れ曲がり位置";
            // 
            // grpPos
            // 
            this.grpPos.Controls.Add(this.lblOffset);
            this.grpPos.Controls.Add(this.txtPosY);
            this.grpPos.Controls.Add(this.lblPosY);
            this.grpPos.Controls.Add(this.txtPosX);
            this.grpPos.Controls.Add(this.lblPosX);
            this.grpPos.Controls.Add(this.cmbPos);
            this.grpPos.Location = new System.Drawing.Point(13, 8);
            this.grpPos.Name = "grpPos";
            this.grpPos.Size = new System.Drawing.Size(408, 55);
            this.grpPos.TabIndex = 0;
            this.grpPos.TabStop = false;
            this.grpPos.Text = "■ 基準位置";
            // 
            // lblOffset
            // 
            this.lblOffset.AutoSize = true;
            this.lblOffset.Location = new System.Drawing.Point(183, 28);
            this.lblOffset.Name = "lblOffset";
            this.lblOffset.Size = new System.Drawing.Size(47, 12);
            this.lblOffset.TabIndex = 7;
            this.lblOffset.Text = "オフセット";
            // 
            // txtPosY
            // 
            this.txtPosY.Location = new System.Drawing.Point(334, 25);
            this.txtPosY.MaxLength = 7;
            this.txtPosY.Name = "txtPosY";
            this.txtPosY.Size = new System.Drawing.Size(56, 19);
            this.txtPosY.TabIndex = 2;
            this.txtPosY.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtPosY_KeyPress);
            // 
            // lblPosY
            // 
            this.lblPosY.AutoSize = true;
            this.lblPosY.Location = new System.Drawing.Point(318, 28);
            this.lblPosY.Name = "lblPosY";
            this.lblPosY.Size = new System.Drawing.Size(12, 12);
            this.lblPosY.TabIndex = 4;
            this.lblPosY.Text = "Y";
            // 
            // txtPosX
            // 
            this.txtPosX.Location = new System.Drawing.Point(252, 25);
            this.txtPosX.MaxLength = 7;
            this.txtPosX.Name = "txtPosX";
            this.txtPosX.Size = new System.Drawing.Size(56, 19);
            this.txtPosX.TabIndex = 1;
            this.txtPosX.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtPosX_KeyPress);
            // 
            // lblPosX
            // 
            this.lblPosX.AutoSize = true;
            this.lblPosX.Location = new System.Drawing.Point(236, 28);
            this.lblPosX.Name = "lblPosX";
            this.lblPosX.Size = new System.Drawing.Size(12, 12);
            this.lblPosX.TabIndex = 1;
            this.lblPosX.Text = "X";
            // 
            // cmbPos
            // 
            this.cmbPos.FormattingEnabled = true;
            this.cmbPos.Location = new System.Drawing.Point(16, 24);
            this.cmbPos.Name = "cmbPos";
            this.cmbPos.Size = new System.Drawing.Size(82, 20);
            this.cmbPos.TabIndex = 0;
            // 
            // btnCancel
            // 
            this.btnCancel.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.btnCancel.Location = new System.Drawing.Point(235, 214);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(120, 25);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "キャンセル";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            this.btnOK.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.btnOK.Location = new System.Drawing.Point(87, 214);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(120, 25);
            this.btnOK.TabIndex = 0;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // DetailTagSettingDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(440, 253);
            this.Controls.Add(this.grpLead);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.grpPos);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DetailTagSettingDlg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "詳細部材 タグ 詳細設定";
            this.Load += new System.EventHandler(this.DetailTagSettingDlg_Load);
            this.grpLead.ResumeLayout(false);
            this.grpLead.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.grpPos.ResumeLayout(false);
            this.grpPos.PerformLayout();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Dispose checks this container for null before disposing it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.GroupBox grpLead;
        private System.Windows.Forms.TextBox txtTextY;
        private System.Windows.Forms.Label lblTextY;
        private System.Windows.Forms.TextBox txtTextX;
        private System.Windows.Forms.Label lblTextX;
        private System.Windows.Forms.Label lblText;
        private System.Windows.Forms.TextBox txtElbY;
        private System.Windows.Forms.Label lblElbY;
        private System.Windows.Forms.TextBox txtElbX;
        private System.Windows.Forms.Label lblElb;
        private System.Windows.Forms.GroupBox grpPos;
        private System.Windows.Forms.Label lblOffset;
        private System.Windows.Forms.TextBox txtPosY;
        private System.Windows.Forms.Label lblPosY;
        private System.Windows.Forms.TextBox txtPosX;
        private System.Windows.Forms.Label lblPosX;
        private System.Windows.Forms.ComboBox cmbPos;
        private System.Windows.Forms.RadioButton rdoMoveX;
        private System.Windows.Forms.RadioButton rdoAng45;
        private System.Windows.Forms.RadioButton rdoAng60;
        private System.Windows.Forms.CheckBox chkLeader;
        private System.Windows.Forms.RadioButton rdoTextDirL;
        private System.Windows.Forms.RadioButton rdoTextDirR;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panel1;

        /// <summary>
        /// This runs after the constructor, so the elbow radio state the constructor set is applied
        /// again from m_info here.
        /// </summary>
        private void DetailTagSettingDlg_Load(object sender, EventArgs e)
        {
            // 入出力(メンバ⇒コントロール)
            ValueIO(0);

        }
        /// <summary>
        /// A non-zero result means validation failed and the error has already been shown, so the
        /// dialog stays open for correction.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            // 入出力(コントロール⇒メンバ)
            if (ValueIO(1) != 0)
            {
                return;
            }
            this.ResultStatus = DetailTagSettingDlg.ResultStatusValue.Result_OK;
            this.Close();
        }

        /// <summary>
        /// Cancel leaves m_info unchanged, because only ValueIO(1) writes to it.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.ResultStatus = DetailTagSettingDlg.ResultStatusValue.Result_CANCEL;
            this.Close();
        }

        #region ツールチップ

        /// <summary>
        /// ツールチップイメージ取得
        /// </summary>
        /// <param name="ctrl"></param>
        /// <param name="image"></param>
        private void GetToolTipImage(Control ctrl, out System.Drawing.Image image)
        {
            // Controls not listed below, such as chkLeader, get a null image. The Popup handler
            // then returns early, and the Draw handler passes the null on to DrawImage.
            image = null;
            if (ctrl == this.cmbPos)
            {
                image = CreateSteelDetail.Properties.Resources.タグ_基準位置;
            }
            else if (ctrl == this.txtPosX || ctrl == this.txtPosY)
            {
                image = CreateSteelDetail.Properties.Resources.タグ_オフセット;
            }
            else if (ctrl == this.txtTextX || ctrl == this.txtTextY
                        || ctrl == this.rdoTextDirL || ctrl == this.rdoTextDirR)
            {
                image = CreateSteelDetail.Properties.Resources.タグ_テキスト位置;
            }
            else if (ctrl == this.txtElbX || ctrl == this.txtElbY
                        || ctrl == this.rdoAng45 || ctrl == this.rdoAng60 || ctrl == this.rdoMoveX)
            {
                image = CreateSteelDetail.Properties.Resources.タグ_引出線;
            }
        }

        /// <summary>
        /// ツールチップ描画イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void InputToolTip_Draw(object sender, DrawToolTipEventArgs e)
        {
            // The image is looked up again for each draw by matching the control that triggered
            // the tooltip.
            System.Drawing.Image image = null;
            GetToolTipImage(e.AssociatedControl, out image);
            this.InputToolTip.DrawImage(e, image);
        }

        /// <summary>
        /// ツールチップ表示イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void InputToolTip_Popup(object sender, PopupEventArgs e)
        {
            System.Drawing.Image image = null;
            GetToolTipImage(e.AssociatedControl, out image);
            // With no image, the popup keeps its default sizing rather than being sized for an
            // image.
            if (image == null)
            {
                return;
            }
            this.InputToolTip.PopupImage(e, image);
        }
        #endregion

        /// <summary>
        /// 折れ曲がりタイプラジオチェック
        /// </summary>
        /// <param name="nRdoType"></param>
        private void SetRadioElbowType(int nRdoType)
        {
            // The elbow X box is disabled first and re-enabled only in the X-offset branch, so it
            // is editable only in that mode.
            this.txtElbX.Enabled = false;
            if (nRdoType == 1)
            {
                this.rdoAng60.Checked = true;
                this.rdoAng45.Checked = false;
                this.rdoMoveX.Checked = false;
            }
            else if (nRdoType == 2)
            {
                this.rdoAng45.Checked = true;
                this.rdoAng60.Checked = false;
                this.rdoMoveX.Checked = false;
            }
            else
            {
                this.rdoMoveX.Checked = true;
                this.rdoAng60.Checked = false;
                this.rdoAng45.Checked = false;
                this.txtElbX.Enabled = true;
            }
        }

        /// <summary>
        /// 角度60度
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rdoAng60_CheckedChanged(object sender, EventArgs e)
        {
            // Setting Checked inside SetRadioElbowType raises CheckedChanged on the other buttons.
            // This guard makes those handlers do nothing when their button is being cleared, so
            // the calls do not loop.
            if (rdoAng60.Checked)
            {
                SetRadioElbowType((int)ElbowType.ElbType_Angle60);
            }
        }

        /// <summary>
        /// 角度45度
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rdoAng45_CheckedChanged(object sender, EventArgs e)
        {
            if (rdoAng45.Checked)
            {
                SetRadioElbowType((int)ElbowType.ElbType_Angle45);
            }
        }

        /// <summary>
        /// X座標指定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rdoMoveX_CheckedChanged(object sender, EventArgs e)
        {
            if (rdoMoveX.Checked)
            {
                SetRadioElbowType((int)ElbowType.ElbType_MoveX);
            }
        }

        /// <summary>
        /// Setting Handled to true drops a keystroke that CheckKeyPressNumbers rejects. The fourth
        /// argument is true for the position X and Y, text Y and elbow Y boxes, and false for text
        /// X and elbow X.
        /// </summary>
        private void txtPosX_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!RvCommon.RvCommonFuncs.CheckKeyPressNumbers(sender, e, false, true))
            {
                e.Handled = true;
            }
        }

        private void txtPosY_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!RvCommon.RvCommonFuncs.CheckKeyPressNumbers(sender, e, false, true))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// This box passes false as the fourth argument, unlike the position boxes.
        /// </summary>
        private void txtTextX_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!RvCommon.RvCommonFuncs.CheckKeyPressNumbers(sender, e, false, false))
            {
                e.Handled = true;
            }
        }

        private void txtTextY_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!RvCommon.RvCommonFuncs.CheckKeyPressNumbers(sender, e, false, true))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Like text X, the elbow X box passes false as the fourth argument.
        /// </summary>
        private void txtElbX_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!RvCommon.RvCommonFuncs.CheckKeyPressNumbers(sender, e, false, false))
            {
                e.Handled = true;
            }
        }

        private void txtElbY_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!RvCommon.RvCommonFuncs.CheckKeyPressNumbers(sender, e, false, true))
            {
                e.Handled = true;
            }
        }
    }
}
