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
	/// Panel that lists the phone's MSNs, one row per MSN with its number, charge count and last
	/// reset. Rows are edited or reset in place, so the list keeps one entry per MSN, and the
	/// config's global fields (charge increment, global count and reset date) stay as they are.
	/// </summary>
	public class PanelPrefMSN : PanelBase
	{
		private IContainer components;
		private ListView listView;
		private ColumnHeader columnMSN;
		private ColumnHeader columnNumber;
		private ColumnHeader columnChargeCount;
		private ColumnHeader columnLastReset;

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
			columnMSN = new ColumnHeader();
			columnNumber = new ColumnHeader();
			columnChargeCount = new ColumnHeader();
			columnLastReset = new ColumnHeader();
			SuspendLayout();
			//
			// listView
			//
			listView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom
				| AnchorStyles.Left | AnchorStyles.Right;
			listView.Columns.AddRange(new ColumnHeader[]
			{
				columnMSN,
				columnNumber,
				columnChargeCount,
				columnLastReset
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
			listView.DoubleClick += new EventHandler(listView_DoubleClick);
			//
			// columnMSN
			//
			columnMSN.Text = "MSN";
			columnMSN.Width = 40;
			//
			// columnNumber
			//
			columnNumber.Text = "Number";
			columnNumber.Width = 130;
			//
			// columnChargeCount
			//
			columnChargeCount.Text = "ChargeCount";
			columnChargeCount.TextAlign = HorizontalAlignment.Right;
			columnChargeCount.Width = 120;
			//
			// columnLastReset
			//
			columnLastReset.Text = "LastReset";
			columnLastReset.Width = 140;
			//
			// PanelPrefMSN
			//
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(listView);
			Name = "PanelPrefMSN";
			Size = new Size(400, 300);
			ResumeLayout(false);
		}

		//////////////////////////////////////////////////////////////////

		// Sized from the limits of the phone current at construction time, one entry per MSN.
		MSNConfig msnConfig = new MSNConfig(PhoneFinder.Phone.Limits.maxMSNs);

		//////////////////////////////////////////////////////////////////

		public PanelPrefMSN()
		{
			InitializeComponent();

			Localize();
		}

		//////////////////////////////////////////////////////////////////

		public override void OnActivation()
		{
			EnableAppropriateToolBarButtons();
			// PanelPreferences reads and loads this panel without refreshing it, so the view is
			// rebuilt whenever the panel is shown.
			UpdateView();
		}

		/////////////////////////////////////////////////////////////////

		protected override string GetFileExtension()
		{
			return "*.msn";
		}

		//////////////////////////////////////////////////////////////////

		public override void ReadFromPhone(Object ignored)
		{
			try
			{
				// On failure the previous config is kept, since the field is only replaced when
				// the read returns.
				msnConfig = PhoneFinder.Phone.ReadMSNConfig();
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
					LoadFromCombinedFile(fs);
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

		/// <summary>
		/// Reads the config from an open stream, either a "*.msn" file or this panel's section of
		/// the combined preferences file. Errors are left to the caller.
		/// </summary>
		public override void LoadFromCombinedFile(FileStream fileStream)
		{
			BinaryFormatter bf = new BinaryFormatter();
			// The binder limits which types the stream may name, so it can only rebuild MSN data
			// and plain values.
			bf.Binder = new PanelPrefBarredNumbers.RestrictedTypeBinder();
			// Another root type fails this cast, and msnConfig keeps its old value.
			msnConfig = (MSNConfig) bf.Deserialize(fileStream);
		}

		//////////////////////////////////////////////////////////////////

		public override void WriteToPhone(Object ignored)
		{
			try
			{
				PhoneFinder.Phone.WriteMSNConfig(msnConfig);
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
				// FileMode.Create truncates an existing file, so a failed serialization can leave
				// it partly written.
				using (FileStream fs = new FileStream(fileName, FileMode.Create,
					FileAccess.Write))
				{
					SaveToCombinedFile(fs);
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

		/// <summary>
		/// Writes the whole config, global fields included, to an open stream. Errors are left to
		/// the caller.
		/// </summary>
		public override void SaveToCombinedFile(FileStream fileStream)
		{
			BinaryFormatter bf = new BinaryFormatter();
			bf.Serialize(fileStream, msnConfig);
		}

		//////////////////////////////////////////////////////////////////

		public override void OnButtonEdit()
		{
			// Assumes exactly one selected row; the Edit button and double-click are enabled only
			// then.
			int index = listView.SelectedIndices[0];
			// The dialog edits a copy, so cancelling leaves the stored entry untouched; only the
			// row is replaced, the config object and its global fields stay.
			MSN msn = new MSN(msnConfig[index]);
			EditPrefMSN edit = new EditPrefMSN(msn);
			DialogResult rc = edit.ShowDialog(this);
			if (rc == DialogResult.OK)
			{
				msnConfig[index] = msn;
				UpdateView();
			}
		}

		//////////////////////////////////////////////////////////////////

		public override void OnButtonDelete()
		{
			// Rows are reset to the MSN defaults rather than removed, so the list keeps one entry
			// per MSN.
			foreach (int index in listView.SelectedIndices)
			{
				msnConfig[index] = new MSN();
			}

			UpdateView();
		}

		//////////////////////////////////////////////////////////////////

		public override void OnButtonClear()
		{
			// Every row is reset; the config object and its global fields stay.
			for (int index = 0; index < msnConfig.Count; index++)
			{
				msnConfig[index] = new MSN();
			}

			UpdateView();
		}

		//////////////////////////////////////////////////////////////////

		void Localize()
		{
			foreach (ColumnHeader ch in listView.Columns)
			{
				// Column texts from InitializeComponent serve as keys, e.g. "Number" becomes
				// "ms_columnNumber".
				ch.Text = Locale.Translate(string.Format("ms_column{0}", ch.Text));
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
			int position = 0;
			foreach (MSN msn in msnConfig)
			{
				// The first column is the 1-based position, as in the other per-MSN panels.
				string[] items = new string[]
				{
					(++position).ToString(),
					msn.number,
					msn.chargeCount.ToString(),
					msn.lastReset.ToString(Locale.Translate("ms_dateFormat"))
				};
				listView.Items.Add(new ListViewItem(items));
			}

			AppWnd.MainWindow.Status = string.Empty;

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
