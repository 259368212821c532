using System;
using System.Windows.Forms;

using ZalvoLix.PhoneAccess.Data;
using static ZalvoLix.PhoneAccess.PhoneFinder;

namespace ZalvoLix.GUI
{
	/// <summary>
    /// The call forwarding panel is made up of a ListView with one entry 
    /// for each MSN. The button “Clear” just causes GUI components to show 
    /// “not forwarding anywhere”. The “Delete” button updates the view 
    /// so the selected MSNs show no forwarding.
    /// </summary>
    public partial class PanelPrefCallForwarding : PanelBase
    {
        /// <summary>
        /// Built in a field initializer, so Phone.Limits must be usable when the panel is
        /// constructed.
        /// </summary>
        private CallForwardingConfig cfConfig = new CallForwardingConfig(Phone.Limits.maxMSNs);

        public PanelPrefCallForwarding()
        {
            this.InitializeComponent();
            Localize();
        }

        public override void OnActivation()
        {
            this.EnableAppropriateToolBarButtons();
            // Rebuilt on each activation because ReadFromPhone and LoadFromFile change cfConfig
            // without refreshing the list.
            this.UpdateView();
        }

        /// <summary>
        /// This extension is used when reading with OpenFileDialog.
        /// </summary>
        /// <returns></returns>
        protected override string GetFileExtension()
        {
            return "*.callforwarding";
        }

        /// <summary>
        /// Reads cfConfig the phone.
        /// </summary>
        /// <param name="ignored"></param>
        public override void ReadFromPhone(object ignored)
        {
            try
            {
                // Assigned only after a successful read; on failure the previous config stays.
                cfConfig = Phone.ReadCallForwardingConfig();
            }
            catch (Exception e)
            {
                Common.ErrorMessage(Locale.Translate("readingData"), Locale.Translate("phoneDataNotRead"), e.Message);
            }
        }

        public override void LoadFromFile(object fileNameStr)
        {
            try
            {
                string fileName = (string) fileNameStr;
                using (System.IO.FileStream fileStream = new System.IO.FileStream(
                    fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read))
                {
					// Shared with combined files, which read each panel's section from the stream
					// in turn.
					LoadFromCombinedFile(fileStream);
                }
            }
            catch (Exception e)
            {
                Common.ErrorMessage(Locale.Translate("loadingData"), Locale.Translate("fileNotLoaded"), e.Message);
            }
        }

		/// <summary>
		/// Reads cfConfig from an open file stream.
		/// </summary>
		public override void LoadFromCombinedFile(System.IO.FileStream fileStream)
		{
			System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf =
		        new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
			// Only the program's own types and simple ones are created from the file.
			bf.Binder = new PanelPrefBarredNumbers.RestrictedTypeBinder();
			// Reads one object from the current position. A stream holding another type fails the
			// cast before cfConfig is replaced.
			cfConfig = (CallForwardingConfig) bf.Deserialize(fileStream);
		}

		/// <summary>
        /// Writes cfConfig to the phone.
        /// </summary>
        /// No precondition.
        public override void WriteToPhone(object ignored)
        {
            try
            {
                Phone.WriteCallForwardingConfig(cfConfig);
            }
            catch (Exception e)
            {
                Common.ErrorMessage(Locale.Translate("writingData"), Locale.Translate("phoneDataNotWritten"), e.Message);
            }
        }

        /// <summary>
        /// Saves cfConfig to a file.
        /// </summary>
        /// No precondition.
        public override void SaveToFile(object fileNameStr)
        {
            try
            {
                string fileName = (string) fileNameStr;
                using (System.IO.FileStream fileStream = new System.IO.FileStream(
                    fileName, System.IO.FileMode.Create, System.IO.FileAccess.Write))
                {
					SaveToCombinedFile(fileStream);
				}
			}
			catch (Exception e)
			{
				Common.ErrorMessage(Locale.Translate("savingData"), Locale.Translate("fileNotSaved"), e.Message);
			}
		}

		/// <summary>
		/// Writes cfConfig to an open file stream.
		/// </summary>
		public override void SaveToCombinedFile(System.IO.FileStream fileStream)
		{
			System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf =
		        new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
		    // Binary serialization ties the file to the type's fields, so changing
		    // CallForwardingConfig affects reading existing files.
		    bf.Serialize(fileStream, cfConfig);
        }

        /// <summary>
        /// The selected forwarding info can be edited.
        /// </summary>
        public override void OnButtonEdit()
        {
            // Needs a selected row. The position is found by counting rows in the order UpdateView
            // lists them.
            int selectedIndex = listView.SelectedIndices[0];
            int pos = 0;
            foreach (CallForwardingPerMSN row in cfConfig)
            {
                if (pos == selectedIndex)
                {
                    // Editing a copy means a cancelled dialog leaves the stored row as it was.
                    CallForwardingPerMSN newRow = new CallForwardingPerMSN(row); // copy
                    EditPrefCallForwarding form = new EditPrefCallForwarding(newRow);
					DialogResult result = form.ShowDialog(this);
                    if (result != DialogResult.OK)
                    {
                        break;
                    }
                    // The collection changes during enumeration here, so the loop must end right
                    // after.
                    cfConfig.Remove(row);
                    cfConfig.Insert(pos, newRow);
                    this.UpdateView();
                    break;
                }

                ++pos;
            }
        }

        /// <summary>
        /// Any forwarding info for one MSN can be reset.
        /// </summary>
        public override void OnButtonDelete()
        {
            // Each slot is replaced in place, so the count and the other indices do not change and
            // order does not matter.
            foreach (int selectedIndex in listView.SelectedIndices)
            {
                cfConfig.RemoveAt(selectedIndex);
                cfConfig.Insert(selectedIndex, new CallForwardingPerMSN());
            }
            this.UpdateView();
        }

        /// <summary>
        /// Call forwarding will be cancelled for all MSNs.
        /// </summary>
        public override void OnButtonClear()
        {
            // Clears without confirmation, unlike the phone book panel.
            cfConfig = new CallForwardingConfig(Phone.Limits.maxMSNs);
            this.UpdateView();
        }

        /// <summary>
        /// Translate column headers.
        /// </summary>
        private void Localize()
        {
            foreach (ColumnHeader column in listView.Columns)
            {
                column.Text = Locale.Translate(string.Format("cf_column{0}", column.Text));
            }
        }

        /// <summary>
        /// Calling from the main form when a connection is active.
        /// Non-active buttons are disabled (“grayed out”).
        /// </summary>
        public override void EnableAppropriateToolBarButtons()
        {
            bool listViewNotEmpty = listView.Items.Count > 0;
            bool somethingSelected = listView.SelectedIndices.Count > 0;
            bool exactlyOneSelected = listView.SelectedIndices.Count == 1;

            AppWnd.MainWindow.EnableReadButton(true);
            AppWnd.MainWindow.EnableLoadButton(true);
            AppWnd.MainWindow.EnableEditButton(exactlyOneSelected);
            AppWnd.MainWindow.EnableDeleteButton(somethingSelected);
            AppWnd.MainWindow.EnableClearButton(listViewNotEmpty);
            AppWnd.MainWindow.EnableWriteButton(true);
            AppWnd.MainWindow.EnableSaveButton(true);
        }

        /// <summary>
        /// Updates the part of the GUI that shows cfConfig.
        /// </summary>
        protected override void UpdateView()
        {
            listView.Items.Clear();

            // The first column numbers the MSNs from 1.
            int j = 0;
            foreach (CallForwardingPerMSN row in cfConfig)
            {
                string forwardToNumber;
                // Only the target that belongs to the status is shown; any other status shows an
                // empty field.
                switch (row.status)
                {
                    case CallForwardingPerMSN.Status.ALWAYS:
                        forwardToNumber = row.TargetExtensionForALWAYS;
                        break;
                    case CallForwardingPerMSN.Status.BUSY:
                        forwardToNumber = row.TargetExtensionForBUSY;
                        break;
                    case CallForwardingPerMSN.Status.DELAYED:
                        forwardToNumber = row.TargetExtensionForDELAYED;
                        break;
                    default:
                        forwardToNumber = string.Empty;
                        break;
                }
                var rowView = new[]
                                  {
                                      (++j).ToString(),
                                      Locale.Translate(@"cf_forwardingStatus" + row.status.ToString()),
                                      forwardToNumber
                                  };
                listView.Items.Add(new ListViewItem(rowView));
            }

            // This panel shows no status text.
            AppWnd.MainWindow.Status = string.Empty;
            this.EnableAppropriateToolBarButtons();
        }

        private void listView_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.EnableAppropriateToolBarButtons();
        }

        private void listView_DoubleClick(object sender, EventArgs e)
        {
            // Edits only when the Edit button is enabled, i.e. exactly one row is selected.
            if (AppWnd.MainWindow.IsButtonEditEnabled())
            {
                this.OnButtonEdit();
            }
        }   
    }
}
