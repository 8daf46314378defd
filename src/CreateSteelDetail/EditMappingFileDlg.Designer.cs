namespace CreateSteelDetail
{
    partial class EditMappingFileDlg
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
            this.lblProject = new System.Windows.Forms.Label();
            this.grpFamType = new System.Windows.Forms.GroupBox();
            this.rdoRug = new System.Windows.Forms.RadioButton();
            this.rdoBimSummit = new System.Windows.Forms.RadioButton();
            this.rdoRug2022 = new System.Windows.Forms.RadioButton();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.grpFamType.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblProject
            // 
            this.lblProject.AutoSize = true;
            this.lblProject.Location = new System.Drawing.Point(12, 9);
            this.lblProject.Name = "lblProject";
            this.lblProject.Size = new System.Drawing.Size(80, 12);
            this.lblProject.TabIndex = 0;
            this.lblProject.Text = "プロジェクト：";
            // 
            // grpFamType
            // 
            this.grpFamType.Controls.Add(this.rdoRug);
            this.grpFamType.Controls.Add(this.rdoBimSummit);
            this.grpFamType.Controls.Add(this.rdoRug2022);
            this.grpFamType.Location = new System.Drawing.Point(12, 30);
            this.grpFamType.Name = "grpFamType";
            this.grpFamType.Size = new System.Drawing.Size(300, 96);
            this.grpFamType.TabIndex = 1;
            this.grpFamType.TabStop = false;
            this.grpFamType.Text = "ファミリのマッピング仕様";
            // 
            // rdoRug
            // 
            this.rdoRug.AutoSize = true;
            this.rdoRug.Location = new System.Drawing.Point(12, 20);
            this.rdoRug.Name = "rdoRug";
            this.rdoRug.Size = new System.Drawing.Size(180, 16);
            this.rdoRug.TabIndex = 0;
            this.rdoRug.TabStop = true;
            this.rdoRug.Text = "旧ファミリ仕様 (RUG2018)";
            this.rdoRug.UseVisualStyleBackColor = true;
            // 
            // rdoBimSummit
            // 
            this.rdoBimSummit.AutoSize = true;
            this.rdoBimSummit.Location = new System.Drawing.Point(12, 44);
            this.rdoBimSummit.Name = "rdoBimSummit";
            this.rdoBimSummit.Size = new System.Drawing.Size(180, 16);
            this.rdoBimSummit.TabIndex = 1;
            this.rdoBimSummit.Text = "BIMS製準拠 (RUG2019)";
            this.rdoBimSummit.UseVisualStyleBackColor = true;
            // 
            // rdoRug2022
            // 
            this.rdoRug2022.AutoSize = true;
            this.rdoRug2022.Location = new System.Drawing.Point(12, 68);
            this.rdoRug2022.Name = "rdoRug2022";
            this.rdoRug2022.Size = new System.Drawing.Size(180, 16);
            this.rdoRug2022.TabIndex = 2;
            this.rdoRug2022.Text = "RUG2022準拠";
            this.rdoRug2022.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(56, 136);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(100, 23);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(168, 136);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(100, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "キャンセル";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // EditMappingFileDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(324, 171);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.grpFamType);
            this.Controls.Add(this.lblProject);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EditMappingFileDlg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "マッピングファイル設定";
            this.grpFamType.ResumeLayout(false);
            this.grpFamType.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblProject;
        private System.Windows.Forms.GroupBox grpFamType;
        private System.Windows.Forms.RadioButton rdoRug;
        private System.Windows.Forms.RadioButton rdoBimSummit;
        private System.Windows.Forms.RadioButton rdoRug2022;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
    }
}
