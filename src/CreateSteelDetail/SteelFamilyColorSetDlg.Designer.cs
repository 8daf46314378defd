namespace CreateSteelDetail
{
    partial class SteelFamilyColorSetDlg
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
            this.chkPost = new System.Windows.Forms.CheckBox();
            this.btnPostColor = new System.Windows.Forms.Button();
            this.chkAutoLevel = new System.Windows.Forms.CheckBox();
            this.btnAutoLevelColor = new System.Windows.Forms.Button();
            this.chkMiddleBeam = new System.Windows.Forms.CheckBox();
            this.btnMiddleColor = new System.Windows.Forms.Button();
            this.chkMiddleBeam2 = new System.Windows.Forms.CheckBox();
            this.btnMiddleColor2 = new System.Windows.Forms.Button();
            this.chkWeldBeam = new System.Windows.Forms.CheckBox();
            this.btnWeldColor = new System.Windows.Forms.Button();
            this.chkExclusion = new System.Windows.Forms.CheckBox();
            this.btnExclusionColor = new System.Windows.Forms.Button();
            this.chkExclusion2 = new System.Windows.Forms.CheckBox();
            this.btnExclusionColor2 = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnDel = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // chkPost
            // 
            this.chkPost.AutoSize = true;
            this.chkPost.Location = new System.Drawing.Point(12, 12);
            this.chkPost.Name = "chkPost";
            this.chkPost.TabIndex = 0;
            this.chkPost.Text = "間柱";
            // 
            // btnPostColor
            // 
            this.btnPostColor.Location = new System.Drawing.Point(200, 8);
            this.btnPostColor.Name = "btnPostColor";
            this.btnPostColor.Size = new System.Drawing.Size(60, 23);
            this.btnPostColor.TabIndex = 1;
            this.btnPostColor.Text = "";
            this.btnPostColor.Click += new System.EventHandler(this.btnPostColor_Click);
            // 
            // chkAutoLevel
            // 
            this.chkAutoLevel.AutoSize = true;
            this.chkAutoLevel.Location = new System.Drawing.Point(12, 40);
            this.chkAutoLevel.Name = "chkAutoLevel";
            this.chkAutoLevel.TabIndex = 2;
            this.chkAutoLevel.Text = "柱の自動レベル";
            // 
            // btnAutoLevelColor
            // 
            this.btnAutoLevelColor.Location = new System.Drawing.Point(200, 36);
            this.btnAutoLevelColor.Name = "btnAutoLevelColor";
            this.btnAutoLevelColor.Size = new System.Drawing.Size(60, 23);
            this.btnAutoLevelColor.TabIndex = 3;
            this.btnAutoLevelColor.Text = "";
            this.btnAutoLevelColor.Click += new System.EventHandler(this.btnAutoLevelColor_Click);
            // 
            // chkMiddleBeam
            // 
            this.chkMiddleBeam.AutoSize = true;
            this.chkMiddleBeam.Location = new System.Drawing.Point(12, 68);
            this.chkMiddleBeam.Name = "chkMiddleBeam";
            this.chkMiddleBeam.TabIndex = 4;
            this.chkMiddleBeam.Text = "中間梁(大梁)";
            // 
            // btnMiddleColor
            // 
            this.btnMiddleColor.Location = new System.Drawing.Point(200, 64);
            this.btnMiddleColor.Name = "btnMiddleColor";
            this.btnMiddleColor.Size = new System.Drawing.Size(60, 23);
            this.btnMiddleColor.TabIndex = 5;
            this.btnMiddleColor.Text = "";
            this.btnMiddleColor.Click += new System.EventHandler(this.btnMiddleColor_Click);
            // 
            // chkMiddleBeam2
            // 
            this.chkMiddleBeam2.AutoSize = true;
            this.chkMiddleBeam2.Location = new System.Drawing.Point(12, 96);
            this.chkMiddleBeam2.Name = "chkMiddleBeam2";
            this.chkMiddleBeam2.TabIndex = 6;
            this.chkMiddleBeam2.Text = "中間梁(小梁)";
            // 
            // btnMiddleColor2
            // 
            this.btnMiddleColor2.Location = new System.Drawing.Point(200, 92);
            this.btnMiddleColor2.Name = "btnMiddleColor2";
            this.btnMiddleColor2.Size = new System.Drawing.Size(60, 23);
            this.btnMiddleColor2.TabIndex = 7;
            this.btnMiddleColor2.Text = "";
            this.btnMiddleColor2.Click += new System.EventHandler(this.btnMiddleColor2_Click);
            // 
            // chkWeldBeam
            // 
            this.chkWeldBeam.AutoSize = true;
            this.chkWeldBeam.Location = new System.Drawing.Point(12, 124);
            this.chkWeldBeam.Name = "chkWeldBeam";
            this.chkWeldBeam.TabIndex = 8;
            this.chkWeldBeam.Text = "溶接梁";
            // 
            // btnWeldColor
            // 
            this.btnWeldColor.Location = new System.Drawing.Point(200, 120);
            this.btnWeldColor.Name = "btnWeldColor";
            this.btnWeldColor.Size = new System.Drawing.Size(60, 23);
            this.btnWeldColor.TabIndex = 9;
            this.btnWeldColor.Text = "";
            this.btnWeldColor.Click += new System.EventHandler(this.btnWeldColor_Click);
            // 
            // chkExclusion
            // 
            this.chkExclusion.AutoSize = true;
            this.chkExclusion.Location = new System.Drawing.Point(12, 152);
            this.chkExclusion.Name = "chkExclusion";
            this.chkExclusion.TabIndex = 10;
            this.chkExclusion.Text = "連携対象外(柱・梁)";
            // 
            // btnExclusionColor
            // 
            this.btnExclusionColor.Location = new System.Drawing.Point(200, 148);
            this.btnExclusionColor.Name = "btnExclusionColor";
            this.btnExclusionColor.Size = new System.Drawing.Size(60, 23);
            this.btnExclusionColor.TabIndex = 11;
            this.btnExclusionColor.Text = "";
            this.btnExclusionColor.Click += new System.EventHandler(this.btnExclusionColor_Click);
            // 
            // chkExclusion2
            // 
            this.chkExclusion2.AutoSize = true;
            this.chkExclusion2.Location = new System.Drawing.Point(12, 180);
            this.chkExclusion2.Name = "chkExclusion2";
            this.chkExclusion2.TabIndex = 12;
            this.chkExclusion2.Text = "連携対象外(ブレース)";
            // 
            // btnExclusionColor2
            // 
            this.btnExclusionColor2.Location = new System.Drawing.Point(200, 176);
            this.btnExclusionColor2.Name = "btnExclusionColor2";
            this.btnExclusionColor2.Size = new System.Drawing.Size(60, 23);
            this.btnExclusionColor2.TabIndex = 13;
            this.btnExclusionColor2.Text = "";
            this.btnExclusionColor2.Click += new System.EventHandler(this.btnExclusionColor2_Click);
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(12, 214);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(80, 23);
            this.btnOK.TabIndex = 14;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnDel
            // 
            this.btnDel.Location = new System.Drawing.Point(98, 214);
            this.btnDel.Name = "btnDel";
            this.btnDel.Size = new System.Drawing.Size(80, 23);
            this.btnDel.TabIndex = 15;
            this.btnDel.Text = "色解除";
            this.btnDel.Click += new System.EventHandler(this.btnDel_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(184, 214);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(80, 23);
            this.btnCancel.TabIndex = 16;
            this.btnCancel.Text = "キャンセル";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // SteelFamilyColorSetDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(276, 249);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnDel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnExclusionColor2);
            this.Controls.Add(this.chkExclusion2);
            this.Controls.Add(this.btnExclusionColor);
            this.Controls.Add(this.chkExclusion);
            this.Controls.Add(this.btnWeldColor);
            this.Controls.Add(this.chkWeldBeam);
            this.Controls.Add(this.btnMiddleColor2);
            this.Controls.Add(this.chkMiddleBeam2);
            this.Controls.Add(this.btnMiddleColor);
            this.Controls.Add(this.chkMiddleBeam);
            this.Controls.Add(this.btnAutoLevelColor);
            this.Controls.Add(this.chkAutoLevel);
            this.Controls.Add(this.btnPostColor);
            this.Controls.Add(this.chkPost);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SteelFamilyColorSetDlg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "属性確認";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.CheckBox chkPost;
        private System.Windows.Forms.Button btnPostColor;
        private System.Windows.Forms.CheckBox chkAutoLevel;
        private System.Windows.Forms.Button btnAutoLevelColor;
        private System.Windows.Forms.CheckBox chkMiddleBeam;
        private System.Windows.Forms.Button btnMiddleColor;
        private System.Windows.Forms.CheckBox chkMiddleBeam2;
        private System.Windows.Forms.Button btnMiddleColor2;
        private System.Windows.Forms.CheckBox chkWeldBeam;
        private System.Windows.Forms.Button btnWeldColor;
        private System.Windows.Forms.CheckBox chkExclusion;
        private System.Windows.Forms.Button btnExclusionColor;
        private System.Windows.Forms.CheckBox chkExclusion2;
        private System.Windows.Forms.Button btnExclusionColor2;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnDel;
        private System.Windows.Forms.Button btnCancel;
    }
}
