namespace CreateSteelDetail
{
    partial class SteelInitBuzaiUseParamDlg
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
            this.chkPost = new System.Windows.Forms.CheckBox();
            this.chkColmAutoLevel = new System.Windows.Forms.CheckBox();
            this.chkMiddleBeam = new System.Windows.Forms.CheckBox();
            this.chkBeamWeld = new System.Windows.Forms.CheckBox();
            this.chkExclusion = new System.Windows.Forms.CheckBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblInfo
            // 
            this.lblInfo.AutoSize = true;
            this.lblInfo.Location = new System.Drawing.Point(12, 9);
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.Text = "解除する属性を選択してください。";
            // 
            // chkPost
            // 
            this.chkPost.AutoSize = true;
            this.chkPost.Location = new System.Drawing.Point(24, 32);
            this.chkPost.Name = "chkPost";
            this.chkPost.TabIndex = 0;
            this.chkPost.Text = "間柱";
            // 
            // chkColmAutoLevel
            // 
            this.chkColmAutoLevel.AutoSize = true;
            this.chkColmAutoLevel.Location = new System.Drawing.Point(24, 54);
            this.chkColmAutoLevel.Name = "chkColmAutoLevel";
            this.chkColmAutoLevel.TabIndex = 1;
            this.chkColmAutoLevel.Text = "柱の自動レベル";
            // 
            // chkMiddleBeam
            // 
            this.chkMiddleBeam.AutoSize = true;
            this.chkMiddleBeam.Location = new System.Drawing.Point(24, 76);
            this.chkMiddleBeam.Name = "chkMiddleBeam";
            this.chkMiddleBeam.TabIndex = 2;
            this.chkMiddleBeam.Text = "中間梁";
            // 
            // chkBeamWeld
            // 
            this.chkBeamWeld.AutoSize = true;
            this.chkBeamWeld.Location = new System.Drawing.Point(24, 98);
            this.chkBeamWeld.Name = "chkBeamWeld";
            this.chkBeamWeld.TabIndex = 3;
            this.chkBeamWeld.Text = "溶接梁";
            // 
            // chkExclusion
            // 
            this.chkExclusion.AutoSize = true;
            this.chkExclusion.Location = new System.Drawing.Point(24, 120);
            this.chkExclusion.Name = "chkExclusion";
            this.chkExclusion.TabIndex = 4;
            this.chkExclusion.Text = "連携対象外";
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(40, 150);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(100, 23);
            this.btnOK.TabIndex = 5;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(152, 150);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(100, 23);
            this.btnCancel.TabIndex = 6;
            this.btnCancel.Text = "キャンセル";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // SteelInitBuzaiUseParamDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(292, 185);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.chkExclusion);
            this.Controls.Add(this.chkBeamWeld);
            this.Controls.Add(this.chkMiddleBeam);
            this.Controls.Add(this.chkColmAutoLevel);
            this.Controls.Add(this.chkPost);
            this.Controls.Add(this.lblInfo);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SteelInitBuzaiUseParamDlg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "属性解除";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblInfo;
        private System.Windows.Forms.CheckBox chkPost;
        private System.Windows.Forms.CheckBox chkColmAutoLevel;
        private System.Windows.Forms.CheckBox chkMiddleBeam;
        private System.Windows.Forms.CheckBox chkBeamWeld;
        private System.Windows.Forms.CheckBox chkExclusion;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
    }
}
