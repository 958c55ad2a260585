using System;
using System.Security;
using System.Text;

namespace DevOpsConnector {
	/// <summary>
	/// The XML form of a request body: one element per value, named after the value
	/// (&lt;name&gt;value&lt;/name&gt;), text escaped.
	/// </summary>
	internal class JsonBuilder {
		private readonly StringBuilder text = new StringBuilder();

		public void Add(string name, object value) {
			string element = SecurityElement.Escape(name);
			text.Append('<').Append(element).Append('>');
			if (value != null) {
				text.Append(SecurityElement.Escape(Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture)));
			}
			text.Append("</").Append(element).Append('>');
		}

		public override string ToString() {
			return text.ToString();
		}
	}
}
