namespace CreateSteelDetail
{
    partial class SteelMiddleBeamAutoDlg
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
            this.lblAlwH = new System.Windows.Forms.Label();
            this.txtAlwH = new System.Windows.Forms.TextBox();
            this.chkGirder = new System.Windows.Forms.CheckBox();
            this.chkBeam = new System.Windows.Forms.CheckBox();
            this.grpAngle = new System.Windows.Forms.GroupBox();
            this.rdoAngleAll = new System.Windows.Forms.RadioButton();
            this.rdoAngle90 = new System.Windows.Forms.RadioButton();
            this.grpUse = new System.Windows.Forms.GroupBox();
            this.rdoStructUsage = new System.Windows.Forms.RadioButton();
            this.rdoBuzaiUse = new System.Windows.Forms.RadioButton();
            this.picMiddle = new System.Windows.Forms.PictureBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.grpAngle.SuspendLayout();
            this.grpUse.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblAlwH
            // 
            this.lblAlwH.AutoSize = true;
            this.lblAlwH.Location = new System.Drawing.Point(12, 15);
            this.lblAlwH.Name = "lblAlwH";
            this.lblAlwH.Text = "端部の高さの許容値(mm)";
            // 
            // txtAlwH
            // 
            this.txtAlwH.Location = new System.Drawing.Point(150, 12);
            this.txtAlwH.Name = "txtAlwH";
            this.txtAlwH.Size = new System.Drawing.Size(80, 19);
            this.txtAlwH.TabIndex = 0;
            // 
            // chkGirder
            // 
            this.chkGirder.AutoSize = true;
            this.chkGirder.Location = new System.Drawing.Point(12, 40);
            this.chkGirder.Name = "chkGirder";
            this.chkGirder.TabIndex = 1;
            this.chkGirder.Text = "大梁";
            // 
            // chkBeam
            // 
            this.chkBeam.AutoSize = true;
            this.chkBeam.Location = new System.Drawing.Point(80, 40);
            this.chkBeam.Name = "chkBeam";
            this.chkBeam.TabIndex = 2;
            this.chkBeam.Text = "小梁";
            // 
            // grpAngle
            // 
            this.grpAngle.Controls.Add(this.rdoAngleAll);
            this.grpAngle.Controls.Add(this.rdoAngle90);
            this.grpAngle.Location = new System.Drawing.Point(12, 64);
            this.grpAngle.Name = "grpAngle";
            this.grpAngle.Size = new System.Drawing.Size(218, 64);
            this.grpAngle.Text = "対象の梁";
            // 
            // rdoAngleAll
            // 
            this.rdoAngleAll.AutoSize = true;
            this.rdoAngleAll.Location = new System.Drawing.Point(10, 18);
            this.rdoAngleAll.Name = "rdoAngleAll";
            this.rdoAngleAll.TabIndex = 3;
            this.rdoAngleAll.Text = "全ての梁";
            // 
            // rdoAngle90
            // 
            this.rdoAngle90.AutoSize = true;
            this.rdoAngle90.Location = new System.Drawing.Point(10, 40);
            this.rdoAngle90.Name = "rdoAngle90";
            this.rdoAngle90.TabIndex = 4;
            this.rdoAngle90.Text = "断面を回転した梁のみ";
            // 
            // grpUse
            // 
            this.grpUse.Controls.Add(this.rdoStructUsage);
            this.grpUse.Controls.Add(this.rdoBuzaiUse);
            this.grpUse.Location = new System.Drawing.Point(12, 134);
            this.grpUse.Name = "grpUse";
            this.grpUse.Size = new System.Drawing.Size(218, 64);
            this.grpUse.Text = "設定方法";
            // 
            // rdoStructUsage
            // 
            this.rdoStructUsage.AutoSize = true;
            this.rdoStructUsage.Location = new System.Drawing.Point(10, 18);
            this.rdoStructUsage.Name = "rdoStructUsage";
            this.rdoStructUsage.TabIndex = 5;
            this.rdoStructUsage.Text = "構造用途(水平ブレース)";
            // 
            // rdoBuzaiUse
            // 
            this.rdoBuzaiUse.AutoSize = true;
            this.rdoBuzaiUse.Location = new System.Drawing.Point(10, 40);
            this.rdoBuzaiUse.Name = "rdoBuzaiUse";
            this.rdoBuzaiUse.TabIndex = 6;
            this.rdoBuzaiUse.Text = "部材用途(Middle)";
            // 
            // picMiddle
            // 
            this.picMiddle.Location = new System.Drawing.Point(240, 12);
            this.picMiddle.Name = "picMiddle";
            this.picMiddle.Size = new System.Drawing.Size(200, 150);
            this.picMiddle.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(236, 178);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(100, 23);
            this.btnOK.TabIndex = 7;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(342, 178);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(100, 23);
            this.btnCancel.TabIndex = 8;
            this.btnCancel.Text = "キャンセル";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // SteelMiddleBeamAutoDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(452, 215);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.picMiddle);
            this.Controls.Add(this.grpUse);
            this.Controls.Add(this.grpAngle);
            this.Controls.Add(this.chkBeam);
            this.Controls.Add(this.chkGirder);
            this.Controls.Add(this.txtAlwH);
            this.Controls.Add(this.lblAlwH);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SteelMiddleBeamAutoDlg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "中間梁の自動設定";
            this.grpAngle.ResumeLayout(false);
            this.grpAngle.PerformLayout();
            this.grpUse.ResumeLayout(false);
            this.grpUse.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblAlwH;
        private System.Windows.Forms.TextBox txtAlwH;
        private System.Windows.Forms.CheckBox chkGirder;
        private System.Windows.Forms.CheckBox chkBeam;
        private System.Windows.Forms.GroupBox grpAngle;
        private System.Windows.Forms.RadioButton rdoAngleAll;
        private System.Windows.Forms.RadioButton rdoAngle90;
        private System.Windows.Forms.GroupBox grpUse;
        private System.Windows.Forms.RadioButton rdoStructUsage;
        private System.Windows.Forms.RadioButton rdoBuzaiUse;
        private System.Windows.Forms.PictureBox picMiddle;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
    }
}
