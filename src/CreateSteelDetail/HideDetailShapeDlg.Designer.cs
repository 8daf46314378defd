namespace CreateSteelDetail
{
    partial class HideDetailShapeDlg
    {
        /// <summary>
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージド リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナーで生成されたコード
        /// <summary>
        /// デザイナー サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディターで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HideDetailShapeDlg));
            this.label1 = new System.Windows.Forms.Label();
            this.btnHideReset = new System.Windows.Forms.Button();
            this.btnHide = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.chkGirderSplJnt = new System.Windows.Forms.CheckBox();
            this.chkColmSplJnt = new System.Windows.Forms.CheckBox();
            this.chkBraceSplJnt = new System.Windows.Forms.CheckBox();
            this.chkBraceKameJnt = new System.Windows.Forms.CheckBox();
            this.chkPostGplJnt = new System.Windows.Forms.CheckBox();
            this.chkBeamGplJnt = new System.Windows.Forms.CheckBox();
            this.chkPanelZone = new System.Windows.Forms.CheckBox();
            this.chkBase = new System.Windows.Forms.CheckBox();
            this.chkEtc = new System.Windows.Forms.CheckBox();
            this.grpColmSpl = new System.Windows.Forms.GroupBox();
            this.chkColmSPLBolt = new System.Windows.Forms.CheckBox();
            this.chkColmSPL = new System.Windows.Forms.CheckBox();
            this.grpGirderSpl = new System.Windows.Forms.GroupBox();
            this.chkGirderSPLBolt = new System.Windows.Forms.CheckBox();
            this.chkGirderSPL = new System.Windows.Forms.CheckBox();
            this.grpBraceSpl = new System.Windows.Forms.GroupBox();
            this.chkBraceSPLBolt = new System.Windows.Forms.CheckBox();
            this.chkBraceSPL = new System.Windows.Forms.CheckBox();
            this.grpPostGpl = new System.Windows.Forms.GroupBox();
            this.chkPostRibPL = new System.Windows.Forms.CheckBox();
            this.chkPostGPLBolt = new System.Windows.Forms.CheckBox();
            this.chkPostGPL = new System.Windows.Forms.CheckBox();
            this.grpBeamGpl = new System.Windows.Forms.GroupBox();
            this.chkBeamRibPL = new System.Windows.Forms.CheckBox();
            this.chkBeamGPLBolt = new System.Windows.Forms.CheckBox();
            this.chkBeamGPL = new System.Windows.Forms.CheckBox();
            this.grpBraceKameJnt = new System.Windows.Forms.GroupBox();
            this.chkBraceKameBolt = new System.Windows.Forms.CheckBox();
            this.chkBraceKamePL = new System.Windows.Forms.CheckBox();
            this.grpPanelZone = new System.Windows.Forms.GroupBox();
            this.chkPanelZoneDia = new System.Windows.Forms.CheckBox();
            this.chkPanelZonePart = new System.Windows.Forms.CheckBox();
            this.grpBase = new System.Windows.Forms.GroupBox();
            this.chkBaseRibPL = new System.Windows.Forms.CheckBox();
            this.chkBasePLAnc = new System.Windows.Forms.CheckBox();
            this.chkBasePL = new System.Windows.Forms.CheckBox();
            this.grpEtc = new System.Windows.Forms.GroupBox();
            this.chkEtcPL = new System.Windows.Forms.CheckBox();
            this.grpColmSpl.SuspendLayout();
            this.grpGirderSpl.SuspendLayout();
            this.grpBraceSpl.SuspendLayout();
            this.grpPostGpl.SuspendLayout();
            this.grpBeamGpl.SuspendLayout();
            this.grpBraceKameJnt.SuspendLayout();
            this.grpPanelZone.SuspendLayout();
            this.grpBase.SuspendLayout();
            this.grpEtc.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(13, 13);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(395, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "ビューの詳細部材 表示／非表示を行います。 (非表示の項目にチェックを付けます)";
            // 
            // btnHideReset
            // 
            this.btnHideReset.Location = new System.Drawing.Point(15, 316);
            this.btnHideReset.Name = "btnHideReset";
            this.btnHideReset.Size = new System.Drawing.Size(120, 25);
            this.btnHideReset.TabIndex = 1;
            this.btnHideReset.Text = "非表示の解除";
            this.btnHideReset.UseVisualStyleBackColor = true;
            this.btnHideReset.Click += new System.EventHandler(this.btnHideReset_Click);
            // 
            // btnHide
            // 
            this.btnHide.Location = new System.Drawing.Point(167, 316);
            this.btnHide.Name = "btnHide";
            this.btnHide.Size = new System.Drawing.Size(120, 25);
            this.btnHide.TabIndex = 2;
            this.btnHide.Text = "非表示";
            this.btnHide.UseVisualStyleBackColor = true;
            this.btnHide.Click += new System.EventHandler(this.btnHide_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(345, 316);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(120, 25);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "キャンセル";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // chkGirderSplJnt
            // 
            this.chkGirderSplJnt.AutoSize = true;
            this.chkGirderSplJnt.Location = new System.Drawing.Point(6, 0);
            this.chkGirderSplJnt.Name = "chkGirderSplJnt";
            this.chkGirderSplJnt.Size = new System.Drawing.Size(104, 16);
            this.chkGirderSplJnt.TabIndex = 0;
            this.chkGirderSplJnt.Text = "梁スプライス継手";
            this.chkGirderSplJnt.UseVisualStyleBackColor = true;
            this.chkGirderSplJnt.CheckedChanged += new System.EventHandler(this.chkGirderSplJnt_CheckedChanged);
            // 
            // chkColmSplJnt
            // 
            this.chkColmSplJnt.AutoSize = true;
            this.chkColmSplJnt.Location = new System.Drawing.Point(6, 0);
            this.chkColmSplJnt.Name = "chkColmSplJnt";
            this.chkColmSplJnt.Size = new System.Drawing.Size(104, 16);
            this.chkColmSplJnt.TabIndex = 0;
            this.chkColmSplJnt.Text = "柱スプライス継手";
            this.chkColmSplJnt.UseVisualStyleBackColor = true;
            this.chkColmSplJnt.CheckedChanged += new System.EventHandler(this.chkColmSPLGrp_CheckedChanged);
            // 
            // chkBraceSplJnt
            // 
            this.chkBraceSplJnt.AutoSize = true;
            this.chkBraceSplJnt.Location = new System.Drawing.Point(6, 0);
            this.chkBraceSplJnt.Name = "chkBraceSplJnt";
            this.chkBraceSplJnt.Size = new System.Drawing.Size(129, 16);
            this.chkBraceSplJnt.TabIndex = 0;
            this.chkBraceSplJnt.Text = "ブレーススプライス継手";
            this.chkBraceSplJnt.UseVisualStyleBackColor = true;
            this.chkBraceSplJnt.CheckedChanged += new System.EventHandler(this.chkBraceSPLGrp_CheckedChanged);
            // 
            // chkBraceKameJnt
            // 
            this.chkBraceKameJnt.AutoSize = true;
            this.chkBraceKameJnt.Location = new System.Drawing.Point(6, 0);
            this.chkBraceKameJnt.Name = "chkBraceKameJnt";
            this.chkBraceKameJnt.Size = new System.Drawing.Size(121, 16);
            this.chkBraceKameJnt.TabIndex = 0;
            this.chkBraceKameJnt.Text = "ブレース交差部継手";
            this.chkBraceKameJnt.UseVisualStyleBackColor = true;
            this.chkBraceKameJnt.CheckedChanged += new System.EventHandler(this.chkBraceKameJnt_CheckedChanged);
            // 
            // chkPostGplJnt
            // 
            this.chkPostGplJnt.AutoSize = true;
            this.chkPostGplJnt.Location = new System.Drawing.Point(6, 0);
            this.chkPostGplJnt.Name = "chkPostGplJnt";
            this.chkPostGplJnt.Size = new System.Drawing.Size(116, 16);
            this.chkPostGplJnt.TabIndex = 0;
            this.chkPostGplJnt.Text = "柱付きガセット継手";
            this.chkPostGplJnt.UseVisualStyleBackColor = true;
            this.chkPostGplJnt.CheckedChanged += new System.EventHandler(this.chkPostGplJnt_CheckedChanged);
            // 
            // chkBeamGplJnt
            // 
            this.chkBeamGplJnt.AutoSize = true;
            this.chkBeamGplJnt.Location = new System.Drawing.Point(6, 0);
            this.chkBeamGplJnt.Name = "chkBeamGplJnt";
            this.chkBeamGplJnt.Size = new System.Drawing.Size(116, 16);
            this.chkBeamGplJnt.TabIndex = 0;
            this.chkBeamGplJnt.Text = "梁付きガセット継手";
            this.chkBeamGplJnt.UseVisualStyleBackColor = true;
            this.chkBeamGplJnt.CheckedChanged += new System.EventHandler(this.chkBeamGplJnt_CheckedChanged);
            // 
            // chkPanelZone
            // 
            this.chkPanelZone.AutoSize = true;
            this.chkPanelZone.Location = new System.Drawing.Point(6, 0);
            this.chkPanelZone.Name = "chkPanelZone";
            this.chkPanelZone.Size = new System.Drawing.Size(48, 16);
            this.chkPanelZone.TabIndex = 0;
            this.chkPanelZone.Text = "仕口";
            this.chkPanelZone.UseVisualStyleBackColor = true;
            this.chkPanelZone.CheckedChanged += new System.EventHandler(this.chkPanelZone_CheckedChanged);
            // 
            // chkBase
            // 
            this.chkBase.AutoSize = true;
            this.chkBase.Location = new System.Drawing.Point(6, 0);
            this.chkBase.Name = "chkBase";
            this.chkBase.Size = new System.Drawing.Size(96, 16);
            this.chkBase.TabIndex = 0;
            this.chkBase.Text = "柱脚在来工法";
            this.chkBase.UseVisualStyleBackColor = true;
            this.chkBase.CheckedChanged += new System.EventHandler(this.chkBase_CheckedChanged);
            // 
            // chkEtc
            // 
            this.chkEtc.AutoSize = true;
            this.chkEtc.Location = new System.Drawing.Point(6, 0);
            this.chkEtc.Name = "chkEtc";
            this.chkEtc.Size = new System.Drawing.Size(55, 16);
            this.chkEtc.TabIndex = 0;
            this.chkEtc.Text = "その他";
            this.chkEtc.UseVisualStyleBackColor = true;
            this.chkEtc.CheckedChanged += new System.EventHandler(this.chkEtcGrp_CheckedChanged);
            // 
            // grpColmSpl
            // 
            this.grpColmSpl.Controls.Add(this.chkColmSPLBolt);
            this.grpColmSpl.Controls.Add(this.chkColmSPL);
            this.grpColmSpl.Controls.Add(this.chkColmSplJnt);
            this.grpColmSpl.Location = new System.Drawing.Point(15, 40);
            this.grpColmSpl.Name = "grpColmSpl";
            this.grpColmSpl.Size = new System.Drawing.Size(146, 68);
            this.grpColmSpl.TabIndex = 5;
            this.grpColmSpl.TabStop = false;
            // 
            // chkColmSPLBolt
            // 
            this.chkColmSPLBolt.AutoSize = true;
            this.chkColmSPLBolt.Location = new System.Drawing.Point(10, 44);
            this.chkColmSPLBolt.Name = "chkColmSPLBolt";
            this.chkColmSPLBolt.Size = new System.Drawing.Size(52, 16);
            this.chkColmSPLBolt.TabIndex = 2;
            this.chkColmSPLBolt.Text = "ボルト";
            this.chkColmSPLBolt.UseVisualStyleBackColor = true;
            // 
            // chkColmSPL
            // 
            this.chkColmSPL.AutoSize = true;
            this.chkColmSPL.Location = new System.Drawing.Point(10, 22);
            this.chkColmSPL.Name = "chkColmSPL";
            this.chkColmSPL.Size = new System.Drawing.Size(81, 16);
            this.chkColmSPL.TabIndex = 1;
            this.chkColmSPL.Text = "スプライスPL";
            this.chkColmSPL.UseVisualStyleBackColor = true;
            // 
            // grpGirderSpl
            // 
            this.grpGirderSpl.Controls.Add(this.chkGirderSPLBolt);
            this.grpGirderSpl.Controls.Add(this.chkGirderSPL);
            this.grpGirderSpl.Controls.Add(this.chkGirderSplJnt);
            this.grpGirderSpl.Location = new System.Drawing.Point(167, 40);
            this.grpGirderSpl.Name = "grpGirderSpl";
            this.grpGirderSpl.Size = new System.Drawing.Size(146, 68);
            this.grpGirderSpl.TabIndex = 6;
            this.grpGirderSpl.TabStop = false;
            // 
            // chkGirderSPLBolt
            // 
            this.chkGirderSPLBolt.AutoSize = true;
            this.chkGirderSPLBolt.Location = new System.Drawing.Point(10, 44);
            this.chkGirderSPLBolt.Name = "chkGirderSPLBolt";
            this.chkGirderSPLBolt.Size = new System.Drawing.Size(52, 16);
            this.chkGirderSPLBolt.TabIndex = 2;
            this.chkGirderSPLBolt.Text = "ボルト";
            this.chkGirderSPLBolt.UseVisualStyleBackColor = true;
            // 
            // chkGirderSPL
            // 
            this.chkGirderSPL.AutoSize = true;
            this.chkGirderSPL.Location = new System.Drawing.Point(10, 22);
            this.chkGirderSPL.Name = "chkGirderSPL";
            this.chkGirderSPL.Size = new System.Drawing.Size(81, 16);
            this.chkGirderSPL.TabIndex = 1;
            this.chkGirderSPL.Text = "スプライスPL";
            this.chkGirderSPL.UseVisualStyleBackColor = true;
            // 
            // grpBraceSpl
            // 
            this.grpBraceSpl.Controls.Add(this.chkBraceSPLBolt);
            this.grpBraceSpl.Controls.Add(this.chkBraceSPL);
            this.grpBraceSpl.Controls.Add(this.chkBraceSplJnt);
            this.grpBraceSpl.Location = new System.Drawing.Point(319, 40);
            this.grpBraceSpl.Name = "grpBraceSpl";
            this.grpBraceSpl.Size = new System.Drawing.Size(146, 68);
            this.grpBraceSpl.TabIndex = 7;
            this.grpBraceSpl.TabStop = false;
            this.grpBraceSpl.Text = "groupBox4";
            // 
            // chkBraceSPLBolt
            // 
            this.chkBraceSPLBolt.AutoSize = true;
            this.chkBraceSPLBolt.Location = new System.Drawing.Point(12, 44);
            this.chkBraceSPLBolt.Name = "chkBraceSPLBolt";
            this.chkBraceSPLBolt.Size = new System.Drawing.Size(52, 16);
            this.chkBraceSPLBolt.TabIndex = 2;
            this.chkBraceSPLBolt.Text = "ボルト";
            this.chkBraceSPLBolt.UseVisualStyleBackColor = true;
            // 
            // chkBraceSPL
            // 
            this.chkBraceSPL.AutoSize = true;
            this.chkBraceSPL.Location = new System.Drawing.Point(12, 22);
            this.chkBraceSPL.Name = "chkBraceSPL";
            this.chkBraceSPL.Size = new System.Drawing.Size(81, 16);
            this.chkBraceSPL.TabIndex = 1;
            this.chkBraceSPL.Text = "スプライスPL";
            this.chkBraceSPL.UseVisualStyleBackColor = true;
            // 
            // grpPostGpl
            // 
            this.grpPostGpl.Controls.Add(this.chkPostRibPL);
            this.grpPostGpl.Controls.Add(this.chkPostGPLBolt);
            this.grpPostGpl.Controls.Add(this.chkPostGPL);
            this.grpPostGpl.Controls.Add(this.chkPostGplJnt);
            this.grpPostGpl.Location = new System.Drawing.Point(15, 114);
            this.grpPostGpl.Name = "grpPostGpl";
            this.grpPostGpl.Size = new System.Drawing.Size(146, 91);
            this.grpPostGpl.TabIndex = 8;
            this.grpPostGpl.TabStop = false;
            // 
            // chkPostRibPL
            // 
            this.chkPostRibPL.AutoSize = true;
            this.chkPostRibPL.Location = new System.Drawing.Point(10, 44);
            this.chkPostRibPL.Name = "chkPostRibPL";
            this.chkPostRibPL.Size = new System.Drawing.Size(65, 16);
            this.chkPostRibPL.TabIndex = 2;
            this.chkPostRibPL.Text = "裏リブPL";
            this.chkPostRibPL.UseVisualStyleBackColor = true;
            // 
            // chkPostGPLBolt
            // 
            this.chkPostGPLBolt.AutoSize = true;
            this.chkPostGPLBolt.Location = new System.Drawing.Point(10, 66);
            this.chkPostGPLBolt.Name = "chkPostGPLBolt";
            this.chkPostGPLBolt.Size = new System.Drawing.Size(52, 16);
            this.chkPostGPLBolt.TabIndex = 3;
            this.chkPostGPLBolt.Text = "ボルト";
            this.chkPostGPLBolt.UseVisualStyleBackColor = true;
            // 
            // chkPostGPL
            // 
            this.chkPostGPL.AutoSize = true;
            this.chkPostGPL.Location = new System.Drawing.Point(10, 22);
            this.chkPostGPL.Name = "chkPostGPL";
            this.chkPostGPL.Size = new System.Drawing.Size(72, 16);
            this.chkPostGPL.TabIndex = 1;
            this.chkPostGPL.Text = "ガセットPL";
            this.chkPostGPL.UseVisualStyleBackColor = true;
            // 
            // grpBeamGpl
            // 
            this.grpBeamGpl.Controls.Add(this.chkBeamRibPL);
            this.grpBeamGpl.Controls.Add(this.chkBeamGPLBolt);
            this.grpBeamGpl.Controls.Add(this.chkBeamGPL);
            this.grpBeamGpl.Controls.Add(this.chkBeamGplJnt);
            this.grpBeamGpl.Location = new System.Drawing.Point(167, 114);
            this.grpBeamGpl.Name = "grpBeamGpl";
            this.grpBeamGpl.Size = new System.Drawing.Size(146, 91);
            this.grpBeamGpl.TabIndex = 9;
            this.grpBeamGpl.TabStop = false;
            // 
            // chkBeamRibPL
            // 
            this.chkBeamRibPL.AutoSize = true;
            this.chkBeamRibPL.Location = new System.Drawing.Point(10, 44);
            this.chkBeamRibPL.Name = "chkBeamRibPL";
            this.chkBeamRibPL.Size = new System.Drawing.Size(65, 16);
            this.chkBeamRibPL.TabIndex = 2;
            this.chkBeamRibPL.Text = "裏リブPL";
            this.chkBeamRibPL.UseVisualStyleBackColor = true;
            // 
            // chkBeamGPLBolt
            // 
            this.chkBeamGPLBolt.AutoSize = true;
            this.chkBeamGPLBolt.Location = new System.Drawing.Point(10, 66);
            this.chkBeamGPLBolt.Name = "chkBeamGPLBolt";
            this.chkBeamGPLBolt.Size = new System.Drawing.Size(52, 16);
            this.chkBeamGPLBolt.TabIndex = 3;
            this.chkBeamGPLBolt.Text = "ボルト";
            this.chkBeamGPLBolt.UseVisualStyleBackColor = true;
            // 
            // chkBeamGPL
            // 
            this.chkBeamGPL.AutoSize = true;
            this.chkBeamGPL.Location = new System.Drawing.Point(10, 22);
            this.chkBeamGPL.Name = "chkBeamGPL";
            this.chkBeamGPL.Size = new System.Drawing.Size(72, 16);
            this.chkBeamGPL.TabIndex = 1;
            this.chkBeamGPL.Text = "ガセットPL";
            this.chkBeamGPL.UseVisualStyleBackColor = true;
            // 
            // grpBraceKameJnt
            // 
            this.grpBraceKameJnt.Controls.Add(this.chkBraceKameBolt);
            this.grpBraceKameJnt.Controls.Add(this.chkBraceKamePL);
            this.grpBraceKameJnt.Controls.Add(this.chkBraceKameJnt);
            this.grpBraceKameJnt.Location = new System.Drawing.Point(319, 114);
            this.grpBraceKameJnt.Name = "grpBraceKameJnt";
            this.grpBraceKameJnt.Size = new System.Drawing.Size(146, 91);
            this.grpBraceKameJnt.TabIndex = 10;
            this.grpBraceKameJnt.TabStop = false;
            // 
            // chkBraceKameBolt
            // 
            this.chkBraceKameBolt.AutoSize = true;
            this.chkBraceKameBolt.Location = new System.Drawing.Point(12, 45);
            this.chkBraceKameBolt.Name = "chkBraceKameBolt";
            this.chkBraceKameBolt.Size = new System.Drawing.Size(52, 16);
            this.chkBraceKameBolt.TabIndex = 2;
            this.chkBraceKameBolt.Text = "ボルト";
            this.chkBraceKameBolt.UseVisualStyleBackColor = true;
            // 
            // chkBraceKamePL
            // 
            this.chkBraceKamePL.AutoSize = true;
            this.chkBraceKamePL.Location = new System.Drawing.Point(12, 23);
            this.chkBraceKamePL.Name = "chkBraceKamePL";
            this.chkBraceKamePL.Size = new System.Drawing.Size(61, 16);
            this.chkBraceKamePL.TabIndex = 1;
            this.chkBraceKamePL.Text = "亀甲PL";
            this.chkBraceKamePL.UseVisualStyleBackColor = true;
            // 
            // grpPanelZone
            // 
            this.grpPanelZone.Controls.Add(this.chkPanelZoneDia);
            this.grpPanelZone.Controls.Add(this.chkPanelZonePart);
            this.grpPanelZone.Controls.Add(this.chkPanelZone);
            this.grpPanelZone.Location = new System.Drawing.Point(15, 211);
            this.grpPanelZone.Name = "grpPanelZone";
            this.grpPanelZone.Size = new System.Drawing.Size(146, 91);
            this.grpPanelZone.TabIndex = 11;
            this.grpPanelZone.TabStop = false;
            // 
            // chkPanelZoneDia
            // 
            this.chkPanelZoneDia.AutoSize = true;
            this.chkPanelZoneDia.Location = new System.Drawing.Point(10, 44);
            this.chkPanelZoneDia.Name = "chkPanelZoneDia";
            this.chkPanelZoneDia.Size = new System.Drawing.Size(77, 16);
            this.chkPanelZoneDia.TabIndex = 2;
            this.chkPanelZoneDia.Text = "ダイアフラム";
            this.chkPanelZoneDia.UseVisualStyleBackColor = true;
            // 
            // chkPanelZonePart
            // 
            this.chkPanelZonePart.AutoSize = true;
            this.chkPanelZonePart.Location = new System.Drawing.Point(10, 22);
            this.chkPanelZonePart.Name = "chkPanelZonePart";
            this.chkPanelZonePart.Size = new System.Drawing.Size(95, 16);
            this.chkPanelZonePart.TabIndex = 1;
            this.chkPanelZonePart.Text = "パネルゾーン部";
            this.chkPanelZonePart.UseVisualStyleBackColor = true;
            // 
            // grpBase
            // 
            this.grpBase.Controls.Add(this.chkBaseRibPL);
            this.grpBase.Controls.Add(this.chkBasePLAnc);
            this.grpBase.Controls.Add(this.chkBasePL);
            this.grpBase.Controls.Add(this.chkBase);
            this.grpBase.Location = new System.Drawing.Point(167, 211);
            this.grpBase.Name = "grpBase";
            this.grpBase.Size = new System.Drawing.Size(146, 91);
            this.grpBase.TabIndex = 12;
            this.grpBase.TabStop = false;
            // 
            // chkBaseRibPL
            // 
            this.chkBaseRibPL.AutoSize = true;
            this.chkBaseRibPL.Location = new System.Drawing.Point(10, 44);
            this.chkBaseRibPL.Name = "chkBaseRibPL";
            this.chkBaseRibPL.Size = new System.Drawing.Size(53, 16);
            this.chkBaseRibPL.TabIndex = 2;
            this.chkBaseRibPL.Text = "リブPL";
            this.chkBaseRibPL.UseVisualStyleBackColor = true;
            // 
            // chkBasePLAnc
            // 
            this.chkBasePLAnc.AutoSize = true;
            this.chkBasePLAnc.Location = new System.Drawing.Point(10, 66);
            this.chkBasePLAnc.Name = "chkBasePLAnc";
            this.chkBasePLAnc.Size = new System.Drawing.Size(89, 16);
            this.chkBasePLAnc.TabIndex = 3;
            this.chkBasePLAnc.Text = "アンカーボルト";
            this.chkBasePLAnc.UseVisualStyleBackColor = true;
            // 
            // chkBasePL
            // 
            this.chkBasePL.AutoSize = true;
            this.chkBasePL.Location = new System.Drawing.Point(10, 22);
            this.chkBasePL.Name = "chkBasePL";
            this.chkBasePL.Size = new System.Drawing.Size(66, 16);
            this.chkBasePL.TabIndex = 1;
            this.chkBasePL.Text = "ベースPL";
            this.chkBasePL.UseVisualStyleBackColor = true;
            // 
            // grpEtc
            // 
            this.grpEtc.Controls.Add(this.chkEtcPL);
            this.grpEtc.Controls.Add(this.chkEtc);
            this.grpEtc.Location = new System.Drawing.Point(319, 211);
            this.grpEtc.Name = "grpEtc";
            this.grpEtc.Size = new System.Drawing.Size(146, 91);
            this.grpEtc.TabIndex = 13;
            this.grpEtc.TabStop = false;
            // 
            // chkEtcPL
            // 
            this.chkEtcPL.AutoSize = true;
            this.chkEtcPL.Location = new System.Drawing.Point(12, 22);
            this.chkEtcPL.Name = "chkEtcPL";
            this.chkEtcPL.Size = new System.Drawing.Size(73, 16);
            this.chkEtcPL.TabIndex = 1;
            this.chkEtcPL.Text = "補強PL等";
            this.chkEtcPL.UseVisualStyleBackColor = true;
            // 
            // HideDetailShapeDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(483, 355);
            this.Controls.Add(this.grpEtc);
            this.Controls.Add(this.grpBase);
            this.Controls.Add(this.grpPanelZone);
            this.Controls.Add(this.grpBraceKameJnt);
            this.Controls.Add(this.grpBeamGpl);
            this.Controls.Add(this.grpPostGpl);
            this.Controls.Add(this.grpBraceSpl);
            this.Controls.Add(this.grpGirderSpl);
            this.Controls.Add(this.grpColmSpl);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnHide);
            this.Controls.Add(this.btnHideReset);
            this.Controls.Add(this.label1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "HideDetailShapeDlg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "詳細部材 表示";
            this.grpColmSpl.ResumeLayout(false);
            this.grpColmSpl.PerformLayout();
            this.grpGirderSpl.ResumeLayout(false);
            this.grpGirderSpl.PerformLayout();
            this.grpBraceSpl.ResumeLayout(false);
            this.grpBraceSpl.PerformLayout();
            this.grpPostGpl.ResumeLayout(false);
            this.grpPostGpl.PerformLayout();
            this.grpBeamGpl.ResumeLayout(false);
            this.grpBeamGpl.PerformLayout();
            this.grpBraceKameJnt.ResumeLayout(false);
            this.grpBraceKameJnt.PerformLayout();
            this.grpPanelZone.ResumeLayout(false);
            this.grpPanelZone.PerformLayout();
            this.grpBase.ResumeLayout(false);
            this.grpBase.PerformLayout();
            this.grpEtc.ResumeLayout(false);
            this.grpEtc.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnHideReset;
        private System.Windows.Forms.Button btnHide;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.CheckBox chkGirderSplJnt;
        private System.Windows.Forms.CheckBox chkColmSplJnt;
        private System.Windows.Forms.CheckBox chkBraceSplJnt;
        private System.Windows.Forms.CheckBox chkBraceKameJnt;
        private System.Windows.Forms.CheckBox chkPostGplJnt;
        private System.Windows.Forms.CheckBox chkBeamGplJnt;
        private System.Windows.Forms.CheckBox chkPanelZone;
        private System.Windows.Forms.CheckBox chkBase;
        private System.Windows.Forms.CheckBox chkEtc;
        private System.Windows.Forms.GroupBox grpColmSpl;
        private System.Windows.Forms.CheckBox chkColmSPLBolt;
        private System.Windows.Forms.CheckBox chkColmSPL;
        private System.Windows.Forms.GroupBox grpGirderSpl;
        private System.Windows.Forms.CheckBox chkGirderSPL;
        private System.Windows.Forms.CheckBox chkGirderSPLBolt;
        private System.Windows.Forms.GroupBox grpBraceSpl;
        private System.Windows.Forms.CheckBox chkBraceSPLBolt;
        private System.Windows.Forms.CheckBox chkBraceSPL;
        private System.Windows.Forms.GroupBox grpPostGpl;
        private System.Windows.Forms.CheckBox chkPostGPLBolt;
        private System.Windows.Forms.CheckBox chkPostGPL;
        private System.Windows.Forms.GroupBox grpBeamGpl;
        private System.Windows.Forms.CheckBox chkPostRibPL;
        private System.Windows.Forms.CheckBox chkBeamRibPL;
        private System.Windows.Forms.CheckBox chkBeamGPLBolt;
        private System.Windows.Forms.CheckBox chkBeamGPL;
        private System.Windows.Forms.GroupBox grpBraceKameJnt;
        private System.Windows.Forms.CheckBox chkBraceKameBolt;
        private System.Windows.Forms.CheckBox chkBraceKamePL;
        private System.Windows.Forms.GroupBox grpPanelZone;
        private System.Windows.Forms.CheckBox chkPanelZoneDia;
        private System.Windows.Forms.CheckBox chkPanelZonePart;
        private System.Windows.Forms.GroupBox grpBase;
        private System.Windows.Forms.CheckBox chkBaseRibPL;
        private System.Windows.Forms.CheckBox chkBasePLAnc;
        private System.Windows.Forms.CheckBox chkBasePL;
        private System.Windows.Forms.GroupBox grpEtc;
        private System.Windows.Forms.CheckBox chkEtcPL;
    }
}
