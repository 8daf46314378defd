namespace CreateSteelDetail
{
    partial class LicenseManagerDlg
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
            this.lblInfo = new System.Windows.Forms.Label();
            this.btnACode = new System.Windows.Forms.Button();
            this.btnTCode = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblInfo
            // 
            this.lblInfo.AutoSize = true;
            this.lblInfo.Location = new System.Drawing.Point(12, 9);
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.Size = new System.Drawing.Size(280, 24);
            this.lblInfo.TabIndex = 0;
            this.lblInfo.Text = "REVIT連携オプションの許可コード(Aコード)の入力、\r\nまたは使用期限の延長(Tコード)の入力を行います。";
            // 
            // btnACode
            // 
            this.btnACode.Location = new System.Drawing.Point(14, 48);
            this.btnACode.Name = "btnACode";
            this.btnACode.Size = new System.Drawing.Size(270, 23);
            this.btnACode.TabIndex = 1;
            this.btnACode.Text = "許可コード(Aコード)入力";
            this.btnACode.UseVisualStyleBackColor = true;
            this.btnACode.Click += new System.EventHandler(this.btnACode_Click);
            // 
            // btnTCode
            // 
            this.btnTCode.Location = new System.Drawing.Point(14, 80);
            this.btnTCode.Name = "btnTCode";
            this.btnTCode.Size = new System.Drawing.Size(270, 23);
            this.btnTCode.TabIndex = 2;
            this.btnTCode.Text = "使用期限延長(Tコード)入力";
            this.btnTCode.UseVisualStyleBackColor = true;
            this.btnTCode.Click += new System.EventHandler(this.btnTCode_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(184, 120);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(100, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "閉じる";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // LicenseManagerDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(298, 155);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnTCode);
            this.Controls.Add(this.btnACode);
            this.Controls.Add(this.lblInfo);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LicenseManagerDlg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "ライセンス管理";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblInfo;
        private System.Windows.Forms.Button btnACode;
        private System.Windows.Forms.Button btnTCode;
        private System.Windows.Forms.Button btnCancel;
    }
}
