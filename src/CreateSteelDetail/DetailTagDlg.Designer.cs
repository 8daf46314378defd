using RvCommon;

namespace CreateSteelDetail
{
    partial class DetailTagDlg
    {
        /// <summary>
        /// 必要なデザイン変数です。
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
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(DetailTagDlg));
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnLoad = new System.Windows.Forms.Button();
            this.gridTag = new System.Windows.Forms.DataGridView();
            this.txtDrawing = new System.Windows.Forms.TextBox();
            this.btnDefLoad = new System.Windows.Forms.Button();
            this.btnDefChg = new System.Windows.Forms.Button();
            this.lblDrawing = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.lblTagPath = new System.Windows.Forms.Label();
            this.txtTagPath = new System.Windows.Forms.TextBox();
            this.lblUserTag = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.gridTag)).BeginInit();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.btnCancel.Location = new System.Drawing.Point(480, 337);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(120, 25);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "キャンセル";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            this.btnOK.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.btnOK.Location = new System.Drawing.Point(347, 337);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(120, 25);
            this.btnOK.TabIndex = 4;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnLoad
            // 
            this.btnLoad.Location = new System.Drawing.Point(481, 82);
            this.btnLoad.Name = "btnLoad";
            this.btnLoad.Size = new System.Drawing.Size(119, 20);
            this.btnLoad.TabIndex = 2;
            this.btnLoad.Text = "ユーザータグ ロード";
            this.btnLoad.UseVisualStyleBackColor = true;
            this.btnLoad.Click += new System.EventHandler(this.btnLoad_Click);
            // 
            // gridTag
            // 
            this.gridTag.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.gridTag.Location = new System.Drawing.Point(16, 129);
            this.gridTag.Name = "gridTag";
            this.gridTag.RowTemplate.Height = 21;
            this.gridTag.Size = new System.Drawing.Size(584, 195);
            this.gridTag.TabIndex = 3;
            this.gridTag.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.gridTag_CellContentClick);
            this.gridTag.CellEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.gridTag_CellEnter);
            // 
            // txtDrawing
            // 
            this.txtDrawing.Location = new System.Drawing.Point(62, 10);
            this.txtDrawing.Name = "txtDrawing";
            this.txtDrawing.ReadOnly = true;
            this.txtDrawing.Size = new System.Drawing.Size(337, 19);
            this.txtDrawing.TabIndex = 0;
            this.txtDrawing.TabStop = false;
            // 
            // btnDefLoad
            // 
            this.btnDefLoad.Location = new System.Drawing.Point(506, 56);
            this.btnDefLoad.Name = "btnDefLoad";
            this.btnDefLoad.Size = new System.Drawing.Size(94, 20);
            this.btnDefLoad.TabIndex = 1;
            this.btnDefLoad.Text = "標準タグ ロード";
            this.btnDefLoad.UseVisualStyleBackColor = true;
            this.btnDefLoad.Click += new System.EventHandler(this.btnDefLoad_Click);
            // 
            // btnDefChg
            // 
            this.btnDefChg.Location = new System.Drawing.Point(481, 56);
            this.btnDefChg.Name = "btnDefChg";
            this.btnDefChg.Size = new System.Drawing.Size(24, 20);
            this.btnDefChg.TabIndex = 0;
            this.btnDefChg.Text = "…";
            this.btnDefChg.UseVisualStyleBackColor = true;
            this.btnDefChg.Click += new System.EventHandler(this.btnDefChg_Click);
            // 
            // lblDrawing
            // 
            this.lblDrawing.AutoSize = true;
            this.lblDrawing.Location = new System.Drawing.Point(12, 13);
            this.lblDrawing.Name = "lblDrawing";
            this.lblDrawing.Size = new System.Drawing.Size(49, 12);
            this.lblDrawing.TabIndex = 7;
            this.lblDrawing.Text = "ビュー名：";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 38);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(287, 12);
            this.label1.TabIndex = 8;
            this.label1.Text = "■１．標準タグ、またはユーザー作成タグをロードしてください。";
            // 
            // lblTagPath
            // 
            this.lblTagPath.AutoSize = true;
            this.lblTagPath.Location = new System.Drawing.Point(25, 59);
            this.lblTagPath.Name = "lblTagPath";
            this.lblTagPath.Size = new System.Drawing.Size(71, 12);
            this.lblTagPath.TabIndex = 9;
            this.lblTagPath.Text = "標準タグパス：";
            // 
            // txtTagPath
            // 
            this.txtTagPath.Location = new System.Drawing.Point(99, 57);
            this.txtTagPath.Name = "txtTagPath";
            this.txtTagPath.ReadOnly = true;
            this.txtTagPath.Size = new System.Drawing.Size(382, 19);
            this.txtTagPath.TabIndex = 10;
            this.txtTagPath.TabStop = false;
            // 
            // lblUserTag
            // 
            this.lblUserTag.AutoSize = true;
            this.lblUserTag.Location = new System.Drawing.Point(157, 86);
            this.lblUserTag.Name = "lblUserTag";
            this.lblUserTag.Size = new System.Drawing.Size(312, 12);
            this.lblUserTag.TabIndex = 11;
            this.lblUserTag.Text = "ユーザー作成のタグを使用する場合はこちらで選択してください。⇒";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(13, 111);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(415, 12);
            this.label2.TabIndex = 12;
            this.label2.Text = "■２．タグを作成する項目とタグファミリを選択し、[設定]ボタンで位置を入力してください。";
            // 
            // DetailTagDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(612, 372);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.lblUserTag);
            this.Controls.Add(this.txtTagPath);
            this.Controls.Add(this.lblTagPath);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lblDrawing);
            this.Controls.Add(this.btnDefChg);
            this.Controls.Add(this.btnDefLoad);
            this.Controls.Add(this.txtDrawing);
            this.Controls.Add(this.gridTag);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnLoad);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DetailTagDlg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "詳細部材 タグ";
            this.Load += new System.EventHandler(this.DetailTagDlg_Load);
            ((System.ComponentModel.ISupportInitialize)(this.gridTag)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnLoad;
        private System.Windows.Forms.DataGridView gridTag;
        private System.Windows.Forms.TextBox txtDrawing;
        private System.Windows.Forms.Button btnDefLoad;
        private System.Windows.Forms.Button btnDefChg;
        private System.Windows.Forms.Label lblDrawing;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label lblTagPath;
        private System.Windows.Forms.TextBox txtTagPath;
        private System.Windows.Forms.Label lblUserTag;
        private System.Windows.Forms.Label label2;
    }
}
