using System;
using cos210O;

namespace EvdeFen.Http {
	/// <summary>
	/// The HTTP settings of one request, read from the request item: url, cookies, headers,
	/// timeout, proxy, the server certificate to accept and the authentication asked for; y sets
	/// the Authorization header, JN the Accept header and f the content type.
	/// </summary>
	internal class HttpSettings {
		internal readonly OperationItem settings;
		internal string authorization;
		internal string accept;
		internal string contentType;

		internal HttpSettings(OperationItem settings) {
			this.settings = settings;
			contentType = settings.Fj("contenttype");
			// "authentication" Bearer with no token: an empty bearer header, which the site answers
			// with its challenge (realm and client id) even to a signed-in caller.
			if (string.Equals(settings.Fj("authentication"), "Bearer", StringComparison.OrdinalIgnoreCase)) {
				authorization = "Bearer";
			}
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
