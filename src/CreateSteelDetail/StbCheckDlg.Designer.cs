using RvCommon;
using System;
using System.Windows.Forms;
using RvGeom;

namespace CreateSteelDetail
{
    public class StbCheckDlg : Form
    {
        /// <summary>
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public enum ResultStatusValue
        {
            Result_NONE = 0,
            Result_OK,
            Result_CANCEL
        }

        public ResultStatusValue ResultStatus { get; set; }
        public string OutputPath { get; set; }
        public double LengChk1 { get; set; }
        public double LengChk2 { get; set; }
        public double NumChk1 { get; set; }
        public double NumChk2 { get; set; }
        public bool IsSingleCSV { get; set; }
        public bool IsMaterialCSV { get; set; }
        public bool IsExceptionCSV { get; set; }
        public bool IsCreateDetailCSV { get; set; }

        public StbCheckDlg(string sInitPath, double dLen1, double dLen2, double dNum1, double dNum2,
            bool bSingleCSV, bool bMaterialCSV, bool bExceptionCSV, bool bCreateDetailCSV)
        {
            InitializeComponent();

            OutputPath = sInitPath;
            LengChk1 = dLen1;
            LengChk2 = dLen2;
            NumChk1 = dNum1;
            NumChk2 = dNum2;
            IsSingleCSV = bSingleCSV;
            IsMaterialCSV = bMaterialCSV;
            IsExceptionCSV = bExceptionCSV;
            IsCreateDetailCSV = bCreateDetailCSV;
            ResultStatus = ResultStatusValue.Result_NONE;
        }

        private void StbCheckDlg_Load(object sender, EventArgs e)
        {
            this.txtOutPath.Text = OutputPath;

            this.txtLen1.Text = LengChk1.ToString("0.##");
            this.txtLen2.Text = LengChk2.ToString("0.##");
            this.txtNum1.Text = NumChk1.ToString("0.##");
            this.txtNum2.Text = NumChk2.ToString("0.##");
            this.chkSingle.Checked = IsSingleCSV;
            this.chkMaterial.Checked = IsMaterialCSV;
            this.chkException.Checked = IsExceptionCSV;
            this.chkCreateDetail.Checked = IsCreateDetailCSV;
        }

        private void btnOutPath_Click(object sender, EventArgs e)
        {
            string sInit = this.txtOutPath.Text;

            RvFolderBrowserDialog dlg = new RvFolderBrowserDialog("比較チェック表の保存先を選択してください。", sInit, false);
            if (dlg.ShowDialog(this) == DialogResult.OK)
                this.txtOutPath.Text = dlg.SelectFolder;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            OutputPath = this.txtOutPath.Text;

            if (false == (this.chkSingle.Checked || this.chkMaterial.Checked || this.chkException.Checked))
            {
                RvMessageBox.Error("作成する比較チェック表にチェックを入れてください。");
                return;
            }

            IsSingleCSV = this.chkSingle.Checked;
            IsMaterialCSV = this.chkMaterial.Checked;
            IsExceptionCSV = this.chkException.Checked;

            double dWork;

            if (false == GetAlwValue(this.txtLen1, out dWork))
                return;
            LengChk1 = dWork;

            if (false == GetAlwValue(this.txtLen2, out dWork))
                return;
            LengChk2 = dWork;

            if (RvGeomFuncs.CompareDouble(LengChk1, LengChk2) >= 0)
            {
                RvMessageBox.Error("[○判定:誤差]の値は[×判定:誤差]の値より小さい数値を入力してください。");
                return;
            }

            if (false == GetAlwValue(this.txtNum1, out dWork))
                return;
            NumChk1 = dWork;

            if (false == GetAlwValue(this.txtNum2, out dWork))
                return;
            NumChk2 = dWork;

            if (RvGeomFuncs.CompareDouble(NumChk1, NumChk2) >= 0)
            {
                RvMessageBox.Error("[○判定:誤差]の値は[×判定:誤差]の値より小さい数値を入力してください。");
                return;
            }

            IsCreateDetailCSV = this.chkCreateDetail.Checked;

            ResultStatus = ResultStatusValue.Result_OK;
            this.Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            ResultStatus = ResultStatusValue.Result_CANCEL;
            this.Close();
        }

        private bool GetAlwValue(TextBox text, out double dAwl)
        {
            dAwl = 0.0;
            double dVal;

            string sVal = text.Text;

            if (0 == sVal.Length)
                sVal = "0";

            if (false == double.TryParse(sVal, out dVal))
            {
                RvMessageBox.Error("[判定値]に正しい数値を入力してください。");
                return false;
            }

            if ((RvGeomFuncs.CompareDouble(dVal, 100.0) > 0) || (RvGeomFuncs.CompareDouble(dVal, 0.0) < 0))
            {
                RvMessageBox.Error("[判定値]には0～100の数値を入力してください。");
                return false;
            }

            dAwl = dVal;
            return true;
        }


        private void txtLen1_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (false == RvCommonFuncs.CheckKeyPressNumbers(sender, e, false, false))
                e.Handled = true;
        }

        private void txtLen2_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (false == RvCommonFuncs.CheckKeyPressNumbers(sender, e, false, false))
                e.Handled = true;
        }

        private void txtNum1_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (false == RvCommonFuncs.CheckKeyPressNumbers(sender, e, false, false))
                e.Handled = true;
        }

        private void txtNum2_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (false == RvCommonFuncs.CheckKeyPressNumbers(sender, e, false, false))
                e.Handled = true;
        }

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージド リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StbCheckDlg));
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.txtOutPath = new System.Windows.Forms.TextBox();
            this.lblOutPath = new System.Windows.Forms.Label();
            this.btnOutPath = new System.Windows.Forms.Button();
            this.lblLen1 = new System.Windows.Forms.Label();
            this.lblLen1a = new System.Windows.Forms.Label();
            this.txtLen1 = new System.Windows.Forms.TextBox();
            this.txtLen2 = new System.Windows.Forms.TextBox();
            this.lblLen2a = new System.Windows.Forms.Label();
            this.lblLen2 = new System.Windows.Forms.Label();
            this.grpLen = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.lblNum2a = new System.Windows.Forms.Label();
            this.txtNum2 = new System.Windows.Forms.TextBox();
            this.lblNum2 = new System.Windows.Forms.Label();
            this.lblNum1a = new System.Windows.Forms.Label();
            this.txtNum1 = new System.Windows.Forms.TextBox();
            this.lblNum1 = new System.Windows.Forms.Label();
            this.chkSingle = new System.Windows.Forms.CheckBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.chkException = new System.Windows.Forms.CheckBox();
            this.chkMaterial = new System.Windows.Forms.CheckBox();
            this.chkCreateDetail = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.grpLen.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
            this.btnCancel.Location = new System.Drawing.Point(255, 277);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(120, 25);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "キャンセル";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            this.btnOK.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
            this.btnOK.Location = new System.Drawing.Point(90, 277);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(120, 25);
            this.btnOK.TabIndex = 3;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // txtOutPath
            // 
            this.txtOutPath.Location = new System.Drawing.Point(24, 40);
            this.txtOutPath.Name = "txtOutPath";
            this.txtOutPath.ReadOnly = true;
            this.txtOutPath.Size = new System.Drawing.Size(385, 19);
            this.txtOutPath.TabIndex = 0;
            // 
            // lblOutPath
            // 
            this.lblOutPath.AutoSize = true;
            this.lblOutPath.Location = new System.Drawing.Point(22, 23);
            this.lblOutPath.Name = "lblOutPath";
            this.lblOutPath.Size = new System.Drawing.Size(161, 12);
            this.lblOutPath.TabIndex = 0;
            this.lblOutPath.Text = "■ 比較チェック表(CSV)保存先：";
            // 
            // btnOutPath
            // 
            this.btnOutPath.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.btnOutPath.Location = new System.Drawing.Point(415, 35);
            this.btnOutPath.Name = "btnOutPath";
            this.btnOutPath.Size = new System.Drawing.Size(40, 27);
            this.btnOutPath.TabIndex = 1;
            this.btnOutPath.Text = "...";
            this.btnOutPath.UseVisualStyleBackColor = true;
            this.btnOutPath.Click += new System.EventHandler(this.btnOutPath_Click);
            // 
            // lblLen1
            // 
            this.lblLen1.AutoSize = true;
            this.lblLen1.Location = new System.Drawing.Point(6, 24);
            this.lblLen1.Name = "lblLen1";
            this.lblLen1.Size = new System.Drawing.Size(139, 12);
            this.lblLen1.TabIndex = 0;
            this.lblLen1.Text = "材長判定値  ○判定：誤差";
            // 
            // lblLen1a
            // 
            this.lblLen1a.AutoSize = true;
            this.lblLen1a.Location = new System.Drawing.Point(197, 24);
            this.lblLen1a.Name = "lblLen1a";
            this.lblLen1a.Size = new System.Drawing.Size(41, 12);
            this.lblLen1a.TabIndex = 2;
            this.lblLen1a.Text = "％以下";
            // 
            // txtLen1
            // 
            this.txtLen1.Location = new System.Drawing.Point(151, 21);
            this.txtLen1.Name = "txtLen1";
            this.txtLen1.Size = new System.Drawing.Size(40, 19);
            this.txtLen1.TabIndex = 1;
            this.txtLen1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtLen1_KeyPress);
            // 
            // txtLen2
            // 
            this.txtLen2.Location = new System.Drawing.Point(321, 21);
            this.txtLen2.Name = "txtLen2";
            this.txtLen2.Size = new System.Drawing.Size(40, 19);
            this.txtLen2.TabIndex = 4;
            this.txtLen2.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtLen2_KeyPress);
            // 
            // lblLen2a
            // 
            this.lblLen2a.AutoSize = true;
            this.lblLen2a.Location = new System.Drawing.Point(367, 24);
            this.lblLen2a.Name = "lblLen2a";
            this.lblLen2a.Size = new System.Drawing.Size(41, 12);
            this.lblLen2a.TabIndex = 5;
            this.lblLen2a.Text = "％以上";
            // 
            // lblLen2
            // 
            this.lblLen2.AutoSize = true;
            this.lblLen2.Location = new System.Drawing.Point(244, 24);
            this.lblLen2.Name = "lblLen2";
            this.lblLen2.Size = new System.Drawing.Size(71, 12);
            this.lblLen2.TabIndex = 3;
            this.lblLen2.Text = "×判定：誤差";
            // 
            // grpLen
            // 
            this.grpLen.Controls.Add(this.label2);
            this.grpLen.Controls.Add(this.label1);
            this.grpLen.Controls.Add(this.lblNum2a);
            this.grpLen.Controls.Add(this.txtNum2);
            this.grpLen.Controls.Add(this.lblLen2a);
            this.grpLen.Controls.Add(this.txtLen2);
            this.grpLen.Controls.Add(this.lblNum2);
            this.grpLen.Controls.Add(this.txtLen1);
            this.grpLen.Controls.Add(this.lblNum1a);
            this.grpLen.Controls.Add(this.txtNum1);
            this.grpLen.Controls.Add(this.lblLen1a);
            this.grpLen.Controls.Add(this.lblLen1);
            this.grpLen.Controls.Add(this.lblNum1);
            this.grpLen.Controls.Add(this.lblLen2);
            this.grpLen.Location = new System.Drawing.Point(16, 125);
            this.grpLen.Name = "grpLen";
            this.grpLen.Size = new System.Drawing.Size(439, 116);
            this.grpLen.TabIndex = 4;
            this.grpLen.TabStop = false;
            this.grpLen.Text = "■ 連携評価判定";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(74, 74);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(176, 12);
            this.label1.TabIndex = 12;
            this.label1.Text = "※ 上記以外は、△判定となります。";
            // 
            // lblNum2a
            // 
            this.lblNum2a.AutoSize = true;
            this.lblNum2a.Location = new System.Drawing.Point(367, 49);
            this.lblNum2a.Name = "lblNum2a";
            this.lblNum2a.Size = new System.Drawing.Size(41, 12);
            this.lblNum2a.TabIndex = 11;
            this.lblNum2a.Text = "％以上";
            // 
            // txtNum2
            // 
            this.txtNum2.Location = new System.Drawing.Point(321, 46);
            this.txtNum2.Name = "txtNum2";
            this.txtNum2.Size = new System.Drawing.Size(40, 19);
            this.txtNum2.TabIndex = 10;
            this.txtNum2.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtNum2_KeyPress);
            // 
            // lblNum2
            // 
            this.lblNum2.AutoSize = true;
            this.lblNum2.Location = new System.Drawing.Point(244, 49);
            this.lblNum2.Name = "lblNum2";
            this.lblNum2.Size = new System.Drawing.Size(71, 12);
            this.lblNum2.TabIndex = 9;
            this.lblNum2.Text = "×判定：誤差";
            // 
            // lblNum1a
            // 
            this.lblNum1a.AutoSize = true;
            this.lblNum1a.Location = new System.Drawing.Point(197, 49);
            this.lblNum1a.Name = "lblNum1a";
            this.lblNum1a.Size = new System.Drawing.Size(41, 12);
            this.lblNum1a.TabIndex = 8;
            this.lblNum1a.Text = "％以下";
            // 
            // txtNum1
            // 
            this.txtNum1.Location = new System.Drawing.Point(151, 46);
            this.txtNum1.Name = "txtNum1";
            this.txtNum1.Size = new System.Drawing.Size(40, 19);
            this.txtNum1.TabIndex = 7;
            this.txtNum1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtNum1_KeyPress);
            // 
            // lblNum1
            // 
            this.lblNum1.AutoSize = true;
            this.lblNum1.Location = new System.Drawing.Point(6, 49);
            this.lblNum1.Name = "lblNum1";
            this.lblNum1.Size = new System.Drawing.Size(139, 12);
            this.lblNum1.TabIndex = 6;
            this.lblNum1.Text = "員数判定値  ○判定：誤差";
            // 
            // chkSingle
            // 
            this.chkSingle.AutoSize = true;
            this.chkSingle.Location = new System.Drawing.Point(151, 20);
            this.chkSingle.Name = "chkSingle";
            this.chkSingle.Size = new System.Drawing.Size(115, 16);
            this.chkSingle.TabIndex = 1;
            this.chkSingle.Text = "単品比較チェック表";
            this.chkSingle.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.chkException);
            this.groupBox1.Controls.Add(this.chkMaterial);
            this.groupBox1.Controls.Add(this.chkSingle);
            this.groupBox1.Location = new System.Drawing.Point(16, 65);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(439, 48);
            this.groupBox1.TabIndex = 3;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "■ 作成する比較チェック表";
            // 
            // chkException
            // 
            this.chkException.AutoSize = true;
            this.chkException.Location = new System.Drawing.Point(294, 20);
            this.chkException.Name = "chkException";
            this.chkException.Size = new System.Drawing.Size(101, 16);
            this.chkException.TabIndex = 2;
            this.chkException.Text = "連携除外ファミリ";
            this.chkException.UseVisualStyleBackColor = true;
            // 
            // chkMaterial
            // 
            this.chkMaterial.AutoSize = true;
            this.chkMaterial.Location = new System.Drawing.Point(8, 20);
            this.chkMaterial.Name = "chkMaterial";
            this.chkMaterial.Size = new System.Drawing.Size(115, 16);
            this.chkMaterial.TabIndex = 0;
            this.chkMaterial.Text = "材料比較チェック表";
            this.chkMaterial.UseVisualStyleBackColor = true;
            // 
            // chkCreateDetail
            // 
            this.chkCreateDetail.AutoSize = true;
            this.chkCreateDetail.Location = new System.Drawing.Point(22, 247);
            this.chkCreateDetail.Name = "chkCreateDetail";
            this.chkCreateDetail.Size = new System.Drawing.Size(416, 16);
            this.chkCreateDetail.TabIndex = 2;
            this.chkCreateDetail.Text = "「鉄骨詳細自動生成」の終了時に対象ファイルと同フォルダに上記設定で作成する。";
            this.chkCreateDetail.UseVisualStyleBackColor = true;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(74, 93);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(285, 12);
            this.label2.TabIndex = 13;
            this.label2.Text = "※ 連携判定ファイル(*.judgelog)も保存先に出力されます。";
            // 
            // StbCheckDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(467, 315);
            this.Controls.Add(this.chkCreateDetail);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.grpLen);
            this.Controls.Add(this.txtOutPath);
            this.Controls.Add(this.lblOutPath);
            this.Controls.Add(this.btnOutPath);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "StbCheckDlg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "連携チェック表(CSV)出力";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.StbCheckDlg_Load);
            this.grpLen.ResumeLayout(false);
            this.grpLen.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.TextBox txtOutPath;
        private System.Windows.Forms.Label lblOutPath;
        private System.Windows.Forms.Button btnOutPath;
        private System.Windows.Forms.Label lblLen1;
        private System.Windows.Forms.Label lblLen1a;
        private Label lblLen2;
        private TextBox txtLen1;
        private TextBox txtLen2;
        private Label lblLen2a;
        private Label lblNum2;
        private GroupBox grpLen;
        private Label lblNum2a;
        private TextBox txtNum2;
        private Label lblNum1;
        private Label lblNum1a;
        private TextBox txtNum1;
        private CheckBox chkSingle;
        private Label label1;
        private GroupBox groupBox1;
        private CheckBox chkMaterial;
        private CheckBox chkCreateDetail;
        private CheckBox chkException;
        private Label label2;
    }
}
