using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ZalvoLix.PhoneAccess;
using ZalvoLix.PhoneAccess.Data;

namespace ZalvoLix.GUI
{
	/// <summary>
	/// Panel for dialing a number and handling calls. It also keeps the phone's call-progress
	/// state, which the other panels and the toolbar's Dial button consult.
	/// </summary>
	public class PanelDialing : PanelBase
	{
		private IContainer components;
		private Label labelNumber;
		private TextBox textBoxNumber;
		private Button buttonAccept;
		private Button buttonMute;
		private Button buttonRedirect;
		private ListView listView;
		private ColumnHeader columnNumber;
		private ColumnHeader columnName;
		private ColumnHeader columnState;

		//////////////////////////////////////////////////////////////////

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		//////////////////////////////////////////////////////////////////

		private void InitializeComponent()
		{
			labelNumber = new Label();
			textBoxNumber = new TextBox();
			buttonAccept = new Button();
			buttonMute = new Button();
			buttonRedirect = new Button();
			listView = new ListView();
			columnNumber = new ColumnHeader();
			columnName = new ColumnHeader();
			columnState = new ColumnHeader();
			SuspendLayout();
			//
			// labelNumber
			//
			labelNumber.AutoSize = true;
			labelNumber.Location = new Point(8, 11);
			labelNumber.Name = "labelNumber";
			labelNumber.Text = "Number";
			//
			// textBoxNumber
			//
			textBoxNumber.Location = new Point(100, 8);
			textBoxNumber.Name = "textBoxNumber";
			textBoxNumber.Size = new Size(200, 20);
			textBoxNumber.TabIndex = 1;
			textBoxNumber.TextChanged += new EventHandler(textBoxNumber_TextChanged);
			//
			// buttonAccept
			//
			buttonAccept.Image = Properties.Resources.DialButtonHook;
			buttonAccept.ImageAlign = ContentAlignment.MiddleLeft;
			buttonAccept.Location = new Point(8, 40);
			buttonAccept.Name = "buttonAccept";
			buttonAccept.Size = new Size(120, 40);
			buttonAccept.TabIndex = 2;
			buttonAccept.Text = "Accept";
			buttonAccept.TextImageRelation = TextImageRelation.ImageBeforeText;
			buttonAccept.Click += new EventHandler(buttonAccept_Click);
			//
			// buttonMute
			//
			buttonMute.Image = Properties.Resources.DialButtonMute;
			buttonMute.ImageAlign = ContentAlignment.MiddleLeft;
			buttonMute.Location = new Point(136, 40);
			buttonMute.Name = "buttonMute";
			buttonMute.Size = new Size(120, 40);
			buttonMute.TabIndex = 3;
			buttonMute.Text = "Mute";
			buttonMute.TextImageRelation = TextImageRelation.ImageBeforeText;
			buttonMute.Click += new EventHandler(buttonMute_Click);
			//
			// buttonRedirect
			//
			buttonRedirect.Location = new Point(264, 40);
			buttonRedirect.Name = "buttonRedirect";
			buttonRedirect.Size = new Size(120, 40);
			buttonRedirect.TabIndex = 4;
			buttonRedirect.Text = "Redirect";
			buttonRedirect.Click += new EventHandler(buttonRedirect_Click);
			//
			// listView
			//
			listView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom
				| AnchorStyles.Left | AnchorStyles.Right;
			listView.Columns.AddRange(new ColumnHeader[]
			{
				columnNumber,
				columnName,
				columnState
			});
			listView.FullRowSelect = true;
			listView.GridLines = true;
			listView.HeaderStyle = ColumnHeaderStyle.Nonclickable;
			listView.Location = new Point(0, 92);
			listView.Name = "listView";
			listView.Size = new Size(400, 208);
			listView.TabIndex = 5;
			listView.UseCompatibleStateImageBehavior = false;
			listView.View = View.Details;
			//
			// columnNumber
			//
			columnNumber.Text = "Number";
			columnNumber.Width = 120;
			//
			// columnName
			//
			columnName.Text = "Name";
			columnName.Width = 140;
			//
			// columnState
			//
			columnState.Text = "State";
			columnState.Width = 120;
			//
			// PanelDialing
			//
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(labelNumber);
			Controls.Add(textBoxNumber);
			Controls.Add(buttonAccept);
			Controls.Add(buttonMute);
			Controls.Add(buttonRedirect);
			Controls.Add(listView);
			Name = "PanelDialing";
			Size = new Size(400, 300);
			ResumeLayout(false);
			PerformLayout();
		}

		//////////////////////////////////////////////////////////////////

		/// <summary>
		/// The three call slots as the phone last reported them. Initialised here because
		/// AppWnd.EnableDialButton reads it whichever panel is shown.
		/// </summary>
		public PhoneConnectionState connectionState = new PhoneConnectionState();

		//////////////////////////////////////////////////////////////////

		public PanelDialing()
		{
			InitializeComponent();

			Localize();

			UpdateView();
		}

		//////////////////////////////////////////////////////////////////

		public override void OnActivation()
		{
			EnableAppropriateToolBarButtons();
		}

		//////////////////////////////////////////////////////////////////

		public void Dial(string number)
		{
			PhoneFinder.Phone.Dial(number);
		}

		//////////////////////////////////////////////////////////////////

		public void HangUp()
		{
			PhoneFinder.Phone.HangUp();
		}

		//////////////////////////////////////////////////////////////////

		/// <summary>
		/// Dials the number in the text box, or hangs up while a call is connected or being
		/// dialled. Called by the toolbar's Dial button.
		/// </summary>
		public override void Dial(Object ignored)
		{
			string number = textBoxNumber.Text.Trim();

			try
			{
				if (connectionState.HasActiveConnection() || connectionState.HasDialingConnection())
				{
					HangUp();
				}
				else
				{
					// IsValidPhoneNumber lets an empty string pass, which has nothing to dial.
					if (number.Length == 0 || !Common.IsValidPhoneNumber(number))
					{
						Common.ErrorMessage(Locale.Translate("validPhoneNumber"));
						textBoxNumber.Select();
						return;
					}
					Dial(number);
				}
			}
			catch (Exception ex)
			{
				Common.ErrorMessage(
					string.Format(Locale.Translate("dialingNumber0"), number),
					Locale.Translate("dialingFailed"),
					ex.Message);
			}
		}

		//////////////////////////////////////////////////////////////////

		/// <summary>
		/// Receives the phone's call-progress text on the phone's timer thread. The text is the
		/// slot digit (0-2), the NearState digit, the Direction digit and then the peer number,
		/// which may be empty; "0314711" is slot 0, ACTIVE, OUTGOING, number 4711. A malformed
		/// text throws here, and the phone's polling code logs it.
		/// </summary>
		public void HandlePhoneEvent(object sender, EventArgs e)
		{
			string text = ((Norrodex293Phone.StringEventArg) e).Argument;

			int slot = text[0] - '0';
			PhoneConnectionState.NearState previousState = connectionState.nearState[slot];
			string number = text.Substring(3);

			connectionState.nearState[slot] = (PhoneConnectionState.NearState) (text[1] - '0');
			connectionState.direction[slot] = (PhoneConnectionState.Direction) (text[2] - '0');
			// Most messages carry no number, so a slot keeps its number for the rest of the call;
			// a new call in a free slot starts without the previous call's number.
			if (number.Length > 0 || previousState == PhoneConnectionState.NearState.TERMINATED)
			{
				connectionState.peerNumber[slot] = number;
				connectionState.peerName[slot] = number.Length > 0 && Common.PhoneBook != null ?
					Common.PhoneBook.GetNameFromNumber(number) : string.Empty;
			}

			// The main window's handle exists from its Load on, before this panel is first shown.
			AppWnd.MainWindow.BeginInvoke((MethodInvoker) delegate
			{
				UpdateView();
				// The Dial button acts as the hang-up button while a call is up; otherwise the rule of
				// the panel shown (Parent set) decides, and a panel without Dial leaves it disabled.
				AppWnd.MainWindow.EnableDialButton(false);
				AppWnd.MainWindow.Panels.FirstOrDefault(panel => panel.Parent != null)?.EnableAppropriateToolBarButtons();
			});
		}

		//////////////////////////////////////////////////////////////////

		void Localize()
		{
			foreach (Control control in new Control[] { labelNumber, buttonAccept, buttonMute, buttonRedirect })
			{
				// Control names serve as keys, e.g. "buttonMute" becomes "dl_buttonMute".
				control.Text = Locale.Translate(string.Format("dl_{0}", control.Name));
			}

			foreach (ColumnHeader ch in listView.Columns)
			{
				ch.Text = Locale.Translate(string.Format("dl_column{0}", ch.Text));
			}
		}

		//////////////////////////////////////////////////////////////////

		public override void EnableAppropriateToolBarButtons()
		{
			AppWnd.MainWindow.EnableDialButton(textBoxNumber.Text.Length > 0);
		}

		//////////////////////////////////////////////////////////////////

		protected override void UpdateView()
		{
			listView.Items.Clear();
			for (int cx = 0; cx < 3; cx++)
			{
				string[] items = new string[]
				{
					connectionState.peerNumber[cx],
					connectionState.peerName[cx],
					// e.g. "dl_stateACTIVE"
					Locale.Translate(string.Format("dl_state{0}", connectionState.nearState[cx]))
				};
				listView.Items.Add(new ListViewItem(items));
			}
		}

		//////////////////////////////////////////////////////////////////

		private void RunPhoneCommand(Button button, Action command)
		{
			try
			{
				command();
			}
			catch (Exception ex)
			{
				Common.ErrorMessage(button.Text, Locale.Translate("dl_commandFailed"), ex.Message);
			}
		}

		//////////////////////////////////////////////////////////////////

		private void buttonAccept_Click(object sender, EventArgs e)
		{
			RunPhoneCommand(buttonAccept, PhoneFinder.Phone.Accept);
		}

		//////////////////////////////////////////////////////////////////

		private void buttonMute_Click(object sender, EventArgs e)
		{
			RunPhoneCommand(buttonMute, PhoneFinder.Phone.Mute);
		}

		//////////////////////////////////////////////////////////////////

		private void buttonRedirect_Click(object sender, EventArgs e)
		{
			RunPhoneCommand(buttonRedirect, PhoneFinder.Phone.Redirect);
		}

		//////////////////////////////////////////////////////////////////

		private void textBoxNumber_TextChanged(object sender, EventArgs e)
		{
			EnableAppropriateToolBarButtons();
		}
	}
}
