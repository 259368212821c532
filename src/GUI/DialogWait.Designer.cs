namespace ZalvoLix.GUI
{
	partial class DialogWait
	{
		private System.ComponentModel.IContainer components = null;
		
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
			this.labelLog = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// labelLog
			// 
			this.labelLog.Dock = System.Windows.Forms.DockStyle.Fill;
			this.labelLog.Location = new System.Drawing.Point(0, 0);
			this.labelLog.Name = "labelLog";
			this.labelLog.Size = new System.Drawing.Size(292, 123);
			this.labelLog.TabIndex = 1;
			this.labelLog.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// DialogWait
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(292, 123);
			this.Controls.Add(this.labelLog);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.Name = "DialogWait";
			this.ShowIcon = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "ProgressWindow";
			this.ResumeLayout(false);
		}
		
		private System.Windows.Forms.Label labelLog;
	}
}
