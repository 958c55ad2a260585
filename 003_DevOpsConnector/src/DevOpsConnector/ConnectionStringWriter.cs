using System;
using System.Collections.Generic;
using System.Text;

namespace DevOpsConnector {
	/// <summary>
	/// Collects connection-string pairs and writes them back as one string. A name set twice
	/// (ignoring case) keeps its first place and its last value; null values are left out. Values
	/// holding ';', '=', quotes or outer blanks are written in double quotes.
	/// </summary>
	internal class ConnectionStringWriter {
		private readonly List<string> order = new List<string>();
		private readonly Dictionary<string, KeyValuePair<string, string>> pairs = new Dictionary<string, KeyValuePair<string, string>>(StringComparer.OrdinalIgnoreCase);

		public void SetProperty(string key, string value) {
			if (string.IsNullOrEmpty(key)) return;
			if (!pairs.ContainsKey(key)) order.Add(key);
			pairs[key] = new KeyValuePair<string, string>(key, value);
		}

		public string ToConnectionString() {
			StringBuilder sb = new StringBuilder();
			foreach (string name in order) {
				KeyValuePair<string, string> pair = pairs[name];
				if (pair.Value == null) continue;
				if (sb.Length > 0) sb.Append(';');
				sb.Append(pair.Key).Append('=').Append(Quote(pair.Value));
			}
			return sb.ToString();
		}

		private static string Quote(string value) {
			bool needsQuotes = value.IndexOfAny(new[] { ';', '=', '"', '\'' }) >= 0 || value.Trim() != value;
			if (!needsQuotes) return value;
			return "\"" + value.Replace("\"", "\"\"") + "\"";
		}
		internal void R(string key, string value) { SetProperty(key, value); }
		internal string h() { return ToConnectionString(); }
	}
}
