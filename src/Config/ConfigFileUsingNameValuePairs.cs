/*
 * Loads "name=value" settings into a NameValueCollection when constructed and writes them back
 * when disposed, so callers read or change data between the two. A line counts only when its first
 * '=' follows at least one character. Names and values are trimmed, and a later line with the same
 * name replaces the earlier value.
 */
using System;
using System.Collections.Specialized;
using System.IO;

namespace ZalvoLix.Config
{
    /// <summary>
    /// Settings file of "name=value" lines. A missing file reads as empty; Dispose writes the pairs
    /// back unless the file was opened read-only.
    /// </summary>
    public sealed class ConfigFileUsingNameValuePairs : IDisposable
    {
        public NameValueCollection data = new NameValueCollection();

        private readonly string path;
        private readonly bool readOnly;

        public ConfigFileUsingNameValuePairs(string path, bool readOnly)
        {
            this.path = path;
            this.readOnly = readOnly;

            if (File.Exists(path))
            {
                foreach (string line in File.ReadAllLines(path))
                {
                    int separator = line.IndexOf('=');
                    // separator > 0 skips lines without '=' (IndexOf gives -1) and lines starting
                    // with '=', which would have an empty name; for example " a = b=c " gives name
                    // "a" and value "b=c".
                    if (separator > 0)
                    {
                        data[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Trim();
                    }
                }
            }
        }

        public void Dispose()
        {
            if (!readOnly)
            {
                using (StreamWriter writer = new StreamWriter(path))
                {
                    // The file is rewritten from the collection alone, so lines skipped while
                    // reading do not come back.
                    foreach (string name in data.AllKeys)
                    {
                        writer.WriteLine("{0}={1}", name, data[name]);
                    }
                }
            }
        }
    }
}
