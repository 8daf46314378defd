namespace CreateSteelDetail
{
    partial class SteelImportSkeletonDlg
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
            this.lblCst = new System.Windows.Forms.Label();
            this.txtCst = new System.Windows.Forms.TextBox();
            this.lblCbr = new System.Windows.Forms.Label();
            this.txtCbr = new System.Windows.Forms.TextBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblCst
            // 
            this.lblCst.AutoSize = true;
            this.lblCst.Location = new System.Drawing.Point(12, 15);
            this.lblCst.Name = "lblCst";
            this.lblCst.Text = "連携データ(CST)";
            // 
            // txtCst
            // 
            this.txtCst.Location = new System.Drawing.Point(120, 12);
            this.txtCst.Name = "txtCst";
            this.txtCst.Size = new System.Drawing.Size(320, 19);
            this.txtCst.TabIndex = 0;
            // 
            // lblCbr
            // 
            this.lblCbr.AutoSize = true;
            this.lblCbr.Location = new System.Drawing.Point(12, 43);
            this.lblCbr.Name = "lblCbr";
            this.lblCbr.Text = "ソリッド(CBR)";
            // 
            // txtCbr
            // 
            this.txtCbr.Location = new System.Drawing.Point(120, 40);
            this.txtCbr.Name = "txtCbr";
            this.txtCbr.Size = new System.Drawing.Size(320, 19);
            this.txtCbr.TabIndex = 1;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(234, 70);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(100, 23);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(340, 70);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(100, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "キャンセル";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // SteelImportSkeletonDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(452, 103);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.txtCbr);
            this.Controls.Add(this.lblCbr);
            this.Controls.Add(this.txtCst);
            this.Controls.Add(this.lblCst);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SteelImportSkeletonDlg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "連携データ インポート";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblCst;
        private System.Windows.Forms.TextBox txtCst;
        private System.Windows.Forms.Label lblCbr;
        private System.Windows.Forms.TextBox txtCbr;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
    }
}
