/*
 * Edits the call forwarding settings of one MSN in a modal dialog. The constructor copies the
 * status and the three targets from the passed object into the controls, after Localize has filled
 * comboBoxStatus in the order of statusList. On OK, checkData validates the three targets in turn.
 * Only if all of them pass does buttonOK_Click hand the selected status and the texts to
 * config.Assign and close with OK. Cancel leaves config unchanged.
 */
using System;
using System.Windows.Forms;

using ZalvoLix.PhoneAccess.Data;

namespace ZalvoLix.GUI
{
    /// <summary>
    /// Dialog for the call forwarding of one MSN: the status and the three target numbers. It
    /// writes into the passed object only when OK succeeds.
    /// </summary>
    public class EditPrefCallForwarding : Form
    {
        private FlowLayoutPanel flowLayoutPanel1;
        private Button buttonCancel;
        private Button buttonOK;
        private Label labelStatus;
        private ComboBox comboBoxStatus;
        private Label labelTargetAlways;
        private TextBox textBoxTargetAlways;
        private Label labelTargetBusy;
        private TextBox textBoxTargetBusy;
        private Label labelTargetDelayed;
        private TextBox textBoxTargetDelayed;

        /// <summary>
        /// Held by reference. Assign on OK is its only write, so the caller sees the change in the
        /// object it passed.
        /// </summary>
        CallForwardingPerMSN config = null;

        // The order of the entries in comboBoxStatus.
        static readonly CallForwardingPerMSN.Status[] statusList = {
            CallForwardingPerMSN.Status.OFF,
            CallForwardingPerMSN.Status.ALWAYS,
            CallForwardingPerMSN.Status.BUSY,
            CallForwardingPerMSN.Status.DELAYED
        };

        private void InitializeComponent()
        {
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.labelStatus = new System.Windows.Forms.Label();
            this.comboBoxStatus = new System.Windows.Forms.ComboBox();
            this.labelTargetAlways = new System.Windows.Forms.Label();
            this.textBoxTargetAlways = new System.Windows.Forms.TextBox();
            this.labelTargetBusy = new System.Windows.Forms.Label();
            this.textBoxTargetBusy = new System.Windows.Forms.TextBox();
            this.labelTargetDelayed = new System.Windows.Forms.Label();
            this.textBoxTargetDelayed = new System.Windows.Forms.TextBox();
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
            // labelStatus
            // 
            this.labelStatus.AutoSize = true;
            this.labelStatus.Location = new System.Drawing.Point(12, 12);
            this.labelStatus.Name = "labelStatus";
            this.labelStatus.Text = "Status";
            // 
            // comboBoxStatus
            // 
            this.comboBoxStatus.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxStatus.Location = new System.Drawing.Point(12, 28);
            this.comboBoxStatus.Name = "comboBoxStatus";
            this.comboBoxStatus.Size = new System.Drawing.Size(268, 21);
            this.comboBoxStatus.TabIndex = 0;
            // 
            // labelTargetAlways
            // 
            this.labelTargetAlways.AutoSize = true;
            this.labelTargetAlways.Location = new System.Drawing.Point(12, 61);
            this.labelTargetAlways.Name = "labelTargetAlways";
            this.labelTargetAlways.Text = "TargetAlways";
            // 
            // textBoxTargetAlways
            // 
            this.textBoxTargetAlways.Location = new System.Drawing.Point(12, 77);
            this.textBoxTargetAlways.Name = "textBoxTargetAlways";
            this.textBoxTargetAlways.Size = new System.Drawing.Size(268, 20);
            this.textBoxTargetAlways.TabIndex = 1;
            // 
            // labelTargetBusy
            // 
            this.labelTargetBusy.AutoSize = true;
            this.labelTargetBusy.Location = new System.Drawing.Point(12, 110);
            this.labelTargetBusy.Name = "labelTargetBusy";
            this.labelTargetBusy.Text = "TargetBusy";
            // 
            // textBoxTargetBusy
            // 
            this.textBoxTargetBusy.Location = new System.Drawing.Point(12, 126);
            this.textBoxTargetBusy.Name = "textBoxTargetBusy";
            this.textBoxTargetBusy.Size = new System.Drawing.Size(268, 20);
            this.textBoxTargetBusy.TabIndex = 2;
            // 
            // labelTargetDelayed
            // 
            this.labelTargetDelayed.AutoSize = true;
            this.labelTargetDelayed.Location = new System.Drawing.Point(12, 159);
            this.labelTargetDelayed.Name = "labelTargetDelayed";
            this.labelTargetDelayed.Text = "TargetDelayed";
            // 
            // textBoxTargetDelayed
            // 
            this.textBoxTargetDelayed.Location = new System.Drawing.Point(12, 175);
            this.textBoxTargetDelayed.Name = "textBoxTargetDelayed";
            this.textBoxTargetDelayed.Size = new System.Drawing.Size(268, 20);
            this.textBoxTargetDelayed.TabIndex = 3;
            // 
            // EditPrefCallForwarding
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(292, 260);
            this.Controls.Add(this.textBoxTargetDelayed);
            this.Controls.Add(this.labelTargetDelayed);
            this.Controls.Add(this.textBoxTargetBusy);
            this.Controls.Add(this.labelTargetBusy);
            this.Controls.Add(this.textBoxTargetAlways);
            this.Controls.Add(this.labelTargetAlways);
            this.Controls.Add(this.comboBoxStatus);
            this.Controls.Add(this.labelStatus);
            this.Controls.Add(this.flowLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EditPrefCallForwarding";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "EditPrefCallForwarding";
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public EditPrefCallForwarding(CallForwardingPerMSN config)
        {
            this.config = config;
            InitializeComponent();
            // Localize must run before SelectedIndex is set, because it adds the status items; an
            // empty list rejects any index but -1.
            Localize();

            // A status not in statusList gives -1, which leaves no entry selected.
            comboBoxStatus.SelectedIndex = Array.IndexOf(statusList, config.status);
            textBoxTargetAlways.Text = config.TargetExtensionForALWAYS;
            textBoxTargetBusy.Text = config.TargetExtensionForBUSY;
            textBoxTargetDelayed.Text = config.TargetExtensionForDELAYED;
        }

        private void Localize()
        {
            this.Text = Locale.Translate(Name);

            buttonOK.Text = Locale.Translate("buttonOK");
            buttonCancel.Text = Locale.Translate("buttonCancel");

            Control[] listOfControls = {
                labelStatus,
                labelTargetAlways,
                labelTargetBusy,
                labelTargetDelayed
            };

            foreach (Control c in listOfControls)
            {
                // Translation keys are "ecf_" plus the control name.
                c.Text = Locale.Translate("ecf_" + c.Name);
            }

            // The status texts are the ones the call forwarding panel shows in its list.
            foreach (CallForwardingPerMSN.Status status in statusList)
            {
                // For example, DELAYED gives the key "cf_forwardingStatusDELAYED".
                comboBoxStatus.Items.Add(Locale.Translate("cf_forwardingStatus" + status.ToString()));
            }
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            if (!checkData())
            {
                return;
            }

            // The index is mapped back through statusList, the reverse of the lookup in the
            // constructor.
            config.Assign(statusList[comboBoxStatus.SelectedIndex],
                textBoxTargetAlways.Text, textBoxTargetBusy.Text, textBoxTargetDelayed.Text);

            this.DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Each target must be a valid phone number (an empty one passes). The first one that is
        /// not is named to the user and gets the focus; the dialog stays open.
        /// </summary>
        private bool checkData()
        {
            TextBox[] targets = { textBoxTargetAlways, textBoxTargetBusy, textBoxTargetDelayed };
            Label[] labels = { labelTargetAlways, labelTargetBusy, labelTargetDelayed };

            // Targets are checked in the order Always, Busy, Delayed, and the loop stops at the
            // first failure, so only one warning appears at a time.
            for (int i = 0; i < targets.Length; i++)
            {
                if (!Common.IsValidPhoneNumber(targets[i].Text))
                {
                    // The label's translated text fills {0} of the message, so the user sees which
                    // target is wrong.
                    Common.WarningMessage(this.Text,
                        String.Format(Locale.Translate("ecf_invalidNumber"), labels[i].Text));
                    targets[i].Focus();
                    return false;
                }
            }
            return true;
        }
    }
}
