/*
 * Keeps application options as name-value pairs in a Preferences.cfg file under the user's
 * application data folder, read and written through one static config file object.
 */
using System.IO;

namespace ZalvoLix.Config
{
    sealed class Preferences
    {
        private static string configFilePath = Path.Combine(Common.GetUserAppDataPath(), @"Preferences.cfg");
        private static ConfigFileUsingNameValuePairs configFile = new ConfigFileUsingNameValuePairs(configFilePath, false);

        public static string Get(string optionID, string defaultValue)
        {
            // set default value if it does not exist
            string optionValue = configFile.data[optionID];

            // A null or an empty stored value both count as missing, so the default is stored and
            // returned; for example, an empty entry for a key is replaced by the given default.
            if (optionValue != null && optionValue.Length > 0)
            {
                return optionValue;
            }
            else
            {
                Set(optionID, defaultValue);
                return defaultValue;
            }
        }

        public static void Set(string optionID, string optionValue)
        {
            configFile.data[optionID] = optionValue;
        }

        public static void Close()
        {
            if (configFile != null)
            {
                configFile.Dispose();
                configFile = null;
            }
        }
    }
}
