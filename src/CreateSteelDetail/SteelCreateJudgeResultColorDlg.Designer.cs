namespace CreateSteelDetail
{
    partial class SteelCreateJudgeResultColorDlg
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
            this.lblCsv = new System.Windows.Forms.Label();
            this.txtCsvFile = new System.Windows.Forms.TextBox();
            this.btnCsvFile = new System.Windows.Forms.Button();
            this.chkWarning = new System.Windows.Forms.CheckBox();
            this.btnWarningColor = new System.Windows.Forms.Button();
            this.chkError = new System.Windows.Forms.CheckBox();
            this.btnErrorColor = new System.Windows.Forms.Button();
            this.chkUnlink = new System.Windows.Forms.CheckBox();
            this.btnUnlinkColor = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblCsv
            // 
            this.lblCsv.AutoSize = true;
            this.lblCsv.Location = new System.Drawing.Point(12, 9);
            this.lblCsv.Name = "lblCsv";
            this.lblCsv.Text = "■ 判定結果ファイル(CSV)：";
            // 
            // txtCsvFile
            // 
            this.txtCsvFile.Location = new System.Drawing.Point(12, 28);
            this.txtCsvFile.Name = "txtCsvFile";
            this.txtCsvFile.Size = new System.Drawing.Size(330, 19);
            this.txtCsvFile.TabIndex = 0;
            // 
            // btnCsvFile
            // 
            this.btnCsvFile.Location = new System.Drawing.Point(348, 26);
            this.btnCsvFile.Name = "btnCsvFile";
            this.btnCsvFile.Size = new System.Drawing.Size(30, 23);
            this.btnCsvFile.TabIndex = 1;
            this.btnCsvFile.Text = "...";
            this.btnCsvFile.Click += new System.EventHandler(this.btnCsvFile_Click);
            // 
            // chkWarning
            // 
            this.chkWarning.AutoSize = true;
            this.chkWarning.Location = new System.Drawing.Point(24, 62);
            this.chkWarning.Name = "chkWarning";
            this.chkWarning.TabIndex = 2;
            this.chkWarning.Text = "△判定";
            // 
            // btnWarningColor
            // 
            this.btnWarningColor.Location = new System.Drawing.Point(200, 58);
            this.btnWarningColor.Name = "btnWarningColor";
            this.btnWarningColor.Size = new System.Drawing.Size(60, 23);
            this.btnWarningColor.TabIndex = 3;
            this.btnWarningColor.Text = "";
            this.btnWarningColor.Click += new System.EventHandler(this.btnWarningColor_Click);
            // 
            // chkError
            // 
            this.chkError.AutoSize = true;
            this.chkError.Location = new System.Drawing.Point(24, 90);
            this.chkError.Name = "chkError";
            this.chkError.TabIndex = 4;
            this.chkError.Text = "×判定";
            // 
            // btnErrorColor
            // 
            this.btnErrorColor.Location = new System.Drawing.Point(200, 86);
            this.btnErrorColor.Name = "btnErrorColor";
            this.btnErrorColor.Size = new System.Drawing.Size(60, 23);
            this.btnErrorColor.TabIndex = 5;
            this.btnErrorColor.Text = "";
            this.btnErrorColor.Click += new System.EventHandler(this.btnErrorColor_Click);
            // 
            // chkUnlink
            // 
            this.chkUnlink.AutoSize = true;
            this.chkUnlink.Location = new System.Drawing.Point(24, 118);
            this.chkUnlink.Name = "chkUnlink";
            this.chkUnlink.TabIndex = 6;
            this.chkUnlink.Text = "連携NG";
            // 
            // btnUnlinkColor
            // 
            this.btnUnlinkColor.Location = new System.Drawing.Point(200, 114);
            this.btnUnlinkColor.Name = "btnUnlinkColor";
            this.btnUnlinkColor.Size = new System.Drawing.Size(60, 23);
            this.btnUnlinkColor.TabIndex = 7;
            this.btnUnlinkColor.Text = "";
            this.btnUnlinkColor.Click += new System.EventHandler(this.btnUnlinkColor_Click);
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(90, 152);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(100, 23);
            this.btnOK.TabIndex = 8;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(202, 152);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(100, 23);
            this.btnCancel.TabIndex = 9;
            this.btnCancel.Text = "キャンセル";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // SteelCreateJudgeResultColorDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(390, 187);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnUnlinkColor);
            this.Controls.Add(this.chkUnlink);
            this.Controls.Add(this.btnErrorColor);
            this.Controls.Add(this.chkError);
            this.Controls.Add(this.btnWarningColor);
            this.Controls.Add(this.chkWarning);
            this.Controls.Add(this.btnCsvFile);
            this.Controls.Add(this.txtCsvFile);
            this.Controls.Add(this.lblCsv);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SteelCreateJudgeResultColorDlg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "判定結果の色変更";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblCsv;
        private System.Windows.Forms.TextBox txtCsvFile;
        private System.Windows.Forms.Button btnCsvFile;
        private System.Windows.Forms.CheckBox chkWarning;
        private System.Windows.Forms.Button btnWarningColor;
        private System.Windows.Forms.CheckBox chkError;
        private System.Windows.Forms.Button btnErrorColor;
        private System.Windows.Forms.CheckBox chkUnlink;
        private System.Windows.Forms.Button btnUnlinkColor;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
    }
}
