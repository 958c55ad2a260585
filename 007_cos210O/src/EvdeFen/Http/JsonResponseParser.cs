using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Web.Script.Serialization;
using cos210O;

namespace EvdeFen.Http {
	/// <summary>
	/// Reads a JSON response into items of the context: the body comes in chunks (m), and M
	/// pushes one item per element found at the repeat path ("/json/value": each element of the
	/// top-level value array; "/json", "/" or "": the document itself). The context input
	/// "setcustompaths" overrides the repeat path. Nested values are flattened into attribute
	/// names joined by "_": {"A":{"B":1},"L":[{"Id":2}]} gives A_B=1 and L_0_Id=2.
	/// </summary>
	internal class JsonResponseParser {
		private readonly OperationContext context;
		private readonly MemoryStream body = new MemoryStream();
		private string repeatPath;
		private string contentType;
		private bool pushRows = true;

		internal JsonResponseParser(OperationContext context) {
			this.context = context;
		}

		/// <summary>Whether the items are pushed to the context.</summary>
		public void Q(bool value) {
			pushRows = value;
		}

		/// <summary>Sets the repeat path.</summary>
		public void q(string document, string path, bool relative) {
			repeatPath = path;
		}

		/// <summary>The content type of the response.</summary>
		public void E(string value) {
			contentType = value;
		}

		/// <summary>A chunk of the body.</summary>
		public void m(byte[] chunk) {
			body.Write(chunk, 0, chunk.Length);
		}

		/// <summary>Parses the body and pushes the items.</summary>
		public void M() {
			string text = Encoding.UTF8.GetString(body.ToArray()).Trim();
			if (text.Length == 0) {
				return;
			}
			object document;
			try {
				document = new JavaScriptSerializer { MaxJsonLength = int.MaxValue }.DeserializeObject(text);
			} catch (ArgumentException ex) {
				throw new Uz("500", "The response is not valid JSON: " + ex.Message);
			}
			string custom = context.FN("setcustompaths");
			string path = string.IsNullOrEmpty(custom) ? repeatPath : custom;
			object selected = Select(document, path);
			if (selected == null || !pushRows) {
				return;
			}
			object[] many = selected as object[];
			if (many != null && !IsRoot(path)) {
				foreach (object element in many) {
					Push(element);
				}
			} else {
				Push(selected);
			}
		}

		private static bool IsRoot(string path) {
			string p = (path ?? "").Trim('/');
			return p.Length == 0 || p == "json";
		}

		private static object Select(object document, string path) {
			string p = (path ?? "").Trim('/');
			if (p.StartsWith("json", StringComparison.OrdinalIgnoreCase)) {
				p = p.Substring(4).Trim('/');
			}
			object node = document;
			foreach (string part in p.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries)) {
				IDictionary<string, object> obj = node as IDictionary<string, object>;
				if (obj == null) {
					return null;
				}
				object next = null;
				foreach (KeyValuePair<string, object> entry in obj) {
					if (string.Equals(entry.Key, part, StringComparison.OrdinalIgnoreCase)) {
						next = entry.Value;
						break;
					}
				}
				node = next;
			}
			return node;
		}

		private void Push(object element) {
			OperationItem item = context.FR();
			Flatten(item, "", element);
			context.PushItem(item);
		}

		private static void Flatten(OperationItem item, string prefix, object value) {
			IDictionary<string, object> obj = value as IDictionary<string, object>;
			object[] list = value as object[];
			if (obj != null) {
				foreach (KeyValuePair<string, object> entry in obj) {
					Flatten(item, prefix.Length == 0 ? entry.Key : prefix + "_" + entry.Key, entry.Value);
				}
			} else if (list != null) {
				for (int i = 0; i < list.Length; i++) {
					Flatten(item, (prefix.Length == 0 ? "" : prefix + "_") + i.ToString(CultureInfo.InvariantCulture), list[i]);
				}
			} else if (prefix.Length > 0) {
				item.RF(prefix, Text(value));
			}
		}

		private static string Text(object value) {
			if (value == null) {
				return null;
			}
			if (value is bool) {
				return (bool)value ? "true" : "false";
			}
			if (value is DateTime) {
				return ((DateTime)value).ToString("yyyy-MM-dd'T'HH:mm:ss", CultureInfo.InvariantCulture);
			}
			return Convert.ToString(value, CultureInfo.InvariantCulture);
		}
	}
}
