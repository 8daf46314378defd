namespace CreateSteelDetail
{
    partial class ChangeFamilyDlg
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナーで生成されたコード
        private void InitializeComponent()
        {
            this.gridFamily = new System.Windows.Forms.DataGridView();
            this.colOrg = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colNew = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.gridFamily)).BeginInit();
            this.SuspendLayout();
            // 
            // gridFamily
            // 
            this.gridFamily.AllowUserToAddRows = false;
            this.gridFamily.AllowUserToDeleteRows = false;
            this.gridFamily.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.gridFamily.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { this.colOrg, this.colNew });
            this.gridFamily.Location = new System.Drawing.Point(12, 12);
            this.gridFamily.Name = "gridFamily";
            this.gridFamily.RowHeadersVisible = false;
            this.gridFamily.Size = new System.Drawing.Size(460, 200);
            this.gridFamily.TabIndex = 0;
            // 
            // colOrg
            // 
            this.colOrg.HeaderText = "変換元のファミリタイプ";
            this.colOrg.Name = "colOrg";
            this.colOrg.ReadOnly = true;
            // 
            // colNew
            // 
            this.colNew.HeaderText = "変換後のファミリタイプ(柱)";
            this.colNew.Name = "colNew";
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(316, 224);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(397, 224);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "キャンセル";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // ChangeFamilyDlg
            // 
            this.ClientSize = new System.Drawing.Size(484, 259);
            this.Controls.Add(this.gridFamily);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ChangeFamilyDlg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "トラス束柱ファミリ変換";
            ((System.ComponentModel.ISupportInitialize)(this.gridFamily)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion

        private System.Windows.Forms.DataGridView gridFamily;
        private System.Windows.Forms.DataGridViewTextBoxColumn colOrg;
        private System.Windows.Forms.DataGridViewComboBoxColumn colNew;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
    }
}
