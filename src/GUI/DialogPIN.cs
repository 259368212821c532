/*
 * Holds the expected PIN passed to the constructor and compares it with the text typed into a
 * masked box. buttonOK has no designer DialogResult, so the click handler is the only path that
 * closes the dialog with OK.
 */
using System;
using System.Windows.Forms;

namespace ZalvoLix.GUI
{
    /// <summary>
    /// Asks for the PIN before the barred numbers are written. OK closes the dialog with
    /// DialogResult.OK only when the entry matches; a wrong PIN is refused and the dialog stays
    /// open.
    /// </summary>
    public class DialogPIN : Form
    {
        private FlowLayoutPanel flowLayoutPanel1;
        private Button buttonCancel;
        private Button buttonOK;
        private Label labelPIN;
        private TextBox textBoxPIN;

        string pin;

        private void InitializeComponent()
        {
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.labelPIN = new System.Windows.Forms.Label();
            this.textBoxPIN = new System.Windows.Forms.TextBox();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.Controls.Add(this.buttonCancel);
            this.flowLayoutPanel1.Controls.Add(this.buttonOK);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Padding = new System.Windows.Forms.Padding(5, 10, 5, 10);
            this.flowLayoutPanel1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.flowLayoutPanel1.TabIndex = 1;
            // 
            // buttonCancel
            // 
            this.buttonCancel.AutoSize = true;
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(70, 23);
            this.buttonCancel.TabIndex = 1;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // buttonOK
            // 
            this.buttonOK.AutoSize = true;
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(70, 23);
            this.buttonOK.TabIndex = 0;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // labelPIN
            // 
            this.labelPIN.AutoSize = true;
            this.labelPIN.Location = new System.Drawing.Point(12, 12);
            this.labelPIN.Name = "labelPIN";
            this.labelPIN.Text = "PIN";
            // 
            // textBoxPIN
            // 
            this.textBoxPIN.Location = new System.Drawing.Point(12, 28);
            this.textBoxPIN.Name = "textBoxPIN";
            this.textBoxPIN.Size = new System.Drawing.Size(268, 20);
            this.textBoxPIN.TabIndex = 0;
            this.textBoxPIN.UseSystemPasswordChar = true;
            // 
            // DialogPIN
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(292, 110);
            this.Controls.Add(this.textBoxPIN);
            this.Controls.Add(this.labelPIN);
            this.Controls.Add(this.flowLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DialogPIN";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "DialogPIN";
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public DialogPIN(string pin)
        {
            this.pin = pin;
            InitializeComponent();
            Localize();
        }

        private void Localize()
        {
            this.Text = Locale.Translate(Name);

            buttonOK.Text = Locale.Translate("buttonOK");
            buttonCancel.Text = Locale.Translate("buttonCancel");

            // Translation key is "dpin_" plus the control name.
            labelPIN.Text = Locale.Translate("dpin_" + labelPIN.Name);
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // The comparison is exact and case-sensitive, with no trimming. On a mismatch the
            // warning uses the dialog's translated caption as its title and the label text as {0}
            // of "dpin_wrongPIN", and the typed entry is left in place.
            if (textBoxPIN.Text != pin)
            {
                Common.WarningMessage(this.Text,
                    String.Format(Locale.Translate("dpin_wrongPIN"), labelPIN.Text));
                textBoxPIN.Focus();
                return;
            }

            this.DialogResult = DialogResult.OK;
            Close();
        }
    }
}
