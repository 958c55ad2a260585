using System;
using System.Collections.Generic;
using System.IO;

namespace SharePointConnector
{
	/// <summary>
	/// An ini file (schema.ini, the AWS credentials file): "[section]" lines, then "key=value" lines;
	/// lines starting with ';' or '#' are comments. Sections and keys are found in any letter case.
	/// </summary>
	internal class ConfigFile
	{
		private readonly List<string> sections = new List<string>();
		private readonly Dictionary<string, List<KeyValuePair<string, string>>> entries =
			new Dictionary<string, List<KeyValuePair<string, string>>>(StringComparer.OrdinalIgnoreCase);

		/// <summary>The value of the key in the section, or null.</summary>
		public string a(string arg0, string arg1)
		{
			List<KeyValuePair<string, string>> keys;
			if (arg0 == null || !entries.TryGetValue(arg0, out keys))
			{
				return null;
			}
			foreach (KeyValuePair<string, string> pair in keys)
			{
				if (string.Equals(pair.Key, arg1, StringComparison.OrdinalIgnoreCase))
				{
					return pair.Value;
				}
			}
			return null;
		}

		/// <summary>Reads the file at the path.</summary>
		public static SharePointConnector.ConfigFile c(string arg0)
		{
			using (StreamReader reader = new StreamReader(arg0))
			{
				return Read(reader);
			}
		}

		/// <summary>Reads the file from the stream, and closes it.</summary>
		public static SharePointConnector.ConfigFile J(SharePointConnector.FileBodyStream arg0)
		{
			using (StreamReader reader = new StreamReader(arg0))
			{
				return Read(reader);
			}
		}

		private static ConfigFile Read(TextReader reader)
		{
			ConfigFile file = new ConfigFile();
			List<KeyValuePair<string, string>> current = null;
			string line;
			while ((line = reader.ReadLine()) != null)
			{
				line = line.Trim();
				if (line.Length == 0 || line[0] == ';' || line[0] == '#')
				{
					continue;
				}
				if (line[0] == '[' && line.EndsWith("]"))
				{
					string name = line.Substring(1, line.Length - 2).Trim();
					if (!file.entries.TryGetValue(name, out current))
					{
						current = new List<KeyValuePair<string, string>>();
						file.entries[name] = current;
						file.sections.Add(name);
					}
					continue;
				}
				int equals = line.IndexOf('=');
				if (current == null || equals <= 0)
				{
					continue;
				}
				current.Add(new KeyValuePair<string, string>(line.Substring(0, equals).Trim(), line.Substring(equals + 1).Trim()));
			}
			return file;
		}

		/// <summary>The keys of the section, in file order.</summary>
		public string[] r(string arg0)
		{
			return w(arg0, null);
		}

		/// <summary>The keys of the section that match the pattern ("Col*"), in file order.</summary>
		public string[] w(string arg0, string arg1)
		{
			List<string> names = new List<string>();
			List<KeyValuePair<string, string>> keys;
			if (arg0 != null && entries.TryGetValue(arg0, out keys))
			{
				foreach (KeyValuePair<string, string> pair in keys)
				{
					if (arg1 == null || System.Text.RegularExpressions.Regex.IsMatch(pair.Key, "^" + System.Text.RegularExpressions.Regex.Escape(arg1).Replace("\\*", ".*") + "$", System.Text.RegularExpressions.RegexOptions.IgnoreCase))
					{
						names.Add(pair.Key);
					}
				}
			}
			return names.ToArray();
		}

		/// <summary>The section names, in file order.</summary>
		public SharePointConnector.ArnPairList<string> xj()
		{
			return new ArnPairList<string>(sections);
		}

		/// <summary>Whether the file has the section.</summary>
		public bool y(string arg0)
		{
			return arg0 != null && entries.ContainsKey(arg0);
		}
	}
}
