namespace CreateSteelDetail
{
    partial class SetAnalysisReleaseTypeDlg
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
            this.lblStart = new System.Windows.Forms.Label();
            this.lblEnd = new System.Windows.Forms.Label();
            this.chkGirder = new System.Windows.Forms.CheckBox();
            this.cmbGirderStart = new System.Windows.Forms.ComboBox();
            this.cmbGirderEnd = new System.Windows.Forms.ComboBox();
            this.chkBeam = new System.Windows.Forms.CheckBox();
            this.cmbBeam = new System.Windows.Forms.ComboBox();
            this.chkPost = new System.Windows.Forms.CheckBox();
            this.cmbPostStart = new System.Windows.Forms.ComboBox();
            this.cmbPostEnd = new System.Windows.Forms.ComboBox();
            this.chkCanti = new System.Windows.Forms.CheckBox();
            this.cmbCantiStart = new System.Windows.Forms.ComboBox();
            this.cmbCantiEnd = new System.Windows.Forms.ComboBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblStart
            // 
            this.lblStart.AutoSize = true;
            this.lblStart.Location = new System.Drawing.Point(120, 12);
            this.lblStart.Name = "lblStart";
            this.lblStart.Size = new System.Drawing.Size(29, 12);
            this.lblStart.TabIndex = 0;
            this.lblStart.Text = "始端";
            // 
            // lblEnd
            // 
            this.lblEnd.AutoSize = true;
            this.lblEnd.Location = new System.Drawing.Point(236, 12);
            this.lblEnd.Name = "lblEnd";
            this.lblEnd.Size = new System.Drawing.Size(29, 12);
            this.lblEnd.TabIndex = 1;
            this.lblEnd.Text = "終端";
            // 
            // chkGirder
            // 
            this.chkGirder.AutoSize = true;
            this.chkGirder.Location = new System.Drawing.Point(12, 34);
            this.chkGirder.Name = "chkGirder";
            this.chkGirder.Size = new System.Drawing.Size(96, 16);
            this.chkGirder.TabIndex = 2;
            this.chkGirder.Text = "大梁";
            this.chkGirder.UseVisualStyleBackColor = true;
            // 
            // cmbGirderStart
            // 
            this.cmbGirderStart.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbGirderStart.FormattingEnabled = true;
            this.cmbGirderStart.Items.AddRange(new object[] {
            "剛接合",
            "ピン接合",
            "溶接接合"});
            this.cmbGirderStart.Location = new System.Drawing.Point(120, 32);
            this.cmbGirderStart.Name = "cmbGirderStart";
            this.cmbGirderStart.Size = new System.Drawing.Size(100, 20);
            this.cmbGirderStart.TabIndex = 3;
            // 
            // cmbGirderEnd
            // 
            this.cmbGirderEnd.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbGirderEnd.FormattingEnabled = true;
            this.cmbGirderEnd.Items.AddRange(new object[] {
            "剛接合",
            "ピン接合",
            "溶接接合"});
            this.cmbGirderEnd.Location = new System.Drawing.Point(236, 32);
            this.cmbGirderEnd.Name = "cmbGirderEnd";
            this.cmbGirderEnd.Size = new System.Drawing.Size(100, 20);
            this.cmbGirderEnd.TabIndex = 4;
            // 
            // chkBeam
            // 
            this.chkBeam.AutoSize = true;
            this.chkBeam.Location = new System.Drawing.Point(12, 64);
            this.chkBeam.Name = "chkBeam";
            this.chkBeam.Size = new System.Drawing.Size(96, 16);
            this.chkBeam.TabIndex = 5;
            this.chkBeam.Text = "小梁(両端)";
            this.chkBeam.UseVisualStyleBackColor = true;
            // 
            // cmbBeam
            // 
            this.cmbBeam.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbBeam.FormattingEnabled = true;
            this.cmbBeam.Items.AddRange(new object[] {
            "剛接合",
            "ピン接合"});
            this.cmbBeam.Location = new System.Drawing.Point(120, 62);
            this.cmbBeam.Name = "cmbBeam";
            this.cmbBeam.Size = new System.Drawing.Size(100, 20);
            this.cmbBeam.TabIndex = 6;
            // 
            // chkPost
            // 
            this.chkPost.AutoSize = true;
            this.chkPost.Location = new System.Drawing.Point(12, 94);
            this.chkPost.Name = "chkPost";
            this.chkPost.Size = new System.Drawing.Size(96, 16);
            this.chkPost.TabIndex = 7;
            this.chkPost.Text = "間柱";
            this.chkPost.UseVisualStyleBackColor = true;
            // 
            // cmbPostStart
            // 
            this.cmbPostStart.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbPostStart.FormattingEnabled = true;
            this.cmbPostStart.Items.AddRange(new object[] {
            "剛接合",
            "ピン接合"});
            this.cmbPostStart.Location = new System.Drawing.Point(120, 92);
            this.cmbPostStart.Name = "cmbPostStart";
            this.cmbPostStart.Size = new System.Drawing.Size(100, 20);
            this.cmbPostStart.TabIndex = 8;
            // 
            // cmbPostEnd
            // 
            this.cmbPostEnd.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbPostEnd.FormattingEnabled = true;
            this.cmbPostEnd.Items.AddRange(new object[] {
            "剛接合",
            "ピン接合"});
            this.cmbPostEnd.Location = new System.Drawing.Point(236, 92);
            this.cmbPostEnd.Name = "cmbPostEnd";
            this.cmbPostEnd.Size = new System.Drawing.Size(100, 20);
            this.cmbPostEnd.TabIndex = 9;
            // 
            // chkCanti
            // 
            this.chkCanti.AutoSize = true;
            this.chkCanti.Location = new System.Drawing.Point(12, 124);
            this.chkCanti.Name = "chkCanti";
            this.chkCanti.Size = new System.Drawing.Size(96, 16);
            this.chkCanti.TabIndex = 10;
            this.chkCanti.Text = "片持ち梁";
            this.chkCanti.UseVisualStyleBackColor = true;
            // 
            // cmbCantiStart
            // 
            this.cmbCantiStart.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbCantiStart.FormattingEnabled = true;
            this.cmbCantiStart.Items.AddRange(new object[] {
            "剛接合",
            "ピン接合",
            "溶接接合"});
            this.cmbCantiStart.Location = new System.Drawing.Point(120, 122);
            this.cmbCantiStart.Name = "cmbCantiStart";
            this.cmbCantiStart.Size = new System.Drawing.Size(100, 20);
            this.cmbCantiStart.TabIndex = 11;
            // 
            // cmbCantiEnd
            // 
            this.cmbCantiEnd.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbCantiEnd.FormattingEnabled = true;
            this.cmbCantiEnd.Items.AddRange(new object[] {
            "剛接合",
            "ピン接合",
            "溶接接合"});
            this.cmbCantiEnd.Location = new System.Drawing.Point(236, 122);
            this.cmbCantiEnd.Name = "cmbCantiEnd";
            this.cmbCantiEnd.Size = new System.Drawing.Size(100, 20);
            this.cmbCantiEnd.TabIndex = 12;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(62, 160);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(100, 23);
            this.btnOK.TabIndex = 13;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(178, 160);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(100, 23);
            this.btnCancel.TabIndex = 14;
            this.btnCancel.Text = "キャンセル";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // SetAnalysisReleaseTypeDlg
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(352, 195);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.cmbCantiEnd);
            this.Controls.Add(this.cmbCantiStart);
            this.Controls.Add(this.chkCanti);
            this.Controls.Add(this.cmbPostEnd);
            this.Controls.Add(this.cmbPostStart);
            this.Controls.Add(this.chkPost);
            this.Controls.Add(this.cmbBeam);
            this.Controls.Add(this.chkBeam);
            this.Controls.Add(this.cmbGirderEnd);
            this.Controls.Add(this.cmbGirderStart);
            this.Controls.Add(this.chkGirder);
            this.Controls.Add(this.lblEnd);
            this.Controls.Add(this.lblStart);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SetAnalysisReleaseTypeDlg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "解析 端部設定";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblStart;
        private System.Windows.Forms.Label lblEnd;
        private System.Windows.Forms.CheckBox chkGirder;
        private System.Windows.Forms.ComboBox cmbGirderStart;
        private System.Windows.Forms.ComboBox cmbGirderEnd;
        private System.Windows.Forms.CheckBox chkBeam;
        private System.Windows.Forms.ComboBox cmbBeam;
        private System.Windows.Forms.CheckBox chkPost;
        private System.Windows.Forms.ComboBox cmbPostStart;
        private System.Windows.Forms.ComboBox cmbPostEnd;
        private System.Windows.Forms.CheckBox chkCanti;
        private System.Windows.Forms.ComboBox cmbCantiStart;
        private System.Windows.Forms.ComboBox cmbCantiEnd;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
    }
}
