using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ZalvoLix.PhoneAccess.Data;
using static ZalvoLix.PhoneAccess.PhoneFinder;

namespace ZalvoLix.GUI
{
    public partial class PanelPhoneBook : PanelBase
    {
        // phoneBook is a list of PhoneBookEntries that the user sees.
        // - From the main menu “Phone/Read”:
        //     Modify phoneBook to get the data from the phone.
        // - From the main menu “File/Load”:
        //     Modify phoneBook to get the data from the file.
        // - From the main menu “Phone/Write”: 
        //     Write phoneBook to the phone, provided it has 
        //     no more entries than the phone can hold.
        // - From the main menu “File/Save”:
        //     Write phoneBook to the file.
        // - From the context menu “New”:
        //     Add an entry to the end of phoneBook, or, after confirmation, 
        //     overwrite one of the same name.
        // - From the context menu “Delete”:
        //     Remove the specified entries from phoneBook.
        // - From the context menu “Clear”:
        //     Create a new empty phonebook.
        // - From the context menu “Edit”:
        //     Replace the specified entry with the edited copy.
        private PhoneBook phoneBook = new PhoneBook();

        /// <summary>
        /// InitializeComponent must run first, because Localize rewrites the column texts it
        /// creates.
        /// </summary>
        public PanelPhoneBook()
        {
            this.InitializeComponent();
            this.Localize();
        }

        /// <summary>
        /// Only the tool bar is refreshed on activation; the list is not rebuilt here.
        /// </summary>
        public override void OnActivation()
        {
            this.EnableAppropriateToolBarButtons();
        }

        /// <summary>
        /// This extension is used when reading with OpenFileDialog.
        /// </summary>
        /// <returns></returns>
        protected override string GetFileExtension()
        {
            // A wildcard pattern, as the file dialog filter expects, not a bare extension.
            return "*.phonebook";
        }

        /// <summary>
        /// Reads phoneBook the phone.
        /// </summary>
        /// <param name="progressDialogObj"></param>
        public override void ReadFromPhone(object progressDialogObj)
        {
            try
            {
                // Set before reading so the phone reports progress to the dialog passed in.
                Phone.ProgressAction = DialogProgress.MakeProgressAction(progressDialogObj);
                // Read into a local so that, if reading throws, phoneBook keeps its old contents.
                PhoneBook phoneBookTemp = Phone.ReadPhoneBook();

                // Since this method is called within a background thread,
                // it is necessary to do the actual assignment through Invoke.
                this.Invoke(new Action(() =>
                {
                    this.phoneBook = phoneBookTemp;
                }));
            }
            catch (Exception e)
            {
                Common.ErrorMessage(Locale.Translate("readingData"), Locale.Translate("phoneDataNotRead"), e.Message);
            }
        }

        /// <summary>
        /// Load phoneBook from tab-delimited text file.
        /// 
        /// Each line holds, separated by tabs:
        /// name, number, chargeCountActive ("1" or "0"), chargeAmount, callFilter (as number).
        /// Quotes around the fields are removed.
        /// </summary>
        /// <param name="fileNameStr"></param>
        public override void LoadFromFile(object fileNameStr)
        {
            try
            {
                // The argument is typed object to fit a thread start and must be a path string;
                // any other type fails the cast and is reported below.
                string fileName = (string) fileNameStr;
                using (FileStream fileStream = new FileStream(
                    fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    // UTF-16 little-endian, the same encoding SaveToFile writes.
                    System.IO.StreamReader reader = new System.IO.StreamReader(fileStream, System.Text.Encoding.Unicode);
                    // Filled apart, so a bad row leaves the current phone book as it is.
                    PhoneBook loaded = new PhoneBook();
                    while (!reader.EndOfStream)
                    {
                        string rowStr = reader.ReadLine();
                        // A row needs at least five fields. A shorter row, including an empty
                        // line, throws when a missing field is indexed and aborts the whole load.
                        // Extra fields are ignored.
                        string[] fields = rowStr.Split('\t');

                        for (int i = 0, count = fields.Count(); i < count; i++)
                        {
                            // Removes every leading and trailing quote of either kind, so "'Anna'"
                            // becomes Anna.
                            fields[i] = fields[i].Trim('"', '\'');
                        }

                        string numberStr = fields[1];
                        if (!Common.IsValidPhoneNumber(numberStr))
                        {
                            throw new Exception(Locale.Translate("validPhoneNumber"));
                        }
                        
                        int filterValue = int.Parse(fields[4]);
                        // Only numbers defined in CallFilter are accepted, since a plain cast
                        // would accept any int. The int[] cast needs the enum to be int-based.
                        if (!((int[]) Enum.GetValues(typeof (PhoneBookEntry.CallFilter))).Contains(filterValue))
                        {
                            throw new Exception("invalid data");
                        }
                        PhoneBookEntry.CallFilter filter = (PhoneBookEntry.CallFilter) filterValue;

                        // Any flag text other than "1" counts as inactive. ushort.Parse throws
                        // outside 0 to 65535.
                        PhoneBookEntry entry = new PhoneBookEntry(
                            fields[0],
                            numberStr,
                            fields[2] == "1",
                            ushort.Parse(fields[3]),
                            filter
                            );
                        // Duplicate names are not merged here, unlike OnButtonNew.
                        loaded.Add(entry);
                    }
                    phoneBook = loaded;
                }
            }
            catch (Exception e)
            {
                Common.ErrorMessage(Locale.Translate("loadingData"), Locale.Translate("fileNotLoaded"), e.Message);
            }
        }

        /// <summary>
        /// Writes phoneBook to the phone.
        /// </summary>
        /// <param name="progressDialogObj"></param>
        public override void WriteToPhone(object progressDialogObj)
        {
            try
            {
                Phone.ProgressAction = DialogProgress.MakeProgressAction(progressDialogObj);
                
                // Checked before anything is sent, so an oversized book leaves the phone
                // unchanged.
                if (phoneBook.Count > Phone.Limits.maxPhoneBookEntries)
                {
                    Common.ErrorMessage(string.Format(Locale.Translate("maxPhoneBookEntries0"),
                                                      Phone.Limits.maxPhoneBookEntries));
                    return;
                }

                Phone.WritePhoneBook(phoneBook);

                // Reached only when the write did not throw. The copy keeps later edits to
                // phoneBook out of Common.PhoneBook.
                Common.PhoneBook = new PhoneBook(phoneBook); // Deep copy.
            }
            catch (Exception e)
            {
                Common.ErrorMessage(Locale.Translate("writingData"), Locale.Translate("phoneDataNotWritten"), e.Message);
            }
        }

        /// <summary>
        /// Saves phoneBook to tab-delimited text file.
        /// 
        /// name  \tab  number  \tab  chargeCountActive  \tab  chargeAmount  \tab  callFilter  newline
        /// No header with column names are written.
        /// </summary>
        /// <param name="fileNameStr"></param>
        public override void SaveToFile(object fileNameStr)
        {
            try
            {
                string fileName = (string) fileNameStr;
                // FileMode.Create truncates an existing file.
                using (FileStream fileStream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
                {
                    System.IO.StreamWriter writer = new System.IO.StreamWriter(fileStream, System.Text.Encoding.Unicode);
                    foreach (PhoneBookEntry entry in phoneBook)
                    {
                        // ChargeAmount is written as the stored count, not the scaled value the
                        // list shows. The filter is written as its integer value, which
                        // LoadFromFile checks.
                        string rowStr = entry.Name + '\t'
                                        + entry.Number + '\t'
                                        + (entry.ChargeCountActive ? "1" : "0") + '\t'
                                        + entry.ChargeAmount.ToString() + '\t'
                                        + (int) entry.Filter;
                        writer.WriteLine(rowStr);
                    }
                    // The writer is never disposed, so without this flush buffered rows would be
                    // lost when the stream closes.
                    writer.Flush();
                }
            }
            catch (Exception e)
            {
                Common.ErrorMessage(Locale.Translate("savingData"), Locale.Translate("fileNotSaved"), e.Message);
            }
        }

        /// <summary>
        /// Lets the user create a new PhoneBookEntry. It is added to the end of phoneBook, 
        /// unless one of that name is already there, in which case that one is overwritten
        /// after confirmation.
        /// </summary>
        public override void OnButtonNew()
        {
            // With exactly the maximum number of entries the dialog is refused, even though
            // overwriting an existing name would not grow the list.
            if (phoneBook.Count >= Phone.Limits.maxPhoneBookEntries)
            {
                Common.InfoMessage(string.Format(Locale.Translate("maxPhoneBookEntries0"),
                                                  Phone.Limits.maxPhoneBookEntries));
                return;
            }

            // A null entry opens an empty dialog, and the new entry comes back through the out
            // parameter.
            PhoneBookEntry entry = null; // Empty entry.
            EditPhoneBookEntry formEditData = new EditPhoneBookEntry(entry);
            DialogResult result = formEditData.ShowDialog(this, out entry);
            if (result == DialogResult.OK)
            {
                bool entryExist = false;
                foreach (PhoneBookEntry target in phoneBook)
                {
                    // Names are compared case-sensitively, and only the first match is considered.
                    if (target.Name == entry.Name)
                    {
                        entryExist = true;

                        // Declining still leaves entryExist true, so the new entry is discarded
                        // rather than appended.
                        if (!Common.QuestionYesNo(string.Format(Locale.Translate("entryExists"), target.Name)))
                        {
                            break;
                        }

                        // Copied into the existing object, so the entry keeps its position.
                        target.Assign(entry);
                        break;
                    }
                }

                if (!entryExist)
                {
                    phoneBook.Add(entry);
                }

                UpdateView();
            }
        }

        /// <summary>
        /// The user edits a copy of the selected PhoneBookEntry object. When the 
        /// operation is committed, the old object is replaced with the modified copy.
        /// </summary>
        public override void OnButtonEdit()
        {
            // Needs a selected row. List rows follow phoneBook order, as built by UpdateView.
            int selectedIndex = listView.SelectedIndices[0];

            PhoneBookEntry source = phoneBook.ElementAt(selectedIndex);
            // Editing a copy means a cancelled dialog leaves the stored entry untouched.
            PhoneBookEntry target = new PhoneBookEntry(source); // Copy of the original.

            EditPhoneBookEntry formEditData = new EditPhoneBookEntry(target);
            DialogResult result = formEditData.ShowDialog(this);
            if (result == DialogResult.OK)
            {
                // Removing and inserting at the same index keeps the entry in place.
                phoneBook.RemoveAt(selectedIndex);
                phoneBook.Insert(selectedIndex, target);
                this.UpdateView();
            }
        }

        /// <summary>
        /// Any PhoneBookEntry objects selected in the ListView will be deleted.
        /// No precondition.
        /// </summary>
        public override void OnButtonDelete()
        {
            // OfType turns the non-generic index collection into ints in ascending order.
            IEnumerable<int> selectedIndices = listView.SelectedIndices.OfType<int>();
            // Removing the highest index first keeps the lower ones valid. With {1, 3}, removing 1
            // first would move the old 3 to 2.
            foreach (int selectedIndex in selectedIndices.Reverse()) // Must be done in reverse order.
            {
                phoneBook.RemoveAt(selectedIndex);
            }

            UpdateView();
        }

        /// <summary>
        /// The phone book is cleared after confirmation.
        /// </summary>
        public override void OnButtonClear()
        {
            if (Common.QuestionYesNo(Locale.Translate("confirmClear")))
            {
                phoneBook = new PhoneBook();
                this.UpdateView();
            }
        }

        /// <summary>
        /// Calls the currently selected phonebook entry, or hangs up 
        /// if a connection is active or being dialed.
        /// Called by the button in the tool bar.
        /// </summary>
        /// <param name="ignored">A mandatory parameter for threads.</param>
        public override void Dial(object ignored)
        {
            // Declared outside the delegate so the error message can name the number; it stays
            // empty if the failure comes before it is read.
            string dialingStr = string.Empty;

            try
            {
                // This method runs in a background thread; the GUI is accessed in the GUI thread.
                this.Invoke(new Action(() =>
                {
                    if (AppWnd.MainWindow.DialingPanel.connectionState.HasActiveConnection()
                        || AppWnd.MainWindow.DialingPanel.connectionState.HasDialingConnection())
                    {
                        AppWnd.MainWindow.DialingPanel.HangUp();
                    }
                    else
                    {
                        // Sub-item 1 is the Number column; this depends on the column order in
                        // UpdateView.
                        dialingStr = this.listView.SelectedItems[0].SubItems[1].Text;
                        AppWnd.MainWindow.DialingPanel.Dial(dialingStr);
                    }

                    // With the selection cleared, Dial and Edit are disabled until a row is picked
                    // again.
                    listView.SelectedItems.Clear();
                    this.EnableAppropriateToolBarButtons();
                }));
            }
            catch (Exception e)
            {
                // Exceptions thrown in the Invoke delegate are rethrown on this background thread.
                Common.ErrorMessage(string.Format(Locale.Translate("dialingNumber0"), dialingStr),
                    Locale.Translate("dialingFailed"), e.Message);
            }
        }

        /// <summary>
        /// Translate column headers.
        /// </summary>
        private void Localize()
        {
            foreach (ColumnHeader column in this.listView.Columns)
            {
                // The designer texts serve as keys, e.g. "ChargeCount" becomes
                // "pb_columnChargeCount". A second call would prefix the keys again.
                column.Text = Locale.Translate(string.Format("pb_column{0}", column.Text));
            }
        }

        /// <summary>
        /// Calling from the main form when a connection is active.
        /// Non-active buttons are disabled (“grayed out”).
        /// </summary>
        public override void EnableAppropriateToolBarButtons()
        {
            // Based on what the list shows, not on phoneBook itself.
            bool listViewNotEmpty = listView.Items.Count > 0;
            bool somethingSelected = listView.SelectedIndices.Count > 0;
            bool exactlyOneSelected = listView.SelectedIndices.Count == 1;

            AppWnd.MainWindow.EnableReadButton(true);
            AppWnd.MainWindow.EnableLoadButton(true);
            AppWnd.MainWindow.EnableNewButton(true);
            AppWnd.MainWindow.EnableEditButton(exactlyOneSelected);
            AppWnd.MainWindow.EnableDeleteButton(somethingSelected);
            AppWnd.MainWindow.EnableClearButton(listViewNotEmpty);
            AppWnd.MainWindow.EnableWriteButton(true);
            AppWnd.MainWindow.EnableSaveButton(true);
            // Dial reads SelectedItems[0], so it needs exactly one selection.
            AppWnd.MainWindow.EnableDialButton(exactlyOneSelected);
        }

        /// <summary>
        /// Updates the part of the GUI that shows phoneBook. 
        /// </summary>
        protected override void UpdateView()
        {
            listView.Items.Clear();
            foreach (PhoneBookEntry row in phoneBook)
            {
                var rowView = new[]
                                  {
                                      row.Name,
                                      row.Number,
                                      Locale.Translate(string.Format("pb_chargeCountActive{0}", row.ChargeCountActive)),
                                      (row.ChargeAmount*Common.ChargeIncrement).ToString("F2"),
                                      Locale.Translate(string.Format("pb_callFilter{0}", row.Filter))
                                  };
                listView.Items.Add(new ListViewItem(rowView));
            }

            AppWnd.MainWindow.Status = string.Format(Locale.Translate("numberOfEntries0"), listView.Items.Count);
            this.EnableAppropriateToolBarButtons();
        }

        private void listView_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.EnableAppropriateToolBarButtons();
        }

        private void listView_DoubleClick(object sender, EventArgs e)
        {
            OnButtonEdit();
        }
    }
}
