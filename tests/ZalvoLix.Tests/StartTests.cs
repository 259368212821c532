/*
 * Tests the program's start-up: finding and choosing a phone, reading its data, configuration
 * values, the phone info dialog, the main window and a debug-mode run of the built program as its
 * own process. StartTests share the one simulated phone of the "phone" collection, while
 * ProgramRunTests start and stop their own simulated phones through SimulatedPhones, in finally
 * blocks. Modal forms and message boxes are answered from a Dialogs watcher thread. Private
 * statics such as the config file data, the main window field and PhoneFinder's port search are
 * reached by reflection.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;
using ZalvoLix.Config;
using ZalvoLix.GUI;
using ZalvoLix.PhoneAccess;
using ZalvoLix.PhoneAccess.Data;

namespace ZalvoLix.Tests
{
    /// <summary>
    /// PhoneFinder.Phone is already the collection fixture's chosen simulated phone when these
    /// tests run.
    /// </summary>
    [Collection("phone")]
    public class StartTests
    {
        [Fact]
        public void StartWithAPhoneReadsItsIdentityAndPhoneBook()
        {
            Assert.Equal("Simulator", PhoneFinder.Phone.Vendor);
            PhoneFinder.Phone.WritePhoneBook(new PhoneBook { new PhoneBookEntry("Gerda", "4712", false, 0, PhoneBookEntry.CallFilter.OFF) });
            // The lookup below passes only if ReadPhoneData brought the entry just written back
            // from the phone into Common.PhoneBook.
            AppWnd.ReadPhoneData(null);
            Assert.Equal("Gerda", Common.PhoneBook.GetNameFromNumber("4712"));
        }

        /// <summary>In a fresh run of the program: Program.cfg as read, with the value "name=value" of the domain's data slot.</summary>
        static void SetProgramConfigValue()
        {
            // The caller puts "name=value" in the domain's "value" slot; splitting into at most
            // two parts keeps any further '=' in the value, so "A=b=c" gives "A" and "b=c".
            string[] pair = ((string)AppDomain.CurrentDomain.GetData("value")).Split(new[] { '=' }, 2);
            // configFile is a private static whose public field data holds the parsed entries, so
            // assigning here changes the setting only inside this program run.
            object file = typeof(ProgramConfig).GetField("configFile", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            ((NameValueCollection)file.GetType().GetField("data").GetValue(file))[pair[0]] = pair[1];
        }

        /// <summary>
        /// Runs inside the fresh program; the "value" slot carries the setting in and the result
        /// out as one string.
        /// </summary>
        static void FindComPorts()
        {
            SetProgramConfigValue();
            // The ports are joined with spaces, so with one listed port found the result equals
            // that port's name.
            List<string> ports = (List<string>)typeof(PhoneFinder).GetMethod("FindComPorts", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            AppDomain.CurrentDomain.SetData("value", string.Join(" ", ports));
        }

        static void IsDebugActive()
        {
            SetProgramConfigValue();
            // The result travels back as "True" or "False".
            AppDomain.CurrentDomain.SetData("value", Debug.IsActive().ToString());
        }

        [Fact]
        public void ProgramConfigListOfDevicesFindsThePhoneAndAnUnknownDebugModeLeavesDebugOutputOff()
        {
            // Two vendor/product pairs are listed; the one port found must be the collection
            // phone's port.
            Assert.Equal(((Norrodex293Phone)PhoneFinder.Phone).PortName,
                CoreTests.RunInFreshProgram(FindComPorts, "VirtualCOMDevices=0403:6001, 0403:6015"));
            // Debug output must stay inactive with DebugMode=Transport.
            Assert.Equal("False", CoreTests.RunInFreshProgram(IsDebugActive, "DebugMode=Transport"));
        }

        [Fact]
        public void PhoneStatusShowsWhatThePhoneReports()
        {
            using (DialogPhoneInfo info = new DialogPhoneInfo())
            {
                // Find searches nested controls too; Single fails the test if the name is missing
                // or appears more than once.
                Func<string, string> shown = name => info.Controls.Find(name, true).Single().Text;
                Assert.Equal("Simulator", shown("textBoxVendor"));
                Assert.Equal("Norrodex 293 simulator", shown("textBoxPhone"));
                Assert.Equal("1.0", shown("textBoxFirmwareVersion"));
                Assert.Equal("1.0", shown("textBoxHardwareVersion"));
            }
        }
    }

    /// <summary>Start, exit and debug output on phones of their own (not the "phone" collection's).</summary>
    public class ProgramRunTests
    {
        /// <summary>
        /// The main window as Program.Main opens it, handed to the test; afterwards AppWnd.MainWindow is what it was
        /// before (other tests take their panels from it).
        /// </summary>
        static void WithMainWindow(Action<AppWnd> test)
        {
            // Read before new AppWnd() is made, so the finally block can put back the earlier
            // value.
            FieldInfo mainWindow = typeof(AppWnd).GetField("mainWindow", BindingFlags.NonPublic | BindingFlags.Static);
            object previous = mainWindow.GetValue(null);
            AppWnd window = new AppWnd();
            try
            {
                // Show creates the window and makes it visible, which the later Close and Visible
                // checks rely on.
                window.Show();
                test(window);
            }
            finally
            {
                window.Dispose();
                mainWindow.SetValue(null, previous);
            }
        }

        /// <summary>No phone answers: the user cancels the Retry/Cancel question. Gives the message box texts.</summary>
        static List<string> StartOnTheDummyPhone()
        {
            // Returning inside the using disposes the watcher before the caller reads the texts.
            using (Dialogs dialogs = Dialogs.AnswerMessageBoxes(DialogResult.Cancel))
            {
                // ChoosePhone returns true here even though it falls back to the dummy phone.
                Assert.True(PhoneFinder.ChoosePhone(null));
                Assert.IsType<DummyPhone>(PhoneFinder.Phone);
                return dialogs.MessageBoxTexts;
            }
        }

        [Fact]
        public void StartWithoutAPhoneRunsOnTheDummyWithTheTreeDisabled()
        {
            // Start first stops earlier simulators and deletes their folder, so with zero phones
            // no port answers.
            SimulatedPhones.Start(0);
            try
            {
                Assert.Equal(new[] { Locale.Translate("noCompatiblePhone") }, StartOnTheDummyPhone());
                // On the dummy phone the dialog selector tree is disabled.
                WithMainWindow(window => Assert.False(window.Controls.Find("treeDialogSelector", true).Single().Enabled));
            }
            finally
            {
                // The chosen phone is disposed before the simulators stop, so its port is released
                // first.
                PhoneFinder.Phone.Dispose();
                SimulatedPhones.Stop();
            }
        }

        [Fact]
        public void FtdiAdapterWithAnUnlistedVendorAndProductIsNotTaken()
        {
            SimulatedPhones.Start(1);
            try
            {
                // The simulated phone's adapter moves to a VID/PID that Program.cfg's VirtualCOMDevices (0403:6001) does not list.
                const string ftdi = @"SYSTEM\CurrentControlSet\Enum\FTDIBUS\";
                string port;
                // The port name is read before its key is deleted below.
                using (RegistryKey simulated = Registry.LocalMachine.OpenSubKey(ftdi + @"VID_0403+PID_6001+SIM1\0000\Device Parameters"))
                {
                    port = (string)simulated.GetValue("PortName");
                }
                Registry.LocalMachine.DeleteSubKeyTree(ftdi + "VID_0403+PID_6001+SIM1");
                // The same port under an unlisted vendor/product pair leaves only that check to
                // make PhoneFinder skip it.
                using (RegistryKey foreign = Registry.LocalMachine.CreateSubKey(ftdi + @"VID_1234+PID_5678+SIM1\0000\Device Parameters"))
                {
                    foreign.SetValue("PortName", port);
                }
                // Reaching the dummy phone shows the port was not taken; the message texts are not
                // checked here.
                StartOnTheDummyPhone();
            }
            finally
            {
                PhoneFinder.Phone.Dispose();
                SimulatedPhones.Stop();
            }
        }

        /// <summary>Whether this process holds the pty device behind a simulated phone's port open.</summary>
        static bool IsPortOpenHere(string port)
        {
            // readlink lists the targets of this process's open descriptors, and grep -qx matches
            // a whole line against the port link's resolved pty path; exit code 0 means it is
            // open.
            Process check = Process.Start(new ProcessStartInfo("bash", string.Format(
                "-c 'readlink /proc/{0}/fd/* | grep -qx \"$(readlink -f {1})\"'", Process.GetCurrentProcess().Id, port))
            { UseShellExecute = false });
            check.WaitForExit();
            return check.ExitCode == 0;
        }

        [Fact]
        public void PortWhoseDeviceDoesNotAnswerIsClosedAgain()
        {
            // a listed adapter on a line that nothing answers, as PhoneFinder tries each port
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            string silent = Path.Combine(Directory.CreateDirectory(folder).FullName, "silent.port");
            // The first pty has no link and nothing opens it, so writes to the linked end get no
            // answer.
            Process line = Process.Start(new ProcessStartInfo("socat", "pty,raw,echo=0 pty,raw,echo=0,link=" + silent) { UseShellExecute = false });
            try
            {
                // Waits at most 50 × 100 ms, about 5 s, for socat to create the link.
                for (int wait = 0; wait < 50 && !File.Exists(silent); wait++)
                {
                    Thread.Sleep(100);
                }
                // Any exception from the constructor counts; the port must still not be left open
                // afterwards.
                Assert.ThrowsAny<Exception>(() => new Norrodex293Phone(silent));
                Assert.False(IsPortOpenHere(silent));
            }
            finally
            {
                line.Kill();
                line.WaitForExit();
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void ChosenPhoneIsUsedAndTheOtherOneReleased()
        {
            SimulatedPhones.Start(2);
            // Both port paths are kept so the one not chosen can be checked as released.
            string[] ports = { Path.Combine(SimulatedPhones.Folder, "phone1.port"), Path.Combine(SimulatedPhones.Folder, "phone2.port") };
            string chosen = null;
            try
            {
                // The user picks the second phone of the list (the first one is preselected).
                using (new Dialogs(form =>
                {
                    ListBox phones = (ListBox)form.Controls.Find("listBoxPhones", true).Single();
                    phones.SelectedIndex = 1;
                    // Text now holds the second entry, compared later with the chosen phone's
                    // ToString().
                    chosen = phones.Text;
                    ((Button)form.Controls.Find("buttonOK", true).Single()).PerformClick();
                    // True stops the watcher after this first modal form.
                    return true;
                }))
                {
                    Assert.True(PhoneFinder.ChoosePhone(null));
                }
                Assert.Equal(chosen, PhoneFinder.Phone.ToString());
                string port = ((Norrodex293Phone)PhoneFinder.Phone).PortName;
                Assert.True(IsPortOpenHere(port));
                // The other port of the two must not stay open in this process.
                Assert.False(IsPortOpenHere(ports.Single(other => other != port)));
            }
            finally
            {
                PhoneFinder.Phone.Dispose();
                SimulatedPhones.Stop();
            }
        }

        [Fact]
        public void FirmwareIsNotWrittenWhenThePhoneCannotBePreparedForIt()
        {
            SimulatedPhones.Start(1);
            try
            {
                Assert.True(PhoneFinder.ChoosePhone(null));
                WithMainWindow(window =>
                {
                    PanelFirmware panel = window.Panels.OfType<PanelFirmware>().Single();
                    IntPtr handle = panel.Handle;
                    panel.LoadFromFile(CallAndFirmwareTests.HexFile(10, -1));
                    // The phone stops answering: its simulator ends, the line stays.
                    Process.GetProcessById(int.Parse(File.ReadAllLines(Path.Combine(SimulatedPhones.Folder, "pids"))[1])).Kill();
                    using (Dialogs dialogs = Dialogs.AnswerMessageBoxes(DialogResult.OK))
                    {
                        // With the phone gone, the write must end in the phoneDataNotRead message,
                        // answered OK.
                        panel.WriteToPhone(new DialogProgress(""));
                        Assert.Equal(new[] { Locale.Translate("phoneDataNotRead") }, dialogs.MessageBoxTexts);
                    }
                });
            }
            finally
            {
                PhoneFinder.Phone.Dispose();
                SimulatedPhones.Stop();
            }
        }

        [Fact]
        public void ExitAsksAboutUnsavedDataCancelKeepsTheWindowOkClosesIt()
        {
            SimulatedPhones.Start(0);
            try
            {
                // The dummy phone leaves data unsaved, so closing the window asks about it.
                StartOnTheDummyPhone();
                WithMainWindow(window =>
                {
                    using (Dialogs cancel = Dialogs.AnswerMessageBoxes(DialogResult.Cancel))
                    {
                        // Cancel in the unsavedData box must leave the window shown.
                        window.Close();
                        Assert.Equal(new[] { Locale.Translate("unsavedData") }, cancel.MessageBoxTexts);
                    }
                    Assert.True(window.Visible);
                    using (Dialogs ok = Dialogs.AnswerMessageBoxes(DialogResult.OK))
                    {
                        // OK in the same box must close and dispose the window.
                        window.Close();
                        Assert.Equal(new[] { Locale.Translate("unsavedData") }, ok.MessageBoxTexts);
                    }
                    Assert.True(window.IsDisposed);
                });
            }
            finally
            {
                PhoneFinder.Phone.Dispose();
                SimulatedPhones.Stop();
            }
        }

        [Fact]
        public void DebugModePhoneFinderWritesOnlyThePhoneFinderLinesToStandardError()
        {
            string program = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            // Root lies five folders above the test assembly; the whole build is copied so
            // changing its Program.cfg leaves the build untouched.
            string built = Path.Combine(SimulatedPhones.Root, "src/bin/Debug/net48");
            foreach (string file in Directory.GetFiles(built, "*", SearchOption.AllDirectories))
            {
                string copy = Path.Combine(program, file.Substring(built.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
            string config = Path.Combine(program, "Runtime/Program.cfg");
            // Only lines starting "DebugMode=" are replaced; with no such line the file stays as
            // it was.
            File.WriteAllLines(config, File.ReadAllLines(config).Select(line => line.StartsWith("DebugMode=") ? "DebugMode=PhoneFinder" : line));

            SimulatedPhones.Start(1);
            ProcessStartInfo start = new ProcessStartInfo("mono", "ZalvoLix.exe")
            { WorkingDirectory = program, UseShellExecute = false, RedirectStandardError = true };
            // The run's per-user configuration goes into the copied folder.
            start.EnvironmentVariables["XDG_CONFIG_HOME"] = Path.Combine(program, "config");
            Process zalvoLix = Process.Start(start);
            try
            {
                string output = "";
                // Reads until a line containing "Phone discovered" arrives or the stream ends;
                // output is checked only after Join.
                Thread reader = new Thread(() =>
                {
                    string line;
                    while (!output.Contains("Phone discovered") && (line = zalvoLix.StandardError.ReadLine()) != null)
                    {
                        output += line + "\n";
                    }
                }) { IsBackground = true };
                reader.Start();
                // Allows 60 s; on timeout the assertion shows the output read so far.
                Assert.True(reader.Join(60000), output);
                Assert.Contains(" Searching for COM ports\n", output);
                Assert.Contains(" Phone discovered: Simulator - Norrodex 293 simulator\n", output);
                // These lines must not appear in PhoneFinder mode.
                Assert.DoesNotContain(" Connecting\n", output);
                Assert.DoesNotContain(" Identifying phone\n", output);
            }
            finally
            {
                // The program keeps running after finding the phone, so it is killed and awaited
                // before its folder is deleted.
                zalvoLix.Kill();
                zalvoLix.WaitForExit();
                SimulatedPhones.Stop();
                Directory.Delete(program, true);
            }
        }
    }
}
