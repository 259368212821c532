/*
 * Shows and edits the call-signalling settings of each MSN, held in csConfig: melody, volume and
 * whether the volume rises. csConfig is filled from the phone or a file, and UpdateView rebuilds
 * one list row per MSN from it. Editing works on a single selected row through a dialog, and the
 * result is written back to csConfig at the same index.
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
    public partial class PanelPrefCallSignalling : PanelBase
    {
        public PanelPrefCallSignalling()
        {
            InitializeComponent();
            Localize();
        }

        public override void OnActivation() {
            EnableAppropriateToolBarButtons();
            UpdateView();
        }

        protected override string GetFileExtension() {
            return "*.callsignalling";
        }

        #region Service routines

        /// <summary>
        /// Starts with one entry per MSN, which UpdateView relies on because it reads exactly that
        /// many entries.
        /// </summary>
        private CallSignallingConfig csConfig = new CallSignallingConfig(Phone.Limits.maxMSNs);

        public override void ReadFromPhone(Object ignored)
        {
            try {
                csConfig = Phone.ReadCallSignallingConfig();
            }
            catch(Exception e) {
                Common.ErrorMessage(Locale.Translate("readingData"), Locale.Translate("phoneDataNotRead"), e.Message);
            }
        }

        public override void LoadFromFile(Object fileNameStr) {
            try {
                String fileName = (String)fileNameStr;
                using(FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read)) {
                    LoadFromCombinedFile(fileStream);
                }
            }
            catch(Exception e) {
                Common.ErrorMessage(Locale.Translate("loadingData"), Locale.Translate("fileNotLoaded"), e.Message);
            }
        }

        /// <summary>
        /// Reads one object from the stream's current position and leaves the stream open; errors
        /// go to the caller, and csConfig is replaced only when the cast succeeds.
        /// </summary>
        public override void LoadFromCombinedFile(System.IO.FileStream fileStream)
        {
            BinaryFormatter formatter = new BinaryFormatter();
            // Only the program's own types and simple ones are created from the file.
            formatter.Binder = new PanelPrefBarredNumbers.RestrictedTypeBinder();
            csConfig = (CallSignallingConfig)formatter.Deserialize(fileStream);
        }

        public override void WriteToPhone(Object ignored)
        {
            try {
                Phone.WriteCallSignallingConfig(csConfig);
            }
            catch(Exception e) {
                Common.ErrorMessage(Locale.Translate("writingData"), Locale.Translate("phoneDataNotWritten"), e.Message);
            }
        }

        public override void SaveToFile(Object fileNameStr) {
            try {
                String fileName = (String)fileNameStr;
                // FileMode.Create truncates an existing file first.
                using(FileStream fileStream = new FileStream(fileName, FileMode.Create, FileAccess.Write)) {
                    SaveToCombinedFile(fileStream);
                }
            }
            catch(Exception e) {
                Common.ErrorMessage(Locale.Translate("savingData"), Locale.Translate("fileNotSaved"), e.Message);
            }
        }

        public override void SaveToCombinedFile(System.IO.FileStream fileStream) {
            BinaryFormatter formatter = new BinaryFormatter();
            formatter.Serialize(fileStream, csConfig);
        }

        public override void OnButtonEdit()
        {
            // Relies on the Edit button being enabled only when exactly one row is selected.
            int n = listView.SelectedIndices[0];

            CallSignalling callSignalling = csConfig.ToArray()[n];
            EditPrefCallSignalling editPrefCallSignalling = new EditPrefCallSignalling(callSignalling);

            DialogResult dialogResult = editPrefCallSignalling.ShowDialog(this);
            if(dialogResult == DialogResult.OK) {
                // Stored back at the same index only on OK; the dialog is disposed in both cases
                // because ShowDialog does not dispose it.
                csConfig[n] = callSignalling;
                UpdateView();
            }
            editPrefCallSignalling.Dispose();
        }

        private void Localize(){
            foreach(ColumnHeader columnHeader in listView.Columns)
                columnHeader.Text = Locale.Translate(String.Format("cs_column{0}", columnHeader.Text));
        }

        public override void EnableAppropriateToolBarButtons(){
            // Sets only five buttons, as this panel offers no delete or clear action.
            bool isSingleObjectSelected = listView.SelectedIndices.Count == 1;

            AppWnd.MainWindow.EnableReadButton(true);
            AppWnd.MainWindow.EnableLoadButton(true);
            AppWnd.MainWindow.EnableEditButton(isSingleObjectSelected);
            AppWnd.MainWindow.EnableWriteButton(true);
            AppWnd.MainWindow.EnableSaveButton(true);
        }

        protected override void UpdateView() {
            listView.Items.Clear();
            // Loops up to the phone's MSN limit rather than over csConfig, so csConfig must hold
            // at least that many entries or ElementAt throws.
            for(int i=0; i < Phone.Limits.maxMSNs; i++)
            {
                String volumeStr = csConfig.ElementAt(i).volume.ToString();
                Boolean isVolumeRamp = csConfig.ElementAt(i).increasing;
                // With a rising volume the volume cell is left blank; for example, volume 3 with
                // increasing false shows "3" and looks up "cs_increasingVolumeFalse".
                String[] item = { (i+1).ToString(), csConfig.ElementAt(i).melody.ToString(),
                                    (isVolumeRamp ? "" : volumeStr),
                                    Locale.Translate("cs_increasingVolume" + isVolumeRamp.ToString()) };
                listView.Items.Add(new ListViewItem(item));
            }
            AppWnd.MainWindow.Status = String.Empty;

            EnableAppropriateToolBarButtons();
        }
        #endregion

        #region User actions

        private void listView_SelectedIndexChanged(object sender, EventArgs e) {
            EnableAppropriateToolBarButtons();
        }

        private void listView_DoubleClick(object sender, EventArgs e) {
            if(AppWnd.MainWindow.IsButtonEditEnabled()) {
                OnButtonEdit();
            }
        }
        #endregion
    }
}
