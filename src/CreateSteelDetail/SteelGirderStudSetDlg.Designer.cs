namespace CreateSteelDetail
{
    partial class SteelGirderStudSetDlg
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
            this.lblD = new System.Windows.Forms.Label();
            this.txtD = new System.Windows.Forms.TextBox();
            this.lblLen = new System.Windows.Forms.Label();
            this.txtLen = new System.Windows.Forms.TextBox();
            this.lblPit = new System.Windows.Forms.Label();
            this.txtPit = new System.Windows.Forms.TextBox();
            this.lblCol = new System.Windows.Forms.Label();
            this.txtCol = new System.Windows.Forms.TextBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblD
            // 
            this.lblD.AutoSize = true;
            this.lblD.Location = new System.Drawing.Point(12, 15);
            this.lblD.Name = "lblD";
            this.lblD.Text = "径(mm)";
            // 
            // txtD
            // 
            this.txtD.Location = new System.Drawing.Point(120, 12);
            this.txtD.Name = "txtD";
            this.txtD.Size = new System.Drawing.Size(100, 19);
            this.txtD.TabIndex = 0;
            // 
            // lblLen
            // 
            this.lblLen.AutoSize = true;
            this.lblLen.Location = new System.Drawing.Point(12, 43);
            this.lblLen.Name = "lblLen";
            this.lblLen.Text = "長さ(mm)";
            // 
            // txtLen
            // 
            this.txtLen.Location = new System.Drawing.Point(120, 40);
            this.txtLen.Name = "txtLen";
            this.txtLen.Size = new System.Drawing.Size(100, 19);
            this.txtLen.TabIndex = 1;
            // 
            // lblPit
            // 
            this.lblPit.AutoSize = true;
            this.lblPit.Location = new System.Drawing.Point(12, 71);
            this.lblPit.Name = "lblPit";
            this.lblPit.Text = "ピッチ(mm)";
            // 
            // txtPit
            // 
            this.txtPit.Location = new System.Drawing.Point(120, 68);
            this.txtPit.Name = "txtPit";
            this.txtPit.Size = new System.Drawing.Size(100, 19);
            this.txtPit.TabIndex = 2;
            // 
            // lblCol
            // 
            this.lblCol.AutoSize = true;
            this.lblCol.Location = new System.Drawing.Point(12, 99);
            this.lblCol.Name = "lblCol";
            this.lblCol.Text = "列数";
            // 
            // txtCol
            // 
            this.txtCol.Location = new System.Drawing.Point(120, 96);
            this.txtCol.Name = "txtCol";
            this.txtCol.Size = new System.Drawing.Size(100, 19);
            this.txtCol.TabIndex = 3;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(12, 128);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(100, 23);
            this.btnOK.TabIndex = 4;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(120, 128);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(100, 23);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "キャンセル";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // SteelGirderStudSetDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(234, 163);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.txtD);
            this.Controls.Add(this.lblD);
            this.Controls.Add(this.txtLen);
            this.Controls.Add(this.lblLen);
            this.Controls.Add(this.txtPit);
            this.Controls.Add(this.lblPit);
            this.Controls.Add(this.txtCol);
            this.Controls.Add(this.lblCol);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SteelGirderStudSetDlg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "梁のスタッド設定";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblD;
        private System.Windows.Forms.TextBox txtD;
        private System.Windows.Forms.Label lblLen;
        private System.Windows.Forms.TextBox txtLen;
        private System.Windows.Forms.Label lblPit;
        private System.Windows.Forms.TextBox txtPit;
        private System.Windows.Forms.Label lblCol;
        private System.Windows.Forms.TextBox txtCol;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
    }
}
