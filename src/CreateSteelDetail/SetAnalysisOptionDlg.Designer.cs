namespace CreateSteelDetail
{
    partial class SetAnalysisOptionDlg
    {
        /// <summary>
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージド リソースを破棄する場合は true を破棄しない場合は false。</param>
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
        /// デザイナー サポートに必要なメソッドです。
        /// このメソッドの内容を
        /// コード エディターで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SetAnalysisOptionDlg));
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.lblMsg = new System.Windows.Forms.Label();
            this.grpColm = new System.Windows.Forms.GroupBox();
            this.gridColm = new System.Windows.Forms.DataGridView();
            this.lblColm = new System.Windows.Forms.Label();
            this.grpBeam = new System.Windows.Forms.GroupBox();
            this.gridBeam = new System.Windows.Forms.DataGridView();
            this.lblBeam = new System.Windows.Forms.Label();
            this.grpColm.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridColm)).BeginInit();
            this.grpBeam.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridBeam)).BeginInit();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(48, 488);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(120, 25);
            this.btnOK.TabIndex = 0;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(200, 488);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(120, 25);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "キャンセル";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // lblMsg
            // 
            this.lblMsg.AutoSize = true;
            this.lblMsg.Location = new System.Drawing.Point(8, 8);
            this.lblMsg.Name = "lblMsg";
            this.lblMsg.Size = new System.Drawing.Size(316, 12);
            this.lblMsg.TabIndex = 16;
            this.lblMsg.Text = "[解析]コマンドで対象とするRC柱・RC梁ファミリを選択してください。";
            // 
            // grpColm
            // 
            this.grpColm.Controls.Add(this.gridColm);
            this.grpColm.Controls.Add(this.lblColm);
            this.grpColm.Location = new System.Drawing.Point(8, 32);
            this.grpColm.Name = "grpColm";
            this.grpColm.Size = new System.Drawing.Size(344, 216);
            this.grpColm.TabIndex = 17;
            this.grpColm.TabStop = false;
            this.grpColm.Text = "■RC柱";
            // 
            // gridColm
            // 
            this.gridColm.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.gridColm.Location = new System.Drawing.Point(16, 48);
            this.gridColm.Name = "gridColm";
            this.gridColm.RowTemplate.Height = 21;
            this.gridColm.Size = new System.Drawing.Size(312, 152);
            this.gridColm.TabIndex = 1;
            this.gridColm.CellMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.gridColm_CellMouseClick);
            this.gridColm.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.gridColm_CellMouseDown);
            // 
            // lblColm
            // 
            this.lblColm.AutoSize = true;
            this.lblColm.Location = new System.Drawing.Point(16, 24);
            this.lblColm.Name = "lblColm";
            this.lblColm.Size = new System.Drawing.Size(239, 12);
            this.lblColm.TabIndex = 0;
            this.lblColm.Text = "鉄骨本柱と同じ扱いで接続処理などを行います。";
            // 
            // grpBeam
            // 
            this.grpBeam.Controls.Add(this.gridBeam);
            this.grpBeam.Controls.Add(this.lblBeam);
            this.grpBeam.Location = new System.Drawing.Point(8, 256);
            this.grpBeam.Name = "grpBeam";
            this.grpBeam.Size = new System.Drawing.Size(344, 224);
            this.grpBeam.TabIndex = 18;
            this.grpBeam.TabStop = false;
            this.grpBeam.Text = "■RC梁";
            // 
            // gridBeam
            // 
            this.gridBeam.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.gridBeam.Location = new System.Drawing.Point(16, 56);
            this.gridBeam.Name = "gridBeam";
            this.gridBeam.RowTemplate.Height = 21;
            this.gridBeam.Size = new System.Drawing.Size(312, 152);
            this.gridBeam.TabIndex = 1;
            this.gridBeam.CellMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.gridBeam_CellMouseClick);
            this.gridBeam.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.gridBeam_CellMouseDown);
            // 
            // lblBeam
            // 
            this.lblBeam.AutoSize = true;
            this.lblBeam.Location = new System.Drawing.Point(16, 24);
            this.lblBeam.Name = "lblBeam";
            this.lblBeam.Size = new System.Drawing.Size(241, 24);
            this.lblBeam.TabIndex = 0;
            this.lblBeam.Text = "[構造用途]判定し、鉄骨大梁・小梁と同じ扱いで\r\n接続処理などを行います。";
            // 
            // SetAnalysisOptionDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(360, 526);
            this.Controls.Add(this.grpBeam);
            this.Controls.Add(this.grpColm);
            this.Controls.Add(this.lblMsg);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SetAnalysisOptionDlg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "解析 オプション設定";
            this.Load += new System.EventHandler(this.SetAnalysisOptionDlg_Load);
            this.Shown += new System.EventHandler(this.SetAnalysisOptionDlg_Shown);
            this.grpColm.ResumeLayout(false);
            this.grpColm.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridColm)).EndInit();
            this.grpBeam.ResumeLayout(false);
            this.grpBeam.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridBeam)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label lblMsg;
        private System.Windows.Forms.GroupBox grpColm;
        private System.Windows.Forms.DataGridView gridColm;
        private System.Windows.Forms.Label lblColm;
        private System.Windows.Forms.GroupBox grpBeam;
        private System.Windows.Forms.DataGridView gridBeam;
        private System.Windows.Forms.Label lblBeam;
    }
}
