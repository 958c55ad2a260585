using System;
using System.Collections.Generic;
using System.Web.Script.Serialization;

namespace EvdeFen.Http {
	/// <summary>
	/// Reads the message of an error response: {"error":{"message":{"value":...}}},
	/// {"error":{"message":...}} or {"odata.error":...}; other text is the message itself.
	/// </summary>
	internal class ErrorResponseReader {
		private readonly string format;
		private string text;
		private bool fallbackToText;

		internal ErrorResponseReader(string format, HttpSettings settings) {
			this.format = format;
		}

		/// <summary>Whether the text itself is the message when it holds none.</summary>
		public void r(bool value) {
			fallbackToText = value;
		}

		/// <summary>The response text.</summary>
		public void T(string value) {
			text = value;
		}

		/// <summary>The message.</summary>
		public string u() {
			try {
				IDictionary<string, object> root = new JavaScriptSerializer().DeserializeObject(text) as IDictionary<string, object>;
				if (root != null) {
					object error;
					if (root.TryGetValue("error", out error) || root.TryGetValue("odata.error", out error)) {
						IDictionary<string, object> e = error as IDictionary<string, object>;
						if (e != null && e.ContainsKey("message")) {
							IDictionary<string, object> m = e["message"] as IDictionary<string, object>;
							return m != null && m.ContainsKey("value") ? Convert.ToString(m["value"]) : Convert.ToString(e["message"]);
						}
					}
				}
			} catch (ArgumentException) {
			}
			if (fallbackToText) {
				return text;
			}
			throw new cos210O.Uz("500", "The error response holds no message.");
		}
	}
}
