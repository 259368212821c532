/*
 * Creates or edits a TimedControlAction through hour and minute fields and seven drop-down lists.
 * List i belongs to DayOfWeek i, so 0 is Sunday. actionValues maps between the lists and the enum
 * in both directions: item k of every list shows the translation of actionValues[k], and a stored
 * action is shown by selecting its index in that array. The constructor replaces a null action
 * with a new one, builds the controls, fills the lists in Localize and then selects the stored
 * values. OK builds a new per-day array from the selected indices and writes it together with a
 * new DayTime through Assign. Callers use the ShowDialog overload with an out parameter to receive
 * the edited or newly made action.
 */
using System;
using System.Windows.Forms;
using ZalvoLix.PhoneAccess.Data;

namespace ZalvoLix.GUI
{
    /// <summary>
    /// Dialog for one timed control action: the hour and minute of its DayTime and one action per
    /// weekday, Sunday first as in TimedControlAction.actions. It writes into the action only when
    /// OK is pressed.
    /// </summary>
    public class EditTimedControlAction : Form
    {
        private System.ComponentModel.IContainer components;
        private FlowLayoutPanel flowLayoutPanel1;
        private Button buttonCancel;
        private Button buttonOK;
        private Label labelHour;
        private NumericUpDown numericHour;
        private Label labelMinute;
        private NumericUpDown numericMinute;
        /// <summary>
        /// Seven entries each, indexed by DayOfWeek; comboBoxDays[i] is read from and written to
        /// actions[i].
        /// </summary>
        private Label[] labelDays;
        private ComboBox[] comboBoxDays;

        TimedControlAction action = null;

        // The combo box items are in the order of this array: every value the data type knows.
        TimedControlAction.Action[] actionValues =
            (TimedControlAction.Action[])Enum.GetValues(typeof(TimedControlAction.Action));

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
            this.labelHour = new System.Windows.Forms.Label();
            this.numericHour = new System.Windows.Forms.NumericUpDown();
            this.labelMinute = new System.Windows.Forms.Label();
            this.numericMinute = new System.Windows.Forms.NumericUpDown();
            // One label and one combo box per entry of TimedControlAction.actions.
            this.labelDays = new System.Windows.Forms.Label[7];
            this.comboBoxDays = new System.Windows.Forms.ComboBox[7];
            for (int i = 0; i < 7; i++)
            {
                this.labelDays[i] = new System.Windows.Forms.Label();
                this.comboBoxDays[i] = new System.Windows.Forms.ComboBox();
            }
            this.flowLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericHour)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericMinute)).BeginInit();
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
            this.flowLayoutPanel1.TabIndex = 11;
            // 
            // buttonCancel
            // 
            this.buttonCancel.AutoSize = true;
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(70, 23);
            this.buttonCancel.TabIndex = 10;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // buttonOK
            // 
            this.buttonOK.AutoSize = true;
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(70, 23);
            this.buttonOK.TabIndex = 9;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // labelHour
            // 
            this.labelHour.AutoSize = true;
            this.labelHour.Location = new System.Drawing.Point(12, 12);
            this.labelHour.Name = "labelHour";
            this.labelHour.Text = "Hour";
            // 
            // numericHour
            // 
            this.numericHour.Location = new System.Drawing.Point(12, 28);
            this.numericHour.Maximum = 23;
            this.numericHour.Name = "numericHour";
            this.numericHour.Size = new System.Drawing.Size(130, 20);
            this.numericHour.TabIndex = 0;
            // 
            // labelMinute
            // 
            this.labelMinute.AutoSize = true;
            this.labelMinute.Location = new System.Drawing.Point(150, 12);
            this.labelMinute.Name = "labelMinute";
            this.labelMinute.Text = "Minute";
            // 
            // numericMinute
            // 
            this.numericMinute.Location = new System.Drawing.Point(150, 28);
            this.numericMinute.Maximum = 59;
            this.numericMinute.Name = "numericMinute";
            this.numericMinute.Size = new System.Drawing.Size(130, 20);
            this.numericMinute.TabIndex = 1;
            // 
            // labelDays, comboBoxDays: named after the weekday, e.g. labelSunday and
            // comboBoxSunday
            // 
            for (int i = 0; i < 7; i++)
            {
                string day = ((DayOfWeek)i).ToString();
                int top = 62 + i * 27;

                this.labelDays[i].AutoSize = true;
                this.labelDays[i].Location = new System.Drawing.Point(12, top + 4);
                this.labelDays[i].Name = "label" + day;
                this.labelDays[i].Text = day;

                this.comboBoxDays[i].DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
                this.comboBoxDays[i].Location = new System.Drawing.Point(120, top);
                this.comboBoxDays[i].Name = "comboBox" + day;
                this.comboBoxDays[i].Size = new System.Drawing.Size(160, 21);
                this.comboBoxDays[i].TabIndex = 2 + i;
            }
            // 
            // EditTimedControlAction
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(292, 310);
            this.Controls.AddRange(this.comboBoxDays);
            this.Controls.AddRange(this.labelDays);
            this.Controls.Add(this.numericMinute);
            this.Controls.Add(this.labelMinute);
            this.Controls.Add(this.numericHour);
            this.Controls.Add(this.labelHour);
            this.Controls.Add(this.flowLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EditTimedControlAction";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "EditTimedControlAction";
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericHour)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericMinute)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public EditTimedControlAction(TimedControlAction action)
        {
            // A null action means New: the dialog starts from the data class defaults, 00:00 and
            // no action on any day.
            this.action = action ?? new TimedControlAction();
            InitializeComponent();
            // Localize adds the list items. It must run before the SelectedIndex loop, because
            // selecting an index in an empty ComboBox throws.
            Localize();

            // The ranges 0-23 and 0-59 are set in InitializeComponent; a stored time outside them
            // throws here.
            numericHour.Value = this.action.dayTime.hour;
            numericMinute.Value = this.action.dayTime.minute;

            for (int i = 0; i < comboBoxDays.Length; i++)
            {
                // If the stored action is not in actionValues, IndexOf returns -1 and Math.Max
                // turns it into 0, so the first value is shown instead of an empty list.
                // action.actions must hold at least seven entries.
                comboBoxDays[i].SelectedIndex = Math.Max(0, Array.IndexOf(actionValues, this.action.actions[i]));
            }
        }

        /// <summary>
        /// After OK, action is the edited (or new) action; otherwise null.
        /// </summary>
        public DialogResult ShowDialog(IWin32Window owner, out TimedControlAction action)
        {
            // This calls Form.ShowDialog(IWin32Window); the extra out parameter makes it a
            // different overload, so it does not recurse.
            DialogResult result = ShowDialog(owner);
            // On Cancel or close the caller gets null, even for an existing action, and that
            // action is left unchanged.
            action = result == DialogResult.OK ? this.action : null;
            return result;
        }

        private void Localize()
        {
            this.Text = Locale.Translate(Name);

            buttonOK.Text = Locale.Translate("buttonOK");
            buttonCancel.Text = Locale.Translate("buttonCancel");

            labelHour.Text = Locale.Translate("te_" + labelHour.Name);
            labelMinute.Text = Locale.Translate("te_" + labelMinute.Name);

            foreach (Label label in labelDays)
            {
                // Translation keys are "te_" plus the control name, e.g. "te_labelSunday".
                label.Text = Locale.Translate("te_" + label.Name);
            }

            // The action names use the timed control panel's keys, "tc_action" plus the value.
            foreach (ComboBox comboBox in comboBoxDays)
            {
                foreach (TimedControlAction.Action value in actionValues)
                {
                    // Formatting an enum value gives its name, so each key is "tc_action" followed
                    // by the value's name.
                    comboBox.Items.Add(Locale.Translate(string.Format("tc_action{0}", value)));
                }
            }
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // The controls only offer valid hours, minutes and actions, so there is nothing more
            // to check.
            TimedControlAction.Action[] actions = new TimedControlAction.Action[comboBoxDays.Length];
            for (int i = 0; i < comboBoxDays.Length; i++)
            {
                // Item k maps back to actionValues[k]. The constructor selected an item in every
                // list, and a DropDownList offers no empty entry to pick.
                actions[i] = actionValues[comboBoxDays[i].SelectedIndex];
            }

            // The array is built anew on each OK, and the dialog keeps no reference to it.
            action.Assign(
                new TimedControlAction.DayTime((int)numericHour.Value, (int)numericMinute.Value),
                actions);

            this.DialogResult = DialogResult.OK;

            Close();
        }
    }
}
