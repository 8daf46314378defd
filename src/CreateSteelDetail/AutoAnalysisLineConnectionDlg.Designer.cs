namespace CreateSteelDetail
{
    partial class AutoAnalysisLineConnectionDlg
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
            this.lblTarget = new System.Windows.Forms.Label();
            this.lblHoriz = new System.Windows.Forms.Label();
            this.lblVert = new System.Windows.Forms.Label();
            this.chkColm = new System.Windows.Forms.CheckBox();
            this.txtAlwHorizC = new System.Windows.Forms.TextBox();
            this.txtAlwVertC = new System.Windows.Forms.TextBox();
            this.chkPost = new System.Windows.Forms.CheckBox();
            this.txtAlwHorizP = new System.Windows.Forms.TextBox();
            this.txtAlwVertP = new System.Windows.Forms.TextBox();
            this.chkGirder = new System.Windows.Forms.CheckBox();
            this.txtAlwHorizG = new System.Windows.Forms.TextBox();
            this.txtAlwVertG = new System.Windows.Forms.TextBox();
            this.chkBeam = new System.Windows.Forms.CheckBox();
            this.txtAlwHorizB = new System.Windows.Forms.TextBox();
            this.txtAlwVertB = new System.Windows.Forms.TextBox();
            this.chkBrace = new System.Windows.Forms.CheckBox();
            this.txtAlwHorizV = new System.Windows.Forms.TextBox();
            this.txtAlwVertV = new System.Windows.Forms.TextBox();
            this.chkGirderToBeam = new System.Windows.Forms.CheckBox();
            this.lblAlwEdge = new System.Windows.Forms.Label();
            this.txtAlwEdge = new System.Windows.Forms.TextBox();
            this.lblGirderSnapAlw = new System.Windows.Forms.Label();
            this.txtGirderSnapAlw = new System.Windows.Forms.TextBox();
            this.lblGirderParallelAngle = new System.Windows.Forms.Label();
            this.txtGirderParallelAngle = new System.Windows.Forms.TextBox();
            this.lblNotConnectLeng = new System.Windows.Forms.Label();
            this.txtNotConnectLeng = new System.Windows.Forms.TextBox();
            this.lblRetryCnt = new System.Windows.Forms.Label();
            this.txtRetryCnt = new System.Windows.Forms.TextBox();
            this.chkAutoDetect = new System.Windows.Forms.CheckBox();
            this.chkFirstTimeAll = new System.Windows.Forms.CheckBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblTarget
            // 
            this.lblTarget.AutoSize = true;
            this.lblTarget.Location = new System.Drawing.Point(12, 12);
            this.lblTarget.Name = "lblTarget";
            this.lblTarget.Size = new System.Drawing.Size(60, 12);
            this.lblTarget.TabIndex = 0;
            this.lblTarget.Text = "接続対象";
            // 
            // lblHoriz
            // 
            this.lblHoriz.AutoSize = true;
            this.lblHoriz.Location = new System.Drawing.Point(140, 12);
            this.lblHoriz.Name = "lblHoriz";
            this.lblHoriz.Size = new System.Drawing.Size(90, 12);
            this.lblHoriz.TabIndex = 1;
            this.lblHoriz.Text = "水平許容値(mm)";
            // 
            // lblVert
            // 
            this.lblVert.AutoSize = true;
            this.lblVert.Location = new System.Drawing.Point(240, 12);
            this.lblVert.Name = "lblVert";
            this.lblVert.Size = new System.Drawing.Size(90, 12);
            this.lblVert.TabIndex = 2;
            this.lblVert.Text = "垂直許容値(mm)";
            // 
            // chkColm
            // 
            this.chkColm.AutoSize = true;
            this.chkColm.Location = new System.Drawing.Point(12, 36);
            this.chkColm.Name = "chkColm";
            this.chkColm.Size = new System.Drawing.Size(100, 16);
            this.chkColm.TabIndex = 3;
            this.chkColm.Text = "本柱";
            this.chkColm.UseVisualStyleBackColor = true;
            // 
            // txtAlwHorizC
            // 
            this.txtAlwHorizC.Location = new System.Drawing.Point(140, 34);
            this.txtAlwHorizC.Name = "txtAlwHorizC";
            this.txtAlwHorizC.Size = new System.Drawing.Size(80, 19);
            this.txtAlwHorizC.TabIndex = 4;
            this.txtAlwHorizC.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // txtAlwVertC
            // 
            this.txtAlwVertC.Location = new System.Drawing.Point(240, 34);
            this.txtAlwVertC.Name = "txtAlwVertC";
            this.txtAlwVertC.Size = new System.Drawing.Size(80, 19);
            this.txtAlwVertC.TabIndex = 5;
            this.txtAlwVertC.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // chkPost
            // 
            this.chkPost.AutoSize = true;
            this.chkPost.Location = new System.Drawing.Point(12, 64);
            this.chkPost.Name = "chkPost";
            this.chkPost.Size = new System.Drawing.Size(100, 16);
            this.chkPost.TabIndex = 6;
            this.chkPost.Text = "間柱";
            this.chkPost.UseVisualStyleBackColor = true;
            // 
            // txtAlwHorizP
            // 
            this.txtAlwHorizP.Location = new System.Drawing.Point(140, 62);
            this.txtAlwHorizP.Name = "txtAlwHorizP";
            this.txtAlwHorizP.Size = new System.Drawing.Size(80, 19);
            this.txtAlwHorizP.TabIndex = 7;
            this.txtAlwHorizP.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // txtAlwVertP
            // 
            this.txtAlwVertP.Location = new System.Drawing.Point(240, 62);
            this.txtAlwVertP.Name = "txtAlwVertP";
            this.txtAlwVertP.Size = new System.Drawing.Size(80, 19);
            this.txtAlwVertP.TabIndex = 8;
            this.txtAlwVertP.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // chkGirder
            // 
            this.chkGirder.AutoSize = true;
            this.chkGirder.Location = new System.Drawing.Point(12, 92);
            this.chkGirder.Name = "chkGirder";
            this.chkGirder.Size = new System.Drawing.Size(100, 16);
            this.chkGirder.TabIndex = 9;
            this.chkGirder.Text = "大梁";
            this.chkGirder.UseVisualStyleBackColor = true;
            // 
            // txtAlwHorizG
            // 
            this.txtAlwHorizG.Location = new System.Drawing.Point(140, 90);
            this.txtAlwHorizG.Name = "txtAlwHorizG";
            this.txtAlwHorizG.Size = new System.Drawing.Size(80, 19);
            this.txtAlwHorizG.TabIndex = 10;
            this.txtAlwHorizG.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // txtAlwVertG
            // 
            this.txtAlwVertG.Location = new System.Drawing.Point(240, 90);
            this.txtAlwVertG.Name = "txtAlwVertG";
            this.txtAlwVertG.Size = new System.Drawing.Size(80, 19);
            this.txtAlwVertG.TabIndex = 11;
            this.txtAlwVertG.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // chkBeam
            // 
            this.chkBeam.AutoSize = true;
            this.chkBeam.Location = new System.Drawing.Point(12, 120);
            this.chkBeam.Name = "chkBeam";
            this.chkBeam.Size = new System.Drawing.Size(100, 16);
            this.chkBeam.TabIndex = 12;
            this.chkBeam.Text = "小梁";
            this.chkBeam.UseVisualStyleBackColor = true;
            // 
            // txtAlwHorizB
            // 
            this.txtAlwHorizB.Location = new System.Drawing.Point(140, 118);
            this.txtAlwHorizB.Name = "txtAlwHorizB";
            this.txtAlwHorizB.Size = new System.Drawing.Size(80, 19);
            this.txtAlwHorizB.TabIndex = 13;
            this.txtAlwHorizB.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // txtAlwVertB
            // 
            this.txtAlwVertB.Location = new System.Drawing.Point(240, 118);
            this.txtAlwVertB.Name = "txtAlwVertB";
            this.txtAlwVertB.Size = new System.Drawing.Size(80, 19);
            this.txtAlwVertB.TabIndex = 14;
            this.txtAlwVertB.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // chkBrace
            // 
            this.chkBrace.AutoSize = true;
            this.chkBrace.Location = new System.Drawing.Point(12, 148);
            this.chkBrace.Name = "chkBrace";
            this.chkBrace.Size = new System.Drawing.Size(100, 16);
            this.chkBrace.TabIndex = 15;
            this.chkBrace.Text = "ブレース";
            this.chkBrace.UseVisualStyleBackColor = true;
            // 
            // txtAlwHorizV
            // 
            this.txtAlwHorizV.Location = new System.Drawing.Point(140, 146);
            this.txtAlwHorizV.Name = "txtAlwHorizV";
            this.txtAlwHorizV.Size = new System.Drawing.Size(80, 19);
            this.txtAlwHorizV.TabIndex = 16;
            this.txtAlwHorizV.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // txtAlwVertV
            // 
            this.txtAlwVertV.Location = new System.Drawing.Point(240, 146);
            this.txtAlwVertV.Name = "txtAlwVertV";
            this.txtAlwVertV.Size = new System.Drawing.Size(80, 19);
            this.txtAlwVertV.TabIndex = 17;
            this.txtAlwVertV.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // chkGirderToBeam
            // 
            this.chkGirderToBeam.AutoSize = true;
            this.chkGirderToBeam.Location = new System.Drawing.Point(12, 176);
            this.chkGirderToBeam.Name = "chkGirderToBeam";
            this.chkGirderToBeam.Size = new System.Drawing.Size(200, 16);
            this.chkGirderToBeam.TabIndex = 18;
            this.chkGirderToBeam.Text = "大梁の端部を小梁に接続する";
            this.chkGirderToBeam.UseVisualStyleBackColor = true;
            // 
            // lblAlwEdge
            // 
            this.lblAlwEdge.AutoSize = true;
            this.lblAlwEdge.Location = new System.Drawing.Point(12, 207);
            this.lblAlwEdge.Name = "lblAlwEdge";
            this.lblAlwEdge.Size = new System.Drawing.Size(160, 12);
            this.lblAlwEdge.TabIndex = 19;
            this.lblAlwEdge.Text = "ブレーススナップ許容値(mm)";
            // 
            // txtAlwEdge
            // 
            this.txtAlwEdge.Location = new System.Drawing.Point(240, 204);
            this.txtAlwEdge.Name = "txtAlwEdge";
            this.txtAlwEdge.Size = new System.Drawing.Size(80, 19);
            this.txtAlwEdge.TabIndex = 20;
            this.txtAlwEdge.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // lblGirderSnapAlw
            // 
            this.lblGirderSnapAlw.AutoSize = true;
            this.lblGirderSnapAlw.Location = new System.Drawing.Point(12, 235);
            this.lblGirderSnapAlw.Name = "lblGirderSnapAlw";
            this.lblGirderSnapAlw.Size = new System.Drawing.Size(160, 12);
            this.lblGirderSnapAlw.TabIndex = 21;
            this.lblGirderSnapAlw.Text = "梁柱頭スナップ許容値(mm)";
            // 
            // txtGirderSnapAlw
            // 
            this.txtGirderSnapAlw.Location = new System.Drawing.Point(240, 232);
            this.txtGirderSnapAlw.Name = "txtGirderSnapAlw";
            this.txtGirderSnapAlw.Size = new System.Drawing.Size(80, 19);
            this.txtGirderSnapAlw.TabIndex = 22;
            this.txtGirderSnapAlw.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // lblGirderParallelAngle
            // 
            this.lblGirderParallelAngle.AutoSize = true;
            this.lblGirderParallelAngle.Location = new System.Drawing.Point(12, 263);
            this.lblGirderParallelAngle.Name = "lblGirderParallelAngle";
            this.lblGirderParallelAngle.Size = new System.Drawing.Size(160, 12);
            this.lblGirderParallelAngle.TabIndex = 23;
            this.lblGirderParallelAngle.Text = "梁同方向角度(度)";
            // 
            // txtGirderParallelAngle
            // 
            this.txtGirderParallelAngle.Location = new System.Drawing.Point(240, 260);
            this.txtGirderParallelAngle.Name = "txtGirderParallelAngle";
            this.txtGirderParallelAngle.Size = new System.Drawing.Size(80, 19);
            this.txtGirderParallelAngle.TabIndex = 24;
            this.txtGirderParallelAngle.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // lblNotConnectLeng
            // 
            this.lblNotConnectLeng.AutoSize = true;
            this.lblNotConnectLeng.Location = new System.Drawing.Point(12, 291);
            this.lblNotConnectLeng.Name = "lblNotConnectLeng";
            this.lblNotConnectLeng.Size = new System.Drawing.Size(160, 12);
            this.lblNotConnectLeng.TabIndex = 25;
            this.lblNotConnectLeng.Text = "未接続判定許容値(mm)";
            // 
            // txtNotConnectLeng
            // 
            this.txtNotConnectLeng.Location = new System.Drawing.Point(240, 288);
            this.txtNotConnectLeng.Name = "txtNotConnectLeng";
            this.txtNotConnectLeng.Size = new System.Drawing.Size(80, 19);
            this.txtNotConnectLeng.TabIndex = 26;
            this.txtNotConnectLeng.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // lblRetryCnt
            // 
            this.lblRetryCnt.AutoSize = true;
            this.lblRetryCnt.Location = new System.Drawing.Point(12, 319);
            this.lblRetryCnt.Name = "lblRetryCnt";
            this.lblRetryCnt.Size = new System.Drawing.Size(160, 12);
            this.lblRetryCnt.TabIndex = 27;
            this.lblRetryCnt.Text = "繰り返し処理回数";
            // 
            // txtRetryCnt
            // 
            this.txtRetryCnt.Location = new System.Drawing.Point(240, 316);
            this.txtRetryCnt.Name = "txtRetryCnt";
            this.txtRetryCnt.Size = new System.Drawing.Size(80, 19);
            this.txtRetryCnt.TabIndex = 28;
            this.txtRetryCnt.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // chkAutoDetect
            // 
            this.chkAutoDetect.AutoSize = true;
            this.chkAutoDetect.Location = new System.Drawing.Point(12, 346);
            this.chkAutoDetect.Name = "chkAutoDetect";
            this.chkAutoDetect.Size = new System.Drawing.Size(220, 16);
            this.chkAutoDetect.TabIndex = 29;
            this.chkAutoDetect.Text = "接続前に解析モデルを再作成する";
            this.chkAutoDetect.UseVisualStyleBackColor = true;
            // 
            // chkFirstTimeAll
            // 
            this.chkFirstTimeAll.AutoSize = true;
            this.chkFirstTimeAll.Location = new System.Drawing.Point(12, 370);
            this.chkFirstTimeAll.Name = "chkFirstTimeAll";
            this.chkFirstTimeAll.Size = new System.Drawing.Size(220, 16);
            this.chkFirstTimeAll.TabIndex = 30;
            this.chkFirstTimeAll.Text = "初回は全部材を対象にする";
            this.chkFirstTimeAll.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(60, 400);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(100, 23);
            this.btnOK.TabIndex = 31;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(176, 400);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(100, 23);
            this.btnCancel.TabIndex = 32;
            this.btnCancel.Text = "キャンセル";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // AutoAnalysisLineConnectionDlg
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(336, 435);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.chkFirstTimeAll);
            this.Controls.Add(this.chkAutoDetect);
            this.Controls.Add(this.txtRetryCnt);
            this.Controls.Add(this.lblRetryCnt);
            this.Controls.Add(this.txtNotConnectLeng);
            this.Controls.Add(this.lblNotConnectLeng);
            this.Controls.Add(this.txtGirderParallelAngle);
            this.Controls.Add(this.lblGirderParallelAngle);
            this.Controls.Add(this.txtGirderSnapAlw);
            this.Controls.Add(this.lblGirderSnapAlw);
            this.Controls.Add(this.txtAlwEdge);
            this.Controls.Add(this.lblAlwEdge);
            this.Controls.Add(this.chkGirderToBeam);
            this.Controls.Add(this.txtAlwVertV);
            this.Controls.Add(this.txtAlwHorizV);
            this.Controls.Add(this.chkBrace);
            this.Controls.Add(this.txtAlwVertB);
            this.Controls.Add(this.txtAlwHorizB);
            this.Controls.Add(this.chkBeam);
            this.Controls.Add(this.txtAlwVertG);
            this.Controls.Add(this.txtAlwHorizG);
            this.Controls.Add(this.chkGirder);
            this.Controls.Add(this.txtAlwVertP);
            this.Controls.Add(this.txtAlwHorizP);
            this.Controls.Add(this.chkPost);
            this.Controls.Add(this.txtAlwVertC);
            this.Controls.Add(this.txtAlwHorizC);
            this.Controls.Add(this.chkColm);
            this.Controls.Add(this.lblVert);
            this.Controls.Add(this.lblHoriz);
            this.Controls.Add(this.lblTarget);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AutoAnalysisLineConnectionDlg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "解析 自動接続";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblTarget;
        private System.Windows.Forms.Label lblHoriz;
        private System.Windows.Forms.Label lblVert;
        private System.Windows.Forms.CheckBox chkColm;
        private System.Windows.Forms.TextBox txtAlwHorizC;
        private System.Windows.Forms.TextBox txtAlwVertC;
        private System.Windows.Forms.CheckBox chkPost;
        private System.Windows.Forms.TextBox txtAlwHorizP;
        private System.Windows.Forms.TextBox txtAlwVertP;
        private System.Windows.Forms.CheckBox chkGirder;
        private System.Windows.Forms.TextBox txtAlwHorizG;
        private System.Windows.Forms.TextBox txtAlwVertG;
        private System.Windows.Forms.CheckBox chkBeam;
        private System.Windows.Forms.TextBox txtAlwHorizB;
        private System.Windows.Forms.TextBox txtAlwVertB;
        private System.Windows.Forms.CheckBox chkBrace;
        private System.Windows.Forms.TextBox txtAlwHorizV;
        private System.Windows.Forms.TextBox txtAlwVertV;
        private System.Windows.Forms.CheckBox chkGirderToBeam;
        private System.Windows.Forms.Label lblAlwEdge;
        private System.Windows.Forms.TextBox txtAlwEdge;
        private System.Windows.Forms.Label lblGirderSnapAlw;
        private System.Windows.Forms.TextBox txtGirderSnapAlw;
        private System.Windows.Forms.Label lblGirderParallelAngle;
        private System.Windows.Forms.TextBox txtGirderParallelAngle;
        private System.Windows.Forms.Label lblNotConnectLeng;
        private System.Windows.Forms.TextBox txtNotConnectLeng;
        private System.Windows.Forms.Label lblRetryCnt;
        private System.Windows.Forms.TextBox txtRetryCnt;
        private System.Windows.Forms.CheckBox chkAutoDetect;
        private System.Windows.Forms.CheckBox chkFirstTimeAll;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
    }
}
