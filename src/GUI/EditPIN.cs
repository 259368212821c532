/*
 * Takes the current PIN in the constructor and, on OK, checks two fields in order. The current-PIN
 * entry must equal it exactly, and then the new PIN must pass Common.IsValidPIN. newPIN is set and
 * the dialog closes with DialogResult.OK only when both checks pass. Cancel leaves newPIN null.
 */
using System;
using System.Windows.Forms;

namespace ZalvoLix.GUI
{
    /// <summary>
    /// Dialog for changing the barred numbers PIN. The current PIN must be entered and match;
    /// after OK, newPIN holds the new one.
    /// </summary>
    public class EditPIN : Form
    {
        private FlowLayoutPanel flowLayoutPanel1;
        private Button buttonCancel;
        private Button buttonOK;
        private Label labelCurrentPIN;
        private TextBox textBoxCurrentPIN;
        private Label labelNewPIN;
        private TextBox textBoxNewPIN;

        string pin;
        /// <summary>
        /// Stays null unless OK succeeds, so read it only after ShowDialog returns DialogResult.OK.
        /// </summary>
        public string newPIN;

        private void InitializeComponent()
        {
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.labelCurrentPIN = new System.Windows.Forms.Label();
            this.textBoxCurrentPIN = new System.Windows.Forms.TextBox();
            this.labelNewPIN = new System.Windows.Forms.Label();
            this.textBoxNewPIN = new System.Windows.Forms.TextBox();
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
            this.flowLayoutPanel1.TabIndex = 2;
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
            // labelCurrentPIN
            // 
            this.labelCurrentPIN.AutoSize = true;
            this.labelCurrentPIN.Location = new System.Drawing.Point(12, 12);
            this.labelCurrentPIN.Name = "labelCurrentPIN";
            this.labelCurrentPIN.Text = "CurrentPIN";
            // 
            // textBoxCurrentPIN
            // 
            this.textBoxCurrentPIN.Location = new System.Drawing.Point(12, 28);
            this.textBoxCurrentPIN.Name = "textBoxCurrentPIN";
            this.textBoxCurrentPIN.Size = new System.Drawing.Size(268, 20);
            this.textBoxCurrentPIN.TabIndex = 0;
            this.textBoxCurrentPIN.UseSystemPasswordChar = true;
            // 
            // labelNewPIN
            // 
            this.labelNewPIN.AutoSize = true;
            this.labelNewPIN.Location = new System.Drawing.Point(12, 61);
            this.labelNewPIN.Name = "labelNewPIN";
            this.labelNewPIN.Text = "NewPIN";
            // 
            // textBoxNewPIN
            // 
            this.textBoxNewPIN.Location = new System.Drawing.Point(12, 77);
            this.textBoxNewPIN.Name = "textBoxNewPIN";
            this.textBoxNewPIN.Size = new System.Drawing.Size(268, 20);
            this.textBoxNewPIN.TabIndex = 1;
            // 
            // EditPIN
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(292, 160);
            this.Controls.Add(this.textBoxNewPIN);
            this.Controls.Add(this.labelNewPIN);
            this.Controls.Add(this.textBoxCurrentPIN);
            this.Controls.Add(this.labelCurrentPIN);
            this.Controls.Add(this.flowLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EditPIN";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "EditPIN";
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public EditPIN(string pin)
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

            Control[] listOfControls = {
                labelCurrentPIN,
                labelNewPIN
            };

            foreach (Control c in listOfControls)
            {
                // Translation keys are "epin_" plus the control name.
                c.Text = Locale.Translate("epin_" + c.Name);
            }
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // A field that fails its check is named to the user and the dialog stays open.
            if (textBoxCurrentPIN.Text != pin)
            {
                Common.WarningMessage(this.Text,
                    String.Format(Locale.Translate("epin_wrongPIN"), labelCurrentPIN.Text));
                textBoxCurrentPIN.Focus();
                return;
            }
            // The new PIN is checked only after the current one matches, so a wrong current PIN is
            // reported first even when the new PIN is also invalid.
            if (!Common.IsValidPIN(textBoxNewPIN.Text))
            {
                Common.WarningMessage(this.Text,
                    String.Format(Locale.Translate("epin_invalidPIN"), labelNewPIN.Text));
                textBoxNewPIN.Focus();
                return;
            }

            // Stored exactly as typed, without trimming.
            newPIN = textBoxNewPIN.Text;

            this.DialogResult = DialogResult.OK;
            Close();
        }
    }
}
