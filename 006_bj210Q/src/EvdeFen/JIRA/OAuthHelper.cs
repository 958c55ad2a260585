using System;
using EvdeFen.Sql;

namespace EvdeFen.JIRA {
    /// <summary>Copies the connection's OAuth properties into the request settings.</summary>
    static class OAuthHelper {
        private static readonly string[] CommonProperties = { "OAuthClientId", "OAuthClientSecret", "OAuthAccessToken", "OAuthAccessTokenSecret", "OAuthRefreshToken", "OAuthVerifier", "CallbackURL", "InitiateOAuth", "OAuthSettingsLocation" };

        public static void AddCommonOAuth1Properties(IDataConnection connection, NameValueCollection settings, string clientId, string clientSecret) {
            AddCommon(connection, settings, clientId, clientSecret);
            settings.Set("OAuthVersion", "1.0");
        }

        public static void AddCommonOAuth2Properties(IDataConnection connection, NameValueCollection settings, string clientId, string clientSecret) {
            AddCommon(connection, settings, clientId, clientSecret);
            settings.Set("OAuthVersion", "2.0");
        }

        private static void AddCommon(IDataConnection connection, NameValueCollection settings, string clientId, string clientSecret) {
            foreach (var name in CommonProperties) {
                string value = connection.GetConnectionProperty(name);
                if (!string.IsNullOrEmpty(value)) {
                    settings.Set(name, value);
                }
            }
            // The requests are signed with (1.0) or carry (2.0) the access token.
            string token = connection.GetConnectionProperty("OAuthAccessToken");
            if (!string.IsNullOrEmpty(token)) {
                settings.Set("token", token);
            }
            if (clientId != null) {
                settings.Set("OAuthClientId", clientId);
            }
            if (clientSecret != null) {
                settings.Set("OAuthClientSecret", clientSecret);
            }
        }
    }
}
