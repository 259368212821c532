/*
 * Base control for the app's data panels, with toolbar actions as virtual hooks that do nothing
 * unless a subclass overrides them. The shared read, write, load and save buttons each open a
 * progress dialog and give the matching virtual worker method to an ObservableWorkerThread. Phone
 * actions first stop with an error when PhoneFinder holds a DummyPhone. File actions first ask for
 * a path in a file dialog filtered by GetFileExtension, and an empty path means the user
 * cancelled.
 */
using System;
using System.Windows.Forms;
using ZalvoLix.PhoneAccess;
using System.IO;


namespace ZalvoLix.GUI
{
    public class PanelBase : UserControl
    {
        /// <summary>
        /// CheckForIllegalCrossThreadCalls is static, so turning it off here affects every control
        /// in the process, not only this panel.
        /// </summary>
        public PanelBase()
        {
            // in release mode, remove checks for illegal multi-threading, in hopes of speeding up the application by a bit
            if (!Debug.IsActive())
            {
                Control.CheckForIllegalCrossThreadCalls = false;
            }
        }

        public virtual void OnActivation() { }

        /// <returns>true if removal is successful</returns>
        public virtual bool OnRemoval()
        {
            return true;
        }

        /// <returns>true if all data in this panel is valid</returns>
        public virtual bool ValidateData()
        {
            return true;
        }

        protected virtual void UpdateView() { }

        public virtual void EnableAppropriateToolBarButtons() { }

        /// <summary>
        /// The value is used both as the dialogs' DefaultExt and as the pattern in their filter, so
        /// overrides should keep the "*.EXT" form.
        /// </summary>
        protected virtual string GetFileExtension()
        {
            return "*.TXT";
        }





        /// <summary>
        /// Gets the third argument passed to ObservableWorkerThread by the button handlers below:
        /// the DialogProgress for phone reads and writes, and the chosen path string for file loads
        /// and saves.
        /// </summary>
        public virtual void ReadFromPhone(Object progressDialog) { }

        public virtual void LoadFromFile(Object fileNameStr) { }

        public virtual void LoadFromCombinedFile(FileStream fileStream) { }

        public virtual void WriteToPhone(Object progressDialog) { }

        public virtual void SaveToFile(Object fileNameStr) { }

        public virtual void SaveToCombinedFile(FileStream fileStream) { }

        public virtual void OnButtonNew() { }

        public virtual void OnButtonEdit()  { }

        public virtual void OnButtonDelete() { }

        public virtual void OnButtonClear() { }

        /// <summary>
        /// OnButtonDial always passes null here.
        /// </summary>
        public virtual void Dial(Object ignored) { }




        public virtual void OnButtonReadFromPhone()
        {
            // A DummyPhone means no phone is connected, so the handler shows an error and starts
            // no worker.
            if (PhoneFinder.Phone.GetType() == typeof(DummyPhone))
            { Common.ErrorMessage(Locale.Translate("noPhoneConnected")); return; }

            DialogProgress dialog = new DialogProgress(
                Locale.Translate("readingData") + "\r\n" + Locale.Translate("mayTakeSeveralMinutes"),
                false);
            // The same dialog is passed twice: once as the observed dialog and once as the
            // argument to ReadFromPhone.
            new ObservableWorkerThread(dialog, ReadFromPhone, dialog);

            UpdateView();
        }

        public virtual void OnButtonLoadFromFile()
        {
            string filePath = PickFileToLoad(GetFileExtension());
            // PickFileToLoad returns an empty string when the dialog is not confirmed with OK.
            if (filePath.Length > 0)
            {
                DialogProgress dialog = new DialogProgress(
                    Locale.Translate("loadingData"),
                    false);
                new ObservableWorkerThread(dialog, LoadFromFile, filePath);

                UpdateView();
            }
        }

        public virtual void OnButtonDial()
        {
            Dial(null);
        }

        public virtual void OnButtonWriteToPhone()
        {
            if (PhoneFinder.Phone.GetType() == typeof(DummyPhone))
            { Common.ErrorMessage(Locale.Translate("noPhoneConnected")); return; }

            DialogProgress dialog = new DialogProgress(
                Locale.Translate("writingData") + "\r\n" + Locale.Translate("mayTakeSeveralMinutes"),
                false);
            new ObservableWorkerThread(dialog, WriteToPhone, dialog);
        }

        public virtual void OnButtonSaveToFile()
        {
            string filePath = PickFileToSave(GetFileExtension());
            if (filePath.Length > 0)
            {
                DialogProgress dialog = new DialogProgress(
                    Locale.Translate("savingData"),
                    false);
                new ObservableWorkerThread(dialog, SaveToFile, filePath);
            }
        }

        private string PickFileToLoad(string extension)
        {
            OpenFileDialog fd = new OpenFileDialog();
            // When loading, the dialog refuses names of files that do not exist.
            fd.CheckFileExists = true;
            fd.CheckPathExists = true;
            fd.DefaultExt = extension;
            fd.InitialDirectory = Common.GetUserDataPath();
            fd.Multiselect = false;
            // With the default "*.TXT" this gives "*.TXT|*.TXT|*.*|*.*", which is two choices: the
            // panel's extension first, then all files.
            fd.Filter = String.Format("{0}|{0}|*.*|*.*", extension);
            DialogResult dialogResult = fd.ShowDialog();
            if (dialogResult != DialogResult.OK) { return String.Empty; }
            return fd.FileName;
        }

        private string PickFileToSave(string extension)
        {
            SaveFileDialog fd = new SaveFileDialog();
            fd.CheckPathExists = true;
            fd.DefaultExt = extension;
            fd.InitialDirectory = Common.GetUserDataPath();
            fd.Filter = String.Format("{0}|{0}|*.*|*.*", extension);
            DialogResult dialogResult = fd.ShowDialog();
            if (dialogResult != DialogResult.OK) { return String.Empty; }
            return fd.FileName;
        }
    }
}
