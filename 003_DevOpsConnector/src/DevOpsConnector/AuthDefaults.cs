using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// The OAuth settings a connector writes into its settings row: the client id and secret and
	/// callback URL from the connection (the connector's defaults when they are not set), and the
	/// access token the connection already holds.
	/// </summary>
	internal static class AuthDefaults {
		public const string DefaultCallbackUrl = "http://localhost:33333";

		public static void ApplyOAuth2Settings(IDataConnection connection, DataRow2 settings, string clientId, string clientSecret, string callbackUrl) {
			Apply(connection, settings, clientId, clientSecret, callbackUrl);
			settings.SetValue("oauthversion", "2.0");
		}

		public static void ApplyOAuth1Settings(IDataConnection connection, DataRow2 settings, string clientId, string clientSecret, string callbackUrl) {
			Apply(connection, settings, clientId, clientSecret, callbackUrl);
			settings.SetValue("oauthversion", "1.0");
		}

		private static void Apply(IDataConnection connection, DataRow2 settings, string clientId, string clientSecret, string callbackUrl) {
			settings.SetValue("oauthclientid", StringUtil.yG(connection.GetConnectionProperty("OAuthClientId"), clientId));
			settings.SetValue("oauthclientsecret", StringUtil.yG(connection.GetConnectionProperty("OAuthClientSecret"), clientSecret));
			settings.SetValue("callbackurl", StringUtil.yG(connection.GetConnectionProperty("CallbackURL"), callbackUrl));
			string token = connection.GetConnectionProperty("OAuthAccessToken");
			if (!StringUtil.QL(token)) settings.SetValue("oauthaccesstoken", token);
		}
	}
}
