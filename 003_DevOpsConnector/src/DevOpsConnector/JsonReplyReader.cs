using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Web.Script.Serialization;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// Reads a JSON reply into rows: the element at the result path ("/json/value") is the list of
	/// rows (an object is one row); each row holds every value of its element under the path of
	/// names leading to it, joined by the separator ('_' by default, so "author_name" and
	/// "workItems_0_id"). Value reads a single value by a '/'-separated path ("author/name").
	/// </summary>
	internal class JsonReplyReader {
		/// <summary>How names are built: the separator (SetSeparator) and whether array items take their index (SetIndexArrays).</summary>
		internal sealed class Naming {
			public char Separator = '_';
			public bool IndexArrays = true;

			public void SetSeparator(char separator) { Separator = separator; }
			public void SetIndexArrays(bool indexArrays) { IndexArrays = indexArrays; }
		}

		public readonly Naming naming = new Naming();

		public static object Parse(string text) {
			if (string.IsNullOrEmpty(text) || text.Trim().Length == 0) {
				return null;
			}
			return new JavaScriptSerializer { MaxJsonLength = int.MaxValue }.DeserializeObject(text);
		}

		/// <summary>
		/// The elements at the path: the items of an array, the object itself, or none.
		/// </summary>
		public static List<object> Elements(object document, string path) {
			object node = Value(document, path == null ? null : path.StartsWith("/json") ? path.Substring(5) : path);
			List<object> elements = new List<object>();
			if (node is object[]) {
				elements.AddRange((object[])node);
			} else if (node is ArrayList) {
				foreach (object item in (ArrayList)node) elements.Add(item);
			} else if (node != null) {
				elements.Add(node);
			}
			return elements;
		}

		/// <summary>The node at a '/'-separated path of names (and array indexes); null when absent.</summary>
		public static object Value(object node, string path) {
			if (string.IsNullOrEmpty(path)) {
				return node;
			}
			foreach (string part in path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries)) {
				IDictionary<string, object> map = node as IDictionary<string, object>;
				if (map != null) {
					object next = null;
					foreach (KeyValuePair<string, object> entry in map) {
						if (string.Equals(entry.Key, part, StringComparison.OrdinalIgnoreCase)) {
							next = entry.Value;
							break;
						}
					}
					node = next;
				} else if (node is object[] && int.TryParse(part, out int index)) {
					object[] items = (object[])node;
					node = index >= 0 && index < items.Length ? items[index] : null;
				} else {
					return null;
				}
				if (node == null) {
					return null;
				}
			}
			return node;
		}

		/// <summary>A scalar as text (invariant); an object or array as its JSON.</summary>
		public static string Text(object value) {
			if (value == null) {
				return null;
			}
			if (value is string) {
				return (string)value;
			}
			if (value is bool) {
				return (bool)value ? "true" : "false";
			}
			if (value is IDictionary<string, object> || value is object[] || value is ArrayList) {
				return new JavaScriptSerializer { MaxJsonLength = int.MaxValue }.Serialize(value);
			}
			IFormattable formattable = value as IFormattable;
			return formattable != null ? formattable.ToString(null, CultureInfo.InvariantCulture) : value.ToString();
		}

		/// <summary>Sets every value of the element on the row, under its flattened name.</summary>
		public virtual void Flatten(object element, string prefix, DataRow2 row) {
			IDictionary<string, object> map = element as IDictionary<string, object>;
			if (map != null) {
				foreach (KeyValuePair<string, object> entry in map) {
					Flatten(entry.Value, prefix == null ? entry.Key : prefix + naming.Separator + entry.Key, row);
				}
				return;
			}
			object[] items = element as object[];
			if (items != null) {
				for (int i = 0; i < items.Length; i++) {
					Flatten(items[i], naming.IndexArrays ? (prefix == null ? i.ToString(CultureInfo.InvariantCulture) : prefix + naming.Separator + i) : prefix, row);
				}
				return;
			}
			row.KU(prefix ?? "value", Text(element));
		}
	}
}
