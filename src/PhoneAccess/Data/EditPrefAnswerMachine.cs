/*
 * Modal dialog that edits one AnswerMachinePerMSN object passed to the constructor. The
 * constructor builds and translates the controls, sets each numeric range from Phone.Limits or
 * fixed bounds, and only then loads the stored values. It then enables the detail controls to
 * match the active box. OK writes the settings back through Assign and closes with
 * DialogResult.OK. Cancel closes through the form's CancelButton without touching the object.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ZalvoLix.PhoneAccess.Data
{
    public class EditPrefAnswerMachine : Form
    {
        private System.ComponentModel.IContainer components;
        private FlowLayoutPanel flowLayoutPanel1;
        private Button buttonCancel;
        private Button buttonOK;
        private CheckBox checkBoxActive;
        private CheckBox checkBoxMonitor;
        private NumericUpDown numericAnnouncement;
        private NumericUpDown numericRecordingLength;
        private NumericUpDown numericDelay;
        private Label labelAnnouncement;
        private Label labelRecordingLength;
        private Label labelDelay;

        AnswerMachinePerMSN config = null;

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
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.checkBoxActive = new System.Windows.Forms.CheckBox();
            this.checkBoxMonitor = new System.Windows.Forms.CheckBox();
            this.numericAnnouncement = new System.Windows.Forms.NumericUpDown();
            this.numericRecordingLength = new System.Windows.Forms.NumericUpDown();
            this.numericDelay = new System.Windows.Forms.NumericUpDown();
            this.labelAnnouncement = new System.Windows.Forms.Label();
            this.labelRecordingLength = new System.Windows.Forms.Label();
            this.labelDelay = new System.Windows.Forms.Label();
            this.flowLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericAnnouncement)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericRecordingLength)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericDelay)).BeginInit();
            this.SuspendLayout();
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.Controls.Add(this.buttonCancel);
            this.flowLayoutPanel1.Controls.Add(this.buttonOK);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 196);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Padding = new System.Windows.Forms.Padding(5, 10, 5, 10);
            this.flowLayoutPanel1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.flowLayoutPanel1.Size = new System.Drawing.Size(292, 49);
            this.flowLayoutPanel1.TabIndex = 11;
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.AutoSize = true;
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(209, 13);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(70, 23);
            this.buttonCancel.TabIndex = 8;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOK.AutoSize = true;
            this.buttonOK.Location = new System.Drawing.Point(133, 13);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(70, 23);
            this.buttonOK.TabIndex = 7;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // checkBoxActive
            // 
            this.checkBoxActive.AutoSize = true;
            this.checkBoxActive.Location = new System.Drawing.Point(12, 12);
            this.checkBoxActive.Name = "checkBoxActive";
            this.checkBoxActive.Size = new System.Drawing.Size(132, 17);
            this.checkBoxActive.TabIndex = 12;
            this.checkBoxActive.Text = "AnswerMachineActive";
            this.checkBoxActive.UseVisualStyleBackColor = true;
            this.checkBoxActive.CheckedChanged += new System.EventHandler(this.checkBoxActive_CheckedChanged);
            // 
            // checkBoxMonitor
            // 
            this.checkBoxMonitor.AutoSize = true;
            this.checkBoxMonitor.Location = new System.Drawing.Point(12, 35);
            this.checkBoxMonitor.Name = "checkBoxMonitor";
            this.checkBoxMonitor.Size = new System.Drawing.Size(61, 17);
            this.checkBoxMonitor.TabIndex = 13;
            this.checkBoxMonitor.Text = "Monitor";
            this.checkBoxMonitor.UseVisualStyleBackColor = true;
            // 
            // numericAnnouncement
            // 
            this.numericAnnouncement.Location = new System.Drawing.Point(12, 76);
            this.numericAnnouncement.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericAnnouncement.Name = "numericAnnouncement";
            this.numericAnnouncement.Size = new System.Drawing.Size(268, 20);
            this.numericAnnouncement.TabIndex = 14;
            this.numericAnnouncement.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // numericRecordingLength
            // 
            this.numericRecordingLength.Location = new System.Drawing.Point(12, 125);
            this.numericRecordingLength.Name = "numericRecordingLength";
            this.numericRecordingLength.Size = new System.Drawing.Size(268, 20);
            this.numericRecordingLength.TabIndex = 15;
            // 
            // numericDelay
            // 
            this.numericDelay.Location = new System.Drawing.Point(12, 174);
            this.numericDelay.Name = "numericDelay";
            this.numericDelay.Size = new System.Drawing.Size(268, 20);
            this.numericDelay.TabIndex = 16;
            // 
            // labelAnnouncement
            // 
            this.labelAnnouncement.AutoSize = true;
            this.labelAnnouncement.Location = new System.Drawing.Point(12, 60);
            this.labelAnnouncement.Name = "labelAnnouncement";
            this.labelAnnouncement.Size = new System.Drawing.Size(79, 13);
            this.labelAnnouncement.TabIndex = 17;
            this.labelAnnouncement.Text = "Announcement";
            // 
            // labelRecordingLength
            // 
            this.labelRecordingLength.AutoSize = true;
            this.labelRecordingLength.Location = new System.Drawing.Point(12, 109);
            this.labelRecordingLength.Name = "labelRecordingLength";
            this.labelRecordingLength.Size = new System.Drawing.Size(89, 13);
            this.labelRecordingLength.TabIndex = 18;
            this.labelRecordingLength.Text = "RecordingLength";
            // 
            // labelDelay
            // 
            this.labelDelay.AutoSize = true;
            this.labelDelay.Location = new System.Drawing.Point(12, 158);
            this.labelDelay.Name = "labelDelay";
            this.labelDelay.Size = new System.Drawing.Size(34, 13);
            this.labelDelay.TabIndex = 19;
            this.labelDelay.Text = "Delay";
            // 
            // EditPrefAnswerMachine
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(292, 245);
            this.Controls.Add(this.labelDelay);
            this.Controls.Add(this.labelRecordingLength);
            this.Controls.Add(this.labelAnnouncement);
            this.Controls.Add(this.numericDelay);
            this.Controls.Add(this.numericRecordingLength);
            this.Controls.Add(this.numericAnnouncement);
            this.Controls.Add(this.checkBoxMonitor);
            this.Controls.Add(this.checkBoxActive);
            this.Controls.Add(this.flowLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "EditPrefAnswerMachine";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "EditPrefAnswerMachine";
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.EditPrefAnswerMachine_HelpRequested);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericAnnouncement)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericRecordingLength)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericDelay)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public EditPrefAnswerMachine(AnswerMachinePerMSN config)
        {
            this.config = config;
            InitializeComponent();
            Localize();

            // Ranges are set before each Value because NumericUpDown throws
            // ArgumentOutOfRangeException for a value outside Minimum and Maximum. The
            // announcement range is 1 to maxAnnouncements + 1.
            numericAnnouncement.Maximum = PhoneAccess.PhoneFinder.Phone.Limits.maxAnnouncements + 1;

            checkBoxActive.Checked = config.active;
            checkBoxMonitor.Checked = config.monitor;
            numericAnnouncement.Value = config.announcement;

            numericRecordingLength.Minimum = PhoneAccess.PhoneFinder.Phone.Limits.minRecordingLength;
            numericRecordingLength.Maximum = PhoneAccess.PhoneFinder.Phone.Limits.maxRecordingLength;
            numericRecordingLength.Value = config.recordingLengthMinutes;

            // Signal delay accepts 1 to 50 seconds.
            numericDelay.Minimum = 1;
            numericDelay.Maximum = 50;
            numericDelay.Value = config.signalDelaySeconds;

            ActivateAppropriateControls();
        }

        private void Localize()
        {
            this.Text = Locale.Translate(Name);

            buttonOK.Text = Locale.Translate("buttonOK");
            buttonCancel.Text = Locale.Translate("buttonCancel");

            Control[] listOfControls = { 
                checkBoxActive,
                checkBoxMonitor,
                labelAnnouncement,
                labelRecordingLength,
                labelDelay
            };

            foreach (Control c in listOfControls)
            {
                // Keys are "am_" plus the control name, for example "am_labelDelay"; the dialog
                // title above uses the form's Name as its key.
                c.Text = Locale.Translate("am_" + c.Name);
            }
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            if (!checkData())
            {
                return;
            }

            bool active = checkBoxActive.Checked;

            // With the machine switched off only the active flag is written, and the other four
            // settings keep their stored values, so switching it back on restores them.
            config.Assign(
                active,
                active ? checkBoxMonitor.Checked : config.monitor,
                active ? (int)numericAnnouncement.Value : config.announcement,
                active ? (int)numericRecordingLength.Value : config.recordingLengthMinutes,
                active ? (int)numericDelay.Value : config.signalDelaySeconds);

            // Setting DialogResult lets the ShowDialog caller see OK, and Close then ends the
            // dialog.
            this.DialogResult = DialogResult.OK;

            Close();
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
        }

        private bool checkData()
        {
            return true;
        }

        private void checkBoxActive_CheckedChanged(object sender, EventArgs e)
        {
            ActivateAppropriateControls();
        }

        private void ActivateAppropriateControls()
        {
            bool active = checkBoxActive.Checked;

            // The detail controls are editable only while the answering machine is marked active,
            // and they follow the checkbox on every change.
            checkBoxMonitor.Enabled = active;
            numericAnnouncement.Enabled = active;
            numericRecordingLength.Enabled = active;
            numericDelay.Enabled = active;
        }

        private void EditPrefAnswerMachine_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            // open class descriptor page
            try
            {
                // The topic is the main window's current panel name plus ".html". Any failure,
                // such as a missing help file, shows a warning instead of an error.
                Help.ShowHelp(this, Common.GetHelpFilePath(), HelpNavigator.Topic,
                    GUI.AppWnd.MainWindow.CurrentPanelName + ".html");
            }
            catch (System.Exception)
            {
                // Help file not found or problems opening it
                Common.WarningMessage(Locale.Translate("onlineHelp"), Locale.Translate("fileNotFound"));
            }
        }
    }
}
