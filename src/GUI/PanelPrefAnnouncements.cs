/*
 * Shows each answering machine slot as one row across three parallel list views (number,
 * announcement, end message), kept in step by the selection handlers. Edits are staged as status
 * values on the in-memory announcements collection: loading marks a part FILE with a local path,
 * and deleting marks it DELETE or reverts it. Nothing reaches the phone until WriteToPhone uploads
 * or removes the marked parts and then re-reads the whole list. Methods that take an object
 * argument and helpers that touch controls go through Invoke, so they can run off the UI thread.
 * Playback downloads a phone recording into a temporary WAV file, plays it, and uses a one-shot
 * timer sized from the WAV header to reset the buttons.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Threading;
using System.Media;
using ZalvoLix.PhoneAccess.Data;
using System.Linq;

namespace ZalvoLix.GUI
{
    public class PanelPrefAnnouncements : PanelBase
    {
        /// <summary>
        /// Staged state of every slot, with its size taken from the phone's limits. ReadFromPhone
        /// replaces this object as a whole, and UpdateView rebuilds the lists from it.
        /// </summary>
        private Announcements announcements = new Announcements(ZalvoLix.PhoneAccess.PhoneFinder.Phone.Limits.maxAnnouncements);
        /// <summary>
        /// StopPlayback replaces this player to end a running sound.
        /// </summary>
        private SoundPlayer player = null;
        /// <summary>
        /// One-shot timer that fires when the current playback should be over; StopPlayback
        /// disposes it.
        /// </summary>
        private System.Threading.Timer playbackTimer = null;
        /// <summary>
        /// List item whose phone recording is currently in the temporary file. It is compared by
        /// reference, and UpdateView creates new items, so any refresh forces the next Play to read
        /// from the phone again.
        /// </summary>
        private ListViewItem lastPlayedEntry = null;
        /// <summary>
        /// Scratch file in the user's application data folder that receives recordings downloaded
        /// for playback.
        /// </summary>
        private string playbackTempFileName = Path.Combine(Common.GetUserAppDataPath(), "Announcement.wav");
        /// <summary>
        /// When false, the constructor hides the playback buttons and stretches the lists over
        /// their space.
        /// </summary>
        private bool allowPlayback = true;

        private IContainer components = null;
        private ListView listViewID;
        private ColumnHeader columnID;
        private FlowLayoutPanel flowLayoutPanelPlaybackButtons;
        private Button buttonPlay;
        private Button buttonStop;
        private ListView listViewAnnouncement;
        private ColumnHeader columnAnnouncement;
        private ListView listViewEndMessage;
        private ColumnHeader columnEndMessage;

        public PanelPrefAnnouncements()
        {
            InitializeComponent();
            Localize();

            // Removes a scratch file left from an earlier run, so its contents can't be played for
            // the wrong slot.
            if (File.Exists(playbackTempFileName)) { File.Delete(playbackTempFileName); }

            if (!allowPlayback)
            {
                flowLayoutPanelPlaybackButtons.Visible = false;
                // Each list grows by its own offset from the top and is then moved to the top, so
                // its bottom edge stays put: with the designer values 253 + 47 = 300, which is the
                // panel height. All three take listViewID's values, which match theirs in the
                // designer.
                listViewID.Height = listViewAnnouncement.Height = listViewEndMessage.Height = listViewID.Height + listViewID.Top;
                listViewID.Top = listViewAnnouncement.Top = listViewEndMessage.Top = 0;
            }
        }

        /// <summary>
        /// Redraws from the staged collection each time the panel is shown.
        /// </summary>
        public override void OnActivation()
        {
            UpdateView();
        }

        /// <summary>
        /// WAV is the only file type offered for loading and saving.
        /// </summary>
        protected override string GetFileExtension() { return "*.wav"; }

        public override void ReadFromPhone(object ignored)
        {
            try
            {
                // The slow phone read runs on the calling thread, and only the assignment is
                // marshalled to the UI thread. The view is not refreshed here, so callers call
                // UpdateView afterwards.
                Announcements a = ZalvoLix.PhoneAccess.PhoneFinder.Phone.ReadAnnouncements();
                Invoke(new Action(() =>
                {
                    announcements = a;
                }));
            }
            catch (Exception ex)
            {
                // On failure the previous collection stays in place.
                Common.ErrorMessage(Locale.Translate("readingData"), Locale.Translate("phoneDataNotRead"), ex.Message);
            }
        }

        public override void LoadFromFile(object fileNameStr)
        {
            try
            {
                // Checks a canonical WAV header at fixed offsets, which assumes the fmt chunk
                // directly follows the 12-byte RIFF header. BinaryReader reads the numbers
                // little-endian.
                string fileName = (string)fileNameStr;
                using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
                using (BinaryReader br = new BinaryReader(fs, System.Text.Encoding.ASCII))
                {
                    // RIFF Format
                    string chunkId = new string(br.ReadChars(4));
                    // Skips the four-byte RIFF size field at offset 4.
                    fs.Seek(8, SeekOrigin.Begin);
                    string format = new string(br.ReadChars(4));

                    // Audio Format
                    fs.Seek(22, SeekOrigin.Begin);
                    short channels      = br.ReadInt16();       // 0x0001 for mono
                    fs.Seek(24, SeekOrigin.Begin);
                    int sampleRate      = br.ReadInt32();       // 0x00001F40 (8000) for 8 kHz
                    fs.Seek(34, SeekOrigin.Begin);
                    short bitsPerSample = br.ReadInt16();       // 0x0010 for 16 Bits per sample

                    // Only mono, 8000 Hz, 16-bit RIFF/WAVE files pass. Any mismatch, or a file too
                    // short to read, lands in the catch, whose message adds the valid-audio hint.
                    if (chunkId != "RIFF" || format != "WAVE" || channels != 0x0001 || sampleRate != 8000 || bitsPerSample != 16) { throw new Exception("wrong data format"); }
                }
                // Only the path and the FILE mark are stored; the file's contents are read again
                // when WriteToPhone uploads it.
                Invoke(new Action(() =>
                {
                    // A whole-row selection made through the number column selects both lists, and
                    // then the file goes to the announcement. With nothing selected, nothing
                    // changes.
                    if (IsAnnouncementSelected()) 
                    { 
                        AnnouncementStatus = AnnouncementsPerMSN.Status.FILE; 
                        AnnouncementFilePath = fileName;
                    }
                    else if (IsEndMessageSelected())
                    {
                      EndMessageStatus = AnnouncementsPerMSN.Status.FILE;
                      EndMessageFilePath = fileName;
                    }
                }));
            }
            catch (Exception ex)
            {
                Common.ErrorMessage(Locale.Translate("loadingData"), Locale.Translate("fileNotLoaded") + "\r\n" + Locale.Translate("validAudioData"), ex.Message);
            }
        }

        /// <summary>
        /// Walks the slots in collection order, so the counter is the slot number the phone calls
        /// use, starting at 0. FILE parts are uploaded and marked PHONE. DELETE parts are removed
        /// only if the phone had them when they were read, and then become NONE. PHONE and NONE
        /// parts are left alone. The view is refreshed in the finally block even after an error.
        /// </summary>
        public override void WriteToPhone(object ignored)
        {
            try
            {
                bool writtenAnnouncements = false;
                bool writtenEndmessage = false;
                // Counts every slot, including untouched ones, so it stays aligned with the
                // phone's numbering.
                ushort i = 0;
                foreach (AnnouncementsPerMSN announcement in announcements)
                {
                    switch (announcement.AnnouncementStatus)
                    {
                        case AnnouncementsPerMSN.Status.FILE:
                            ZalvoLix.PhoneAccess.PhoneFinder.Phone.WriteAnnouncement(i, announcement.AnnouncementFilePath);
                            announcement.AnnouncementStatus = AnnouncementsPerMSN.Status.PHONE;
                            writtenAnnouncements = true;
                            break;

                        case AnnouncementsPerMSN.Status.DELETE:
                            // A part that was never on the phone, such as an empty slot marked by
                            // OnButtonClear, needs no phone call and just returns to NONE.
                            if (announcement.OriginalAnnouncementStatus == AnnouncementsPerMSN.Status.PHONE)  
                            {
                                ZalvoLix.PhoneAccess.PhoneFinder.Phone.RemoveAnnouncement(i); 
                                writtenAnnouncements = true;
                            }
                            announcement.AnnouncementStatus = AnnouncementsPerMSN.Status.NONE;
                            break;
                    }
                    switch (announcement.EndMessageStatus)
                    {
                        case AnnouncementsPerMSN.Status.FILE:
                            ZalvoLix.PhoneAccess.PhoneFinder.Phone.WriteEndMessage(i, announcement.EndMessageFilePath);
                            announcement.EndMessageStatus = AnnouncementsPerMSN.Status.PHONE;
                            writtenEndmessage = true;
                            break;

                        case AnnouncementsPerMSN.Status.DELETE:
                            if (announcement.OriginalEndMessageStatus == AnnouncementsPerMSN.Status.PHONE)  
                            { 
                                ZalvoLix.PhoneAccess.PhoneFinder.Phone.RemoveEndMessage(i); 
                                writtenEndmessage = true;
                            }
                            announcement.EndMessageStatus = AnnouncementsPerMSN.Status.NONE;
                            break;
                    }
                    i++;
                }
                // When nothing was sent, the staged collection is kept and only an info message is
                // shown.
                if (!writtenAnnouncements && !writtenEndmessage) { Common.InfoMessage(Locale.Translate("noChangesRequired")); }
                else 
                {
                    // Re-reading replaces the collection, so the statuses set above give way to
                    // what the phone now reports. ReadFromPhone reports its own errors.
                    ReadFromPhone(null);
                    // The scratch file may hold a recording that the phone no longer has.
                    lastPlayedEntry = null;
                }
            }
            catch (ZalvoLix.PhoneAccess.NorroDex293.SessionLayer.ExceptionConnectionUnstable) { Common.ErrorMessage(Locale.Translate("an_phoneNotReady")); }
            catch (Exception ex) { Common.ErrorMessage(Locale.Translate("writingData"), Locale.Translate("phoneDataNotWritten"), ex.Message); }
            finally { Invoke(new Action(() => { UpdateView(); } )); }
        }

        /// <summary>
        /// Downloads the selected slot's recordings from the phone into files. When both parts are
        /// selected, the two names are derived from the chosen path: "x\greet.wav" becomes
        /// "x\greet1.wav" for the announcement and "x\greet2.wav" for the end message.
        /// </summary>
        public override void SaveToFile(object filePathStr)
        {
            try
            {
                string filePath = (string)filePathStr;
                string fileBasePath, fileBaseName, fileExtension;
                string announcementFileName, endMessageFileName;
                if (IsAnnouncementSelected() && IsEndMessageSelected())
                {
                    fileBasePath = Path.GetDirectoryName(filePath);
                    fileBaseName = Path.GetFileNameWithoutExtension(filePath);
                    fileExtension = Path.GetExtension(filePath);
                    announcementFileName = Path.Combine(fileBasePath, fileBaseName + "1" + fileExtension);
                    endMessageFileName = Path.Combine(fileBasePath, fileBaseName + "2" + fileExtension);
                }
                else 
                { 
                    // With one part selected, the chosen path is used unchanged.
                    announcementFileName = endMessageFileName = filePath; 
                }
                // The announcement list takes precedence, and with a whole-row selection both
                // lists share the same index.
                int entry = SelectedIndex();
                if (IsAnnouncementSelected()) { ZalvoLix.PhoneAccess.PhoneFinder.Phone.ReadAnnouncement(entry, announcementFileName); }
                if (IsEndMessageSelected()) { ZalvoLix.PhoneAccess.PhoneFinder.Phone.ReadEndMessage(entry, endMessageFileName); }
                // Only the two-file case reports the generated names, because the user did not
                // choose them.
                if (IsAnnouncementSelected() && IsEndMessageSelected())
                {
                    Common.InfoMessage(string.Format(Locale.Translate("announcementsSaved"), announcementFileName, endMessageFileName));
                }
                // After saving, the list is re-read from the phone, unless slots are loaded or
                // marked for deletion and not yet written: those would be lost.
                if (announcements.All(a => a.AnnouncementStatus == a.OriginalAnnouncementStatus && a.EndMessageStatus == a.OriginalEndMessageStatus))
                {
                    ReadFromPhone(null);
                }
                // Redraws whether or not the list was re-read.
                Invoke(new Action(() => { UpdateView(); }));
            }
            catch (Exception ex) { Common.ErrorMessage(Locale.Translate("savingData"), Locale.Translate("fileNotSaved"), ex.Message); }
        }
 
        /// <summary>
        /// Selecting the announcement always removes the end message too, since deleteEndMessage is
        /// forced true. A loaded file is undone by restoring the original status rather than marked
        /// for deletion. For example, with the announcement PHONE and the end message FILE, the
        /// announcement becomes DELETE and the end message reverts to its original status.
        /// </summary>
        public override void OnButtonDelete()
        {
            bool deleteEndMessage = IsEndMessageSelected();

            if (IsAnnouncementSelected())
            {
                // Runs on the UI thread, where the Invoke inside SelectedIndex executes inline.
                AnnouncementsPerMSN announcement = announcements.ElementAt(SelectedIndex());
                if (announcement.AnnouncementStatus == AnnouncementsPerMSN.Status.FILE) { announcement.AnnouncementStatus = announcement.OriginalAnnouncementStatus; }
                else { announcement.AnnouncementStatus = AnnouncementsPerMSN.Status.DELETE; }
                deleteEndMessage = true;
            }

            if (deleteEndMessage)
            {
                AnnouncementsPerMSN announcement = announcements.ElementAt(SelectedIndex());
                // An end message that is NONE or already DELETE is left unchanged.
                if (announcement.EndMessageStatus == AnnouncementsPerMSN.Status.FILE) { announcement.EndMessageStatus = announcement.OriginalEndMessageStatus; }
                else if (announcement.EndMessageStatus == AnnouncementsPerMSN.Status.PHONE) { announcement.EndMessageStatus = AnnouncementsPerMSN.Status.DELETE; }
            }

            UpdateView();
        }

        /// <summary>
        /// Marks both parts of every slot for deletion without checking them. WriteToPhone later
        /// issues remove calls only for parts that were on the phone.
        /// </summary>
        public override void OnButtonClear()
        {
            foreach (AnnouncementsPerMSN announcement in announcements)
            {
                announcement.AnnouncementStatus = AnnouncementsPerMSN.Status.DELETE;
                announcement.EndMessageStatus = AnnouncementsPerMSN.Status.DELETE;
            }

            UpdateView();
        }

        /// <summary>
        /// A part marked FILE plays straight from its local file. Any other status plays the
        /// scratch file, which is downloaded again only when the selected list item differs from
        /// the one played last. Errors from the download step show a dialog, while errors while
        /// playing only go to debug output.
        /// </summary>
        private void buttonPlay_Click(object sender, EventArgs e)
        {
            try
            {
                String wavPath = String.Empty;
                if (IsAnnouncementSelected())
                {
                    if (AnnouncementStatus == AnnouncementsPerMSN.Status.FILE) { wavPath = AnnouncementFilePath; }
                    else 
                    { 
                        wavPath = playbackTempFileName; 
                        // A reference comparison against the item now at the selected index.
                        if (lastPlayedEntry != listViewAnnouncement.Items[SelectedIndex()])
                        {
                            if (File.Exists(playbackTempFileName)) { File.Delete(playbackTempFileName); }
                            DialogProgress progressDialog = new DialogProgress(Locale.Translate("readingData") + "\r\n" + Locale.Translate("mayTakeSeveralMinutes"), false);
                            new ObservableWorkerThread(progressDialog, new ParameterizedThreadStart(ReadAnnouncement), SelectedIndex());
                            // Only a read that gave a file is kept for the next play.
                            lastPlayedEntry = File.Exists(playbackTempFileName) ? listViewAnnouncement.Items[SelectedIndex()] : null;
                        }
                    }
                }
                else
                {
                    if (EndMessageStatus == AnnouncementsPerMSN.Status.FILE) { wavPath = EndMessageFilePath; }
                    else 
                    { 
                        wavPath = playbackTempFileName; 
                        if (lastPlayedEntry != listViewEndMessage.Items[SelectedIndex()])
                        {
                            if (File.Exists(playbackTempFileName)) { File.Delete(playbackTempFileName); }
                            DialogProgress progressDialog = new DialogProgress(Locale.Translate("readingData") + "\r\n" + Locale.Translate("mayTakeSeveralMinutes"), false);
                            new ObservableWorkerThread(progressDialog, new ParameterizedThreadStart(ReadEndMessage), SelectedIndex());
                            lastPlayedEntry = File.Exists(playbackTempFileName) ? listViewEndMessage.Items[SelectedIndex()] : null;
                        }
                    }
                }
                try
                {
                    uint duration = 0;
                    using(FileStream fs = new FileStream(wavPath, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                      // Byte rate is at offset 28 and the data chunk size at offset 40 of a
                      // canonical header, assembled here byte by byte as little-endian. For 8000
                      // Hz, mono, 16 bit, the byte rate is 16000, so 160000 data bytes give 160000
                      // * 1000 / 16000 = 10000 ms. A zero byte rate throws, and the exception
                      // lands in the inner catch.
                      fs.Seek(28, SeekOrigin.Begin);
                      uint byteRate        = (uint)(fs.ReadByte() | (fs.ReadByte() << 8) |  (fs.ReadByte() << 16)| (fs.ReadByte() << 24));
                      fs.Seek(40, SeekOrigin.Begin);
                      uint totalSampleSize = (uint)(fs.ReadByte() | (fs.ReadByte() << 8) |  (fs.ReadByte() << 16)| (fs.ReadByte() << 24));

                      duration = totalSampleSize * 1000 / byteRate;
                    }
                    // SoundPlayer.Play returns at once and plays in the background, which is why a
                    // timer is needed to learn when playback has ended.
                    player = new SoundPlayer(wavPath);
                    player.Play();
                    // An infinite period makes the timer fire once, after the computed duration, to
                    // reset the buttons.
                    playbackTimer = new System.Threading.Timer(new TimerCallback(StopPlayback), null, duration, Timeout.Infinite);
                    // Only a playback that started switches the buttons.
                    Invoke(new Action(() => { buttonPlay.Enabled = false; buttonStop.Enabled = true; } ));
                }
                catch (Exception ex) { Debug.Output("Error while playing answer machine announcement or end message: " + ex.Message); }
            }
            catch (Exception ex) { Common.ErrorMessage(Locale.Translate("readingData"), Locale.Translate("phoneDataNotRead"), ex.Message); }
        }

        /// <summary>
        /// Shares the timer's path, so stopping by hand and stopping at the end look the same.
        /// </summary>
        private void buttonStop_Click(object sender, EventArgs e) { StopPlayback(null); }

        /// <summary>
        /// Each header's designer text forms part of a translation key, so "ID" is looked up as
        /// "an_columnID". A second call would build keys from already translated text, so this runs
        /// only once, right after InitializeComponent.
        /// </summary>
        private void Localize()
        {
            ColumnHeader[] columnHeaders = { listViewID.Columns[0], listViewAnnouncement.Columns[0], listViewEndMessage.Columns[0] };
            foreach (ColumnHeader columnHeader in columnHeaders) { columnHeader.Text = Locale.Translate(string.Format("an_column{0}", columnHeader.Text)); }
        }

        /// <summary>
        /// Invoke returns the lambda's value, so worker threads can ask about the selection safely.
        /// The check is for exactly one selected item.
        /// </summary>
        private Boolean IsAnnouncementSelected() { return (Boolean)Invoke(new Func<Boolean>(() => { return listViewAnnouncement.SelectedIndices.Count == 1; } )); }
        private Boolean IsEndMessageSelected() { return (Boolean)Invoke(new Func<Boolean>(() => { return listViewEndMessage.SelectedIndices.Count == 1; })); }
        /// <summary>
        /// Returns -1 when neither part list has a selection. The nested Invoke calls run inline
        /// because the outer lambda is already on the UI thread.
        /// </summary>
        private int SelectedIndex() 
        {
            return (int)Invoke(new Func<int>(() => 
            {
                return IsAnnouncementSelected() ? listViewAnnouncement.SelectedIndices[0] :
                       IsEndMessageSelected() ? listViewEndMessage.SelectedIndices[0] :
                       -1; // not selected
            }));
        }

        /// <summary>
        /// These properties always act on the selected slot. With nothing selected the index is -1,
        /// and ElementAt throws ArgumentOutOfRangeException, so callers check the selection first.
        /// </summary>
        private AnnouncementsPerMSN.Status AnnouncementStatus
        {
            get { return announcements.ElementAt(SelectedIndex()).AnnouncementStatus; }
            set { announcements.ElementAt(SelectedIndex()).AnnouncementStatus = value; }
        }

        private AnnouncementsPerMSN.Status EndMessageStatus
        {
            get { return announcements.ElementAt(SelectedIndex()).EndMessageStatus; }
            set { announcements.ElementAt(SelectedIndex()).EndMessageStatus = value; }
        }

        private string AnnouncementFilePath
        {
            get { return announcements.ElementAt(SelectedIndex()).AnnouncementFilePath; }
            set { announcements.ElementAt(SelectedIndex()).AnnouncementFilePath = value; }
        }

        private string EndMessageFilePath
        {
            get { return announcements.ElementAt(SelectedIndex()).EndMessageFilePath; }
            set { announcements.ElementAt(SelectedIndex()).EndMessageFilePath = value; }
        }

        /// <summary>
        /// The rules use short-circuit evaluation, so a status property is read only after its list
        /// is known to have a selection, which keeps them off index -1. An end message can be
        /// loaded only into a slot that already has an announcement on the phone or loaded, the
        /// same rule the double-click handler applies. Saving needs a selected part that is on the
        /// phone. Playing requires a single cell, not a whole-row selection from the number column.
        /// Read, Clear and Write stay enabled.
        /// </summary>
        public override void EnableAppropriateToolBarButtons()
        {
            bool selectOneEntry = listViewID.SelectedIndices.Count == 0 && (listViewAnnouncement.SelectedIndices.Count == 1 ||
                                                                            listViewEndMessage.SelectedIndices.Count == 1);
            bool selectionLoadable = IsAnnouncementSelected() || (IsEndMessageSelected() &&
                                                                     (
                                                                      (AnnouncementStatus == AnnouncementsPerMSN.Status.PHONE)
                                                                      ||
                                                                      (AnnouncementStatus == AnnouncementsPerMSN.Status.FILE)
                                                                      ));
            bool selectionSaveable = (IsAnnouncementSelected() && (AnnouncementStatus == AnnouncementsPerMSN.Status.PHONE))
                                       ||
                                     (IsEndMessageSelected() && (EndMessageStatus == AnnouncementsPerMSN.Status.PHONE));

            bool selectionDeleteable = (
                                         IsAnnouncementSelected() && IsEndMessageSelected()
                                           &&
                                         (
                                              (AnnouncementStatus == AnnouncementsPerMSN.Status.PHONE) ||
                                              (AnnouncementStatus == AnnouncementsPerMSN.Status.FILE) ||
                                              (EndMessageStatus == AnnouncementsPerMSN.Status.PHONE) ||
                                              (EndMessageStatus == AnnouncementsPerMSN.Status.FILE)
                                         )
                                       ) 
                                         ||
                                       (
                                         (
                                           IsAnnouncementSelected()
                                             &&
                                           (
                                                (AnnouncementStatus == AnnouncementsPerMSN.Status.PHONE) ||
                                                (AnnouncementStatus == AnnouncementsPerMSN.Status.FILE)
                                           )
                                         )
                                           ||
                                         (IsEndMessageSelected() && EndMessageStatus == AnnouncementsPerMSN.Status.FILE)
                                       ) ;

            bool selectionPlayable = selectOneEntry
                                       &&
                                      (
                                          (IsAnnouncementSelected() && ((AnnouncementStatus == AnnouncementsPerMSN.Status.PHONE) || (AnnouncementStatus == AnnouncementsPerMSN.Status.FILE)))
                                       ||
                                          (IsEndMessageSelected() && ((EndMessageStatus == AnnouncementsPerMSN.Status.PHONE) || (EndMessageStatus == AnnouncementsPerMSN.Status.FILE)))
                                      );

            AppWnd.MainWindow.EnableReadButton(true);
            AppWnd.MainWindow.EnableLoadButton(selectionLoadable);
            AppWnd.MainWindow.EnableDeleteButton(selectionDeleteable);
            AppWnd.MainWindow.EnableClearButton(true);
            AppWnd.MainWindow.EnableWriteButton(true);
            AppWnd.MainWindow.EnableSaveButton(selectionSaveable);
            buttonPlay.Enabled = selectionPlayable;
        }

        /// <summary>
        /// Clearing and re-adding items drops the current selection, so the button states are
        /// recomputed at the end. Rows are numbered from 1. A loaded file shows as "...\" plus its
        /// file name, and any other status is shown through a translated key such as
        /// "an_StatusPHONE".
        /// </summary>
        protected override void UpdateView()
        {
           listViewID.Items.Clear(); listViewAnnouncement.Items.Clear(); listViewEndMessage.Items.Clear();
           int i = 0;

           foreach (AnnouncementsPerMSN e in announcements)
           {
                  listViewID.Items.Add(new ListViewItem(new string[1] { (++i).ToString() })); 
                  listViewAnnouncement.Items.Add(new ListViewItem(new string[1] 
                                                                 { e.AnnouncementStatus == AnnouncementsPerMSN.Status.FILE ? "...\\" + Path.GetFileName(e.AnnouncementFilePath) : Locale.Translate("an_Status" + e.AnnouncementStatus.ToString()) }));
                  listViewEndMessage.Items.Add(new ListViewItem(new string[1] 
                                                               { e.EndMessageStatus == AnnouncementsPerMSN.Status.FILE ? "...\\" + Path.GetFileName(e.EndMessageFilePath) : Locale.Translate("an_Status" + e.EndMessageStatus.ToString()) }));
           }
           
           AppWnd.MainWindow.Status = string.Empty;
           EnableAppropriateToolBarButtons();
        }

        /// <summary>
        /// Scrolling is off in every list, so the single column is kept at the list width minus 4
        /// pixels to fill the visible area.
        /// </summary>
        private void PanelPrefAnnouncements_Resize(object sender, EventArgs e)
        {
            listViewID.Columns[0].Width = listViewID.Width - 4;
            listViewAnnouncement.Columns[0].Width = listViewAnnouncement.Width - 4;
            listViewEndMessage.Columns[0].Width = listViewEndMessage.Width - 4;
        }

        /// <summary>
        /// Worker entry point for playback downloads; the boxed argument must be an int slot index.
        /// Errors are reported here, so on failure the caller finds no scratch file.
        /// </summary>
        private void ReadAnnouncement(Object intIndex)
        {
            try
            {
                int i = (int)intIndex;
                ZalvoLix.PhoneAccess.PhoneFinder.Phone.ReadAnnouncement(i, playbackTempFileName);
            }
            catch (Exception ex) { Common.ErrorMessage(Locale.Translate("readingData"), Locale.Translate("phoneDataNotRead"), ex.Message); }
        }

        /// <summary>
        /// Same as ReadAnnouncement, but for the end message of the slot.
        /// </summary>
        private void ReadEndMessage(Object intIndex)
        {
            try
            {
                int i = (int)intIndex;
                ZalvoLix.PhoneAccess.PhoneFinder.Phone.ReadEndMessage(i, playbackTempFileName);
            }
            catch (Exception ex) { Common.ErrorMessage(Locale.Translate("readingData"), Locale.Translate("phoneDataNotRead"), ex.Message); }
        }

        /// <summary>
        /// Called from the timer's thread or the Stop button, so the button changes are queued with
        /// BeginInvoke. Disposing the timer stops any pending callback. The running sound is
        /// replaced by the runtime file null.wav, played synchronously, so this call returns only
        /// after that file ends.
        /// </summary>
        private void StopPlayback(object state)
        {
            BeginInvoke(new MethodInvoker(() => { buttonPlay.Enabled = true; }));
            BeginInvoke(new MethodInvoker(() => { buttonStop.Enabled = false; }));
            playbackTimer?.Dispose();
            player = new SoundPlayer(Path.Combine(Common.GetRuntimeFilesPath(), "null.wav"));
            player.PlaySync();
        }

        /// <summary>
        /// Acts only while this list has focus, so the selection changes it makes in the other
        /// lists fire their handlers without echoing back. Choosing a number selects the whole row
        /// in both part lists.
        /// </summary>
        private void listViewID_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (ActiveControl == listViewID && listViewID.FocusedItem != null)
            {
                int i = listViewID.FocusedItem.Index;
                listViewID.SelectedIndices.Add(i);
                listViewAnnouncement.SelectedIndices.Clear();
                listViewAnnouncement.FocusedItem = listViewAnnouncement.Items[i];
                listViewAnnouncement.SelectedIndices.Add(i);
                listViewEndMessage.SelectedIndices.Clear();
                listViewEndMessage.FocusedItem = listViewEndMessage.Items[i];
                listViewEndMessage.SelectedIndices.Add(i);
            }
            EnableAppropriateToolBarButtons();
        }

        /// <summary>
        /// Selecting an announcement clears the other lists' selections but moves their focus
        /// markers to the same row, so the three lists stay aligned for keyboard use.
        /// </summary>
        private void listViewAnnouncement_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (ActiveControl == listViewAnnouncement && listViewAnnouncement.FocusedItem != null)
            {
                int i = listViewAnnouncement.FocusedItem.Index;
                listViewAnnouncement.SelectedIndices.Add(i);
                listViewID.SelectedIndices.Clear();
                listViewID.FocusedItem = listViewID.Items[i];
                listViewEndMessage.SelectedIndices.Clear();
                listViewEndMessage.FocusedItem = listViewEndMessage.Items[i];
            }
            EnableAppropriateToolBarButtons();
        }

        private void listViewEndMessage_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (ActiveControl == listViewEndMessage && listViewEndMessage.FocusedItem != null)
            {
                int i = listViewEndMessage.FocusedItem.Index;
                listViewEndMessage.SelectedIndices.Add(i);
                listViewID.SelectedIndices.Clear();
                listViewID.FocusedItem = listViewID.Items[i];
                listViewAnnouncement.SelectedIndices.Clear();
                listViewAnnouncement.FocusedItem = listViewAnnouncement.Items[i];
            }
            EnableAppropriateToolBarButtons();
        }

        /// <summary>
        /// Entering a list through Tab or a click re-runs its selection logic, so the rows re-sync.
        /// </summary>
        private void listViewID_Enter(object sender, EventArgs e) { listViewID_SelectedIndexChanged(sender, null); }
        private void listViewAnnouncement_Enter(object sender, EventArgs e) { listViewAnnouncement_SelectedIndexChanged(sender, null); }
        private void listViewEndMessage_Enter(object sender, EventArgs e) { listViewEndMessage_SelectedIndexChanged(sender, null); }
        /// <summary>
        /// Double-clicking a number or an announcement starts a load.
        /// </summary>
        private void listViewID_DoubleClick(object sender, EventArgs e) { OnButtonLoadFromFile(); }
        private void listViewAnnouncement_DoubleClick(object sender, EventArgs e) { OnButtonLoadFromFile(); }
        /// <summary>
        /// Double-clicking an end message loads only when the slot already has an announcement on
        /// the phone or loaded, matching selectionLoadable.
        /// </summary>
        private void listViewEndMessage_DoubleClick(object sender, EventArgs e)
        {
            if (listViewEndMessage.SelectedIndices.Count < 1) { return; }
            int i = listViewEndMessage.SelectedIndices[0];

            AnnouncementsPerMSN announcement = announcements.ElementAt(i);
            if ((announcement.AnnouncementStatus != AnnouncementsPerMSN.Status.FILE) && (announcement.AnnouncementStatus != AnnouncementsPerMSN.Status.PHONE)) { return; }
            OnButtonLoadFromFile();
        }

        /// <summary>
        /// Releases the designer's component container along with the control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) { components.Dispose(); }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the playback buttons docked at the top (44 px high) and the three lists side by
        /// side below them at y = 47. The header texts set here are the keys that Localize
        /// translates, and each list's selection, Enter and double-click events are wired to the
        /// handlers above.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(PanelPrefAnnouncements));
            listViewID = new ListView();
            columnID = new ColumnHeader();
            flowLayoutPanelPlaybackButtons = new FlowLayoutPanel();
            buttonPlay = new Button();
            buttonStop = new Button();
            listViewAnnouncement = new ListView();
            columnAnnouncement = new ColumnHeader();
            listViewEndMessage = new ListView();
            columnEndMessage = new ColumnHeader();
            flowLayoutPanelPlaybackButtons.SuspendLayout();
            SuspendLayout();

            // listViewID
            listViewID.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            listViewID.Columns.AddRange(new ColumnHeader[] { columnID });
            listViewID.FullRowSelect = true;
            listViewID.GridLines = true;
            listViewID.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            listViewID.HideSelection = false;
            listViewID.Location = new Point(0, 47);
            listViewID.MultiSelect = false;
            listViewID.Name = "listViewID";
            listViewID.Scrollable = false;
            listViewID.Size = new Size(45, 253);
            listViewID.TabIndex = 1;
            listViewID.UseCompatibleStateImageBehavior = false;
            listViewID.View = View.Details;
            listViewID.SelectedIndexChanged += new EventHandler(listViewID_SelectedIndexChanged);
            listViewID.DoubleClick += new EventHandler(listViewID_DoubleClick);
            listViewID.Enter += new EventHandler(listViewID_Enter);

            // columnID
            columnID.Text = "ID";
            columnID.Width = 36;

            // flowLayoutPanelPlaybackButtons
            flowLayoutPanelPlaybackButtons.AutoSize = true;
            flowLayoutPanelPlaybackButtons.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            flowLayoutPanelPlaybackButtons.Controls.Add(buttonPlay);
            flowLayoutPanelPlaybackButtons.Controls.Add(buttonStop);
            flowLayoutPanelPlaybackButtons.Dock = DockStyle.Top;
            flowLayoutPanelPlaybackButtons.Location = new Point(0, 0);
            flowLayoutPanelPlaybackButtons.Name = "flowLayoutPanelPlaybackButtons";
            flowLayoutPanelPlaybackButtons.Size = new Size(422, 44);
            flowLayoutPanelPlaybackButtons.TabIndex = 3;

            // buttonPlay
            buttonPlay.AutoSize = true;
            buttonPlay.Enabled = false;
            buttonPlay.Image = (Image)resources.GetObject("buttonPlay.Image");
            buttonPlay.Location = new Point(3, 3);
            buttonPlay.Name = "buttonPlay";
            buttonPlay.Padding = new Padding(0, 0, 3, 0);
            buttonPlay.Size = new Size(41, 38);
            buttonPlay.TabIndex = 4;
            buttonPlay.UseVisualStyleBackColor = true;
            buttonPlay.Click += new EventHandler(buttonPlay_Click);

            // buttonStop
            buttonStop.AutoSize = true;
            buttonStop.Enabled = false;
            buttonStop.Image = ZalvoLix.Properties.Resources.AudioButtonStop;
            buttonStop.Location = new Point(50, 3);
            buttonStop.Name = "buttonStop";
            buttonStop.Padding = new Padding(0, 0, 3, 0);
            buttonStop.Size = new Size(41, 38);
            buttonStop.TabIndex = 5;
            buttonStop.UseVisualStyleBackColor = true;
            buttonStop.Click += new EventHandler(buttonStop_Click);

            // listViewAnnouncement
            listViewAnnouncement.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            listViewAnnouncement.Columns.AddRange(new ColumnHeader[] { columnAnnouncement });
            listViewAnnouncement.FullRowSelect = true;
            listViewAnnouncement.GridLines = true;
            listViewAnnouncement.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            listViewAnnouncement.HideSelection = false;
            listViewAnnouncement.Location = new Point(43, 47);
            listViewAnnouncement.MultiSelect = false;
            listViewAnnouncement.Name = "listViewAnnouncement";
            listViewAnnouncement.Scrollable = false;
            listViewAnnouncement.Size = new Size(190, 253);
            listViewAnnouncement.TabIndex = 2;
            listViewAnnouncement.UseCompatibleStateImageBehavior = false;
            listViewAnnouncement.View = View.Details;
            listViewAnnouncement.SelectedIndexChanged += new EventHandler(listViewAnnouncement_SelectedIndexChanged);
            listViewAnnouncement.DoubleClick += new EventHandler(listViewAnnouncement_DoubleClick);
            listViewAnnouncement.Enter += new EventHandler(listViewAnnouncement_Enter);

            // columnAnnouncement
            columnAnnouncement.Text = "Announcement";
            columnAnnouncement.Width = 101;

            // listViewEndMessage
            listViewEndMessage.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            listViewEndMessage.Columns.AddRange(new ColumnHeader[] { columnEndMessage });
            listViewEndMessage.FullRowSelect = true;
            listViewEndMessage.GridLines = true;
            listViewEndMessage.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            listViewEndMessage.HideSelection = false;
            listViewEndMessage.Location = new Point(231, 47);
            listViewEndMessage.MultiSelect = false;
            listViewEndMessage.Name = "listViewEndMessage";
            listViewEndMessage.Scrollable = false;
            listViewEndMessage.Size = new Size(190, 253);
            listViewEndMessage.TabIndex = 3;
            listViewEndMessage.UseCompatibleStateImageBehavior = false;
            listViewEndMessage.View = View.Details;
            listViewEndMessage.SelectedIndexChanged += new EventHandler(listViewEndMessage_SelectedIndexChanged);
            listViewEndMessage.DoubleClick += new EventHandler(listViewEndMessage_DoubleClick);
            listViewEndMessage.Enter += new EventHandler(listViewEndMessage_Enter);

            // columnEndMessage
            columnEndMessage.Text = "EndMessage";
            columnEndMessage.Width = 155;

            // PanelPrefAnnouncements
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(listViewEndMessage);
            Controls.Add(listViewAnnouncement);
            Controls.Add(flowLayoutPanelPlaybackButtons);
            Controls.Add(listViewID);
            Name = "PanelPrefAnnouncements";
            Size = new Size(422, 300);
            Resize += new EventHandler(PanelPrefAnnouncements_Resize);
            flowLayoutPanelPlaybackButtons.ResumeLayout(false);
            flowLayoutPanelPlaybackButtons.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
