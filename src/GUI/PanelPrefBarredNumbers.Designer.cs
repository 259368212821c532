namespace ZalvoLix.GUI
{
    partial class PanelPrefBarredNumbers
    {
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelCenter = new System.Windows.Forms.Panel();
            this.checkBoxBlockDialing = new System.Windows.Forms.CheckBox();
            this.checkBoxBlockKeypad = new System.Windows.Forms.CheckBox();
            this.checkBoxBlockMenuAndRegister = new System.Windows.Forms.CheckBox();
            this.buttonChangePIN = new System.Windows.Forms.Button();
            this.listViewDisallowedNumbers = new System.Windows.Forms.ListView();
            this.columnDisallowedID = new System.Windows.Forms.ColumnHeader();
            this.columnDisallowedNumbers = new System.Windows.Forms.ColumnHeader();
            this.listViewAllowedNumbers = new System.Windows.Forms.ListView();
            this.columnAllowedID = new System.Windows.Forms.ColumnHeader();
            this.columnAllowedNumbers = new System.Windows.Forms.ColumnHeader();
            this.panelCenter.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelCenter
            // 
            this.panelCenter.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.panelCenter.Controls.Add(this.checkBoxBlockDialing);
            this.panelCenter.Controls.Add(this.checkBoxBlockKeypad);
            this.panelCenter.Controls.Add(this.checkBoxBlockMenuAndRegister);
            this.panelCenter.Controls.Add(this.buttonChangePIN);
            this.panelCenter.Controls.Add(this.listViewDisallowedNumbers);
            this.panelCenter.Controls.Add(this.listViewAllowedNumbers);
            this.panelCenter.Location = new System.Drawing.Point(-2, -2);
            this.panelCenter.Name = "panelCenter";
            this.panelCenter.Size = new System.Drawing.Size(437, 324);
            this.panelCenter.TabIndex = 6;
            // 
            // checkBoxBlockDialing
            // 
            this.checkBoxBlockDialing.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.checkBoxBlockDialing.AutoSize = true;
            this.checkBoxBlockDialing.Location = new System.Drawing.Point(15, 13);
            this.checkBoxBlockDialing.Name = "checkBoxBlockDialing";
            this.checkBoxBlockDialing.Size = new System.Drawing.Size(86, 17);
            this.checkBoxBlockDialing.TabIndex = 3;
            this.checkBoxBlockDialing.Text = "Block dialing";
            this.checkBoxBlockDialing.UseVisualStyleBackColor = true;
            this.checkBoxBlockDialing.CheckedChanged += new System.EventHandler(this.checkBoxBlockDialing_CheckedChanged);
            // 
            // checkBoxBlockKeypad
            // 
            this.checkBoxBlockKeypad.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.checkBoxBlockKeypad.AutoSize = true;
            this.checkBoxBlockKeypad.Location = new System.Drawing.Point(15, 58);
            this.checkBoxBlockKeypad.Name = "checkBoxBlockKeypad";
            this.checkBoxBlockKeypad.Size = new System.Drawing.Size(91, 17);
            this.checkBoxBlockKeypad.TabIndex = 5;
            this.checkBoxBlockKeypad.Text = "Block keypad";
            this.checkBoxBlockKeypad.UseVisualStyleBackColor = true;
            this.checkBoxBlockKeypad.CheckedChanged += new System.EventHandler(this.checkBoxBlockKeypad_CheckedChanged);
            // 
            // checkBoxBlockMenuAndRegister
            // 
            this.checkBoxBlockMenuAndRegister.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.checkBoxBlockMenuAndRegister.AutoSize = true;
            this.checkBoxBlockMenuAndRegister.Location = new System.Drawing.Point(15, 35);
            this.checkBoxBlockMenuAndRegister.Name = "checkBoxBlockMenuAndRegister";
            this.checkBoxBlockMenuAndRegister.Size = new System.Drawing.Size(140, 17);
            this.checkBoxBlockMenuAndRegister.TabIndex = 4;
            this.checkBoxBlockMenuAndRegister.Text = "Block menu and register";
            this.checkBoxBlockMenuAndRegister.UseVisualStyleBackColor = true;
            this.checkBoxBlockMenuAndRegister.CheckedChanged += new System.EventHandler(this.checkBoxBlockMenuAndRegister_CheckedChanged);
            // 
            // buttonChangePIN
            // 
            this.buttonChangePIN.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.buttonChangePIN.AutoSize = true;
            this.buttonChangePIN.Location = new System.Drawing.Point(295, 31);
            this.buttonChangePIN.Name = "buttonChangePIN";
            this.buttonChangePIN.Size = new System.Drawing.Size(102, 23);
            this.buttonChangePIN.TabIndex = 6;
            this.buttonChangePIN.Text = "Change PIN";
            this.buttonChangePIN.UseVisualStyleBackColor = true;
            this.buttonChangePIN.Click += new System.EventHandler(this.buttonChangePIN_Click);
            // 
            // listViewDisallowedNumbers
            // 
            this.listViewDisallowedNumbers.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.listViewDisallowedNumbers.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnDisallowedID,
            this.columnDisallowedNumbers});
            this.listViewDisallowedNumbers.FullRowSelect = true;
            this.listViewDisallowedNumbers.GridLines = true;
            this.listViewDisallowedNumbers.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listViewDisallowedNumbers.Location = new System.Drawing.Point(221, 83);
            this.listViewDisallowedNumbers.Name = "listViewDisallowedNumbers";
            this.listViewDisallowedNumbers.Size = new System.Drawing.Size(210, 236);
            this.listViewDisallowedNumbers.TabIndex = 2;
            this.listViewDisallowedNumbers.UseCompatibleStateImageBehavior = false;
            this.listViewDisallowedNumbers.View = System.Windows.Forms.View.Details;
            this.listViewDisallowedNumbers.SelectedIndexChanged += new System.EventHandler(this.listViewDisallowedNumbers_SelectedIndexChanged);
            this.listViewDisallowedNumbers.DoubleClick += new System.EventHandler(this.listViewDisallowedNumbers_DoubleClick);
            this.listViewDisallowedNumbers.Leave += new System.EventHandler(this.listViewDisallowedNumbers_Leave);
            // 
            // columnDisallowedID
            // 
            this.columnDisallowedID.Text = "DisallowedID";
            this.columnDisallowedID.Width = 30;
            // 
            // columnDisallowedNumbers
            // 
            this.columnDisallowedNumbers.Text = "DisallowedNumbers";
            this.columnDisallowedNumbers.Width = 176;
            // 
            // listViewAllowedNumbers
            // 
            this.listViewAllowedNumbers.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.listViewAllowedNumbers.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnAllowedID,
            this.columnAllowedNumbers});
            this.listViewAllowedNumbers.FullRowSelect = true;
            this.listViewAllowedNumbers.GridLines = true;
            this.listViewAllowedNumbers.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listViewAllowedNumbers.Location = new System.Drawing.Point(5, 83);
            this.listViewAllowedNumbers.Name = "listViewAllowedNumbers";
            this.listViewAllowedNumbers.Size = new System.Drawing.Size(210, 236);
            this.listViewAllowedNumbers.TabIndex = 1;
            this.listViewAllowedNumbers.UseCompatibleStateImageBehavior = false;
            this.listViewAllowedNumbers.View = System.Windows.Forms.View.Details;
            this.listViewAllowedNumbers.SelectedIndexChanged += new System.EventHandler(this.listViewAllowedNumbers_SelectedIndexChanged);
            this.listViewAllowedNumbers.DoubleClick += new System.EventHandler(this.listViewAllowedNumbers_DoubleClick);
            this.listViewAllowedNumbers.Leave += new System.EventHandler(this.listViewAllowedNumbers_Leave);
            // 
            // columnAllowedID
            // 
            this.columnAllowedID.Text = "AllowedID";
            this.columnAllowedID.Width = 30;
            // 
            // columnAllowedNumbers
            // 
            this.columnAllowedNumbers.Text = "AllowedNumbers";
            this.columnAllowedNumbers.Width = 176;
            // 
            // PanelPrefBarredNumbers
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.Controls.Add(this.panelCenter);
            this.Name = "PanelPrefBarredNumbers";
            this.Size = new System.Drawing.Size(433, 320);
            this.panelCenter.ResumeLayout(false);
            this.panelCenter.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panelCenter;
        private System.Windows.Forms.CheckBox checkBoxBlockDialing;
        private System.Windows.Forms.CheckBox checkBoxBlockKeypad;
        private System.Windows.Forms.CheckBox checkBoxBlockMenuAndRegister;
        private System.Windows.Forms.Button buttonChangePIN;
        private System.Windows.Forms.ListView listViewDisallowedNumbers;
        private System.Windows.Forms.ColumnHeader columnDisallowedNumbers;
        private System.Windows.Forms.ListView listViewAllowedNumbers;
        private System.Windows.Forms.ColumnHeader columnAllowedNumbers;
        private System.Windows.Forms.ColumnHeader columnDisallowedID;
        private System.Windows.Forms.ColumnHeader columnAllowedID;
    }
}
