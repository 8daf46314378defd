namespace CreateSteelDetail
{
    partial class SteelDetailOptionDlg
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
            this.lblSteelFile = new System.Windows.Forms.Label();
            this.grpEdit = new System.Windows.Forms.GroupBox();
            this.chkEditColm = new System.Windows.Forms.CheckBox();
            this.chkEditGirder = new System.Windows.Forms.CheckBox();
            this.chkEditBrace = new System.Windows.Forms.CheckBox();
            this.grpBolt = new System.Windows.Forms.GroupBox();
            this.rdoBoltNone = new System.Windows.Forms.RadioButton();
            this.rdoBoltFamily = new System.Windows.Forms.RadioButton();
            this.rdoBoltDirectShape = new System.Windows.Forms.RadioButton();
            this.chkBrace = new System.Windows.Forms.CheckBox();
            this.lblBraceAlw = new System.Windows.Forms.Label();
            this.txtBraceAlw = new System.Windows.Forms.TextBox();
            this.chkAssembly = new System.Windows.Forms.CheckBox();
            this.grpPlanLink = new System.Windows.Forms.GroupBox();
            this.chkPlanLink = new System.Windows.Forms.CheckBox();
            this.lblPlanLinkPath = new System.Windows.Forms.Label();
            this.txtPlanLinkPath = new System.Windows.Forms.TextBox();
            this.lblViewOrgName = new System.Windows.Forms.Label();
            this.cmbViewOrgName = new System.Windows.Forms.ComboBox();
            this.lblViewNewName = new System.Windows.Forms.Label();
            this.txtViewNewName = new System.Windows.Forms.TextBox();
            this.lblBplViewName = new System.Windows.Forms.Label();
            this.txtBplViewName = new System.Windows.Forms.TextBox();
            this.lblBplSelViewName = new System.Windows.Forms.Label();
            this.txtBplSelViewName = new System.Windows.Forms.TextBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.grpEdit.SuspendLayout();
            this.grpBolt.SuspendLayout();
            this.grpPlanLink.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblSteelFile
            // 
            this.lblSteelFile.AutoSize = true;
            this.lblSteelFile.Location = new System.Drawing.Point(12, 12);
            this.lblSteelFile.Name = "lblSteelFile";
            this.lblSteelFile.Text = "";
            // 
            // grpEdit
            // 
            this.grpEdit.Controls.Add(this.chkEditColm);
            this.grpEdit.Controls.Add(this.chkEditGirder);
            this.grpEdit.Controls.Add(this.chkEditBrace);
            this.grpEdit.Location = new System.Drawing.Point(12, 34);
            this.grpEdit.Name = "grpEdit";
            this.grpEdit.Size = new System.Drawing.Size(200, 92);
            this.grpEdit.Text = "部材の編集";
            // 
            // chkEditColm
            // 
            this.chkEditColm.AutoSize = true;
            this.chkEditColm.Location = new System.Drawing.Point(10, 18);
            this.chkEditColm.Name = "chkEditColm";
            this.chkEditColm.TabIndex = 0;
            this.chkEditColm.Text = "柱を編集する";
            // 
            // chkEditGirder
            // 
            this.chkEditGirder.AutoSize = true;
            this.chkEditGirder.Location = new System.Drawing.Point(10, 42);
            this.chkEditGirder.Name = "chkEditGirder";
            this.chkEditGirder.TabIndex = 1;
            this.chkEditGirder.Text = "梁を編集する";
            // 
            // chkEditBrace
            // 
            this.chkEditBrace.AutoSize = true;
            this.chkEditBrace.Location = new System.Drawing.Point(10, 66);
            this.chkEditBrace.Name = "chkEditBrace";
            this.chkEditBrace.TabIndex = 2;
            this.chkEditBrace.Text = "ブレースを編集する";
            // 
            // grpBolt
            // 
            this.grpBolt.Controls.Add(this.rdoBoltNone);
            this.grpBolt.Controls.Add(this.rdoBoltFamily);
            this.grpBolt.Controls.Add(this.rdoBoltDirectShape);
            this.grpBolt.Location = new System.Drawing.Point(220, 34);
            this.grpBolt.Name = "grpBolt";
            this.grpBolt.Size = new System.Drawing.Size(200, 92);
            this.grpBolt.Text = "継手ボルト";
            // 
            // rdoBoltNone
            // 
            this.rdoBoltNone.AutoSize = true;
            this.rdoBoltNone.Location = new System.Drawing.Point(10, 18);
            this.rdoBoltNone.Name = "rdoBoltNone";
            this.rdoBoltNone.TabIndex = 3;
            this.rdoBoltNone.Text = "作成しない";
            // 
            // rdoBoltFamily
            // 
            this.rdoBoltFamily.AutoSize = true;
            this.rdoBoltFamily.Location = new System.Drawing.Point(10, 42);
            this.rdoBoltFamily.Name = "rdoBoltFamily";
            this.rdoBoltFamily.TabIndex = 4;
            this.rdoBoltFamily.Text = "ファミリ";
            // 
            // rdoBoltDirectShape
            // 
            this.rdoBoltDirectShape.AutoSize = true;
            this.rdoBoltDirectShape.Location = new System.Drawing.Point(10, 66);
            this.rdoBoltDirectShape.Name = "rdoBoltDirectShape";
            this.rdoBoltDirectShape.TabIndex = 5;
            this.rdoBoltDirectShape.Text = "DirectShape";
            // 
            // chkBrace
            // 
            this.chkBrace.AutoSize = true;
            this.chkBrace.Location = new System.Drawing.Point(12, 134);
            this.chkBrace.Name = "chkBrace";
            this.chkBrace.TabIndex = 6;
            this.chkBrace.Text = "ブレースの交点をチェックする";
            // 
            // lblBraceAlw
            // 
            this.lblBraceAlw.AutoSize = true;
            this.lblBraceAlw.Location = new System.Drawing.Point(220, 135);
            this.lblBraceAlw.Name = "lblBraceAlw";
            this.lblBraceAlw.Text = "許容値(mm)";
            // 
            // txtBraceAlw
            // 
            this.txtBraceAlw.Location = new System.Drawing.Point(300, 132);
            this.txtBraceAlw.Name = "txtBraceAlw";
            this.txtBraceAlw.Size = new System.Drawing.Size(80, 19);
            this.txtBraceAlw.TabIndex = 7;
            // 
            // chkAssembly
            // 
            this.chkAssembly.AutoSize = true;
            this.chkAssembly.Location = new System.Drawing.Point(12, 160);
            this.chkAssembly.Name = "chkAssembly";
            this.chkAssembly.TabIndex = 8;
            this.chkAssembly.Text = "詳細部材をアセンブリ化する";
            // 
            // grpPlanLink
            // 
            this.grpPlanLink.Controls.Add(this.chkPlanLink);
            this.grpPlanLink.Controls.Add(this.lblPlanLinkPath);
            this.grpPlanLink.Controls.Add(this.txtPlanLinkPath);
            this.grpPlanLink.Controls.Add(this.lblViewOrgName);
            this.grpPlanLink.Controls.Add(this.cmbViewOrgName);
            this.grpPlanLink.Controls.Add(this.lblViewNewName);
            this.grpPlanLink.Controls.Add(this.txtViewNewName);
            this.grpPlanLink.Location = new System.Drawing.Point(12, 184);
            this.grpPlanLink.Name = "grpPlanLink";
            this.grpPlanLink.Size = new System.Drawing.Size(408, 100);
            this.grpPlanLink.Text = "図面リンク";
            // 
            // chkPlanLink
            // 
            this.chkPlanLink.AutoSize = true;
            this.chkPlanLink.Location = new System.Drawing.Point(10, 18);
            this.chkPlanLink.Name = "chkPlanLink";
            this.chkPlanLink.TabIndex = 9;
            this.chkPlanLink.Text = "図面を製図ビューにリンクする";
            // 
            // lblPlanLinkPath
            // 
            this.lblPlanLinkPath.AutoSize = true;
            this.lblPlanLinkPath.Location = new System.Drawing.Point(10, 45);
            this.lblPlanLinkPath.Name = "lblPlanLinkPath";
            this.lblPlanLinkPath.Text = "フォルダ";
            // 
            // txtPlanLinkPath
            // 
            this.txtPlanLinkPath.Location = new System.Drawing.Point(110, 42);
            this.txtPlanLinkPath.Name = "txtPlanLinkPath";
            this.txtPlanLinkPath.Size = new System.Drawing.Size(288, 19);
            this.txtPlanLinkPath.TabIndex = 10;
            // 
            // lblViewOrgName
            // 
            this.lblViewOrgName.AutoSize = true;
            this.lblViewOrgName.Location = new System.Drawing.Point(10, 71);
            this.lblViewOrgName.Name = "lblViewOrgName";
            this.lblViewOrgName.Text = "ビュータイプ";
            // 
            // cmbViewOrgName
            // 
            this.cmbViewOrgName.Location = new System.Drawing.Point(110, 68);
            this.cmbViewOrgName.Name = "cmbViewOrgName";
            this.cmbViewOrgName.Size = new System.Drawing.Size(130, 20);
            this.cmbViewOrgName.TabIndex = 11;
            this.cmbViewOrgName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            // 
            // lblViewNewName
            // 
            this.lblViewNewName.AutoSize = true;
            this.lblViewNewName.Location = new System.Drawing.Point(250, 71);
            this.lblViewNewName.Name = "lblViewNewName";
            this.lblViewNewName.Text = "ビュー名";
            // 
            // txtViewNewName
            // 
            this.txtViewNewName.Location = new System.Drawing.Point(300, 68);
            this.txtViewNewName.Name = "txtViewNewName";
            this.txtViewNewName.Size = new System.Drawing.Size(98, 19);
            this.txtViewNewName.TabIndex = 12;
            // 
            // lblBplViewName
            // 
            this.lblBplViewName.AutoSize = true;
            this.lblBplViewName.Location = new System.Drawing.Point(12, 295);
            this.lblBplViewName.Name = "lblBplViewName";
            this.lblBplViewName.Text = "BPL確認用ビュー";
            // 
            // txtBplViewName
            // 
            this.txtBplViewName.Location = new System.Drawing.Point(150, 292);
            this.txtBplViewName.Name = "txtBplViewName";
            this.txtBplViewName.Size = new System.Drawing.Size(150, 19);
            this.txtBplViewName.TabIndex = 13;
            // 
            // lblBplSelViewName
            // 
            this.lblBplSelViewName.AutoSize = true;
            this.lblBplSelViewName.Location = new System.Drawing.Point(12, 321);
            this.lblBplSelViewName.Name = "lblBplSelViewName";
            this.lblBplSelViewName.Text = "BPL確認用ビュー(選択)";
            // 
            // txtBplSelViewName
            // 
            this.txtBplSelViewName.Location = new System.Drawing.Point(150, 318);
            this.txtBplSelViewName.Name = "txtBplSelViewName";
            this.txtBplSelViewName.Size = new System.Drawing.Size(150, 19);
            this.txtBplSelViewName.TabIndex = 14;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(214, 350);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(100, 23);
            this.btnOK.TabIndex = 15;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(320, 350);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(100, 23);
            this.btnCancel.TabIndex = 16;
            this.btnCancel.Text = "キャンセル";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // SteelDetailOptionDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(432, 385);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.txtBplSelViewName);
            this.Controls.Add(this.lblBplSelViewName);
            this.Controls.Add(this.txtBplViewName);
            this.Controls.Add(this.lblBplViewName);
            this.Controls.Add(this.grpPlanLink);
            this.Controls.Add(this.chkAssembly);
            this.Controls.Add(this.txtBraceAlw);
            this.Controls.Add(this.lblBraceAlw);
            this.Controls.Add(this.chkBrace);
            this.Controls.Add(this.grpBolt);
            this.Controls.Add(this.grpEdit);
            this.Controls.Add(this.lblSteelFile);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SteelDetailOptionDlg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "取り込みオプション";
            this.grpEdit.ResumeLayout(false);
            this.grpEdit.PerformLayout();
            this.grpBolt.ResumeLayout(false);
            this.grpBolt.PerformLayout();
            this.grpPlanLink.ResumeLayout(false);
            this.grpPlanLink.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblSteelFile;
        private System.Windows.Forms.GroupBox grpEdit;
        private System.Windows.Forms.CheckBox chkEditColm;
        private System.Windows.Forms.CheckBox chkEditGirder;
        private System.Windows.Forms.CheckBox chkEditBrace;
        private System.Windows.Forms.GroupBox grpBolt;
        private System.Windows.Forms.RadioButton rdoBoltNone;
        private System.Windows.Forms.RadioButton rdoBoltFamily;
        private System.Windows.Forms.RadioButton rdoBoltDirectShape;
        private System.Windows.Forms.CheckBox chkBrace;
        private System.Windows.Forms.Label lblBraceAlw;
        private System.Windows.Forms.TextBox txtBraceAlw;
        private System.Windows.Forms.CheckBox chkAssembly;
        private System.Windows.Forms.GroupBox grpPlanLink;
        private System.Windows.Forms.CheckBox chkPlanLink;
        private System.Windows.Forms.Label lblPlanLinkPath;
        private System.Windows.Forms.TextBox txtPlanLinkPath;
        private System.Windows.Forms.Label lblViewOrgName;
        private System.Windows.Forms.ComboBox cmbViewOrgName;
        private System.Windows.Forms.Label lblViewNewName;
        private System.Windows.Forms.TextBox txtViewNewName;
        private System.Windows.Forms.Label lblBplViewName;
        private System.Windows.Forms.TextBox txtBplViewName;
        private System.Windows.Forms.Label lblBplSelViewName;
        private System.Windows.Forms.TextBox txtBplSelViewName;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
    }
}
