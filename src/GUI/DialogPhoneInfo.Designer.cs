namespace ZalvoLix.GUI { 

	partial class DialogPhoneInfo {
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing){
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.buttonClose = new System.Windows.Forms.Button();
			this.labelPhoneType = new System.Windows.Forms.Label();
			this.labelFirmwareVersion = new System.Windows.Forms.Label();
			this.labelHardwareVersion = new System.Windows.Forms.Label();
			this.textBoxPhone = new System.Windows.Forms.TextBox();
			this.textBoxFirmwareVersion = new System.Windows.Forms.TextBox();
			this.textBoxHardwareVersion = new System.Windows.Forms.TextBox();
			this.labelVendor = new System.Windows.Forms.Label();
			this.textBoxVendor = new System.Windows.Forms.TextBox();
			this.textBoxSoftwareVersion = new System.Windows.Forms.TextBox();
			this.labelSoftwareVersion = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// buttonClose
			// 
			this.buttonClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonClose.AutoSize = true;
			this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonClose.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonClose.Location = new System.Drawing.Point( 232, 185 );
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.Size = new System.Drawing.Size( 90, 25 );
			this.buttonClose.TabIndex = 0;
			this.buttonClose.Text = "Close";
			this.buttonClose.UseVisualStyleBackColor = true;
			this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
			// 
			// labelPhoneType
			// 
			this.labelPhoneType.AutoSize = true;
			this.labelPhoneType.Location = new System.Drawing.Point( 12, 12 );
			this.labelPhoneType.Name = "labelPhoneType";
			this.labelPhoneType.Size = new System.Drawing.Size(38, 13);
			this.labelPhoneType.TabIndex = 1;
			this.labelPhoneType.Text = "Phone";
			// 
			// labelFirmwareVersion
			// 
			this.labelFirmwareVersion.AutoSize = true;
			this.labelFirmwareVersion.Location = new System.Drawing.Point( 12, 82 );
			this.labelFirmwareVersion.Name = "labelFirmwareVersion";
			this.labelFirmwareVersion.Size = new System.Drawing.Size(86, 13);
			this.labelFirmwareVersion.TabIndex = 2;
			this.labelFirmwareVersion.Text = "Firmware version";
			// 
			// labelHardwareVersion
			// 
			this.labelHardwareVersion.AutoSize = true;
			this.labelHardwareVersion.Location = new System.Drawing.Point( 12, 115 );
			this.labelHardwareVersion.Name = "labelHardwareVersion";
			this.labelHardwareVersion.Size = new System.Drawing.Size(90, 13);
			this.labelHardwareVersion.TabIndex = 3;
			this.labelHardwareVersion.Text = "Hardware version";
			// 
			// textBoxPhone
			// 
			this.textBoxPhone.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
						| System.Windows.Forms.AnchorStyles.Right)));
			this.textBoxPhone.BackColor = System.Drawing.Color.White;
			this.textBoxPhone.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.textBoxPhone.Location = new System.Drawing.Point( 121, 12 );
			this.textBoxPhone.Multiline = true;
			this.textBoxPhone.Name = "textBoxPhone";
			this.textBoxPhone.ReadOnly = true;
			this.textBoxPhone.Size = new System.Drawing.Size(201, 22);
			this.textBoxPhone.TabIndex = 1;
			// 
			// textBoxFirmwareVersion
			// 
			this.textBoxFirmwareVersion.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
						| System.Windows.Forms.AnchorStyles.Right)));
			this.textBoxFirmwareVersion.BackColor = System.Drawing.Color.White;
			this.textBoxFirmwareVersion.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.textBoxFirmwareVersion.Location = new System.Drawing.Point( 121, 82 );
			this.textBoxFirmwareVersion.Multiline = true;
			this.textBoxFirmwareVersion.Name = "textBoxFirmwareVersion";
			this.textBoxFirmwareVersion.ReadOnly = true;
			this.textBoxFirmwareVersion.Size = new System.Drawing.Size(201, 20);
			this.textBoxFirmwareVersion.TabIndex = 2;
			// 
			// textBoxHardwareVersion
			// 
			this.textBoxHardwareVersion.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
						| System.Windows.Forms.AnchorStyles.Right)));
			this.textBoxHardwareVersion.BackColor = System.Drawing.Color.White;
			this.textBoxHardwareVersion.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.textBoxHardwareVersion.Location = new System.Drawing.Point( 121, 115 );
			this.textBoxHardwareVersion.Multiline = true;
			this.textBoxHardwareVersion.Name = "textBoxHardwareVersion";
			this.textBoxHardwareVersion.ReadOnly = true;
			this.textBoxHardwareVersion.Size = new System.Drawing.Size(201, 20);
			this.textBoxHardwareVersion.TabIndex = 3;
			// 
			// labelVendor
			// 
			this.labelVendor.AutoSize = true;
			this.labelVendor.Location = new System.Drawing.Point( 12, 47 );
			this.labelVendor.Name = "labelVendor";
			this.labelVendor.Size = new System.Drawing.Size(41, 13);
			this.labelVendor.TabIndex = 4;
			this.labelVendor.Text = "Vendor";
			// 
			// textBoxVendor
			// 
			this.textBoxVendor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
						| System.Windows.Forms.AnchorStyles.Right)));
			this.textBoxVendor.BackColor = System.Drawing.Color.White;
			this.textBoxVendor.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.textBoxVendor.Location = new System.Drawing.Point( 121, 47 );
			this.textBoxVendor.Multiline = true;
			this.textBoxVendor.Name = "textBoxVendor";
			this.textBoxVendor.ReadOnly = true;
			this.textBoxVendor.Size = new System.Drawing.Size(201, 22);
			this.textBoxVendor.TabIndex = 5;
			// 
			// textBoxSoftwareVersion
			// 
			this.textBoxSoftwareVersion.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
						| System.Windows.Forms.AnchorStyles.Right)));
			this.textBoxSoftwareVersion.BackColor = System.Drawing.Color.White;
			this.textBoxSoftwareVersion.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.textBoxSoftwareVersion.Location = new System.Drawing.Point( 121, 148 );
			this.textBoxSoftwareVersion.Multiline = true;
			this.textBoxSoftwareVersion.Name = "textBoxSoftwareVersion";
			this.textBoxSoftwareVersion.ReadOnly = true;
			this.textBoxSoftwareVersion.Size = new System.Drawing.Size(201, 20);
			this.textBoxSoftwareVersion.TabIndex = 7;
			// 
			// labelSoftwareVersion
			// 
			this.labelSoftwareVersion.AutoSize = true;
			this.labelSoftwareVersion.Location = new System.Drawing.Point( 12, 148 );
			this.labelSoftwareVersion.Name = "labelSoftwareVersion";
			this.labelSoftwareVersion.Size = new System.Drawing.Size(66, 13);
			this.labelSoftwareVersion.TabIndex = 6;
			this.labelSoftwareVersion.Text = "PC-Software";
			// 
			// DialogPhoneInfo
			// 
			this.AcceptButton = this.buttonClose;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.CancelButton = this.buttonClose;
			this.ClientSize = new System.Drawing.Size(334, 222);
			this.Controls.Add(this.textBoxSoftwareVersion);
			this.Controls.Add(this.labelSoftwareVersion);
			this.Controls.Add(this.textBoxVendor);
			this.Controls.Add(this.labelVendor);
			this.Controls.Add(this.textBoxHardwareVersion);
			this.Controls.Add(this.textBoxFirmwareVersion);
			this.Controls.Add(this.textBoxPhone);
			this.Controls.Add(this.labelHardwareVersion);
			this.Controls.Add(this.labelFirmwareVersion);
			this.Controls.Add(this.labelPhoneType);
			this.Controls.Add(this.buttonClose);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DialogPhoneInfo";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Phone status";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.Button buttonClose;
		private System.Windows.Forms.Label labelPhoneType;
		private System.Windows.Forms.Label labelFirmwareVersion;
		private System.Windows.Forms.Label labelHardwareVersion;
		private System.Windows.Forms.TextBox textBoxPhone;
		private System.Windows.Forms.TextBox textBoxFirmwareVersion;
		private System.Windows.Forms.TextBox textBoxHardwareVersion;
		private System.Windows.Forms.Label labelVendor;
		private System.Windows.Forms.TextBox textBoxVendor;
        private System.Windows.Forms.TextBox textBoxSoftwareVersion;
        private System.Windows.Forms.Label labelSoftwareVersion;
    }
}
