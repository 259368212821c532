/*
 * Edits the phone's answering-machine settings: three access codes, three remote-access switches
 * and one row per MSN, all held in amConfig. Data reaches amConfig from the phone, from a file or
 * from the edit dialog, and UpdateView copies it into the controls. Input flows back through the
 * handlers: a checkbox writes to amConfig as soon as it changes, but a code is stored only after
 * it passes its validation check. List rows are built in amConfig order, so a selected list index
 * is also that entry's position in amConfig.
 */
using System;
using System.Windows.Forms;

using ZalvoLix.PhoneAccess.Data;
using static ZalvoLix.PhoneAccess.PhoneFinder;

using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

using System.Linq;

namespace ZalvoLix.GUI
{
    public partial class PanelPrefAnswerMachine : PanelBase
    {
        public PanelPrefAnswerMachine()
        {
            InitializeComponent();

            // Translation runs before the column resize below, so each column is sized to its
            // translated header text rather than to the designer text.
            Localize();

            // Yet unknown why this is needed!
            foreach (ColumnHeader columnHeader in listView.Columns)
            {
                columnHeader.AutoResize(ColumnHeaderAutoResizeStyle.HeaderSize);
            }


            // All three code boxes share the phone's code length limit, so the user cannot type
            // more digits than IsValidPhoneNumber is told to allow in its message.
            textBoxMessageCode.MaxLength = textBoxRemoteQueryCode.MaxLength = textBoxVIPCode.MaxLength = Phone.Limits.maxCodeLength;
        }

        public override void OnActivation() {
            EnableAppropriateToolBarButtons();
            UpdateView();
        }

        public override bool ValidateData() {
            // The && stops at the first invalid code, so only one message is shown and focus moves
            // to that box; codes checked before it have already been written to amConfig.
            return ValidateRemoteQueryCode() && ValidateMessageCode() && ValidateVIPCode();
        }

        protected override string GetFileExtension() {
            return "*.answermachine";
        }

        #region Service routines

        /// <summary>
        /// Starts with one entry per MSN, so UpdateView has rows to show before anything is read or
        /// loaded.
        /// </summary>
        private AnswerMachineConfig amConfig = new AnswerMachineConfig(Phone.Limits.maxMSNs);

        public override void ReadFromPhone(Object ignored) {
            try {
                // If the read throws, amConfig keeps its previous contents.
                amConfig = Phone.ReadAnswerMachineConfig();
            }
            catch(Exception e) {
                Common.ErrorMessage(Locale.Translate("readingData"), Locale.Translate("phoneDataNotRead"), e.Message);
            }
        }

        public override void LoadFromFile(Object fileNameStr) {
            try {
                String fileName = (String)fileNameStr;
                // Any failure here, including a file that holds some other type, is reported by
                // the catch below instead of reaching the caller.
                using(FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read)) {
                    LoadFromCombinedFile(fileStream);
                }
            }
            catch(Exception e) {
                Common.ErrorMessage(Locale.Translate("loadingData"), Locale.Translate("fileNotLoaded"), e.Message);
            }
        }

        /// <summary>
        /// Reads one object from the stream's current position and leaves the stream open;
        /// exceptions go to the caller, and amConfig is replaced only after the cast succeeds.
        /// </summary>
        public override void LoadFromCombinedFile(System.IO.FileStream fileStream)
        {
            BinaryFormatter formatter = new BinaryFormatter();
            // Only the program's own types and simple ones are created from the file.
            formatter.Binder = new PanelPrefBarredNumbers.RestrictedTypeBinder();
            amConfig = (AnswerMachineConfig)formatter.Deserialize(fileStream);
        }

        public override void WriteToPhone(Object ignored)
        {
            try {
                Phone.WriteAnswerMachineConfig(amConfig);
            }
            catch(Exception e) {
                Common.ErrorMessage(Locale.Translate("writingData"), Locale.Translate("phoneDataNotWritten"), e.Message);
            }
        }

        public override void SaveToFile(Object fileNameStr) {
            try {
                String fileName = (String)fileNameStr;
                // FileMode.Create truncates an existing file before the config is written.
                using(FileStream fileStream = new FileStream(fileName, FileMode.Create, FileAccess.Write)) {
                    SaveToCombinedFile(fileStream);
                }
            }
            catch(Exception e) {
                Common.ErrorMessage(Locale.Translate("savingData"), Locale.Translate("fileNotSaved"), e.Message);
            }
        }

        public override void SaveToCombinedFile(System.IO.FileStream fileStream){
            BinaryFormatter formatter = new BinaryFormatter();
            formatter.Serialize(fileStream, amConfig);
        }


        public override void OnButtonEdit()
        {
            // Uses the first selected index; the Edit button and the double-click handler both
            // depend on exactly one row being selected.
            int n = listView.SelectedIndices[0];

            // The dialog works on a new object built from entry n, and entry n is replaced only
            // when the dialog returns OK.
            AnswerMachinePerMSN answerMachinePerMSN = new AnswerMachinePerMSN(amConfig.ElementAt(n));

            EditPrefAnswerMachine editPrefAnswerMachine = new EditPrefAnswerMachine(answerMachinePerMSN);

            DialogResult dialogResult = editPrefAnswerMachine.ShowDialog(this);
            if(dialogResult == DialogResult.OK) {
                // RemoveAt followed by Insert at the same index keeps the entry's position and the
                // total count unchanged.
                amConfig.RemoveAt(n);
                amConfig.Insert(n, answerMachinePerMSN);
                UpdateView();
            }
        }

        public override void OnButtonDelete()
        {
            // Selected entries are reset to a default AnswerMachinePerMSN rather than removed, so
            // there is still one entry per position and list indices still match amConfig.
            for(int i=0; i<listView.Items.Count; i++) {
                if(listView.SelectedIndices.Contains(i)) {
                    amConfig.RemoveAt(i);
                    amConfig.Insert(i, new AnswerMachinePerMSN());
                }
            }
            UpdateView();
        }

        public override void OnButtonClear()
        {
            // Replaces the whole config, codes and switches included, with a new one sized to the
            // MSN limit.
            amConfig = new AnswerMachineConfig(Phone.Limits.maxMSNs);
            UpdateView();
        }

        private void Localize(){
            // The key is built from the designer text, for example a column titled "MSN" looks up
            // "am_columnMSN".
            foreach(ColumnHeader columnHeader in listView.Columns)
                columnHeader.Text = Locale.Translate(String.Format("am_column{0}", columnHeader.Text));

            Control[] controls = {
                labelRemoteQueryCode,
                labelMessageCode,
                labelVIPCode,
                checkBoxRemoteReady,
                checkBoxRemoteErase,
                checkBoxRemotePreQuery
                                };
            foreach(Control control in controls){
                // The key is built from the control's Name, for example labelVIPCode looks up
                // "am_labelVIPCode"; text boxes are not listed because they show no fixed text.
                control.Text = Locale.Translate(String.Format("am_{0}", control.Name));
            }
        }

        public override void EnableAppropriateToolBarButtons(){
            bool isDataLoaded = listView.Items.Count > 0;
            bool isObjectSelected = listView.SelectedIndices.Count > 0;
            bool isSingleObjectSelected = listView.SelectedIndices.Count == 1;

            AppWnd.MainWindow.EnableReadButton(true);
            AppWnd.MainWindow.EnableLoadButton(true);
            // Edit needs exactly one row because OnButtonEdit works on a single index; Delete
            // accepts any number of rows, and Clear is offered once the list has rows.
            AppWnd.MainWindow.EnableEditButton(isSingleObjectSelected);
            AppWnd.MainWindow.EnableDeleteButton(isObjectSelected);
            AppWnd.MainWindow.EnableClearButton(isDataLoaded);
            AppWnd.MainWindow.EnableWriteButton(true);
            AppWnd.MainWindow.EnableSaveButton(true);
        }

        protected override void UpdateView() {
            textBoxRemoteQueryCode.Text = amConfig.remoteCode;
            textBoxMessageCode.Text = amConfig.messageCode;
            textBoxVIPCode.Text = amConfig.vipCode;
            // Setting Checked raises CheckedChanged, which writes back the same value, so amConfig
            // is unchanged.
            checkBoxRemoteReady.Checked = amConfig.remoteAccess;
            checkBoxRemoteErase.Checked = amConfig.remoteErase;
            checkBoxRemotePreQuery.Checked = amConfig.remotePreQuery;

            listView.Items.Clear();
            int n = 0;
            foreach(AnswerMachinePerMSN perMSN in amConfig) {
                String[] item = {
                    (++n).ToString(),
                    Locale.Translate("am_status"+perMSN.active.ToString()),
                    Locale.Translate("am_monitor"+perMSN.monitor.ToString()),
                    perMSN.announcement.ToString(),
                    perMSN.recordingLengthMinutes.ToString()+" min",
                    perMSN.signalDelaySeconds.ToString()+" s"
                    };
                listView.Items.Add(new ListViewItem(item));
            }

            AppWnd.MainWindow.Status = String.Empty;

            EnableAppropriateToolBarButtons();
        }

        #endregion


        #region User actions

        private void checkBoxRemoteReady_CheckedChanged(object sender, EventArgs e) {
            amConfig.remoteAccess = checkBoxRemoteReady.Checked;
        }

        private void checkBoxRemoteErase_CheckedChanged(object sender, EventArgs e) {
            amConfig.remoteErase = checkBoxRemoteErase.Checked;
        }

        private void checkBoxRemotePreQuery_CheckedChanged(object sender, EventArgs e) {
            amConfig.remotePreQuery = checkBoxRemotePreQuery.Checked;
        }

        private void listView_SelectedIndexChanged(object sender, EventArgs e) {
            EnableAppropriateToolBarButtons();
        }

        // Checked once the focus has moved: a warning shown inside Leave makes Mono raise Leave again.
        private void textBoxRemoteQueryCode_Leave(object sender, EventArgs e) {
            // The returned bool is discarded; here the check only stores a valid code or shows the
            // message and reselects the box.
            BeginInvoke(new Func<bool>(ValidateRemoteQueryCode));
        }

        private void textBoxMessageCode_Leave(object sender, EventArgs e) {
            BeginInvoke(new Func<bool>(ValidateMessageCode));
        }

        private void textBoxVIPCode_Leave(object sender, EventArgs e) {
            BeginInvoke(new Func<bool>(ValidateVIPCode));
        }

        private bool ValidateRemoteQueryCode() {
            if(!Common.IsValidPhoneNumber(textBoxRemoteQueryCode.Text)) {
                Common.InfoMessage(String.Format(Locale.Translate("validPhoneCode"),
                    Common.ValidPhoneDigitsString, Phone.Limits.maxCodeLength));
                // Focus goes back to the box so the user can correct it, and amConfig keeps its
                // previous code.
                textBoxRemoteQueryCode.Select();
                return false;
            }
            amConfig.remoteCode = textBoxRemoteQueryCode.Text;
            return true;
        }
        private bool ValidateMessageCode() {
            if(!Common.IsValidPhoneNumber(textBoxMessageCode.Text)) {
                Common.InfoMessage(String.Format(Locale.Translate("validPhoneCode"),
                    Common.ValidPhoneDigitsString, Phone.Limits.maxCodeLength));
                textBoxMessageCode.Select();
                return false;
            }
            amConfig.messageCode = textBoxMessageCode.Text;
            return true;
        }
        private bool ValidateVIPCode() {
            if(!Common.IsValidPhoneNumber(textBoxVIPCode.Text)) {
                Common.InfoMessage(String.Format(Locale.Translate("validPhoneCode"),
                    Common.ValidPhoneDigitsString, Phone.Limits.maxCodeLength));
                textBoxVIPCode.Select();
                return false;
            }
            amConfig.vipCode = textBoxVIPCode.Text;
            return true;
        }

        // Double clicking an item in the list means edit it
        private void listView_DoubleClick(object sender, EventArgs e) {
            // Going through the Edit button state means OnButtonEdit only runs when exactly one
            // row is selected.
            if(AppWnd.MainWindow.IsButtonEditEnabled()) {
                OnButtonEdit();
            }
        }
        #endregion

    }
}
