/*
 * Tests program-wide pieces: configuration defaults, preferences that persist from one run to the
 * next, the temporary locale and the about box. The preferences test runs delegates in a throwaway
 * AppDomain so that each run starts with fresh statics. The value crosses the domain boundary
 * through the domain's data slot, and the domain is unloaded afterwards. The locale test changes
 * the stored locale preference and restores it in a finally block.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using ZalvoLix.Config;
using ZalvoLix.GUI;

namespace ZalvoLix.Tests
{
    public class CoreTests
    {
        [Fact]
        public void EmptyProgramConfigValueFallsBackToDefault()
        {
            // DebugMode must yield the caller's default, so an empty configured value counts as
            // absent; ProgramName has a value and ignores the default.
            Assert.Equal("fallback", ProgramConfig.Get("DebugMode", "fallback"));
            Assert.Equal("ZalvoLix", ProgramConfig.Get("ProgramName", "fallback"));
        }

        /// <summary>
        /// Each run of the program has its own statics: a fresh application domain stands for one run.
        /// The value passes in and out through the domain's data slot "value".
        /// </summary>
        internal static string RunInFreshProgram(CrossAppDomainDelegate action, string value)
        {
            // ApplicationBase is the test assembly's folder, so the new domain can load the test
            // and program assemblies that the callbacks need.
            AppDomain program = AppDomain.CreateDomain("program", null,
                new AppDomainSetup { ApplicationBase = Path.GetDirectoryName(typeof(CoreTests).Assembly.Location) });
            try
            {
                program.SetData("value", value);
                program.DoCallBack(action);
                // Returns whatever the callback left in the slot: the preference read by
                // GetPreference, or the value passed in if the callback did not replace it.
                return (string)program.GetData("value");
            }
            finally
            {
                // Unloading discards the run's statics, so the next call starts with nothing
                // cached.
                AppDomain.Unload(program);
            }
        }

        static void SetPreferenceAndClose()
        {
            Preferences.Set("testPreference", (string)AppDomain.CurrentDomain.GetData("value"));
            // The test reads the file right after this run ends, so the value must reach it by
            // Close here.
            Preferences.Close();
        }

        static void GetPreference()
        {
            // A next run that does not find the stored preference gets "unset", which fails the
            // comparison.
            AppDomain.CurrentDomain.SetData("value", Preferences.Get("testPreference", "unset"));
        }

        [Fact]
        public void PreferenceSetAndClosedIsReadAgainByTheNextRun()
        {
            // A fresh GUID makes the expected line unique, so an entry left by an earlier run
            // cannot pass.
            string value = Guid.NewGuid().ToString();
            RunInFreshProgram(SetPreferenceAndClose, value);

            // XDG_CONFIG_HOME must be set in the test environment; if it is missing, Path.Combine
            // gets null and throws.
            string file = Path.Combine(Environment.GetEnvironmentVariable("XDG_CONFIG_HOME"), "ZalvoLix/ZalvoLix/1.0/Preferences.cfg");
            Assert.Contains("testPreference=" + value, File.ReadAllLines(file));
            Assert.Equal(value, RunInFreshProgram(GetPreference, null));
        }

        [Fact]
        public void OtherLocaleChosenSpeaksGermanThroughTheTemporaryLocale()
        {
            // As AppWnd.menuLocale_Click: the choice goes into the preferences, a temporary locale asks the restart question.
            string current = Preferences.Get("locale", "");
            // Single below throws unless exactly one locale other than English is available.
            Assert.Equal("en", Locale.CurrentLocaleID);
            Preferences.Set("locale", Locale.AvailableLocalesByID.Single(id => id != Locale.CurrentLocaleID));
            try
            {
                Locale other = Locale.GetTemporaryLocale();
                Assert.Contains("neu gestartet", other.TranslateForeign("programRestartRequired"));
                Assert.Equal("Datei", other.TranslateForeign("menuFile"));
                // The temporary locale leaves the current one untouched.
                Assert.Equal("File", Locale.Translate("menuFile"));
            }
            finally
            {
                Preferences.Set("locale", current);
            }
        }

        [Fact]
        public void AboutBoxShowsProgramNameVersionAndTrademark()
        {
            using (DialogAboutBox about = new DialogAboutBox())
            {
                Assert.Equal("ZalvoLix", about.Controls.Find("labelProgramName", true).Single().Text);
                // Only the first three version parts are shown, e.g. 1.2.3 for 1.2.3.0.
                Assert.Equal("Version " + typeof(AppWnd).Assembly.GetName().Version.ToString(3),
                    about.Controls.Find("labelVersion", true).Single().Text);
                Assert.Equal("ZalvoLix", about.Controls.Find("labelTrademark", true).Single().Text);
            }
        }
    }
}
