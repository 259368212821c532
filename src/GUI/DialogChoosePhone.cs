/*
 * Lists the phones it is given by their ToString() text and returns the user's pick through
 * UserSelection. List box rows and the phones list share indices, and buttonOK_Click relies on
 * this to map the selected row back to a phone. OK and a double-click on the list run the same
 * handler. Cancel closes with DialogResult.Cancel and leaves UserSelection null.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ZalvoLix.PhoneAccess;

namespace ZalvoLix.GUI
{
    /// <summary>
    /// Lets the user pick one of several detected phones. After OK, UserSelection holds the
    /// chosen phone; the caller disposes the others.
    /// </summary>
    public class DialogChoosePhone : Form
    {
        private System.ComponentModel.IContainer components;
        private FlowLayoutPanel flowLayoutPanel1;
        private Button buttonCancel;
        private Button buttonOK;
        private Label labelPhones;
        private ListBox listBoxPhones;

        /// <summary>
        /// Kept by reference; it must not change while the dialog is open, or the row indices stop
        /// matching the phones.
        /// </summary>
        private List<IPhone> phones;

        public IPhone UserSelection;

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
            this.labelPhones = new System.Windows.Forms.Label();
            this.listBoxPhones = new System.Windows.Forms.ListBox();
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
            // labelPhones
            // 
            this.labelPhones.AutoSize = true;
            this.labelPhones.Location = new System.Drawing.Point(12, 12);
            this.labelPhones.Name = "labelPhones";
            this.labelPhones.TabIndex = 4;
            this.labelPhones.Text = "Phones";
            // 
            // listBoxPhones
            // 
            this.listBoxPhones.Location = new System.Drawing.Point(12, 32);
            this.listBoxPhones.Name = "listBoxPhones";
            this.listBoxPhones.Size = new System.Drawing.Size(268, 108);
            this.listBoxPhones.TabIndex = 0;
            this.listBoxPhones.DoubleClick += new System.EventHandler(this.buttonOK_Click);
            // 
            // DialogChoosePhone
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(292, 199);
            this.Controls.Add(this.listBoxPhones);
            this.Controls.Add(this.labelPhones);
            this.Controls.Add(this.flowLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DialogChoosePhone";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "DialogChoosePhone";
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public DialogChoosePhone(List<IPhone> phones, string selectionHint)
        {
            this.phones = phones;
            InitializeComponent();
            Localize();

            // The list shows each phone's ToString(); the first one whose text contains the hint
            // is preselected, otherwise the first phone.
            int selected = -1;
            for (int i = 0; i < phones.Count; i++)
            {
                string text = phones[i].ToString();
                listBoxPhones.Items.Add(text);
                // Only the first match is kept, because selected < 0 stops later tests; for
                // example, hint "B2" over "A1", "B2 x", "B2 y" selects index 1. A null or empty
                // hint matches nothing.
                if (selected < 0 && !string.IsNullOrEmpty(selectionHint) && text.Contains(selectionHint))
                {
                    selected = i;
                }
            }
            if (phones.Count > 0)
            {
                listBoxPhones.SelectedIndex = selected < 0 ? 0 : selected;
            }
        }

        private void Localize()
        {
            this.Text = Locale.Translate(Name);

            buttonOK.Text = Locale.Translate("buttonOK");
            buttonCancel.Text = Locale.Translate("buttonCancel");
            // The key is "cp_" plus the control name, giving "cp_labelPhones".
            labelPhones.Text = Locale.Translate("cp_" + labelPhones.Name);
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // SelectedIndex is -1 only when the list is empty; OK then returns without closing, so
            // Cancel is the only way out.
            if (listBoxPhones.SelectedIndex < 0)
            {
                return;
            }

            UserSelection = phones[listBoxPhones.SelectedIndex];

            this.DialogResult = DialogResult.OK;

            Close();
        }
    }
}
