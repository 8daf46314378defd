using System.Drawing;

namespace CreateSteelDetail
{
	partial class ChangeElementReferenceLevelDlg
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChangeElementReferenceLevelDlg));
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.chkChangeFlg = new System.Windows.Forms.CheckBox();
			this.txtLevelAlw = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.cmbLevel = new System.Windows.Forms.ComboBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.rdoColmTop = new System.Windows.Forms.RadioButton();
			this.rdoColmBot = new System.Windows.Forms.RadioButton();
			this.rdoColmAll = new System.Windows.Forms.RadioButton();
			this.label2 = new System.Windows.Forms.Label();
			this.chkBraceH = new System.Windows.Forms.CheckBox();
			this.chkBeam = new System.Windows.Forms.CheckBox();
			this.chkGirder = new System.Windows.Forms.CheckBox();
			this.chkPost = new System.Windows.Forms.CheckBox();
			this.chkColumn = new System.Windows.Forms.CheckBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.chkChangeFlg);
			this.groupBox1.Controls.Add(this.txtLevelAlw);
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.Controls.Add(this.cmbLevel);
			this.groupBox1.Location = new System.Drawing.Point(13, 13);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(370, 72);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "指定レベル";
			// 
			// chkChangeFlg
			// 
			this.chkChangeFlg.AutoSize = true;
			this.chkChangeFlg.Location = new System.Drawing.Point(208, 48);
			this.chkChangeFlg.Name = "chkChangeFlg";
			this.chkChangeFlg.Size = new System.Drawing.Size(134, 16);
			this.chkChangeFlg.TabIndex = 3;
			this.chkChangeFlg.Text = "指定レベルに強制変換";
			this.chkChangeFlg.UseVisualStyleBackColor = true;
			// 
			// txtLevelAlw
			// 
			this.txtLevelAlw.Location = new System.Drawing.Point(106, 45);
			this.txtLevelAlw.MaxLength = 6;
			this.txtLevelAlw.Name = "txtLevelAlw";
			this.txtLevelAlw.Size = new System.Drawing.Size(54, 19);
			this.txtLevelAlw.TabIndex = 2;
			this.txtLevelAlw.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtLevelAlw_KeyPress);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(8, 48);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(98, 12);
			this.label1.TabIndex = 1;
			this.label1.Text = "レベル丸め許容値：";
			// 
			// cmbLevel
			// 
			this.cmbLevel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbLevel.FormattingEnabled = true;
			this.cmbLevel.Location = new System.Drawing.Point(12, 18);
			this.cmbLevel.Name = "cmbLevel";
			this.cmbLevel.Size = new System.Drawing.Size(349, 20);
			this.cmbLevel.TabIndex = 0;
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.rdoColmTop);
			this.groupBox2.Controls.Add(this.rdoColmBot);
			this.groupBox2.Controls.Add(this.rdoColmAll);
			this.groupBox2.Controls.Add(this.label2);
			this.groupBox2.Controls.Add(this.chkBraceH);
			this.groupBox2.Controls.Add(this.chkBeam);
			this.groupBox2.Controls.Add(this.chkGirder);
			this.groupBox2.Controls.Add(this.chkPost);
			this.groupBox2.Controls.Add(this.chkColumn);
			this.groupBox2.Location = new System.Drawing.Point(13, 91);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(370, 73);
			this.groupBox2.TabIndex = 1;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "対象部材";
			// 
			// rdoColmTop
			// 
			this.rdoColmTop.AutoSize = true;
			this.rdoColmTop.Location = new System.Drawing.Point(314, 19);
			this.rdoColmTop.Name = "rdoColmTop";
			this.rdoColmTop.Size = new System.Drawing.Size(47, 16);
			this.rdoColmTop.TabIndex = 8;
			this.rdoColmTop.TabStop = true;
			this.rdoColmTop.Text = "柱頭";
			this.rdoColmTop.UseVisualStyleBackColor = true;
			// 
			// rdoColmBot
			// 
			this.rdoColmBot.AutoSize = true;
			this.rdoColmBot.Location = new System.Drawing.Point(261, 19);
			this.rdoColmBot.Name = "rdoColmBot";
			this.rdoColmBot.Size = new System.Drawing.Size(47, 16);
			this.rdoColmBot.TabIndex = 7;
			this.rdoColmBot.TabStop = true;
			this.rdoColmBot.Text = "柱脚";
			this.rdoColmBot.UseVisualStyleBackColor = true;
			// 
			// rdoColmAll
			// 
			this.rdoColmAll.AutoSize = true;
			this.rdoColmAll.Location = new System.Drawing.Point(208, 19);
			this.rdoColmAll.Name = "rdoColmAll";
			this.rdoColmAll.Size = new System.Drawing.Size(47, 16);
			this.rdoColmAll.TabIndex = 6;
			this.rdoColmAll.TabStop = true;
			this.rdoColmAll.Text = "両端";
			this.rdoColmAll.UseVisualStyleBackColor = true;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(135, 21);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(71, 12);
			this.label2.TabIndex = 5;
			this.label2.Text = "柱対象端部：";
			// 
			// chkBraceH
			// 
			this.chkBraceH.AutoSize = true;
			this.chkBraceH.Location = new System.Drawing.Point(122, 44);
			this.chkBraceH.Name = "chkBraceH";
			this.chkBraceH.Size = new System.Drawing.Size(85, 16);
			this.chkBraceH.TabIndex = 4;
			this.chkBraceH.Text = "水平ブレース";
			this.chkBraceH.UseVisualStyleBackColor = true;
			// 
			// chkBeam
			// 
			this.chkBeam.AutoSize = true;
			this.chkBeam.Location = new System.Drawing.Point(67, 44);
			this.chkBeam.Name = "chkBeam";
			this.chkBeam.Size = new System.Drawing.Size(48, 16);
			this.chkBeam.TabIndex = 3;
			this.chkBeam.Text = "小梁";
			this.chkBeam.UseVisualStyleBackColor = true;
			// 
			// chkGirder
			// 
			this.chkGirder.AutoSize = true;
			this.chkGirder.Location = new System.Drawing.Point(12, 44);
			this.chkGirder.Name = "chkGirder";
			this.chkGirder.Size = new System.Drawing.Size(48, 16);
			this.chkGirder.TabIndex = 2;
			this.chkGirder.Text = "大梁";
			this.chkGirder.UseVisualStyleBackColor = true;
			// 
			// chkPost
			// 
			this.chkPost.AutoSize = true;
			this.chkPost.Location = new System.Drawing.Point(67, 20);
			this.chkPost.Name = "chkPost";
			this.chkPost.Size = new System.Drawing.Size(48, 16);
			this.chkPost.TabIndex = 1;
			this.chkPost.Text = "間柱";
			this.chkPost.UseVisualStyleBackColor = true;
			// 
			// chkColumn
			// 
			this.chkColumn.AutoSize = true;
			this.chkColumn.Location = new System.Drawing.Point(12, 20);
			this.chkColumn.Name = "chkColumn";
			this.chkColumn.Size = new System.Drawing.Size(48, 16);
			this.chkColumn.TabIndex = 0;
			this.chkColumn.Text = "本柱";
			this.chkColumn.UseVisualStyleBackColor = true;
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(56, 174);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(120, 23);
			this.btnOK.TabIndex = 2;
			this.btnOK.Text = "OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(205, 174);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(120, 23);
			this.btnCancel.TabIndex = 3;
			this.btnCancel.Text = "キャンセル";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// ChangeElementReferenceLevelDlg
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(395, 209);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.groupBox1);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "ChangeElementReferenceLevelDlg";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "部材 参照レベル調整";
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.ComboBox cmbLevel;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.CheckBox chkBraceH;
		private System.Windows.Forms.CheckBox chkBeam;
		private System.Windows.Forms.CheckBox chkGirder;
		private System.Windows.Forms.CheckBox chkPost;
		private System.Windows.Forms.CheckBox chkColumn;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.TextBox txtLevelAlw;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.CheckBox chkChangeFlg;
		private System.Windows.Forms.RadioButton rdoColmTop;
		private System.Windows.Forms.RadioButton rdoColmBot;
		private System.Windows.Forms.RadioButton rdoColmAll;
		private System.Windows.Forms.Label label2;
	}
}
