/*
 * Shows a dialog listing which updates are available (the add-in, the main program, or both),
 * offers a button that opens a notice file, and records whether the user asked not to see the
 * pop-up again. The constructor reads a base location from an INI file in the assembly directory,
 * builds the notice path from it, and composes the message. The Load handler checks that path
 * through App.client and hides the notice button when the path is empty or the request throws.
 * IsNonPopUp starts false and changes only when OK is clicked, so closing the window any other way
 * leaves it false.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;
using CreateSteelDetail.Properties;
using RvCommon;

namespace CreateSteelDetail
{
    public class UpdateMessageBox : Form
    {
        private IContainer components;
        private Button btnInfo;
        private Button btnOK;
        private Label lblMsg;
        private CheckBox chkPopup;
        private Label label1;

        /// <summary>
        /// お知らせファイルのURL
        /// </summary>
        public string StrInfoFile { get; set; }

        /// <summary>
        /// 通知をしない
        /// </summary>
        public bool IsNonPopUp { get; set; }

        /// <summary>
        /// UpdateMessageBoxクラスのコンストラクタ
        /// </summary>
        public UpdateMessageBox(bool bAddins, bool bTon, string sAssemblyDir)
        {
            InitializeComponent();

            this.IsNonPopUp = false;

            // お知らせファイルのパスを取得
            var strServerPath = string.Format(Resources.ADDINS_UPDATE_INFO_SERVER, Resources.ADDINS_REVIT_VERSION, Resources.ADDINS_REVIT_VERSION_TON);
            var strUrlPathInfo = Path.Combine(sAssemblyDir, Resources.ADDINS_UPDATE_INI);
            var strFixDirUrl = string.Empty;

            // If the INI file is missing, strFixDirUrl stays empty, StrInfoFile becomes empty, and
            // the Load handler hides the notice button.
            if (!string.IsNullOrEmpty(strUrlPathInfo) && File.Exists(strUrlPathInfo))
            {
                var temp = new StringBuilder(1024);
                // Reads key FixDirUrl from section Setting, defaulting to empty, into a buffer of
                // 1024 characters.
                RvIniFile.NativeMethods.GetPrivateProfileString("Setting", "FixDirUrl", "", temp, (uint)temp.Capacity, strUrlPathInfo);
                strFixDirUrl = temp.ToString();
            }

            if (string.IsNullOrEmpty(strFixDirUrl))
            {
                this.StrInfoFile = string.Empty;
            }
            else
            {
                this.StrInfoFile = Path.Combine(strFixDirUrl, strServerPath);
            }

            StringBuilder strMsg = new StringBuilder();
            strMsg.AppendFormat("オンラインアップデートの更新ファイルが存在します。\n" +
                                                "以下のアップデートを実行してください。\n\n");

            // With only one item listed, this adds an extra blank line above it. With both items,
            // the header is followed directly by the first item.
            if (bAddins == false || bTon == false)
            {
                strMsg.AppendFormat("\n");
            }

            if (bAddins == true)
            {                
                strMsg.AppendFormat("・「すけるTON for Revit」アドイン\n" +
                                                    "　※Revitを終了してから更新してください。\n");                                                    
            }
            // Puts a blank line between the two items only when both are listed.
            if (bAddins & bTon)
            {
                strMsg.AppendFormat("\n");
            }
            if (bTon == true)
            {
                strMsg.AppendFormat("・「すけるTON for Revit」本体\n" +
                                                    "　※「すけるTON for Revit」本体を終了してから更新してください。");
            }

            this.lblMsg.Text = strMsg.ToString();
        }

        private void UpdateMessageBox_Load(object sender,EventArgs e)
        {
            var bEnableInfo = true;

            if (string.IsNullOrEmpty(this.StrInfoFile))
            {
                bEnableInfo = false;
            }
            else
            {
                // ネットにつながらない場合はボタンを表示しない
                try
                {
                    // When App.client is null, no request is made and the button stays visible.
                    if (App.client != null)
                    {
                        // Reading task.Result blocks the UI thread until the request finishes. A
                        // failure is rethrown as an exception and caught below. The stream is
                        // closed at once because it only serves as a reachability check.
                        using (var task = App.client.GetStreamAsync(this.StrInfoFile))
                        {
                            if (task != null && task.Result != null)
                            {
                                task.Result.Close();
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    bEnableInfo = false;
                }
            }

            if (bEnableInfo == false)
            {
                // This only ever hides the button; it never shows it.
                this.btnInfo.Visible = bEnableInfo;
            }
        }

        private void btnInfo_Click(object sender, EventArgs e)
        {
            // The path is quoted, and shell execution opens it with the handler the system
            // associates with it.
            ProcessStartInfo psi = new()
            {
                FileName = "\"" + this.StrInfoFile + "\"",
                UseShellExecute = true
            };
            _ = Process.Start(psi);
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            this.IsNonPopUp = this.chkPopup.Checked;

            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The constructor replaces the lblMsg text set here after this method runs.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(UpdateMessageBox));
            this.btnInfo = new Button();
            this.btnOK = new Button();
            this.lblMsg = new Label();
            this.chkPopup = new CheckBox();
            this.label1 = new Label();
            this.SuspendLayout();
            // 
            // btnInfo
            // 
            this.btnInfo.Font = new Font("ＭＳ ゴシック", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.btnInfo.Location = new Point(344, 112);
            this.btnInfo.Name = "btnInfo";
            this.btnInfo.Size = new Size(88, 25);
            this.btnInfo.TabIndex = 3;
            this.btnInfo.Text = "お知らせ";
            this.btnInfo.UseVisualStyleBackColor = true;
            this.btnInfo.Click += new EventHandler(this.btnInfo_Click);
            // 
            // btnOK
            // 
            this.btnOK.Font = new Font("ＭＳ ゴシック", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.btnOK.Location = new Point(344, 144);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(88, 25);
            this.btnOK.TabIndex = 4;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            // 
            // lblMsg
            // 
            this.lblMsg.AutoSize = true;
            this.lblMsg.Font = new Font("MS UI Gothic", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.lblMsg.Location = new Point(16, 16);
            this.lblMsg.Name = "lblMsg";
            this.lblMsg.Size = new Size(314, 96);
            this.lblMsg.TabIndex = 0;
            this.lblMsg.Text = "オンラインアップデートの更新ファイルが存在します。\r\n以下のアップデートを実行してください。\r\n\r\n・「すけるTON for Revit」アドイン\r\n　※Revitを終了してから更新してください。\r\n\r\n・「すけるTON for Revit」本体\r\n　※「すけるTON for Revit」本体を終了してから更新してください。";
            // 
            // chkPopup
            // 
            this.chkPopup.AutoSize = true;
            this.chkPopup.Location = new Point(16, 136);
            this.chkPopup.Name = "chkPopup";
            this.chkPopup.Size = new Size(119, 16);
            this.chkPopup.TabIndex = 1;
            this.chkPopup.Text = "次回から表示しない";
            this.chkPopup.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(32, 152);
            this.label1.Name = "label1";
            this.label1.Size = new Size(241, 12);
            this.label1.TabIndex = 2;
            this.label1.Text = "※表示設定は[バージョン履歴確認]より行えます。";
            // 
            // UpdateMessageBox
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(442, 178);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.chkPopup);
            this.Controls.Add(this.lblMsg);
            this.Controls.Add(this.btnInfo);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "UpdateMessageBox";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "[すけるTON for Revit]アップデート情報";
            this.Load += new EventHandler(this.UpdateMessageBox_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
