namespace CreateSteelDetail
{
    partial class InputShiguchiArrangementDlg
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
            this.lblUpper = new System.Windows.Forms.Label();
            this.txtUpper = new System.Windows.Forms.TextBox();
            this.lblLower = new System.Windows.Forms.Label();
            this.txtLower = new System.Windows.Forms.TextBox();
            this.lblHorizontal = new System.Windows.Forms.Label();
            this.txtHorizontal = new System.Windows.Forms.TextBox();
            this.btnComChk = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblInfo
            // 
            this.lblInfo.AutoSize = true;
            this.lblInfo.Location = new System.Drawing.Point(12, 9);
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.Text = "柱頭に接続する梁端の許容範囲(mm)を入力してください。";
            // 
            // lblUpper
            // 
            this.lblUpper.AutoSize = true;
            this.lblUpper.Location = new System.Drawing.Point(24, 37);
            this.lblUpper.Name = "lblUpper";
            this.lblUpper.Text = "柱頭から上";
            // 
            // txtUpper
            // 
            this.txtUpper.Location = new System.Drawing.Point(140, 34);
            this.txtUpper.Name = "txtUpper";
            this.txtUpper.Size = new System.Drawing.Size(100, 19);
            this.txtUpper.TabIndex = 0;
            this.txtUpper.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtUpper.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtAlw_KeyPress);
            // 
            // lblLower
            // 
            this.lblLower.AutoSize = true;
            this.lblLower.Location = new System.Drawing.Point(24, 62);
            this.lblLower.Name = "lblLower";
            this.lblLower.Text = "柱頭から下";
            // 
            // txtLower
            // 
            this.txtLower.Location = new System.Drawing.Point(140, 59);
            this.txtLower.Name = "txtLower";
            this.txtLower.Size = new System.Drawing.Size(100, 19);
            this.txtLower.TabIndex = 1;
            this.txtLower.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtLower.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtAlw_KeyPress);
            // 
            // lblHorizontal
            // 
            this.lblHorizontal.AutoSize = true;
            this.lblHorizontal.Location = new System.Drawing.Point(24, 87);
            this.lblHorizontal.Name = "lblHorizontal";
            this.lblHorizontal.Text = "水平方向";
            // 
            // txtHorizontal
            // 
            this.txtHorizontal.Location = new System.Drawing.Point(140, 84);
            this.txtHorizontal.Name = "txtHorizontal";
            this.txtHorizontal.Size = new System.Drawing.Size(100, 19);
            this.txtHorizontal.TabIndex = 2;
            this.txtHorizontal.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtHorizontal.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtAlw_KeyPress);
            // 
            // btnComChk
            // 
            this.btnComChk.Location = new System.Drawing.Point(12, 118);
            this.btnComChk.Name = "btnComChk";
            this.btnComChk.Size = new System.Drawing.Size(90, 23);
            this.btnComChk.TabIndex = 3;
            this.btnComChk.Text = "共通仕様確認";
            this.btnComChk.Click += new System.EventHandler(this.btnComChk_Click);
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(112, 118);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 4;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(193, 118);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "キャンセル";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // InputShiguchiArrangementDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 153);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnComChk);
            this.Controls.Add(this.txtHorizontal);
            this.Controls.Add(this.lblHorizontal);
            this.Controls.Add(this.txtLower);
            this.Controls.Add(this.lblLower);
            this.Controls.Add(this.txtUpper);
            this.Controls.Add(this.lblUpper);
            this.Controls.Add(this.lblInfo);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "InputShiguchiArrangementDlg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "個別仕口配置";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblInfo;
        private System.Windows.Forms.Label lblUpper;
        private System.Windows.Forms.TextBox txtUpper;
        private System.Windows.Forms.Label lblLower;
        private System.Windows.Forms.TextBox txtLower;
        private System.Windows.Forms.Label lblHorizontal;
        private System.Windows.Forms.TextBox txtHorizontal;
        private System.Windows.Forms.Button btnComChk;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
    }
}
