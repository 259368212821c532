/*
 * Edits one phone book entry in a modal dialog. The constructor builds and labels the controls,
 * then fills them from the entry. Localize adds the call filter items in the order of callFilters,
 * so a list index maps straight to a filter value. On OK, buttonOK_Click checks the number, writes
 * all five values into that same entry object and closes with OK; Cancel never reaches Assign, so
 * the entry keeps its values. The ShowDialog overload then hands that entry to callers who started
 * from null.
 */
using System;
using System.Windows.Forms;
using ZalvoLix.PhoneAccess.Data;

namespace ZalvoLix.GUI
{
    /// <summary>
    /// Dialog for one phone book entry. For Edit, OK assigns the values into the entry passed to
    /// the constructor; for New (null passed), ShowDialog(owner, out entry) returns a new entry.
    /// </summary>
    public class EditPhoneBookEntry : Form
    {
        private System.ComponentModel.IContainer components;
        private FlowLayoutPanel flowLayoutPanel1;
        private Button buttonCancel;
        private Button buttonOK;
        private Label labelName;
        private TextBox textBoxName;
        private Label labelNumber;
        private TextBox textBoxNumber;
        private CheckBox checkBoxChargeCountActive;
        private Label labelChargeAmount;
        private NumericUpDown numericChargeAmount;
        private Label labelCallFilter;
        private ComboBox comboBoxCallFilter;

        /// <summary>
        /// Never null after the constructor. All edits go into this one object, so with Edit the
        /// caller's own entry changes in place.
        /// </summary>
        PhoneBookEntry entry = null;

        // The combo box items are in the order of this array.
        PhoneBookEntry.CallFilter[] callFilters =
            (PhoneBookEntry.CallFilter[]) Enum.GetValues(typeof(PhoneBookEntry.CallFilter));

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
            this.labelName = new System.Windows.Forms.Label();
            this.textBoxName = new System.Windows.Forms.TextBox();
            this.labelNumber = new System.Windows.Forms.Label();
            this.textBoxNumber = new System.Windows.Forms.TextBox();
            this.checkBoxChargeCountActive = new System.Windows.Forms.CheckBox();
            this.labelChargeAmount = new System.Windows.Forms.Label();
            this.numericChargeAmount = new System.Windows.Forms.NumericUpDown();
            this.labelCallFilter = new System.Windows.Forms.Label();
            this.comboBoxCallFilter = new System.Windows.Forms.ComboBox();
            this.flowLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericChargeAmount)).BeginInit();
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
            this.flowLayoutPanel1.TabIndex = 7;
            // 
            // buttonCancel
            // 
            this.buttonCancel.AutoSize = true;
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(70, 23);
            this.buttonCancel.TabIndex = 6;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // buttonOK
            // 
            this.buttonOK.AutoSize = true;
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(70, 23);
            this.buttonOK.TabIndex = 5;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // labelName
            // 
            this.labelName.AutoSize = true;
            this.labelName.Location = new System.Drawing.Point(12, 12);
            this.labelName.Name = "labelName";
            this.labelName.Text = "Name";
            // 
            // textBoxName
            // 
            this.textBoxName.Location = new System.Drawing.Point(12, 28);
            this.textBoxName.Name = "textBoxName";
            this.textBoxName.Size = new System.Drawing.Size(268, 20);
            this.textBoxName.TabIndex = 0;
            // 
            // labelNumber
            // 
            this.labelNumber.AutoSize = true;
            this.labelNumber.Location = new System.Drawing.Point(12, 56);
            this.labelNumber.Name = "labelNumber";
            this.labelNumber.Text = "Number";
            // 
            // textBoxNumber
            // 
            this.textBoxNumber.Location = new System.Drawing.Point(12, 72);
            this.textBoxNumber.Name = "textBoxNumber";
            this.textBoxNumber.Size = new System.Drawing.Size(268, 20);
            this.textBoxNumber.TabIndex = 1;
            // 
            // checkBoxChargeCountActive
            // 
            this.checkBoxChargeCountActive.AutoSize = true;
            this.checkBoxChargeCountActive.Location = new System.Drawing.Point(12, 102);
            this.checkBoxChargeCountActive.Name = "checkBoxChargeCountActive";
            this.checkBoxChargeCountActive.TabIndex = 2;
            this.checkBoxChargeCountActive.Text = "ChargeCountActive";
            this.checkBoxChargeCountActive.UseVisualStyleBackColor = true;
            // 
            // labelChargeAmount
            // 
            this.labelChargeAmount.AutoSize = true;
            this.labelChargeAmount.Location = new System.Drawing.Point(12, 130);
            this.labelChargeAmount.Name = "labelChargeAmount";
            this.labelChargeAmount.Text = "ChargeAmount";
            // 
            // numericChargeAmount
            // 
            this.numericChargeAmount.Location = new System.Drawing.Point(12, 146);
            this.numericChargeAmount.Maximum = ushort.MaxValue;
            this.numericChargeAmount.Name = "numericChargeAmount";
            this.numericChargeAmount.Size = new System.Drawing.Size(268, 20);
            this.numericChargeAmount.TabIndex = 3;
            // 
            // labelCallFilter
            // 
            this.labelCallFilter.AutoSize = true;
            this.labelCallFilter.Location = new System.Drawing.Point(12, 174);
            this.labelCallFilter.Name = "labelCallFilter";
            this.labelCallFilter.Text = "CallFilter";
            // 
            // comboBoxCallFilter
            // 
            this.comboBoxCallFilter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCallFilter.Location = new System.Drawing.Point(12, 190);
            this.comboBoxCallFilter.Name = "comboBoxCallFilter";
            this.comboBoxCallFilter.Size = new System.Drawing.Size(268, 21);
            this.comboBoxCallFilter.TabIndex = 4;
            // 
            // EditPhoneBookEntry
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(292, 270);
            this.Controls.Add(this.comboBoxCallFilter);
            this.Controls.Add(this.labelCallFilter);
            this.Controls.Add(this.numericChargeAmount);
            this.Controls.Add(this.labelChargeAmount);
            this.Controls.Add(this.checkBoxChargeCountActive);
            this.Controls.Add(this.textBoxNumber);
            this.Controls.Add(this.labelNumber);
            this.Controls.Add(this.textBoxName);
            this.Controls.Add(this.labelName);
            this.Controls.Add(this.flowLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EditPhoneBookEntry";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "EditPhoneBookEntry";
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericChargeAmount)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public EditPhoneBookEntry(PhoneBookEntry entry)
        {
            // A null entry means New: the dialog starts from an empty entry, which
            // ShowDialog(owner, out entry) hands back after OK.
            this.entry = entry ?? new PhoneBookEntry();
            InitializeComponent();
            // Localize must run before SelectedIndex is set below, because it is what adds the
            // combo box items; setting an index on an empty list throws.
            Localize();

            textBoxName.Text = this.entry.Name;
            textBoxNumber.Text = this.entry.Number;
            checkBoxChargeCountActive.Checked = this.entry.ChargeCountActive;
            // The value must lie between 0 and ushort.MaxValue, the range set in
            // InitializeComponent, or the setter throws.
            numericChargeAmount.Value = this.entry.ChargeAmount;
            // Since callFilters holds every defined filter value, a defined Filter is always
            // found; for example, the second declared value gives index 1.
            comboBoxCallFilter.SelectedIndex = Array.IndexOf(callFilters, this.entry.Filter);
        }

        /// <summary>
        /// For New: after OK, entry is the new entry; otherwise null.
        /// </summary>
        public DialogResult ShowDialog(IWin32Window owner, out PhoneBookEntry entry)
        {
            DialogResult result = ShowDialog(owner);
            // Only the OK path returns the entry. Cancel, or closing the window, yields null even
            // though this.entry still exists.
            entry = result == DialogResult.OK ? this.entry : null;
            return result;
        }

        private void Localize()
        {
            // Name is the form's Name, "EditPhoneBookEntry", which serves as the title key.
            this.Text = Locale.Translate(Name);

            buttonOK.Text = Locale.Translate("buttonOK");
            buttonCancel.Text = Locale.Translate("buttonCancel");

            Control[] listOfControls = {
                labelName,
                labelNumber,
                checkBoxChargeCountActive,
                labelChargeAmount,
                labelCallFilter
            };

            foreach (Control c in listOfControls)
            {
                // Translation keys are "pe_" plus the control name.
                c.Text = Locale.Translate("pe_" + c.Name);
            }

            // The filter names use the phone book panel's keys, "pb_callFilter" plus the value.
            foreach (PhoneBookEntry.CallFilter filter in callFilters)
            {
                comboBoxCallFilter.Items.Add(Locale.Translate(string.Format("pb_callFilter{0}", filter)));
            }
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            if (!Common.IsValidPhoneNumber(textBoxNumber.Text))
            {
                // The dialog stays open so the user can correct the number.
                Common.ErrorMessage(Locale.Translate("validPhoneNumber"));
                textBoxNumber.Focus();
                return;
            }

            // The selected index is turned back into a filter value through callFilters, the same
            // array that set the item order.
            entry.Assign(
                textBoxName.Text,
                textBoxNumber.Text,
                checkBoxChargeCountActive.Checked,
                (ushort) numericChargeAmount.Value,
                callFilters[comboBoxCallFilter.SelectedIndex]);

            // The OK button has no DialogResult of its own, so only this line makes ShowDialog
            // return OK, and a failed check can keep the dialog open.
            this.DialogResult = DialogResult.OK;

            Close();
        }
    }
}
