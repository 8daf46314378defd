namespace RvCommon
{
  partial class RvProgressBar
  {
    private System.ComponentModel.IContainer components = null;

    //リソース開放
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.prgMainBar = new System.Windows.Forms.ProgressBar();
      this.btnCancel = new System.Windows.Forms.Button();
      this.lblMessage = new System.Windows.Forms.Label();
      this.prgSubBar = new System.Windows.Forms.ProgressBar();
      this.SuspendLayout();
      //
      // prgMainBar
      //
      this.prgMainBar.Location = new System.Drawing.Point(12, 39);
      this.prgMainBar.Name = "prgMainBar";
      this.prgMainBar.Size = new System.Drawing.Size(402, 25);
      this.prgMainBar.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
      this.prgMainBar.TabIndex = 0;
      //
      // btnCancel
      //
      this.btnCancel.BackColor = System.Drawing.SystemColors.Control;
      this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.btnCancel.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
      this.btnCancel.ForeColor = System.Drawing.SystemColors.ControlText;
      this.btnCancel.Location = new System.Drawing.Point(162, 111);
      this.btnCancel.Name = "btnCancel";
      this.btnCancel.Size = new System.Drawing.Size(118, 23);
      this.btnCancel.TabIndex = 1;
      this.btnCancel.Text = "キャンセル";
      this.btnCancel.UseVisualStyleBackColor = true;
      this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
      //
      // lblMessage
      //
      this.lblMessage.AutoEllipsis = true;
      this.lblMessage.AutoSize = true;
      this.lblMessage.Location = new System.Drawing.Point(16, 9);
      this.lblMessage.Name = "lblMessage";
      this.lblMessage.Size = new System.Drawing.Size(0, 12);
      this.lblMessage.TabIndex = 2;
      //
      // prgSubBar
      //
      this.prgSubBar.Location = new System.Drawing.Point(12, 70);
      this.prgSubBar.Name = "prgSubBar";
      this.prgSubBar.Size = new System.Drawing.Size(402, 25);
      this.prgSubBar.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
      this.prgSubBar.TabIndex = 3;
      //
      // RvProgressBar
      //
      this.AcceptButton = this.btnCancel;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.btnCancel;
      this.ClientSize = new System.Drawing.Size(426, 142);
      this.Controls.Add(this.prgSubBar);
      this.Controls.Add(this.prgMainBar);
      this.Controls.Add(this.btnCancel);
      this.Controls.Add(this.lblMessage);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "RvProgressBar";
      this.ShowInTaskbar = false;
      this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "鉄骨詳細自動生成";
      this.TopMost = true;
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    internal System.Windows.Forms.ProgressBar prgMainBar;
    internal System.Windows.Forms.Button btnCancel;
    internal System.Windows.Forms.Label lblMessage;
    internal System.Windows.Forms.ProgressBar prgSubBar;
  }
}
