using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZalvoLix.PhoneAccess;
using ZalvoLix.PhoneAccess.Data;

namespace ZalvoLix.GUI
{
	/// <summary>
	/// Panel that lists the calls the phone has recorded. The list is only read from the phone and
	/// cleared there; it is neither written back nor kept in a file.
	/// </summary>
	public class PanelCallList : PanelBase
	{
		private IContainer components;
		private ListView listView;
		private ColumnHeader columnDateTime;
		private ColumnHeader columnNumber;
		private ColumnHeader columnName;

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
			listView = new ListView();
			columnDateTime = new ColumnHeader();
			columnNumber = new ColumnHeader();
			columnName = new ColumnHeader();
			SuspendLayout();
			//
			// listView
			//
			listView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom
				| AnchorStyles.Left | AnchorStyles.Right;
			listView.Columns.AddRange(new ColumnHeader[]
			{
				columnDateTime,
				columnNumber,
				columnName
			});
			listView.FullRowSelect = true;
			listView.GridLines = true;
			listView.HeaderStyle = ColumnHeaderStyle.Nonclickable;
			listView.Location = new Point(0, 0);
			listView.Name = "listView";
			listView.Size = new Size(400, 300);
			listView.TabIndex = 1;
			listView.UseCompatibleStateImageBehavior = false;
			listView.View = View.Details;
			listView.SelectedIndexChanged += new EventHandler(listView_SelectedIndexChanged);
			//
			// columnDateTime
			//
			columnDateTime.Text = "DateTime";
			columnDateTime.Width = 136;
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
			// PanelCallList
			//
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(listView);
			Name = "PanelCallList";
			Size = new Size(400, 300);
			ResumeLayout(false);
		}

		//////////////////////////////////////////////////////////////////

		CallList callList = new CallList();

		//////////////////////////////////////////////////////////////////

		public PanelCallList()
		{
			InitializeComponent();

			Localize();
		}

		//////////////////////////////////////////////////////////////////

		public override void OnActivation()
		{
			EnableAppropriateToolBarButtons();
		}

		//////////////////////////////////////////////////////////////////

		public override void ReadFromPhone(Object ignored)
		{
			try
			{
				// On failure the previous list is kept; the base class shows it again afterwards.
				callList = PhoneFinder.Phone.ReadCallList();
			}
			catch (Exception ex)
			{
				Common.ErrorMessage(
					Locale.Translate("readingData"),
					Locale.Translate("phoneDataNotRead"),
					ex.Message);
			}
		}

		//////////////////////////////////////////////////////////////////

		public override void OnButtonClear()
		{
			if (!Common.QuestionYesNo(Locale.Translate("cl_confirmClear")))
			{
				return;
			}

			try
			{
				// Clearing acts on the phone at once, so the view is emptied only when that worked.
				PhoneFinder.Phone.ClearCallList();
				callList = new CallList();
				UpdateView();
			}
			catch (Exception ex)
			{
				Common.ErrorMessage(
					Locale.Translate("writingData"),
					Locale.Translate("phoneDataNotWritten"),
					ex.Message);
			}
		}

		//////////////////////////////////////////////////////////////////

		/// <summary>
		/// Calls the number of the selected row, or hangs up while a call is connected or being
		/// dialled, as the phone book panel does.
		/// </summary>
		public override void Dial(Object ignored)
		{
			string number = string.Empty;

			try
			{
				PanelDialing dialingPanel = AppWnd.MainWindow.DialingPanel;
				if (dialingPanel.connectionState.HasActiveConnection()
					|| dialingPanel.connectionState.HasDialingConnection())
				{
					dialingPanel.HangUp();
				}
				else
				{
					number = listView.SelectedItems[0].SubItems[1].Text;
					dialingPanel.Dial(number);
				}

				listView.SelectedItems.Clear();
				EnableAppropriateToolBarButtons();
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

		void Localize()
		{
			foreach (ColumnHeader ch in listView.Columns)
			{
				// Column texts from InitializeComponent serve as keys, e.g. "Number" becomes
				// "cl_columnNumber".
				ch.Text = Locale.Translate(string.Format("cl_column{0}", ch.Text));
			}
		}

		//////////////////////////////////////////////////////////////////

		public override void EnableAppropriateToolBarButtons()
		{
			bool hasItems = listView.Items.Count > 0;
			bool isSingleSelection = listView.SelectedIndices.Count == 1;

			AppWnd.MainWindow.EnableReadButton(true);
			AppWnd.MainWindow.EnableClearButton(hasItems);
			AppWnd.MainWindow.EnableDialButton(isSingleSelection);
		}

		//////////////////////////////////////////////////////////////////

		protected override void UpdateView()
		{
			listView.Items.Clear();
			string[] items;
			foreach (Call call in callList)
			{
				items = new string[]
				{
					call.dateTime.ToString(Locale.Translate("dateTimeFormat")),
					call.callerID,
					// The phone book is only there once it has been read from the phone.
					Common.PhoneBook != null ? Common.PhoneBook.GetNameFromNumber(call.callerID) : string.Empty
				};
				listView.Items.Add(new ListViewItem(items));
			}

			AppWnd.MainWindow.Status = string.Format(
				Locale.Translate("numberOfEntries0"),
				listView.Items.Count);

			EnableAppropriateToolBarButtons();
		}

		//////////////////////////////////////////////////////////////////

		private void listView_SelectedIndexChanged(object sender, EventArgs e)
		{
			EnableAppropriateToolBarButtons();
		}
	}
}
