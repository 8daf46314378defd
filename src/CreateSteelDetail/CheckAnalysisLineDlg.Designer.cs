namespace CreateSteelDetail
{
    partial class CheckAnalysisLineDlg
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
            this.lblAlw = new System.Windows.Forms.Label();
            this.txtAlw = new System.Windows.Forms.TextBox();
            this.chkBoth = new System.Windows.Forms.CheckBox();
            this.chkSide = new System.Windows.Forms.CheckBox();
            this.btnCheck = new System.Windows.Forms.Button();
            this.btnColorOff = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblAlw
            // 
            this.lblAlw.AutoSize = true;
            this.lblAlw.Location = new System.Drawing.Point(12, 15);
            this.lblAlw.Name = "lblAlw";
            this.lblAlw.Size = new System.Drawing.Size(120, 12);
            this.lblAlw.TabIndex = 0;
            this.lblAlw.Text = "接続判定許容値(mm)";
            // 
            // txtAlw
            // 
            this.txtAlw.Location = new System.Drawing.Point(150, 12);
            this.txtAlw.Name = "txtAlw";
            this.txtAlw.Size = new System.Drawing.Size(80, 19);
            this.txtAlw.TabIndex = 1;
            this.txtAlw.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // chkBoth
            // 
            this.chkBoth.AutoSize = true;
            this.chkBoth.Location = new System.Drawing.Point(12, 44);
            this.chkBoth.Name = "chkBoth";
            this.chkBoth.Size = new System.Drawing.Size(200, 16);
            this.chkBoth.TabIndex = 2;
            this.chkBoth.Text = "両端部未接続の部材を表示(赤)";
            this.chkBoth.UseVisualStyleBackColor = true;
            // 
            // chkSide
            // 
            this.chkSide.AutoSize = true;
            this.chkSide.Location = new System.Drawing.Point(12, 68);
            this.chkSide.Name = "chkSide";
            this.chkSide.Size = new System.Drawing.Size(200, 16);
            this.chkSide.TabIndex = 3;
            this.chkSide.Text = "片端部未接続の部材を表示(橙)";
            this.chkSide.UseVisualStyleBackColor = true;
            // 
            // btnCheck
            // 
            this.btnCheck.Location = new System.Drawing.Point(12, 100);
            this.btnCheck.Name = "btnCheck";
            this.btnCheck.Size = new System.Drawing.Size(90, 23);
            this.btnCheck.TabIndex = 4;
            this.btnCheck.Text = "チェック";
            this.btnCheck.UseVisualStyleBackColor = true;
            this.btnCheck.Click += new System.EventHandler(this.btnCheck_Click);
            // 
            // btnColorOff
            // 
            this.btnColorOff.Location = new System.Drawing.Point(108, 100);
            this.btnColorOff.Name = "btnColorOff";
            this.btnColorOff.Size = new System.Drawing.Size(90, 23);
            this.btnColorOff.TabIndex = 5;
            this.btnColorOff.Text = "色解除";
            this.btnColorOff.UseVisualStyleBackColor = true;
            this.btnColorOff.Click += new System.EventHandler(this.btnColorOff_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(204, 100);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(90, 23);
            this.btnCancel.TabIndex = 6;
            this.btnCancel.Text = "キャンセル";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // CheckAnalysisLineDlg
            // 
            this.AcceptButton = this.btnCheck;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(306, 135);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnColorOff);
            this.Controls.Add(this.btnCheck);
            this.Controls.Add(this.chkSide);
            this.Controls.Add(this.chkBoth);
            this.Controls.Add(this.txtAlw);
            this.Controls.Add(this.lblAlw);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CheckAnalysisLineDlg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "解析 全部材接続チェック";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblAlw;
        private System.Windows.Forms.TextBox txtAlw;
        private System.Windows.Forms.CheckBox chkBoth;
        private System.Windows.Forms.CheckBox chkSide;
        private System.Windows.Forms.Button btnCheck;
        private System.Windows.Forms.Button btnColorOff;
        private System.Windows.Forms.Button btnCancel;
    }
}
