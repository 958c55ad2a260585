using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// Applies "name=value;..." settings to the process-wide provider settings.
    /// </summary>
    internal class SettingsParser
    {
        /// <summary>
        /// Static, so every instance's Load writes one process-wide table; names match without
        /// case.
        /// </summary>
        private static readonly Dictionary<string, string> settings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public void Load(string text)
        {
            ConnectionStringReader reader = new ConnectionStringReader(text);
            ConnectionStringEntry entry;
            lock (settings)
            {
                while ((entry = reader.Next()) != null) settings[entry.Key] = entry.Value;
            }
        }

        public static string Get(string name)
        {
            string value;
            lock (settings) return settings.TryGetValue(name, out value) ? value : null;
        }
    }
}
