/*
 * Reads program options from a Program.cfg file in the runtime files folder, which is loaded once
 * into a static name/value store. Get returns the stored text or the caller's default.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace ZalvoLix.Config
{
	////////////////////////////////////////////////////////////////////////

	public sealed class ProgramConfig
	{
		private static string configFileName
			= Path.Combine(Common.GetRuntimeFilesPath(), "Program.cfg");

		/// <summary>
		/// Static initializers run in textual order, so configFileName is already set when this
		/// store is built.
		/// </summary>
		private static readonly ConfigFileUsingNameValuePairs configFile
			= new ConfigFileUsingNameValuePairs(configFileName, true);

		////////////////////////////////////////////////////////////////////////

		public static String Get(String optionID, String defaultValue)
		{
			String value = configFile.data[optionID];
			// A null or empty stored value counts as unset, so the default is returned instead.
			if (value != null && value.Length > 0)
			{
				return value;
			}
			return defaultValue;
		}
	}
}
