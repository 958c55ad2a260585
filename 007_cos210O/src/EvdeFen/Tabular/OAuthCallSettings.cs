using System;
using cos210O;

namespace EvdeFen.Tabular {
	/// <summary>
	/// The OAuth settings of a call: client id and secret, the token endpoints, the extra request
	/// parameters (tk) and the tokens the server returned.
	/// </summary>
	internal class OAuthCallSettings {
		private string clientId;
		private string clientSecret;
		private string tokenUrl;
		private string accessToken;
		private string refreshToken;
		private string expiresIn;
		private readonly gcY<string, string> parameters = new gcY<string, string>();

		/// <summary>The settings from the context's input: OAuthClientId, OAuthClientSecret, access_token_url and the tokens already held.</summary>
		public static OAuthCallSettings FK(OperationContext context) {
			OAuthCallSettings settings = new OAuthCallSettings();
			settings.clientId = context.FN("oauthclientid");
			settings.clientSecret = context.FN("oauthclientsecret");
			settings.tokenUrl = context.FN("access_token_url");
			settings.accessToken = context.FN("oauthaccesstoken");
			settings.refreshToken = context.FN("oauthrefreshtoken");
			return settings;
		}

		/// <summary>The access token held, or null.</summary>
		public string dj() {
			return accessToken;
		}

		/// <summary>The client id.</summary>
		public string te() {
			return clientId;
		}

		/// <summary>Sets the client id.</summary>
		public void i(string value) {
			clientId = value;
		}

		/// <summary>The client secret.</summary>
		public string Secret() {
			return clientSecret;
		}

		/// <summary>The token endpoint.</summary>
		public string TokenUrl() {
			return tokenUrl;
		}

		/// <summary>Adds the request parameters given as "param:name" inputs.</summary>
		public void pL(gcY<string, string> values) {
			foreach (System.Collections.Generic.KeyValuePair<string, string> entry in values) {
				string name = entry.Key.StartsWith("param:", StringComparison.OrdinalIgnoreCase) ? entry.Key.Substring("param:".Length) : entry.Key;
				parameters.T(name, entry.Value);
			}
		}

		/// <summary>The extra parameters of the token request.</summary>
		public gcY<string, string> tk() {
			return parameters;
		}

		/// <summary>The access token.</summary>
		public string tO() {
			return accessToken;
		}

		/// <summary>The refresh token.</summary>
		public string ww() {
			return refreshToken;
		}

		/// <summary>The lifetime of the access token, in seconds.</summary>
		public string wk() {
			return expiresIn;
		}

		/// <summary>Keeps the tokens of a token response.</summary>
		public void Take(string access, string refresh, string expires) {
			accessToken = access;
			if (!string.IsNullOrEmpty(refresh)) {
				refreshToken = refresh;
			}
			expiresIn = expires;
		}
	}
}
