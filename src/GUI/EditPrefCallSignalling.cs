/*
 * Shows the melody, volume and increasing flag of a CallSignalling in two number fields and a
 * check box, and on OK copies them back through Assign. The constructor stores the object, builds
 * and translates the controls, and then loads the values. OK sets DialogResult and closes the
 * form. Cancel closes through its button's own DialogResult, and nothing is written.
 */
using System;
using System.Windows.Forms;

using ZalvoLix.PhoneAccess.Data;

namespace ZalvoLix.GUI
{
    /// <summary>
    /// Dialog for the ring settings of one MSN. It writes into the passed object only when OK is
    /// pressed.
    /// </summary>
    public class EditPrefCallSignalling : Form
    {
        private FlowLayoutPanel flowLayoutPanel1;
        private Button buttonCancel;
        private Button buttonOK;
        private Label labelMelody;
        private NumericUpDown numericMelody;
        private Label labelVolume;
        private NumericUpDown numericVolume;
        private CheckBox checkBoxIncreasing;

        /// <summary>
        /// The object given to the constructor; only buttonOK_Click writes to it.
        /// </summary>
        CallSignalling config = null;

        private void InitializeComponent()
        {
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.labelMelody = new System.Windows.Forms.Label();
            this.numericMelody = new System.Windows.Forms.NumericUpDown();
            this.labelVolume = new System.Windows.Forms.Label();
            this.numericVolume = new System.Windows.Forms.NumericUpDown();
            this.checkBoxIncreasing = new System.Windows.Forms.CheckBox();
            this.flowLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericMelody)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericVolume)).BeginInit();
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
            this.flowLayoutPanel1.TabIndex = 4;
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
            // labelMelody
            // 
            this.labelMelody.AutoSize = true;
            this.labelMelody.Location = new System.Drawing.Point(12, 12);
            this.labelMelody.Name = "labelMelody";
            this.labelMelody.Text = "Melody";
            // 
            // numericMelody
            // 
            this.numericMelody.Location = new System.Drawing.Point(12, 28);
            this.numericMelody.Maximum = 255;
            this.numericMelody.Name = "numericMelody";
            this.numericMelody.Size = new System.Drawing.Size(268, 20);
            this.numericMelody.TabIndex = 0;
            // 
            // labelVolume
            // 
            this.labelVolume.AutoSize = true;
            this.labelVolume.Location = new System.Drawing.Point(12, 61);
            this.labelVolume.Name = "labelVolume";
            this.labelVolume.Text = "Volume";
            // 
            // numericVolume
            // 
            this.numericVolume.Location = new System.Drawing.Point(12, 77);
            this.numericVolume.Maximum = 8;
            this.numericVolume.Name = "numericVolume";
            this.numericVolume.Size = new System.Drawing.Size(268, 20);
            this.numericVolume.TabIndex = 1;
            // 
            // checkBoxIncreasing
            // 
            this.checkBoxIncreasing.AutoSize = true;
            this.checkBoxIncreasing.Location = new System.Drawing.Point(12, 110);
            this.checkBoxIncreasing.Name = "checkBoxIncreasing";
            this.checkBoxIncreasing.TabIndex = 2;
            this.checkBoxIncreasing.Text = "Increasing";
            this.checkBoxIncreasing.UseVisualStyleBackColor = true;
            // 
            // EditPrefCallSignalling
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(292, 190);
            this.Controls.Add(this.checkBoxIncreasing);
            this.Controls.Add(this.numericVolume);
            this.Controls.Add(this.labelVolume);
            this.Controls.Add(this.numericMelody);
            this.Controls.Add(this.labelMelody);
            this.Controls.Add(this.flowLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EditPrefCallSignalling";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "EditPrefCallSignalling";
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericMelody)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericVolume)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public EditPrefCallSignalling(CallSignalling config)
        {
            this.config = config;
            // The controls exist only after InitializeComponent, so it must run before Localize
            // and before the values are loaded.
            InitializeComponent();
            Localize();

            // The melody is stored in one byte; the volume range is 0 to 8 (PhoneConfig maps
            // anything above 8 read from the phone to 4).
            numericMelody.Value = config.melody;
            // NumericUpDown.Value throws ArgumentOutOfRangeException outside Minimum to Maximum,
            // so a volume above 8 would stop the constructor here.
            numericVolume.Value = config.volume;
            checkBoxIncreasing.Checked = config.increasing;
        }

        private void Localize()
        {
            // Name was set to "EditPrefCallSignalling" in InitializeComponent, so the form name is
            // also the title's translation key.
            this.Text = Locale.Translate(Name);

            buttonOK.Text = Locale.Translate("buttonOK");
            buttonCancel.Text = Locale.Translate("buttonCancel");

            Control[] listOfControls = {
                labelMelody,
                labelVolume,
                checkBoxIncreasing
            };

            foreach (Control c in listOfControls)
            {
                // Translation keys are "ecs_" plus the control name.
                c.Text = Locale.Translate("ecs_" + c.Name);
            }
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // Both numbers are bounded by their controls, so there is nothing more to check.
            config.Assign((int)numericMelody.Value, (int)numericVolume.Value, checkBoxIncreasing.Checked);

            // The OK button has no DialogResult of its own; setting it here makes ShowDialog
            // return OK.
            this.DialogResult = DialogResult.OK;
            Close();
        }
    }
}
