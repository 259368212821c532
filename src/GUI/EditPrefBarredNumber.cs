/*
 * Asks for one phone number in a modal dialog. The constructor stores the incoming number and
 * shows it. buttonOK_Click checks the text, copies it into the public number field and closes with
 * OK. After Cancel, number still holds the value that was passed in.
 */
using System;
using System.Windows.Forms;

namespace ZalvoLix.GUI
{
    /// <summary>
    /// Dialog for one allowed or disallowed number. After OK, number holds the entry; an empty
    /// number frees the slot.
    /// </summary>
    public class EditPrefBarredNumber : Form
    {
        private FlowLayoutPanel flowLayoutPanel1;
        private Button buttonCancel;
        private Button buttonOK;
        private Label labelNumber;
        private TextBox textBoxNumber;

        /// <summary>
        /// The caller reads the result here after ShowDialog. It changes only when OK passes the
        /// check.
        /// </summary>
        public string number;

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
            // EditPrefBarredNumber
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
            this.Name = "EditPrefBarredNumber";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "EditPrefBarredNumber";
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public EditPrefBarredNumber(string number)
        {
            this.number = number;
            InitializeComponent();
            Localize();

            textBoxNumber.Text = number;
        }

        private void Localize()
        {
            this.Text = Locale.Translate(Name);

            buttonOK.Text = Locale.Translate("buttonOK");
            buttonCancel.Text = Locale.Translate("buttonCancel");

            // Translation key is "ebn_" plus the control name.
            labelNumber.Text = Locale.Translate("ebn_" + labelNumber.Name);
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // An empty number passes the check and frees the slot.
            if (!Common.IsValidPhoneNumber(textBoxNumber.Text))
            {
                // The translated message takes the translated label text as {0}, so the warning
                // names the field.
                Common.WarningMessage(this.Text,
                    String.Format(Locale.Translate("ebn_invalidNumber"), labelNumber.Text));
                textBoxNumber.Focus();
                return;
            }

            number = textBoxNumber.Text;

            this.DialogResult = DialogResult.OK;
            Close();
        }
    }
}
