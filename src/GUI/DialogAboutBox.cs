/*
 * A fixed-size modal dialog that shows the application name in bold, a version line and a
 * trademark line, with a single Close button. The constructor fills the labels from Common and
 * Locale after InitializeComponent and Localize run, so these texts replace the designer's. Close
 * is both the Accept and the Cancel button, so Enter and Escape both close with
 * DialogResult.Cancel.
 */
using System;
using System.Windows.Forms;

namespace ZalvoLix.GUI
{
    /// <summary>
    /// Shows the program name, its version and build, and the trademark.
    /// </summary>
    public class DialogAboutBox : Form
    {
        private System.ComponentModel.IContainer components;
        private FlowLayoutPanel flowLayoutPanel1;
        private Button buttonClose;
        private Label labelProgramName;
        private Label labelVersion;
        private Label labelTrademark;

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
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.buttonClose = new System.Windows.Forms.Button();
            this.labelProgramName = new System.Windows.Forms.Label();
            this.labelVersion = new System.Windows.Forms.Label();
            this.labelTrademark = new System.Windows.Forms.Label();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.Controls.Add(this.buttonClose);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Padding = new System.Windows.Forms.Padding(5, 10, 5, 10);
            this.flowLayoutPanel1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.flowLayoutPanel1.Size = new System.Drawing.Size(292, 49);
            this.flowLayoutPanel1.TabIndex = 1;
            // 
            // buttonClose
            // 
            this.buttonClose.AutoSize = true;
            this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(70, 23);
            this.buttonClose.TabIndex = 0;
            this.buttonClose.Text = "Close";
            this.buttonClose.UseVisualStyleBackColor = true;
            // 
            // labelProgramName
            // 
            this.labelProgramName.AutoSize = true;
            this.labelProgramName.Font = new System.Drawing.Font(this.Font, System.Drawing.FontStyle.Bold);
            this.labelProgramName.Location = new System.Drawing.Point(12, 12);
            this.labelProgramName.Name = "labelProgramName";
            this.labelProgramName.TabIndex = 2;
            // 
            // labelVersion
            // 
            this.labelVersion.AutoSize = true;
            this.labelVersion.Location = new System.Drawing.Point(12, 40);
            this.labelVersion.Name = "labelVersion";
            this.labelVersion.TabIndex = 3;
            // 
            // labelTrademark
            // 
            this.labelTrademark.AutoSize = true;
            this.labelTrademark.Location = new System.Drawing.Point(12, 64);
            this.labelTrademark.Name = "labelTrademark";
            this.labelTrademark.TabIndex = 4;
            // 
            // DialogAboutBox
            // 
            this.AcceptButton = this.buttonClose;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonClose;
            this.ClientSize = new System.Drawing.Size(292, 139);
            this.Controls.Add(this.labelTrademark);
            this.Controls.Add(this.labelVersion);
            this.Controls.Add(this.labelProgramName);
            this.Controls.Add(this.flowLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DialogAboutBox";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "DialogAboutBox";
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public DialogAboutBox()
        {
            InitializeComponent();
            Localize();

            labelProgramName.Text = Common.GetAppName();
            // The "ab_version0" translation is a format string whose {0} receives the version and
            // build text.
            labelVersion.Text = string.Format(Locale.Translate("ab_version0"), Common.GetAppVersionAndBuildNumber());
            labelTrademark.Text = Common.GetTrademark();
        }

        private void Localize()
        {
            // The title uses the form's Name, "DialogAboutBox", as its key.
            this.Text = Locale.Translate(Name);

            buttonClose.Text = Locale.Translate("buttonClose");
        }
    }
}
