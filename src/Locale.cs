/*
 * Loads translations for all listed locales from a tab-separated file once, when the single static
 * instance is created, and serves lookups for the chosen locale. The first line names the locale
 * IDs from its third column on; each later line holds a key, a column that is skipped, then one
 * translation per locale in the same order. The locale comes from the "locale" preference or, if
 * that is unset, from the UI culture, and is then stored back. Translate returns the key itself
 * when no locale map is selected or the key is missing.
 */
using System;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

using ZalvoLix.Config;


namespace ZalvoLix
{
    public sealed class Locale
    {
        static string localizationFileName = "localization.ltxt";

        /// <summary>
        /// Created by the static initializer, so the file is read on first use of Locale; the
        /// exception thrown on a load failure then reaches callers wrapped in a
        /// TypeInitializationException.
        /// </summary>
        private static readonly Locale instance = new Locale();

        private Dictionary<string, StringDictionary> localeMaps;
        private StringDictionary currentLocaleMap = null;
        private IEnumerable<string> availableLocalesID = new string[] {};
        private List<string> availableLocales = new List<string>();
        private string currentLocaleID = string.Empty;


        private static Locale Instance
        {
            get { return instance; }
        }


        public static IEnumerable<string> AvailableLocalesByID
        {
            get { return instance.availableLocalesID; }
        }


        public static List<string> AvailableLocalesByName
        {
            get { return instance.availableLocales; }
        }


        public static string CurrentLocaleID
        {
            get { return instance.currentLocaleID; }
        }


        private Locale()
        {
            try
            {
                char[] split = { '\t' };

                string localizationPath = Path.Combine(Common.GetRuntimeFilesPath(), localizationFileName);
                // Both are also closed when parsing throws.
                using FileStream fileStream = new FileStream(localizationPath, FileMode.Open, FileAccess.Read);

                using StreamReader streamReader = new StreamReader(fileStream, System.Text.Encoding.UTF8);
                // The first line is trimmed of tabs as well as spaces; later lines only of spaces,
                // so a leading tab still marks them as comments.
                string line0 = streamReader.ReadLine().Trim(new char[]{' ','\t'});
                string[] line0Elements = line0.Split(split);

                if (line0Elements[0] != "localeIDs")
                {
                    throw new Exception("Invalid file format, expecting locale IDs!");
                }

                // Skip is lazy, so the first two columns of the first line are skipped again on
                // each enumeration.
                availableLocalesID = line0Elements.Skip(2);

                // For example, UI culture "de-AT" with IDs "en" and "de": the full name misses,
                // the two-letter "de" matches and is saved. A stored ID that the file does not
                // list leaves currentLocaleMap null.
                string locale = Preferences.Get("locale", "");
                if (locale == "")
                {
                    CultureInfo ci = CultureInfo.CurrentUICulture;

                    if (availableLocalesID.Contains(ci.Name))
                    {
                        locale = ci.Name;
                    }
                    else if (availableLocalesID.Contains(ci.TwoLetterISOLanguageName))
                    {
                        locale = ci.TwoLetterISOLanguageName;
                    }
                    else
                    {
                        locale = "en";
                    }
                    Preferences.Set("locale", locale);
                }

                localeMaps = new Dictionary<string, StringDictionary>();
                foreach (string locId in availableLocalesID)
                {
                    localeMaps.Add(locId, new StringDictionary());
                    if (locId == locale)
                    {
                        currentLocaleID = locId;
                        currentLocaleMap = localeMaps[locId];
                    }
                }

                // parse the rest of the file
                while (!streamReader.EndOfStream)
                {
                    string line = streamReader.ReadLine().Trim(new char[]{' '});
                    if (line.Length == 0 || line[0] == '\t')
                    {
                        continue;   // empty line or comment
                    }

                    string[] lineElements = line.Split(split);

                    int i = 2;
                    foreach (string locId in availableLocalesID)
                    {
                        // A line with fewer columns than locales throws and fails the whole load;
                        // extra columns are ignored and a repeated key overwrites the earlier
                        // value.
                        localeMaps[locId][lineElements[0]] = lineElements[i];
                        ++i;
                    }
                }
                streamReader.Close();
                fileStream.Close();

                foreach (string locId in availableLocalesID)
                {
                    // Display names come from each locale's "localeDisplayName" entry, in the same
                    // order as the IDs.
                    availableLocales.Add(localeMaps[locId]["localeDisplayName"]);
                }
            }
            catch (Exception)
            {
                System.Windows.Forms.MessageBox.Show("Error while loading language information!",
                    string.Format("{0} Localization error", Common.GetAppName()),
                    System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Error);

                throw new Exception();
            }
        }


        public static string Translate(string id)
        {
            if (instance.currentLocaleMap == null)
            {
                return id;
            }

            // StringDictionary yields null for a missing key, and its keys are case-insensitive.
            return instance.currentLocaleMap[id] ?? id;
        }


        public static string Translate(string id, string defaultText)
        {
            string translation = Translate(id);
            // defaultText is used only for a key whose translation is empty; a missing key still
            // returns the key itself.
            if (translation.Length == 0)
            {
                return defaultText;
            }
            else
            {
                return translation;
            }
        }


        public static Locale GetTemporaryLocale()
        {
            // Builds a separate instance by reading the file and the locale preference again;
            // TranslateForeign looks up that instance's map.
            return new Locale();
        }


        public string TranslateForeign(string id)
        {
            if (currentLocaleMap == null)
            {
                return id;
            }

            return currentLocaleMap[id] ?? id;
        }
    }
}
