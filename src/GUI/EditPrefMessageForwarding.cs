/*
 * Edits a MessageForwardingPerMSN through three controls: a check box for active, a text box for
 * the target extension, and a number from 0 to 255 for the group call. The constructor stores the
 * object, builds and translates the controls, and then loads the values. On OK the target is
 * tested with Common.IsValidPhoneNumber. A failure warns the user and keeps the dialog open. A
 * pass writes all three values through Assign, sets DialogResult to OK and closes the form. Cancel
 * closes the form and writes nothing.
 */
using System;
using System.Windows.Forms;

using ZalvoLix.PhoneAccess.Data;

namespace ZalvoLix.GUI
{
    /// <summary>
    /// Dialog for the message forwarding of one MSN: active, target extension and group call. It
    /// writes into the passed object only when OK succeeds.
    /// </summary>
    public class EditPrefMessageForwarding : Form
    {
        private FlowLayoutPanel flowLayoutPanel1;
        private Button buttonCancel;
        private Button buttonOK;
        private CheckBox checkBoxActive;
        private Label labelTarget;
        private TextBox textBoxTarget;
        private Label labelGroupCall;
        private NumericUpDown numericGroupCall;

        MessageForwardingPerMSN config = null;

        private void InitializeComponent()
        {
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.checkBoxActive = new System.Windows.Forms.CheckBox();
            this.labelTarget = new System.Windows.Forms.Label();
            this.textBoxTarget = new System.Windows.Forms.TextBox();
            this.labelGroupCall = new System.Windows.Forms.Label();
            this.numericGroupCall = new System.Windows.Forms.NumericUpDown();
            this.flowLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericGroupCall)).BeginInit();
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
            this.flowLayoutPanel1.TabIndex = 3;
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
            // checkBoxActive
            // 
            this.checkBoxActive.AutoSize = true;
            this.checkBoxActive.Location = new System.Drawing.Point(12, 12);
            this.checkBoxActive.Name = "checkBoxActive";
            this.checkBoxActive.TabIndex = 0;
            this.checkBoxActive.Text = "Active";
            this.checkBoxActive.UseVisualStyleBackColor = true;
            // 
            // labelTarget
            // 
            this.labelTarget.AutoSize = true;
            this.labelTarget.Location = new System.Drawing.Point(12, 45);
            this.labelTarget.Name = "labelTarget";
            this.labelTarget.Text = "Target";
            // 
            // textBoxTarget
            // 
            this.textBoxTarget.Location = new System.Drawing.Point(12, 61);
            this.textBoxTarget.Name = "textBoxTarget";
            this.textBoxTarget.Size = new System.Drawing.Size(268, 20);
            this.textBoxTarget.TabIndex = 1;
            // 
            // labelGroupCall
            // 
            this.labelGroupCall.AutoSize = true;
            this.labelGroupCall.Location = new System.Drawing.Point(12, 94);
            this.labelGroupCall.Name = "labelGroupCall";
            this.labelGroupCall.Text = "GroupCall";
            // 
            // numericGroupCall
            // 
            this.numericGroupCall.Location = new System.Drawing.Point(12, 110);
            this.numericGroupCall.Maximum = 255;
            this.numericGroupCall.Name = "numericGroupCall";
            this.numericGroupCall.Size = new System.Drawing.Size(268, 20);
            this.numericGroupCall.TabIndex = 2;
            // 
            // EditPrefMessageForwarding
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(292, 195);
            this.Controls.Add(this.numericGroupCall);
            this.Controls.Add(this.labelGroupCall);
            this.Controls.Add(this.textBoxTarget);
            this.Controls.Add(this.labelTarget);
            this.Controls.Add(this.checkBoxActive);
            this.Controls.Add(this.flowLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EditPrefMessageForwarding";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "EditPrefMessageForwarding";
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericGroupCall)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public EditPrefMessageForwarding(MessageForwardingPerMSN config)
        {
            this.config = config;
            InitializeComponent();
            Localize();

            // The group call is stored in one byte on the phone.
            checkBoxActive.Checked = config.active;
            textBoxTarget.Text = config.targetExtension;
            // Maximum is 255 and the default Minimum is 0, so a stored group call outside one byte
            // would make the Value setter throw.
            numericGroupCall.Value = config.groupCall;
        }

        private void Localize()
        {
            this.Text = Locale.Translate(Name);

            buttonOK.Text = Locale.Translate("buttonOK");
            buttonCancel.Text = Locale.Translate("buttonCancel");

            Control[] listOfControls = {
                checkBoxActive,
                labelTarget,
                labelGroupCall
            };

            // For example, labelGroupCall is looked up as "emf_labelGroupCall".
            foreach (Control c in listOfControls)
            {
                // Translation keys are "emf_" plus the control name.
                c.Text = Locale.Translate("emf_" + c.Name);
            }
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // The target must be a valid phone number (an empty one passes); otherwise it is
            // named to the user and the dialog stays open.
            if (!Common.IsValidPhoneNumber(textBoxTarget.Text))
            {
                // The warning's title is the translated dialog title, and {0} receives the
                // translated label, so the message uses the same word as the form.
                Common.WarningMessage(this.Text,
                    String.Format(Locale.Translate("emf_invalidNumber"), labelTarget.Text));
                // Focus returns to the target box so the entry can be corrected straight away.
                textBoxTarget.Focus();
                return;
            }

            // With the default of no decimal places the group call is a whole number from 0 to
            // 255, so the cast to int loses nothing.
            config.Assign(checkBoxActive.Checked, textBoxTarget.Text, (int)numericGroupCall.Value);

            this.DialogResult = DialogResult.OK;
            Close();
        }
    }
}
