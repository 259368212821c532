/*
 * Edits the number of one MSN through a single text box, filled from msn.number by the constructor
 * after the controls are built and translated. On OK, checkData tests the text with
 * Common.IsValidMSN. A failure shows a message and leaves the dialog open with the text box
 * selected. A pass writes the number through Assign, sets DialogResult to OK and closes the form.
 * Cancel closes through its button's DialogResult and writes nothing.
 */
using System;
using System.Windows.Forms;
using ZalvoLix.PhoneAccess.Data;

namespace ZalvoLix.GUI
{
    /// <summary>
    /// Dialog for the number of one MSN. Charge count and last reset are kept as they are. It
    /// writes into the passed MSN only when OK succeeds.
    /// </summary>
    public class EditPrefMSN : Form
    {
        private System.ComponentModel.IContainer components;
        private FlowLayoutPanel flowLayoutPanel1;
        private Button buttonCancel;
        private Button buttonOK;
        private Label labelNumber;
        private TextBox textBoxNumber;

        MSN msn = null;

        protected override void Dispose(bool disposing)
        {
            // The container is disposed only on an explicit Dispose, not from a finalizer, and
            // only when one was created.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.labelNumber = new System.Windows.Forms.Label();
            this.textBoxNumber = new System.Windows.Forms.TextBox();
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
            this.flowLayoutPanel1.Size = new System.Drawing.Size(292, 49);
            this.flowLayoutPanel1.TabIndex = 3;
            // 
            // buttonCancel
            // 
            this.buttonCancel.AutoSize = true;
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(70, 23);
            this.buttonCancel.TabIndex = 2;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // buttonOK
            // 
            this.buttonOK.AutoSize = true;
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(70, 23);
            this.buttonOK.TabIndex = 1;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // labelNumber
            // 
            this.labelNumber.AutoSize = true;
            this.labelNumber.Location = new System.Drawing.Point(12, 12);
            this.labelNumber.Name = "labelNumber";
            this.labelNumber.Text = "Number";
            // 
            // textBoxNumber
            // 
            this.textBoxNumber.Location = new System.Drawing.Point(12, 28);
            this.textBoxNumber.Name = "textBoxNumber";
            this.textBoxNumber.Size = new System.Drawing.Size(268, 20);
            this.textBoxNumber.TabIndex = 0;
            // 
            // EditPrefMSN
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(292, 110);
            this.Controls.Add(this.textBoxNumber);
            this.Controls.Add(this.labelNumber);
            this.Controls.Add(this.flowLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EditPrefMSN";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "EditPrefMSN";
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public EditPrefMSN(MSN msn)
        {
            this.msn = msn;
            InitializeComponent();
            Localize();

            // Set after InitializeComponent, because textBoxNumber is created there.
            textBoxNumber.Text = msn.number;
        }

        private void Localize()
        {
            this.Text = Locale.Translate(Name);

            buttonOK.Text = Locale.Translate("buttonOK");
            buttonCancel.Text = Locale.Translate("buttonCancel");

            // Translation keys are "me_" plus the control name.
            labelNumber.Text = Locale.Translate("me_" + labelNumber.Name);
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            if (!checkData())
            {
                // No DialogResult is set, so the dialog stays open for a correction.
                return;
            }

            // Assign takes all three fields, so the MSN's current charge count and last reset are
            // passed back to it together with the new number.
            msn.Assign(textBoxNumber.Text, msn.chargeCount, msn.lastReset);

            this.DialogResult = DialogResult.OK;

            Close();
        }

        /// <summary>
        /// The number may hold phone digits only, up to the phone's MSN length; an empty number
        /// frees the MSN.
        /// </summary>
        private bool checkData()
        {
            if (!Common.IsValidMSN(textBoxNumber.Text))
            {
                // The translated text is a format string: {0} gets the allowed digit characters
                // and {1} the maximum MSN length from PhoneFinder.Phone.Limits.
                Common.InfoMessage(string.Format(Locale.Translate("me_invalidNumber"),
                    Common.ValidPhoneDigitsString,
                    PhoneAccess.PhoneFinder.Phone.Limits.maxMSNLength));
                // Select puts the cursor back in the box so the number can be corrected at once.
                textBoxNumber.Select();
                return false;
            }
            return true;
        }
    }
}
