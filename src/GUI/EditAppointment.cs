/*
 * Edits an Appointment through a repeat combo box, separate date and time pickers and an
 * information text box. The constructor copies the appointment into the controls. buttonOK_Click
 * merges the pickers back into one DateTime and calls Assign on the same object, and Cancel makes
 * no Assign call. The repeats array maps combo indices to Repeat values in both directions, and
 * the caller gets the result through the ShowDialog overload.
 */
using System;
using System.Windows.Forms;
using ZalvoLix.PhoneAccess.Data;

namespace ZalvoLix.GUI
{
    /// <summary>
    /// Dialog for one appointment: date and time, repeat and information text. A DAILY appointment
    /// has no date; it gets the placeholder date 2099-01-01, which PanelAppointments shows as
    /// time only.
    /// </summary>
    public class EditAppointment : Form
    {
        private System.ComponentModel.IContainer components;
        private FlowLayoutPanel flowLayoutPanel1;
        private Button buttonCancel;
        private Button buttonOK;
        private Label labelRepeat;
        private ComboBox comboBoxRepeat;
        private Label labelDate;
        private DateTimePicker dateTimePickerDate;
        private Label labelTime;
        private DateTimePicker dateTimePickerTime;
        private Label labelInformation;
        private TextBox textBoxInformation;

        /// <summary>
        /// The constructor tests only the year, so any stored date in 2099 is shown with today's
        /// date in the date picker.
        /// </summary>
        internal const int TimeOnlyYear = 2099;

        /// <summary>
        /// Holds the instance passed in, or a new one; after OK, ShowDialog hands this same
        /// reference back.
        /// </summary>
        Appointment appointment = null;

        // The combo box items are in the order of this array.
        Appointment.Repeat[] repeats = { Appointment.Repeat.ONCE, Appointment.Repeat.DAILY };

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
            this.labelRepeat = new System.Windows.Forms.Label();
            this.comboBoxRepeat = new System.Windows.Forms.ComboBox();
            this.labelDate = new System.Windows.Forms.Label();
            this.dateTimePickerDate = new System.Windows.Forms.DateTimePicker();
            this.labelTime = new System.Windows.Forms.Label();
            this.dateTimePickerTime = new System.Windows.Forms.DateTimePicker();
            this.labelInformation = new System.Windows.Forms.Label();
            this.textBoxInformation = new System.Windows.Forms.TextBox();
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
            this.flowLayoutPanel1.TabIndex = 6;
            // 
            // buttonCancel
            // 
            this.buttonCancel.AutoSize = true;
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(70, 23);
            this.buttonCancel.TabIndex = 5;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // buttonOK
            // 
            this.buttonOK.AutoSize = true;
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(70, 23);
            this.buttonOK.TabIndex = 4;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // labelRepeat
            // 
            this.labelRepeat.AutoSize = true;
            this.labelRepeat.Location = new System.Drawing.Point(12, 12);
            this.labelRepeat.Name = "labelRepeat";
            this.labelRepeat.Text = "Repeat";
            // 
            // comboBoxRepeat
            // 
            this.comboBoxRepeat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxRepeat.Location = new System.Drawing.Point(12, 28);
            this.comboBoxRepeat.Name = "comboBoxRepeat";
            this.comboBoxRepeat.Size = new System.Drawing.Size(268, 21);
            this.comboBoxRepeat.TabIndex = 0;
            this.comboBoxRepeat.SelectedIndexChanged += new System.EventHandler(this.comboBoxRepeat_SelectedIndexChanged);
            // 
            // labelDate
            // 
            this.labelDate.AutoSize = true;
            this.labelDate.Location = new System.Drawing.Point(12, 58);
            this.labelDate.Name = "labelDate";
            this.labelDate.Text = "Date";
            // 
            // dateTimePickerDate
            // 
            this.dateTimePickerDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dateTimePickerDate.Location = new System.Drawing.Point(12, 74);
            this.dateTimePickerDate.Name = "dateTimePickerDate";
            this.dateTimePickerDate.Size = new System.Drawing.Size(130, 20);
            this.dateTimePickerDate.TabIndex = 1;
            // 
            // labelTime
            // 
            this.labelTime.AutoSize = true;
            this.labelTime.Location = new System.Drawing.Point(150, 58);
            this.labelTime.Name = "labelTime";
            this.labelTime.Text = "Time";
            // 
            // dateTimePickerTime
            // 
            this.dateTimePickerTime.CustomFormat = "HH:mm";
            this.dateTimePickerTime.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dateTimePickerTime.Location = new System.Drawing.Point(150, 74);
            this.dateTimePickerTime.Name = "dateTimePickerTime";
            this.dateTimePickerTime.ShowUpDown = true;
            this.dateTimePickerTime.Size = new System.Drawing.Size(130, 20);
            this.dateTimePickerTime.TabIndex = 2;
            // 
            // labelInformation
            // 
            this.labelInformation.AutoSize = true;
            this.labelInformation.Location = new System.Drawing.Point(12, 104);
            this.labelInformation.Name = "labelInformation";
            this.labelInformation.Text = "Information";
            // 
            // textBoxInformation
            // 
            this.textBoxInformation.Location = new System.Drawing.Point(12, 120);
            this.textBoxInformation.Name = "textBoxInformation";
            this.textBoxInformation.Size = new System.Drawing.Size(268, 20);
            this.textBoxInformation.TabIndex = 3;
            // 
            // EditAppointment
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(292, 200);
            this.Controls.Add(this.textBoxInformation);
            this.Controls.Add(this.labelInformation);
            this.Controls.Add(this.dateTimePickerTime);
            this.Controls.Add(this.labelTime);
            this.Controls.Add(this.dateTimePickerDate);
            this.Controls.Add(this.labelDate);
            this.Controls.Add(this.comboBoxRepeat);
            this.Controls.Add(this.labelRepeat);
            this.Controls.Add(this.flowLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EditAppointment";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "EditAppointment";
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public EditAppointment(Appointment appointment)
        {
            // A null appointment means New: the dialog starts from the data class defaults.
            this.appointment = appointment ?? new Appointment();
            InitializeComponent();
            // Localize adds the combo items, so it must run before SelectedIndex is set below;
            // setting an index on an empty ComboBox throws.
            Localize();

            DateTime dateTime = this.appointment.dateTime;
            // The placeholder date of a time-only entry is not shown; today stands in for it.
            dateTimePickerDate.Value = dateTime.Year == TimeOnlyYear ? DateTime.Today : dateTime.Date;
            // Only the time part shows, because this picker uses the "HH:mm" custom format.
            dateTimePickerTime.Value = dateTime;
            textBoxInformation.Text = this.appointment.information;
            // Math.Max maps a repeat value missing from the array (IndexOf gives -1) to index 0,
            // ONCE. Changing the index from -1 raises SelectedIndexChanged, which sets the date
            // picker's enabled state for this initial value.
            comboBoxRepeat.SelectedIndex = Math.Max(0, Array.IndexOf(repeats, this.appointment.repeat));
        }

        /// <summary>
        /// After OK, appointment is the edited (or new) appointment; otherwise null.
        /// </summary>
        public DialogResult ShowDialog(IWin32Window owner, out Appointment appointment)
        {
            DialogResult result = ShowDialog(owner);
            appointment = result == DialogResult.OK ? this.appointment : null;
            return result;
        }

        private void Localize()
        {
            this.Text = Locale.Translate(Name);

            buttonOK.Text = Locale.Translate("buttonOK");
            buttonCancel.Text = Locale.Translate("buttonCancel");

            Control[] listOfControls = {
                labelRepeat,
                labelDate,
                labelTime,
                labelInformation
            };

            foreach (Control c in listOfControls)
            {
                // Translation keys are "ae_" plus the control name.
                c.Text = Locale.Translate("ae_" + c.Name);
            }

            // The repeat names use the appointments panel's keys, "ap_repeat" plus the value.
            foreach (Appointment.Repeat repeat in repeats)
            {
                comboBoxRepeat.Items.Add(Locale.Translate(string.Format("ap_repeat{0}", repeat)));
            }
        }

        private void comboBoxRepeat_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A daily appointment has no date.
            dateTimePickerDate.Enabled = repeats[comboBoxRepeat.SelectedIndex] != Appointment.Repeat.DAILY;
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            Appointment.Repeat repeat = repeats[comboBoxRepeat.SelectedIndex];
            // For DAILY at 07:30 the stored value is 2099-01-01 07:30:00, whatever the date picker
            // shows.
            DateTime date = repeat == Appointment.Repeat.DAILY
                ? new DateTime(TimeOnlyYear, 1, 1)
                : dateTimePickerDate.Value.Date;
            // Only Hour and Minute are read from this picker; its date part is ignored.
            DateTime time = dateTimePickerTime.Value;

            // The phone stores minutes, so seconds are dropped.
            appointment.Assign(
                new DateTime(date.Year, date.Month, date.Day, time.Hour, time.Minute, 0),
                repeat,
                textBoxInformation.Text);

            this.DialogResult = DialogResult.OK;

            Close();
        }
    }
}
