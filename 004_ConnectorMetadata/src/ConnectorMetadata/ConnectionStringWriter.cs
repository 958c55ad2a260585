using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;
using System.Text;

namespace ConnectorMetadata
{
    /// <summary>
    /// Collects connection-string pairs and writes them back as one string. A name given twice
    /// (ignoring case) keeps its first place and its last value; null values are left out. Values
    /// holding ';', '=', quotes or outer blanks are written in double quotes.
    /// </summary>
    internal class ConnectionStringWriter
    {
        private readonly List<string> order = new List<string>();
        private readonly Dictionary<string, KeyValuePair<string, string>> args = new Dictionary<string, KeyValuePair<string, string>>(StringComparer.OrdinalIgnoreCase);

        public void Add(string key, string value)
        {
            if (string.IsNullOrEmpty(key)) return;
            if (!args.ContainsKey(key)) order.Add(key);
            args[key] = new KeyValuePair<string, string>(key, value);
        }

        public string Build()
        {
            StringBuilder sb = new StringBuilder();
            foreach (string name in order)
            {
                KeyValuePair<string, string> kv = args[name];
                if (kv.Value == null) continue;
                if (sb.Length > 0) sb.Append(';');
                sb.Append(kv.Key).Append('=').Append(Quote(kv.Value));
            }
            return sb.ToString();
        }

        private static string Quote(string value)
        {
            bool needs = value.IndexOfAny(new[] { ';', '=', '"', '\'' }) >= 0 || value.Trim() != value;
            if (!needs) return value;
            return "\"" + value.Replace("\"", "\"\"") + "\"";
        }
    }
}
