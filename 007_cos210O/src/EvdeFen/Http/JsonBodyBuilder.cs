using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace EvdeFen.Http {
	/// <summary>
	/// Builds a JSON request body from paths and values: "/json/parameters/Name" sets
	/// {"parameters":{"Name":...}}, "/json/a/List[0]/Id" sets the Id of the first item of List.
	/// </summary>
	internal class JsonBodyBuilder {
		private readonly Dictionary<string, object> root = new Dictionary<string, object>();

		/// <summary>Sets the value at the path, as the kind says (RU&lt;RB&gt;).</summary>
		public void a(string path, string value, int kind) {
			object typed = value;
			// A D kind is written unquoted, exactly as given. A y kind becomes unquoted true or
			// false. Any other kind is written as a quoted string.
			if (kind == RU<RB>.D) {
				typed = new RawValue(value);
			} else if (kind == RU<RB>.y) {
				// "TRUE" or "1" give true; "yes", "" or any other text give false.
				typed = new RawValue(string.Equals(value, "true", StringComparison.OrdinalIgnoreCase) || value == "1" ? "true" : "false");
			}
			string[] parts = path.Trim('/').Split('/');
			// A leading "json" segment is skipped, so "/json/a/b" and "/a/b" set the same value.
			int start = parts.Length > 0 && parts[0] == "json" ? 1 : 0;
			Dictionary<string, object> node = root;
			for (int i = start; i < parts.Length; i++) {
				string name = parts[i];
				int index = -1;
				int bracket = name.IndexOf('[');
				// "List[2]" gives name "List" and index 2. A segment that starts with '[' stays a
				// plain key.
				if (bracket > 0) {
					index = int.Parse(name.Substring(bracket + 1, name.IndexOf(']') - bracket - 1), CultureInfo.InvariantCulture);
					name = name.Substring(0, bracket);
				}
				bool last = i == parts.Length - 1;
				if (index < 0) {
					if (last) {
						node[name] = typed;
					} else {
						object child;
						// A non-object value already stored under this name is replaced by a new
						// empty object.
						if (!node.TryGetValue(name, out child) || !(child is Dictionary<string, object>)) {
							child = new Dictionary<string, object>();
							node[name] = child;
						}
						node = (Dictionary<string, object>)child;
					}
				} else {
					object list;
					if (!node.TryGetValue(name, out list) || !(list is List<object>)) {
						list = new List<object>();
						node[name] = list;
					}
					List<object> items = (List<object>)list;
					// Missing items are padded with empty objects, so index 2 on an empty list
					// adds three.
					while (items.Count <= index) {
						items.Add(new Dictionary<string, object>());
					}
					if (last) {
						items[index] = typed;
					} else {
						// If an earlier call stored a plain value at this index, this cast throws
						// InvalidCastException.
						node = (Dictionary<string, object>)items[index];
					}
				}
			}
		}

		/// <summary>The body as JSON text.</summary>
		public override string ToString() {
			StringBuilder text = new StringBuilder();
			Write(text, root);
			return text.ToString();
		}

		private static void Write(StringBuilder text, object value) {
			Dictionary<string, object> obj = value as Dictionary<string, object>;
			List<object> list = value as List<object>;
			if (obj != null) {
				text.Append('{');
				bool first = true;
				foreach (KeyValuePair<string, object> entry in obj) {
					if (!first) {
						text.Append(',');
					}
					first = false;
					WriteString(text, entry.Key);
					text.Append(':');
					Write(text, entry.Value);
				}
				text.Append('}');
			} else if (list != null) {
				text.Append('[');
				for (int i = 0; i < list.Count; i++) {
					if (i > 0) {
						text.Append(',');
					}
					Write(text, list[i]);
				}
				text.Append(']');
			} else if (value is RawValue) {
				text.Append(((RawValue)value).Text);
			} else if (value == null) {
				text.Append("null");
			} else {
				WriteString(text, Convert.ToString(value, CultureInfo.InvariantCulture));
			}
		}

		private static void WriteString(StringBuilder text, string value) {
			text.Append('"');
			foreach (char c in value) {
				switch (c) {
					case '"': text.Append("\\\""); break;
					case '\\': text.Append("\\\\"); break;
					case '\n': text.Append("\\n"); break;
					case '\r': text.Append("\\r"); break;
					case '\t': text.Append("\\t"); break;
					default:
						if (c < ' ') {
							text.Append("\\u").Append(((int)c).ToString("x4", CultureInfo.InvariantCulture));
						} else {
							text.Append(c);
						}
						break;
				}
			}
			text.Append('"');
		}

		/// <summary>A value written as it is (numbers and booleans).</summary>
		private sealed class RawValue {
			public readonly string Text;

			public RawValue(string text) {
				Text = text;
			}
		}
	}
}
