using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// The form body of a token request: Fields gives its fields, name to value.
	/// </summary>
	internal class TokenRequestBody {
		private readonly ObjectDictionary fields = new ObjectDictionary();

		internal ObjectDictionary Fields() { return fields; }

		/// <summary>The fields as application/x-www-form-urlencoded text.</summary>
		public override string ToString() {
			System.Text.StringBuilder text = new System.Text.StringBuilder();
			foreach (string name in fields.Keys) {
				object value = fields.Get(name);
				if (value == null) continue;
				if (text.Length > 0) text.Append('&');
				text.Append(Uri.EscapeDataString(name)).Append('=').Append(Uri.EscapeDataString(Convert.ToString(value)));
			}
			return text.ToString();
		}
	}
}
