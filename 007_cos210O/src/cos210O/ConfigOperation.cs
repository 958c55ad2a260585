using System;

namespace cos210O {
	/// <summary>
	/// A Config request: "name=value" sets a connection setting, "name" alone reads it.
	/// </summary>
	internal class ConfigOperation {
		public string q;
		public string v;

		internal ConfigOperation(string request) {
			request = request ?? "";
			int equals = request.IndexOf('=');
			if (equals < 0) {
				q = request.Trim();
			} else {
				q = request.Substring(0, equals).Trim();
				v = request.Substring(equals + 1).Trim();
			}
		}
	}
}
