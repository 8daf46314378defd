namespace CreateSteelDetail
{
    partial class SteelColumnSetDlg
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
            this.chkBuzaiUse = new System.Windows.Forms.CheckBox();
            this.chkColm = new System.Windows.Forms.CheckBox();
            this.chkAutoLevel = new System.Windows.Forms.CheckBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // chkPost
            // 
            this.chkPost.AutoSize = true;
            this.chkPost.Location = new System.Drawing.Point(12, 12);
            this.chkPost.Name = "chkPost";
            this.chkPost.TabIndex = 0;
            this.chkPost.Text = "選択した柱を間柱に設定する";
            // 
            // chkBuzaiUse
            // 
            this.chkBuzaiUse.AutoSize = true;
            this.chkBuzaiUse.Location = new System.Drawing.Point(30, 34);
            this.chkBuzaiUse.Name = "chkBuzaiUse";
            this.chkBuzaiUse.TabIndex = 1;
            this.chkBuzaiUse.Text = "間柱を部材用途(Post)で設定する";
            // 
            // chkColm
            // 
            this.chkColm.AutoSize = true;
            this.chkColm.Location = new System.Drawing.Point(12, 60);
            this.chkColm.Name = "chkColm";
            this.chkColm.TabIndex = 2;
            this.chkColm.Text = "間柱以外の柱をグループ化する";
            // 
            // chkAutoLevel
            // 
            this.chkAutoLevel.AutoSize = true;
            this.chkAutoLevel.Location = new System.Drawing.Point(30, 82);
            this.chkAutoLevel.Name = "chkAutoLevel";
            this.chkAutoLevel.TabIndex = 3;
            this.chkAutoLevel.Text = "自動レベルを設定する";
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(60, 112);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(100, 23);
            this.btnOK.TabIndex = 4;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(172, 112);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(100, 23);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "キャンセル";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // SteelColumnSetDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(332, 147);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.chkAutoLevel);
            this.Controls.Add(this.chkColm);
            this.Controls.Add(this.chkBuzaiUse);
            this.Controls.Add(this.chkPost);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SteelColumnSetDlg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "柱の属性設定";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.CheckBox chkPost;
        private System.Windows.Forms.CheckBox chkBuzaiUse;
        private System.Windows.Forms.CheckBox chkColm;
        private System.Windows.Forms.CheckBox chkAutoLevel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
    }
}
