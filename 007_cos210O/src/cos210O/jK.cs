using System;
using cos210O;

namespace EvdeFen.Http {
	/// <summary>
	/// The HTTP settings of one request, read from the request item: url, cookies, headers,
	/// timeout, proxy and the server certificate to accept; y sets the Authorization header, JN
	/// the Accept header and f the content type.
	/// </summary>
	internal class jK {
		internal readonly jxh settings;
		internal string authorization;
		internal string accept;
		internal string contentType;

		internal jK(jxh settings) {
			this.settings = settings;
			contentType = settings.Fj("contenttype");
		}

		public void y(string value) {
			authorization = value;
		}

		public void JN(string value) {
			accept = value;
		}

		public void f(string value) {
			if (string.IsNullOrEmpty(contentType) || !contentType.StartsWith(value, StringComparison.OrdinalIgnoreCase)) {
				contentType = value;
			}
		}

		internal string Get(string name) {
			return settings.Fj(name);
		}
	}
}
