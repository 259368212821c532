using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using ZalvoLix.PhoneAccess;
using ZalvoLix.PhoneAccess.Data;

namespace ZalvoLix.GUI
{
	/// <summary>
	/// Panel that lists the phone's timed control actions, one row per action with its time and
	/// the action for each weekday; it keeps its own copy in the timedControl field and works on it
	/// until it is written to the phone or saved.
	/// </summary>
	public class PanelTimedControl : PanelBase
	{
		private IContainer components;
		private ListView listView;
		private ColumnHeader columnTime;
		private ColumnHeader[] columnDays;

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
			columnTime = new ColumnHeader();
			// One column per weekday, Sunday first, in the order of TimedControlAction.actions.
			columnDays = new ColumnHeader[7];
			for (int i = 0; i < columnDays.Length; i++)
			{
				columnDays[i] = new ColumnHeader();
			}
			SuspendLayout();
			//
			// listView
			//
			listView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom
				| AnchorStyles.Left | AnchorStyles.Right;
			listView.Columns.Add(columnTime);
			listView.Columns.AddRange(columnDays);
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
			listView.DoubleClick += new EventHandler(listView_DoubleClick);
			//
			// columnTime
			//
			columnTime.Text = "Time";
			columnTime.Width = 50;
			//
			// columnDays: the texts are the DayOfWeek names, e.g. "Sunday"
			//
			for (int i = 0; i < columnDays.Length; i++)
			{
				columnDays[i].Text = ((DayOfWeek) i).ToString();
				columnDays[i].Width = 76;
			}
			//
			// PanelTimedControl
			//
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(listView);
			Name = "PanelTimedControl";
			Size = new Size(400, 300);
			ResumeLayout(false);
		}

		//////////////////////////////////////////////////////////////////

		TimedControl timedControl = new TimedControl();

		//////////////////////////////////////////////////////////////////

		public PanelTimedControl()
		{
			InitializeComponent();

			Localize();
		}

		//////////////////////////////////////////////////////////////////

		public override void OnActivation()
		{
			EnableAppropriateToolBarButtons();
		}

		/////////////////////////////////////////////////////////////////

		protected override string GetFileExtension()
		{
			return "*.timedcontrol";
		}

		//////////////////////////////////////////////////////////////////

		public override void ReadFromPhone(Object ignored)
		{
			try
			{
				// On failure the previous list is kept, since the field is only replaced when the
				// read returns.
				timedControl = PhoneFinder.Phone.ReadTimedControl();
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

		public override void LoadFromFile(Object fileNameStr)
		{
			try
			{
				string fileName = (string) fileNameStr;
				using (FileStream fs = new FileStream(fileName, FileMode.Open,
					FileAccess.Read, FileShare.Read))
				{
					BinaryFormatter bf = new BinaryFormatter();
					// The binder limits which types the file may name, so a file can only rebuild
					// timed control data and plain values.
					bf.Binder = new PanelPrefBarredNumbers.RestrictedTypeBinder();
					// A file holding some other root type fails this cast and is reported like any
					// other load error.
					timedControl = (TimedControl) bf.Deserialize(fs);
				}
			}
			catch (Exception ex)
			{
				Common.ErrorMessage(
					Locale.Translate("loadingData"),
					Locale.Translate("fileNotLoaded"),
					ex.Message);
			}
		}

		//////////////////////////////////////////////////////////////////

		public override void WriteToPhone(Object ignored)
		{
			try
			{
				PhoneFinder.Phone.WriteTimedControl(timedControl);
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

		public override void SaveToFile(Object fileNameStr)
		{
			try
			{
				string fileName = (string) fileNameStr;
				using (FileStream fs = new FileStream(fileName, FileMode.Create,
					FileAccess.Write))
				{
					BinaryFormatter bf = new BinaryFormatter();
					bf.Serialize(fs, timedControl);
				}
			}
			catch (Exception ex)
			{
				Common.ErrorMessage(
					Locale.Translate("savingData"),
					Locale.Translate("fileNotSaved"),
					ex.Message);
			}
		}

		//////////////////////////////////////////////////////////////////

		public override void OnButtonNew()
		{
			// Neither the data nor the phone limits name a maximum number of actions, so none is
			// checked here.
			TimedControlAction action;
			EditTimedControlAction edit = new EditTimedControlAction(null);
			DialogResult rc = edit.ShowDialog(this, out action);
			if (rc == DialogResult.OK)
			{
				timedControl.Add(action);
				UpdateView();
			}
		}

		//////////////////////////////////////////////////////////////////

		public override void OnButtonEdit()
		{
			// Assumes exactly one selected row; the Edit button and double-click are enabled only
			// then.
			int index = listView.SelectedIndices[0];
			// The dialog edits a copy, so cancelling leaves the stored action untouched.
			TimedControlAction action = new TimedControlAction(timedControl[index]);
			EditTimedControlAction edit = new EditTimedControlAction(action);
			DialogResult rc = edit.ShowDialog(this, out action);
			if (rc == DialogResult.OK)
			{
				timedControl[index] = action;
				UpdateView();
			}
		}

		//////////////////////////////////////////////////////////////////

		public override void OnButtonDelete()
		{
			IEnumerable<int> list = listView.SelectedIndices.OfType<int>();

			// Removing from the highest index down keeps the lower indices valid.
			foreach (int index in list.Reverse())
			{
				timedControl.RemoveAt(index);
			}

			UpdateView();
		}

		//////////////////////////////////////////////////////////////////

		public override void OnButtonClear()
		{
			timedControl = new TimedControl();
			UpdateView();
		}

		//////////////////////////////////////////////////////////////////

		void Localize()
		{
			foreach (ColumnHeader ch in listView.Columns)
			{
				// Column texts from InitializeComponent serve as keys, e.g. "Sunday" becomes
				// "tc_columnSunday".
				ch.Text = Locale.Translate(string.Format("tc_column{0}", ch.Text));
			}
		}

		//////////////////////////////////////////////////////////////////

		public override void EnableAppropriateToolBarButtons()
		{
			bool hasItems = listView.Items.Count > 0;
			bool hasSelections = listView.SelectedIndices.Count > 0;
			bool isSingleSelection = listView.SelectedIndices.Count == 1;

			AppWnd.MainWindow.EnableReadButton(true);
			AppWnd.MainWindow.EnableLoadButton(true);
			AppWnd.MainWindow.EnableNewButton(true);
			AppWnd.MainWindow.EnableEditButton(isSingleSelection);
			AppWnd.MainWindow.EnableDeleteButton(hasSelections);
			AppWnd.MainWindow.EnableClearButton(hasItems);
			AppWnd.MainWindow.EnableWriteButton(true);
			AppWnd.MainWindow.EnableSaveButton(true);
		}

		//////////////////////////////////////////////////////////////////

		protected override void UpdateView()
		{
			listView.Items.Clear();
			foreach (TimedControlAction tc in timedControl)
			{
				List<string> items = new List<string>();
				items.Add(new DateTime(1, 1, 1, tc.dayTime.hour, tc.dayTime.minute, 0)
					.ToString(Locale.Translate("timeFormat")));
				foreach (TimedControlAction.Action action in tc.actions)
				{
					// A day without an action stays empty, so the days that do something stand
					// out.
					items.Add(action == TimedControlAction.Action.DO_NOTHING ?
						string.Empty :
						Locale.Translate(string.Format("tc_action{0}", action.ToString())));
				}
				listView.Items.Add(new ListViewItem(items.ToArray()));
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

		//////////////////////////////////////////////////////////////////

		private void listView_DoubleClick(object sender, EventArgs e)
		{
			// Reuses the toolbar state so a double-click edits only when a single row is selected.
			if (AppWnd.MainWindow.IsButtonEditEnabled())
			{
				OnButtonEdit();
			}
		}
	}
}
