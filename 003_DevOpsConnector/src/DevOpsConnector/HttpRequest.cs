using System;
using System.Collections.Generic;

namespace DevOpsConnector {
	/// <summary>
	/// The request a command sends: its URL (Gh), headers (G), content type (YJ) and the settings
	/// row whose credentials sign it: an OAuth access token as a Bearer token, else "user" and
	/// "password" as Basic authentication (a personal access token goes in either).
	/// </summary>
	internal class HttpRequest {
		public readonly DataRow2 Settings;
		public string Url;
		public string ContentType;
		public readonly List<KeyValuePair<string, string>> Headers = new List<KeyValuePair<string, string>>();

		public HttpRequest(DataRow2 settings) {
			this.Settings = settings;
		}

		public void Gh(string url) {
			this.Url = url;
		}

		public void G(string name, string value) {
			Headers.Add(new KeyValuePair<string, string>(name, value));
		}

		public void YJ(string contentType) {
			this.ContentType = contentType;
		}

		/// <summary>
		/// The Authorization header value for the settings' credentials, or null for none.
		/// </summary>
		public string GetAuthorization() {
			if (Settings == null) return null;
			string token = Settings.Dz("oauthaccesstoken");
			if (StringUtil.QL(token)) token = Settings.Dz("OAuthAccessToken");
			if (!StringUtil.QL(token)) return "Bearer " + token;
			string user = Settings.Dz("user");
			string password = Settings.Dz("password");
			if (StringUtil.QL(user) && StringUtil.QL(password)) return null;
			return "Basic " + Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes((user ?? "") + ":" + (password ?? "")));
		}
		internal dynamic f(params object[] args) { throw new NotImplementedException("HttpRequest.f"); }
	}
}
