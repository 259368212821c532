/*
 * Shows and edits the per-MSN message forwarding settings as a list, one row per entry. The panel
 * keeps a single MessageForwardingConfig in mfConfig, which the phone read and write, the file
 * load and save, and the toolbar actions replace or modify. UpdateView rebuilds the rows from it
 * and then refreshes the toolbar buttons. An edit works on a copy of the selected entry, which
 * replaces the original only when the dialog returns OK. Files are written with BinaryFormatter,
 * and reading them goes through MessageForwardingBinder, which accepts only the forwarding types.
 */
using System;
using System.Windows.Forms;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Linq;

using ZalvoLix.PhoneAccess;
using ZalvoLix.PhoneAccess.Data;

namespace ZalvoLix.GUI
{
    public partial class PanelPrefMessageForwarding : PanelBase
    {
        /// <summary>
        /// Starts with one default entry per MSN the phone allows, so PhoneFinder.Phone must
        /// already be set when the panel is built.
        /// </summary>
        private MessageForwardingConfig mfConfig = new MessageForwardingConfig(PhoneFinder.Phone.Limits.maxMSNs);


        public PanelPrefMessageForwarding() : base()
        {
            InitializeComponent();
            // Runs after InitializeComponent because it rewrites the header texts the designer
            // set.
            Localize();
        }


        public override void OnActivation()
        {
            EnableAppropriateToolBarButtons();
            UpdateView();
        }


        protected override string GetFileExtension()
        {
            return "*.messageforwarding";
        }


        public override void ReadFromPhone(object ignored)
        {
            try
            {
                // The config is replaced only when the read succeeds; on failure the previous
                // entries stay and an error box is shown.
                mfConfig = PhoneFinder.Phone.ReadMessageForwardingConfig();
            }
            catch (Exception ex)
            {
                Common.ErrorMessage(Locale.Translate("readingData"),
                    Locale.Translate("phoneDataNotRead"), ex.Message);
            }
        }


        public override void LoadFromFile(object fileNameStr)
        {
            try
            {
                string fileName = (string)fileNameStr;
                using (FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    LoadFromCombinedFile(fileStream);
                }
            }
            catch (Exception ex)
            {
               Common.ErrorMessage(Locale.Translate("loadingData"),
                    Locale.Translate("fileNotLoaded"), ex.Message);
            }
        }


        public override void LoadFromCombinedFile(FileStream fileStream)
        {
            BinaryFormatter binaryFormatter = new BinaryFormatter();
            binaryFormatter.Binder = new MessageForwardingBinder();
            // mfConfig is assigned only after Deserialize and the cast succeed, so a rejected or
            // damaged file leaves the current config in place; from LoadFromFile the exception is
            // then reported in an error box.
            mfConfig = (MessageForwardingConfig)binaryFormatter.Deserialize(fileStream);
        }



    public override void WriteToPhone(object ignored)
        {
            try
            {
                PhoneFinder.Phone.WriteMessageForwardingConfig(mfConfig);
            }
            catch (Exception ex)
            {
                Common.ErrorMessage(Locale.Translate("writingData"),
                    Locale.Translate("phoneDataNotWritten"), ex.Message);
            }
        }


        public override void SaveToFile(object fileNameStr)
        {
            try
            {
                string fileName = (string)fileNameStr;
                // FileMode.Create truncates an existing file before the config is written.
                using (FileStream fileStream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
                {
                    SaveToCombinedFile(fileStream);
                }
            }
            catch (Exception ex)
            {
                Common.ErrorMessage(Locale.Translate("savingData"),
                    Locale.Translate("fileNotSaved"), ex.Message);
            }
        }


        public override void SaveToCombinedFile(FileStream fileStream)
        {
            BinaryFormatter binaryFormatter = new BinaryFormatter();
            binaryFormatter.Serialize(fileStream, mfConfig);
        }


        public override void OnButtonEdit()
        {
            // Needs a selection: the Edit button is enabled only for exactly one selected row, and
            // the double-click handler checks that button. Row i shows entry i, so the index
            // addresses mfConfig directly.
            int selectedListIndex = listView.SelectedIndices[0];
            // The dialog edits a copy, so cancelling leaves the stored entry untouched.
            MessageForwardingPerMSN selectedConfig = new MessageForwardingPerMSN(mfConfig.ElementAt<MessageForwardingPerMSN>(selectedListIndex));

            EditPrefMessageForwarding editWnd = new EditPrefMessageForwarding(selectedConfig);
            DialogResult retVal = editWnd.ShowDialog(this);

            if (retVal == DialogResult.OK)
            {
                // Swapping at the same index keeps the entry count and order.
                mfConfig.RemoveAt(selectedListIndex);
                mfConfig.Insert(selectedListIndex, selectedConfig);
                UpdateView();
            }
        }


        public override void OnButtonDelete()
        {
            // Each selected entry is reset to the defaults instead of being removed, so the list
            // keeps one entry per MSN and the selected indices stay valid during the loop.
            foreach (int i in listView.SelectedIndices)
            {
                mfConfig.RemoveAt(i);
                mfConfig.Insert(i, new MessageForwardingPerMSN());
            }
            UpdateView();
        }


        public override void OnButtonClear()
        {
            // Clear builds a fresh default config sized to the phone's MSN limit.
            mfConfig = new MessageForwardingConfig(PhoneFinder.Phone.Limits.maxMSNs);
            UpdateView();
        }


        private void Localize()
        {
            foreach (ColumnHeader header in listView.Columns)
            {
                // The designer's header text becomes part of the key, so "MSN" is looked up as
                // "mf_columnMSN"; an unknown key comes back unchanged.
                header.Text = Locale.Translate(string.Format("mf_column{0}", header.Text));
            }
        }


        public override void EnableAppropriateToolBarButtons()
        {
            bool itemsPresent = listView.Items.Count > 0;
            bool selection = listView.SelectedIndices.Count > 0;
            bool singleSelection = (listView.SelectedIndices.Count == 1);

            AppWnd.MainWindow.EnableReadButton(true);
            AppWnd.MainWindow.EnableLoadButton(true);
            AppWnd.MainWindow.EnableEditButton(singleSelection);
            AppWnd.MainWindow.EnableDeleteButton(selection);
            AppWnd.MainWindow.EnableClearButton(itemsPresent);
            AppWnd.MainWindow.EnableWriteButton(true);
            AppWnd.MainWindow.EnableSaveButton(true);
        }


        protected override void UpdateView()
        {
            listView.Items.Clear();

            int index = 0;
            
            foreach (MessageForwardingPerMSN mfDataPerMSN in mfConfig)
            {
                // Columns follow the designer order: a 1-based row number, the translated active
                // flag (key "mf_forwardTrue" or "mf_forwardFalse"), the target extension and the
                // group call number.
                string[] columnData = {
                    (++index).ToString(),
                    Locale.Translate("mf_forward" + mfDataPerMSN.active.ToString()),
                    mfDataPerMSN.targetExtension,
                    mfDataPerMSN.groupCall.ToString()
                };

                listView.Items.Add(new ListViewItem(columnData));
            }

            AppWnd.MainWindow.Status = string.Empty;
            EnableAppropriateToolBarButtons();
        }


        void listView_SelectedIndexChanged(object sender, EventArgs e)
        {
            EnableAppropriateToolBarButtons();
        }


        void listView_DoubleClick(object sender, EventArgs e)
        {
            // Double-click edits only when the Edit button is enabled, which this panel does only
            // for a single selected row.
            if (AppWnd.MainWindow.IsButtonEditEnabled())
            {
                OnButtonEdit();
            }
        }


        // only the forwarding configuration types may be created while reading a file
        sealed class MessageForwardingBinder : SerializationBinder
        {
            /// <summary>
            /// Matches on the full type name alone and ignores the assembly name. The array type is
            /// needed because the List base stores its entries in an array that is serialized too;
            /// any other type throws, which aborts Deserialize.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                if (typeName == typeof(MessageForwardingConfig).FullName)
                {
                    return typeof(MessageForwardingConfig);
                }
                if (typeName == typeof(MessageForwardingPerMSN).FullName)
                {
                    return typeof(MessageForwardingPerMSN);
                }
                if (typeName == typeof(MessageForwardingPerMSN[]).FullName)
                {
                    return typeof(MessageForwardingPerMSN[]);
                }
                throw new SerializationException("Unexpected type in file: " + typeName);
            }
        }
    }
}
