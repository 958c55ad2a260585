using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace DevOpsConnector {
	/// <summary>
	/// Builds a JSON request body from path/value pairs. A path names the place of the value from
	/// the root object: "/json/fields/System.Title", "data[0]/name" and "/json/items[1]/id"
	/// ("/json/" and a leading "/" are the root); [n] addresses item n of an array. ToString gives
	/// the JSON text.
	/// </summary>
	internal class JsonWriter {
		private readonly JsonObject root = new JsonObject();

		private class JsonObject {
			/// <summary>
			/// Keys keeps first-insertion order, so the JSON output lists members in the order they
			/// were first written.
			/// </summary>
			public readonly List<string> Keys = new List<string>();
			public readonly Dictionary<string, object> Values = new Dictionary<string, object>();

			public object Get(string key) {
				object value;
				return Values.TryGetValue(key, out value) ? value : null;
			}

			public void Set(string key, object value) {
				// Writing an existing key replaces its value but keeps its original position.
				if (!Values.ContainsKey(key)) Keys.Add(key);
				Values[key] = value;
			}
		}

		private class RawText {
			public string Text;
		}

		public void w(string path, string value, ColumnValueType type) {
			Write(path, value, type);
		}

		public void Write(string path, object value, ColumnValueType type) {
			string rest = path;
			// The "/json/" prefix is matched without regard to case and is 6 characters long.
			if (rest.StartsWith("/json/", StringComparison.OrdinalIgnoreCase)) rest = rest.Substring(6);
			rest = rest.TrimStart('/');
			// An empty path leaves one empty step, so the value is stored under the key "" at the
			// root.
			string[] steps = rest.Split('/');
			object container = root;
			for (int i = 0; i < steps.Length; i++) {
				string name = steps[i];
				int index = -1;
				int bracket = name.IndexOf('[');
				// A step counts as indexed only when it also ends with ']'. A non-numeric index
				// such as "items[]" makes int.Parse throw.
				if (bracket >= 0 && name.EndsWith("]")) {
					index = int.Parse(name.Substring(bracket + 1, name.Length - bracket - 2), CultureInfo.InvariantCulture);
					name = name.Substring(0, bracket);
				}
				bool last = i == steps.Length - 1;
				// The container is always a JsonObject: the root, a child object, or an array item
				// that was forced to be an object below.
				JsonObject obj = (JsonObject)container;
				if (index < 0) {
					if (last) {
						obj.Set(name, ToJsonValue(value, type));
					} else {
						// A value of another kind already stored under this name is replaced by a
						// new object. Writing "a/b" after "a" therefore discards the earlier value
						// of "a".
						JsonObject child = obj.Get(name) as JsonObject;
						if (child == null) obj.Set(name, child = new JsonObject());
						container = child;
					}
					continue;
				}
				// A non-list value already stored under this name is likewise replaced by a new
				// list.
				List<object> list = obj.Get(name) as List<object>;
				if (list == null) obj.Set(name, list = new List<object>());
				while (list.Count <= index) list.Add(last ? null : new JsonObject());
				if (last) {
					list[index] = ToJsonValue(value, type);
				} else {
					// An item that is not an object is replaced, dropping any value written there
					// earlier.
					if (!(list[index] is JsonObject)) list[index] = new JsonObject();
					container = list[index];
				}
			}
		}

		private static object ToJsonValue(object value, ColumnValueType type) {
			// Null becomes JSON null whatever the type.
			if (value == null) return null;
			string text = Convert.ToString(value, CultureInfo.InvariantCulture);
			switch (type) {
				case ColumnValueType.RawJson:
					// The text goes into the output verbatim and unchecked, so it must already be
					// valid JSON.
					return new RawText { Text = text };
				case ColumnValueType.Array:
					List<object> items = new List<object>();
					// The text is split on every comma and each item trimmed, so "a, b" gives
					// ["a","b"]. An item can never itself contain a comma.
					foreach (string item in text.Split(',')) items.Add(item.Trim());
					return items;
				case ColumnValueType.Number:
				case ColumnValueType.Boolean:
					// Written unquoted and unchecked. Booleans are lowercased, so "True" becomes
					// true.
					return new RawText { Text = type == ColumnValueType.Boolean ? text.ToLowerInvariant() : text };
				default:
					return text;
			}
		}

		public override string ToString() {
			StringBuilder sb = new StringBuilder();
			Append(sb, root);
			return sb.ToString();
		}

		private static void Append(StringBuilder sb, object value) {
			if (value == null) {
				sb.Append("null");
			} else if (value is RawText) {
				sb.Append(((RawText)value).Text);
			} else if (value is JsonObject) {
				JsonObject obj = (JsonObject)value;
				sb.Append('{');
				for (int i = 0; i < obj.Keys.Count; i++) {
					if (i > 0) sb.Append(',');
					AppendString(sb, obj.Keys[i]);
					sb.Append(':');
					Append(sb, obj.Values[obj.Keys[i]]);
				}
				sb.Append('}');
			} else if (value is List<object>) {
				List<object> list = (List<object>)value;
				sb.Append('[');
				for (int i = 0; i < list.Count; i++) {
					if (i > 0) sb.Append(',');
					Append(sb, list[i]);
				}
				sb.Append(']');
			} else {
				// Only strings reach this branch, because ToJsonValue returns nothing else besides
				// RawText, lists, objects and null.
				AppendString(sb, (string)value);
			}
		}

		private static void AppendString(StringBuilder sb, string text) {
			sb.Append('"');
			foreach (char c in text) {
				switch (c) {
					case '"': sb.Append("\\\""); break;
					case '\\': sb.Append("\\\\"); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\t': sb.Append("\\t"); break;
					default:
						if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4", CultureInfo.InvariantCulture));
						else sb.Append(c);
						break;
				}
			}
			sb.Append('"');
		}
	}
}
