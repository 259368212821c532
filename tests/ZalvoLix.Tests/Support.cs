using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using ZalvoLix.PhoneAccess;

// The program keeps its phone, locale and preferences in statics: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZalvoLix.Tests
{
    /// <summary>
    /// Simulated phones started by stubs/phones.sh in the folder whose registry/ the test host reads
    /// (MONO_REGISTRY_PATH, set by the test project's run settings).
    /// </summary>
    static class SimulatedPhones
    {
        public static readonly string Folder = Path.GetDirectoryName(Environment.GetEnvironmentVariable("MONO_REGISTRY_PATH"));

        public static readonly string Root = Path.GetFullPath(Path.Combine(
            Path.GetDirectoryName(new Uri(typeof(SimulatedPhones).Assembly.CodeBase).LocalPath), "../../../../.."));

        public static void Start(int count)
        {
            Stop();
            Run("start", count.ToString());
        }

        public static void Stop()
        {
            Run("stop");
            if (Directory.Exists(Folder))
            {
                Directory.Delete(Folder, true);
            }
        }

        /// <summary>The line "ring number" on phone i's standard input makes an incoming call.</summary>
        public static void Ring(int phone, string number)
        {
            // A FIFO cannot seek, so it is opened for writing, not for appending.
            using (StreamWriter fifo = new StreamWriter(new FileStream(Path.Combine(Folder, "phone" + phone + ".in"), FileMode.Open, FileAccess.Write)))
            {
                fifo.Write("ring " + number + "\n");
            }
        }

        static void Run(params string[] arguments)
        {
            Process process = Process.Start(new ProcessStartInfo("bash",
                string.Join(" ", new[] { Path.Combine(Root, "stubs/phones.sh"), arguments[0], Folder }.Concat(arguments.Skip(1))))
            { UseShellExecute = false, RedirectStandardError = true });
            string errors = process.StandardError.ReadToEnd();
            process.WaitForExit();
            Assert.True(process.ExitCode == 0, Root + ": " + errors);
        }
    }

    /// <summary>One simulated phone, chosen by PhoneFinder as the program does at its start.</summary>
    public class OnePhone : IDisposable
    {
        public OnePhone()
        {
            SimulatedPhones.Start(1);
            Assert.True(PhoneFinder.ChoosePhone(null));
            Assert.IsType<Norrodex293Phone>(PhoneFinder.Phone);
        }

        public void Dispose()
        {
            PhoneFinder.Phone.Dispose();
            SimulatedPhones.Stop();
        }
    }

    [CollectionDefinition("phone")]
    public class PhoneCollection : ICollectionFixture<OnePhone> { }

    /// <summary>
    /// Answers the program's modal dialogs from a watcher thread, as a user would: each form that opens
    /// is handed, on its own UI thread, to the answer, until the answer returns true or the watcher is
    /// disposed.
    /// </summary>
    sealed class Dialogs : IDisposable
    {
        readonly Thread watcher;
        volatile bool stop;
        public readonly List<string> MessageBoxTexts = new List<string>();

        public Dialogs(Func<Form, bool> answer)
        {
            watcher = new Thread(() =>
            {
                HashSet<Form> answered = new HashSet<Form>();
                while (!stop)
                {
                    Thread.Sleep(100);
                    foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                    {
                        if (!form.Visible || !form.Modal || answered.Contains(form))
                        {
                            continue;
                        }
                        answered.Add(form);
                        form.Invoke((Action)(() => stop |= answer(form)));
                    }
                }
            });
            watcher.IsBackground = true;
            watcher.Start();
        }

        /// <summary>Closes every message box with the given result and keeps its text.</summary>
        public static Dialogs AnswerMessageBoxes(DialogResult result)
        {
            Dialogs dialogs = null;
            dialogs = new Dialogs(form =>
            {
                FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                if (text != null)
                {
                    lock (dialogs.MessageBoxTexts)
                    {
                        dialogs.MessageBoxTexts.Add((string)text.GetValue(form));
                    }
                    form.DialogResult = result;
                }
                return false;
            });
            return dialogs;
        }

        public void Dispose()
        {
            stop = true;
            watcher.Join();
        }
    }
}
