/*
 * Tests for the program's phone access and its panels, run against the simulator: announcement
 * round trips, the announcement panel's wave checks and playback, firmware updates through the
 * panel and through the phone, and call control through the Dialing panel. Every test uses the one
 * phone from PhoneFinder and the one main window, so data written by one test stays for the next;
 * each test writes what it later asserts. Helpers build wave and Intel HEX files in the temp
 * folder. WaitFor polls for the phone's asynchronous answers while pumping window messages.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Xunit;
using ZalvoLix.GUI;
using ZalvoLix.PhoneAccess;
using ZalvoLix.PhoneAccess.Data;
using State = ZalvoLix.PhoneAccess.PhoneConnectionState.NearState;
using Direction = ZalvoLix.PhoneAccess.PhoneConnectionState.Direction;

namespace ZalvoLix.Tests
{
    /// <summary>
    /// xUnit runs the tests of one collection one after another, which these need because they
    /// share one serial line, one phone state and one window.
    /// </summary>
    [Collection("phone")]
    public class CallAndFirmwareTests
    {
        /// <summary>
        /// The phone keeps its phone book and announcements between tests, so no test can assume
        /// the factory state.
        /// </summary>
        static IPhone Phone { get { return PhoneFinder.Phone; } }

        /// <summary>The main window with its handle, as the program has it once shown.</summary>
        static AppWnd MainWindow()
        {
            AppWnd window = AppWnd.MainWindow ?? new AppWnd();
            // Reading Handle makes WinForms create the native window; the variable only forces
            // that.
            IntPtr handle = window.Handle;
            return window;
        }

        /// <summary>A RIFF wave file of 16-bit PCM samples.</summary>
        static string WaveFile(int sampleRate, short channels, short[] samples)
        {
            // A fresh GUID name per call keeps files from different tests apart; they are not
            // deleted.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".wav");
            using (BinaryWriter w = new BinaryWriter(File.Create(path)))
            {
                // The RIFF size is 36 plus the data bytes: 800 samples give 36 + 1600 = 1636. For
                // 44.1 kHz stereo, the byte rate is 44100 * 2 * 2 = 176400 and the block align is
                // 4.
                w.Write(Encoding.ASCII.GetBytes("RIFF")); w.Write(36 + samples.Length * 2); w.Write(Encoding.ASCII.GetBytes("WAVE"));
                w.Write(Encoding.ASCII.GetBytes("fmt ")); w.Write(16); w.Write((short)1); w.Write(channels);
                w.Write(sampleRate); w.Write(sampleRate * channels * 2); w.Write((short)(channels * 2)); w.Write((short)16);
                w.Write(Encoding.ASCII.GetBytes("data")); w.Write(samples.Length * 2);
                foreach (short sample in samples) { w.Write(sample); }
            }
            return path;
        }

        static short[] WaveSamples(string path)
        {
            byte[] wave = File.ReadAllBytes(path);
            // Skips a canonical 44-byte header like the one the transcoder's Wave writes: a
            // 2044-byte file gives (2044 - 44) / 2 = 1000 samples.
            return Enumerable.Range(0, (wave.Length - 44) / 2).Select(i => BitConverter.ToInt16(wave, 44 + 2 * i)).ToArray();
        }

        [Fact]
        public void AnnouncementAndEndMessageWrittenReadBackAndRemoved()
        {
            // The transcoder stores the raw samples, so the 1000-sample greeting is 2000 bytes on
            // the phone. The simulator's READ returns it as 17 packets of 112 bytes, one of 96 and
            // an empty one.
            short[] greeting = Enumerable.Range(0, 1000).Select(i => (short)(i * 37 - 9000)).ToArray();
            short[] farewell = Enumerable.Range(0, 300).Select(i => (short)(-i * 101)).ToArray();
            Phone.WriteAnnouncement(0, WaveFile(8000, 1, greeting));
            Phone.WriteEndMessage(0, WaveFile(8000, 1, farewell));

            // Slot 0 covers the simulator's keys 1 (announcement) and 11 (end message). After both
            // writes, COUNT sets both bits for it.
            AnnouncementsPerMSN slot = Phone.ReadAnnouncements()[0];
            Assert.Equal(AnnouncementsPerMSN.Status.PHONE, slot.AnnouncementStatus);
            Assert.Equal(AnnouncementsPerMSN.Status.PHONE, slot.EndMessageStatus);

            string greetingBack = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".wav");
            string farewellBack = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".wav");
            Phone.ReadAnnouncement(0, greetingBack);
            Phone.ReadEndMessage(0, farewellBack);
            Assert.Equal(greeting, WaveSamples(greetingBack));
            Assert.Equal(farewell, WaveSamples(farewellBack));

            // Removing the announcement must leave the end message of the same slot in place, as
            // the next two asserts check.
            Phone.RemoveAnnouncement(0);
            slot = Phone.ReadAnnouncements()[0];
            Assert.Equal(AnnouncementsPerMSN.Status.NONE, slot.AnnouncementStatus);
            Assert.Equal(AnnouncementsPerMSN.Status.PHONE, slot.EndMessageStatus);
            Phone.RemoveEndMessage(0);
            Assert.Equal(AnnouncementsPerMSN.Status.NONE, Phone.ReadAnnouncements()[0].EndMessageStatus);
        }

        [Fact]
        public void AnnouncementPanelRefusesAWaveThatIsNot8KilohertzMono()
        {
            PanelPrefAnnouncements panel = MainWindow().Panels.OfType<PanelPrefAnnouncements>().Single();
            IntPtr handle = panel.Handle;
            using (Dialogs dialogs = Dialogs.AnswerMessageBoxes(DialogResult.OK))
            {
                // 800 silent samples at 8 kHz mono are accepted without any message box.
                panel.LoadFromFile(WaveFile(8000, 1, new short[800]));
                Assert.Empty(dialogs.MessageBoxTexts);

                panel.LoadFromFile(WaveFile(44100, 2, new short[800]));
                // Assert.Single over both loads shows that the first load raised no box and the
                // 44.1 kHz stereo file raised exactly one.
                Assert.Contains(Locale.Translate("validAudioData"), Assert.Single(dialogs.MessageBoxTexts));
            }
        }

        [Fact]
        public void AnnouncementPlayFetchesAndDecodesTheSelectedAnnouncementAndStopEnablesPlayAgain()
        {
            // The two signals repeat every 40 and every 8 samples, so the decoded file shows which
            // announcement was fetched.
            short[] low = Enumerable.Range(0, 800).Select(i => (short)(i % 40 * 500)).ToArray();
            short[] high = Enumerable.Range(0, 800).Select(i => (short)(i % 8 * 2500)).ToArray();
            Phone.WriteAnnouncement(0, WaveFile(8000, 1, low));
            Phone.WriteAnnouncement(1, WaveFile(8000, 1, high));
            // Empties slot 2 whatever earlier tests left there; the disabled Play check on the
            // third item relies on it.
            Phone.RemoveAnnouncement(2);

            PanelPrefAnnouncements panel = MainWindow().Panels.OfType<PanelPrefAnnouncements>().Single();
            IntPtr handle = panel.Handle;
            panel.ReadFromPhone(null);
            panel.OnActivation();
            ListView announcements = (ListView)panel.Controls.Find("listViewAnnouncement", true).Single();
            Button play = (Button)panel.Controls.Find("buttonPlay", true).Single(), stop = (Button)panel.Controls.Find("buttonStop", true).Single();
            announcements.Items[1].Selected = true;
            Assert.True(play.Enabled);
            play.PerformClick();
            // Play writes the decoded announcement to Announcement.wav under the user's app data
            // path; its samples must be those of announcement 1.
            Assert.Equal(high, WaveSamples(Path.Combine(Common.GetUserAppDataPath(), "Announcement.wav")));
            Assert.False(play.Enabled);
            stop.PerformClick();
            // Stop re-enables Play only later, so the test waits.
            WaitFor(() => play.Enabled);
            Assert.True(play.Enabled);

            announcements.Items[2].Selected = true;
            Assert.False(play.Enabled);

            // A wave loaded into announcement 1 and not yet written stays when announcement 2 is saved from the phone.
            announcements.Items[0].Selected = true;
            panel.LoadFromFile(WaveFile(8000, 1, high));
            announcements.Items[1].Selected = true;
            panel.SaveToFile(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".wav"));
            Assert.StartsWith("...", announcements.Items[0].Text);
        }

        /// <summary>Intel HEX: count records of 16 bytes, then the end record; one record may carry a wrong checksum.</summary>
        internal static string HexFile(int count, int badRecord)
        {
            StringBuilder hex = new StringBuilder();
            for (int r = 0; r < count; r++)
            {
                // Record r has length 16, the big-endian address r * 16 (r = 300 gives 0x12 0xC0)
                // and type 0. Its data bytes are r + i * 7, cut to a byte.
                byte[] record = new byte[] { 16, (byte)(r * 16 >> 8), (byte)(r * 16), 0 }
                    .Concat(Enumerable.Range(0, 16).Select(i => (byte)(r + i * 7))).ToArray();
                // The checksum makes all bytes of the record sum to 0 modulo 256, which the
                // simulator's Firmware checks. The bad record gets one more, so its sum is 1 and
                // the simulator answers 0x15.
                byte checksum = (byte)(-record.Sum(b => b) + (r == badRecord ? 1 : 0));
                hex.Append(":" + string.Concat(record.Select(b => b.ToString("X2"))) + checksum.ToString("X2") + "\r\n");
            }
            // On a type 01 record the simulator prints the count of records it received, forgets
            // them and returns to CTI mode.
            hex.Append(":00000001FF\r\n");
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".hex");
            File.WriteAllText(path, hex.ToString());
            return path;
        }

        [Fact]
        public void FirmwarePanelWritesEveryRecordAndRestoresTheSavedConfiguration()
        {
            // The log is where this test expects the simulator's standard output line about the
            // records.
            string log = Path.Combine(SimulatedPhones.Folder, "phone1.log");
            // Carla is written before the update, so the last assert shows that the panel restored
            // the saved phone book after the wipe.
            Phone.WritePhoneBook(new PhoneBook { new PhoneBookEntry("Carla", "0301111", false, 0, PhoneBookEntry.CallFilter.OFF) });

            PanelFirmware panel = MainWindow().Panels.OfType<PanelFirmware>().Single();
            IntPtr handle = panel.Handle;
            panel.LoadFromFile(HexFile(300, -1));
            // UpdateView is private and is invoked by reflection so the panel reflects the loaded
            // file before WriteToPhone.
            typeof(PanelFirmware).GetMethod("UpdateView", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(panel, null);

            // The update wipes the phone's data: the phone book is emptied while the program asks to wait for the phone.
            List<string> texts = new List<string>();
            using (new Dialogs(form =>
            {
                // Only forms with a msgbox_text field count as message boxes here. Each one is
                // recorded, empties the phone book to imitate the wipe, and is closed with OK.
                string text = (string)form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(form);
                if (text != null)
                {
                    texts.Add(text);
                    Phone.WritePhoneBook(new PhoneBook());
                    form.DialogResult = DialogResult.OK;
                }
                return false;
            }))
            {
                panel.WriteToPhone(new DialogProgress(""));
            }
            // Exactly one box must appear during the update, the request to wait for the phone.
            Assert.Equal(new[] { Locale.Translate("fw_waitForInit") }, texts);

            Assert.Contains("firmware: 300 records received", File.ReadAllText(log));
            Assert.Equal("Carla", Assert.Single(Phone.ReadPhoneBook()).Name);
        }

        [Fact]
        public void FirmwareWithAWrongRecordChecksumIsRefusedAndThePhoneStaysUsable()
        {
            Assert.True(Phone.PrepareForFirmwareUpdate(10));
            // 5000 records with the third one wrong: the simulator refuses record index 2 and
            // keeps none of them.
            string path = HexFile(5000, 2);
            using (StreamReader reader = new StreamReader(path, Encoding.ASCII))
            {
                Exception refusal = Assert.ThrowsAny<Exception>(() => Phone.WriteFirmware(reader, new FileInfo(path).Length));
                Assert.Equal(Locale.Translate("phoneDataNotWritten"), refusal.Message);
            }
            // After the refusal the simulator stays in firmware mode until it sees '?', which puts
            // it back in packet mode. This phone book round trip checks that the program reaches
            // the phone again.
            Phone.WritePhoneBook(new PhoneBook { new PhoneBookEntry("Dora", "0302222", false, 0, PhoneBookEntry.CallFilter.OFF) });
            Assert.Equal("Dora", Assert.Single(Phone.ReadPhoneBook()).Name);
        }

        internal static void WaitFor(Func<bool> condition)
        {
            Stopwatch watch = Stopwatch.StartNew();
            // Gives up silently after 6000 ms, so the caller's next Assert reports the failure.
            // DoEvents lets UI-thread updates run while waiting.
            while (!condition() && watch.ElapsedMilliseconds < 6000)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(50);
            }
        }

        [Fact]
        public void DialingPanelFollowsAnOutgoingCallAndItsButtonsAcceptMuteAndRedirectAnIncomingOne()
        {
            AppWnd window = MainWindow();
            window.AdjustToPhoneType();
            PanelDialing dialing = window.DialingPanel;
            PhoneConnectionState calls = dialing.connectionState;
            Func<string, Button> button = name => (Button)dialing.Controls.Find(name, true).Single();

            // The simulator answers ATD with OK, sends DIALING after 300 ms and ACTIVE after 2300
            // ms. Each progress frame arrives in two parts 600 ms apart.
            dialing.Dial("0301234");
            WaitFor(() => calls.nearState[0] != State.TERMINATED);
            Assert.Equal(State.DIALING, calls.nearState[0]);
            Assert.Equal(Direction.OUTGOING, calls.direction[0]);
            Assert.Equal("0301234", calls.peerNumber[0]);
            WaitFor(() => calls.nearState[0] == State.ACTIVE);
            Assert.True(calls.HasActiveConnection());
            // On ATH the simulator raises its call id, cancelling any progress still planned, and
            // sends the ended state.
            dialing.HangUp();
            WaitFor(() => calls.nearState[0] != State.ACTIVE);
            Assert.True(calls.IsIdle());

            // Expects the simulator's incoming call progress, RINGING INCOMING with the given
            // number.
            SimulatedPhones.Ring(1, "0307777");
            WaitFor(() => calls.nearState[0] != State.TERMINATED);
            Assert.Equal(State.RINGING, calls.nearState[0]);
            Assert.Equal(Direction.INCOMING, calls.direction[0]);
            Assert.Equal("0307777", calls.peerNumber[0]);
            button("buttonAccept").PerformClick();
            WaitFor(() => calls.nearState[0] == State.ACTIVE);
            Assert.True(calls.HasActiveConnection());
            string log = Path.Combine(SimulatedPhones.Folder, "phone1.log");
            // The simulator prints "mute" for each 0xB0 byte. Counting before and after the click
            // makes earlier mutes in the log irrelevant.
            Func<int> mutes = () => File.ReadAllLines(log).Count(line => line == "mute");
            int before = mutes();
            button("buttonMute").PerformClick();
            WaitFor(() => mutes() > before);
            Assert.Equal(before + 1, mutes());
            dialing.HangUp();
            WaitFor(() => calls.IsIdle());
            Assert.True(calls.IsIdle());

            SimulatedPhones.Ring(1, "0308888");
            WaitFor(() => calls.nearState[0] == State.RINGING);
            // The simulator answers a redirect of a ringing call with the ended state, which the
            // program shows as TERMINATED.
            button("buttonRedirect").PerformClick();
            WaitFor(() => calls.nearState[0] != State.RINGING);
            Assert.Equal(State.TERMINATED, calls.nearState[0]);
        }

        [Fact]
        public void CallEventLeavesTheDialButtonToTheShownPanelsRuleAndShowsHangUpWhileACallIsUp()
        {
            AppWnd window = MainWindow();
            window.AdjustToPhoneType();
            TreeView tree = (TreeView)window.Controls.Find("treeDialogSelector", true).Single();
            IntPtr handle = tree.Handle;
            // Selecting the phone book node shows that panel, so the Dial button follows its rule:
            // enabled once an entry is selected.
            tree.SelectedNode = tree.Nodes.Find("PhoneBook", true).Single();
            PanelPhoneBook book = window.Panels.OfType<PanelPhoneBook>().Single();
            handle = book.Handle;
            Phone.WritePhoneBook(new PhoneBook { new PhoneBookEntry("Frida", "0309999", false, 0, PhoneBookEntry.CallFilter.OFF) });
            book.OnButtonReadFromPhone();
            ListView list = (ListView)book.Controls.Find("listView", true).Single();
            handle = list.Handle;
            list.Items[0].Selected = true;
            ToolStripItem dial = ((ToolStrip)window.Controls.Find("toolStrip", true).Single()).Items["toolButtonDial"];
            Assert.True(dial.Enabled);
            // The Dialing panel's view of the first call, updated on the UI thread together with the Dial button.
            ListView shown = (ListView)window.DialingPanel.Controls.Find("listView", true).Single();

            SimulatedPhones.Ring(1, "0815");
            WaitFor(() => shown.Items[0].SubItems[2].Text == Locale.Translate("dl_stateRINGING"));
            // A ringing call leaves Dial enabled; only an accepted call turns it into Hang Up, and
            // hanging up turns it back.
            Assert.True(dial.Enabled);
            Phone.Accept();
            WaitFor(() => dial.Text == Locale.Translate("toolButtonHangUp"));
            Assert.Equal(Locale.Translate("toolButtonHangUp"), dial.Text);
            window.DialingPanel.HangUp();
            WaitFor(() => dial.Text == Locale.Translate("toolButtonDial"));
            Assert.True(dial.Enabled);
        }
    }
}
