using System;
using System.Collections.Generic;
using System.Data.Common;

namespace ProviderMetadata
{
    /// <summary>
    /// Walks the name=value pairs of a connection string in order (quoting as in any ADO.NET
    /// connection string); b returns the next pair, or null at the end.
    /// </summary>
    internal class LicenseLocator
    {
        private readonly string text;
        private List<LicenseRecord> records;
        private int position;
        private bool bareNames;
        private char separator = ';';

        public LicenseLocator(string connectionString)
        {
            text = connectionString ?? "";
        }

        /// <summary>
        /// Whether an entry without "=" is a name alone (its value null) rather than an error.
        /// </summary>
        internal void E(bool allowBareNames)
        {
            bareNames = allowBareNames;
        }

        /// <summary>The character between entries; ';' unless set.</summary>
        internal void b(char entrySeparator)
        {
            separator = entrySeparator;
        }

        private void Read()
        {
            records = new List<LicenseRecord>();
            if (!bareNames && separator == ';')
            {
                DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
                builder.ConnectionString = text;
                foreach (string key in builder.Keys)
                    records.Add(new LicenseRecord(key, Convert.ToString(builder[key])));
                return;
            }
            // Entries split on the separator outside quotes; a quoted value loses its quotes.
            System.Text.StringBuilder entry = new System.Text.StringBuilder();
            char quote = '\0';
            for (int i = 0; i <= text.Length; i++)
            {
                char c = i < text.Length ? text[i] : separator;
                if (quote != '\0')
                {
                    if (c == quote)
                        quote = '\0';
                    else
                        entry.Append(c);
                    continue;
                }
                if (c == '"' || c == '\'')
                {
                    quote = c;
                    continue;
                }
                if (c != separator)
                {
                    entry.Append(c);
                    continue;
                }
                string item = entry.ToString().Trim();
                entry.Length = 0;
                if (item.Length == 0)
                    continue;
                int equals = item.IndexOf('=');
                if (equals < 0)
                {
                    if (!bareNames)
                        throw new ArgumentException("Format of the initialization string does not conform to specification starting at index " + (i - item.Length) + ".");
                    records.Add(new LicenseRecord(item, null));
                }
                else
                {
                    records.Add(new LicenseRecord(item.Substring(0, equals).Trim(), item.Substring(equals + 1).Trim()));
                }
            }
        }

        /// <summary>The next pair, as MySQLConnectionStringBuilder reads it.</summary>
        internal LicenseRecord Next()
        {
            return b();
        }

        internal LicenseRecord b()
        {
            if (records == null)
                Read();
            if (position >= records.Count)
                return null;
            return records[position++];
        }
    }
}
