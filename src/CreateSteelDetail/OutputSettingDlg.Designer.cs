using System.Drawing;

namespace CreateSteelDetail
{
    partial class OutputSettingDlg
    {
        /// <summary>
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;


        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージド リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
        protected override void Dispose( bool disposing )
        {
            if ( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Windows フォーム デザイナーで生成されたコード

        /// <summary>
        /// デザイナー サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディターで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OutputSettingDlg));
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.lblOutPath = new System.Windows.Forms.Label();
            this.txtOutPath = new System.Windows.Forms.TextBox();
            this.btnOutPath = new System.Windows.Forms.Button();
            this.lblItem = new System.Windows.Forms.Label();
            this.gridView = new System.Windows.Forms.DataGridView();
            this.btnChk = new System.Windows.Forms.Button();
            this.btnDel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.gridView)).BeginInit();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 128);
            this.btnCancel.Location = new System.Drawing.Point(216, 248);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(120, 25);
            this.btnCancel.TabIndex = 6;
            this.btnCancel.Text = "キャンセル";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            this.btnOK.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 128);
            this.btnOK.Location = new System.Drawing.Point(90, 248);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(120, 25);
            this.btnOK.TabIndex = 5;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // lblOutPath
            // 
            this.lblOutPath.AutoSize = true;
            this.lblOutPath.Location = new System.Drawing.Point(16, 16);
            this.lblOutPath.Name = "lblOutPath";
            this.lblOutPath.Size = new System.Drawing.Size(174, 12);
            this.lblOutPath.TabIndex = 7;
            this.lblOutPath.Text = "■入力画面設定値(CSV)保存先：";
            // 
            // txtOutPath
            // 
            this.txtOutPath.Location = new System.Drawing.Point(16, 40);
            this.txtOutPath.Name = "txtOutPath";
            this.txtOutPath.ReadOnly = true;
            this.txtOutPath.Size = new System.Drawing.Size(344, 19);
            this.txtOutPath.TabIndex = 0;
            // 
            // btnOutPath
            // 
            this.btnOutPath.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.btnOutPath.Location = new System.Drawing.Point(360, 36);
            this.btnOutPath.Name = "btnOutPath";
            this.btnOutPath.Size = new System.Drawing.Size(40, 27);
            this.btnOutPath.TabIndex = 1;
            this.btnOutPath.Text = "...";
            this.btnOutPath.UseVisualStyleBackColor = true;
            this.btnOutPath.Click += new System.EventHandler(this.btnOutPath_Click);
            // 
            // lblItem
            // 
            this.lblItem.AutoSize = true;
            this.lblItem.Location = new System.Drawing.Point(16, 72);
            this.lblItem.Name = "lblItem";
            this.lblItem.Size = new System.Drawing.Size(95, 12);
            this.lblItem.TabIndex = 8;
            this.lblItem.Text = "■出力対象画面：";
            // 
            // gridView
            // 
            this.gridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.gridView.Location = new System.Drawing.Point(16, 88);
            this.gridView.Name = "gridView";
            this.gridView.RowTemplate.Height = 21;
            this.gridView.Size = new System.Drawing.Size(296, 152);
            this.gridView.TabIndex = 2;
            // 
            // btnChk
            // 
            this.btnChk.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.btnChk.Location = new System.Drawing.Point(320, 88);
            this.btnChk.Name = "btnChk";
            this.btnChk.Size = new System.Drawing.Size(80, 27);
            this.btnChk.TabIndex = 3;
            this.btnChk.Text = "全選択";
            this.btnChk.UseVisualStyleBackColor = true;
            this.btnChk.Click += new System.EventHandler(this.btnChk_Click);
            // 
            // btnDel
            // 
            this.btnDel.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.btnDel.Location = new System.Drawing.Point(320, 120);
            this.btnDel.Name = "btnDel";
            this.btnDel.Size = new System.Drawing.Size(80, 27);
            this.btnDel.TabIndex = 4;
            this.btnDel.Text = "全解除";
            this.btnDel.UseVisualStyleBackColor = true;
            this.btnDel.Click += new System.EventHandler(this.btnDel_Click);
            // 
            // OutputSettingDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(410, 286);
            this.Controls.Add(this.btnDel);
            this.Controls.Add(this.btnChk);
            this.Controls.Add(this.gridView);
            this.Controls.Add(this.lblItem);
            this.Controls.Add(this.txtOutPath);
            this.Controls.Add(this.btnOutPath);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.lblOutPath);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "OutputSettingDlg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "入力画面設定値出力";
            this.Load += new System.EventHandler(this.OutputSettingDlg_Load);
            ((System.ComponentModel.ISupportInitialize)(this.gridView)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Label lblOutPath;
        private System.Windows.Forms.TextBox txtOutPath;
        private System.Windows.Forms.Button btnOutPath;
        private System.Windows.Forms.Label lblItem;
        private System.Windows.Forms.DataGridView gridView;
        private System.Windows.Forms.Button btnChk;
        private System.Windows.Forms.Button btnDel;
    }
}
