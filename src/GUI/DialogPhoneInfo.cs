/*
 * Shows a read-only dialog with the connected phone's product, vendor, firmware and hardware
 * versions, plus the application's own version, under localized labels.
 */
using System;
using System.Windows.Forms;

namespace ZalvoLix.GUI {

	public partial class DialogPhoneInfo : Form {

		public DialogPhoneInfo()  {
			InitializeComponent();
			Localize();

            if (PhoneAccess.PhoneFinder.Phone != null)
            {
                // ReadPhoneInfo runs first so that the Product, Vendor and version properties read
                // next are filled in.
                PhoneAccess.PhoneFinder.Phone.ReadPhoneInfo();
                textBoxPhone.Text = PhoneAccess.PhoneFinder.Phone.Product;
                textBoxVendor.Text = PhoneAccess.PhoneFinder.Phone.Vendor;
                textBoxFirmwareVersion.Text = PhoneAccess.PhoneFinder.Phone.FirmwareVersion;
                textBoxHardwareVersion.Text = PhoneAccess.PhoneFinder.Phone.HardwareVersion;
            }
            else
            {
                textBoxPhone.Text = textBoxFirmwareVersion.Text = textBoxHardwareVersion.Text = "-";
            }
            textBoxSoftwareVersion.Text = Common.GetAppVersionAndBuildNumber();
        }

		//--------------------------------------------------------------------------------------------------
		private void Localize()  {
			Control[] localizedControls = { labelPhoneType, labelVendor, labelFirmwareVersion, labelHardwareVersion, labelSoftwareVersion };

			foreach (Control c in localizedControls) {
				// Each key is "pi_" plus the control name, for example "pi_labelVendor", and a
				// colon is appended to the translated text.
				c.Text = Locale.Translate(string.Format("pi_{0}", c.Name)) + ":";
			}

			Text = Locale.Translate(Name);
			buttonClose.Text = Locale.Translate("buttonClose");
		}

		//--------------------------------------------------------------------------------------------------
		private void buttonClose_Click(object sender, EventArgs e)  {
			Close();
		}
	}
}
