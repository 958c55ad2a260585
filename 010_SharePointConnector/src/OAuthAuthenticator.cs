/*
 * Gets an access token through two HTTP exchanges that share one request config. The first sends a
 * client-credentials request to tokenUrl, authorised with the client ID and secret. Its
 * access_token becomes the bearer credential for a JSON login to sessionLoginUrl that carries the
 * user name, password, app ID and subdomain. The token handed back is the string read from
 * /json/data of that second reply. CreateRequestConfig marks both token names as sensitive and
 * sets where error text and codes are read.
 */
using EvdeFen.Sql;
using RSSBus;

namespace SharePointConnector
{
    internal class OAuthAuthenticator : AuthenticatorBase
    {
        readonly string sessionLoginUrl;
        readonly string tokenUrl;
        readonly string userName;
        readonly string password;
        readonly string subdomain;
        readonly string appId;
        readonly string clientId;
        readonly string clientSecret;
        readonly ConnectionInfo connection;

        /// <summary>
        /// The order is fixed: GetClientToken must run first because its result is the bearer value
        /// GetSessionToken sends. Both calls overwrite the URL, content type and authentication on
        /// the same config.
        /// </summary>
        public string GetAccessToken(RSSBus.RSBContext context)
        {
            HttpRequestConfig config = CreateRequestConfig();
            string token = GetSessionToken(config, GetClientToken(config));
            return token;
        }

        private HttpRequestConfig CreateRequestConfig()
        {
            HttpRequestConfig config = TableLookup.UB(connection);
            config.GetSensitiveResponseAttributes().O(StringUtil.Tx("access_token", "refresh_token"));
            config.SetEncodingSensitivePostData(true);
            config.SetEncodingSensitiveAttributes(true);
            StringMap<string, string[]> rules = new StringMap<string, string[]>();
            // Two candidate paths are given for both the error message and the error code,
            // covering replies that hold them at the top level or under status.
            rules.Wu("errormessagepath", new string[] { "/json/message", "/json/status/message" });
            rules.Wu("errorcodepath", new string[] { "/json/statusCode", "/json/status/code" });
            config.ApplyRetryRulesFromMap(rules);
            return config;
        }

        private string GetSessionToken(HttpRequestConfig config, string accessToken)
        {
            config.SetUrl(this.sessionLoginUrl);
            config.SetContentType("application/json");
            config.SetAccept("application/json");
            config.SetAuthentication("bearer:" + accessToken);
            HttpExecution execution = new HttpExecution(config);
            try
            {
                // The login body has four fields under /json, each added with the same field
                // options. From the reply, only the string at /json/data is kept and returned as
                // the token.
                JsonArgBuilder builder = new JsonArgBuilder();
                builder.P(false);
                builder.v("/json/username_or_email", userName, JsonFieldOptions<JsonValue>.ajk);
                builder.v("/json/password", password, JsonFieldOptions<JsonValue>.ajk);
                builder.v("/json/app_id", appId, JsonFieldOptions<JsonValue>.ajk);
                builder.v("/json/subdomain", subdomain, JsonFieldOptions<JsonValue>.ajk);
                execution.v(builder.ToString());
                string response = new HttpCommandRunner().q(execution);

                JsonReaderWrapper reader = new JsonReaderWrapper();
                reader.SetTrackComments(true);
                reader.SetKeyName(response);
                reader.MoveNext();
                reader.SetInput("/json/data");
                return StringUtil.Jv(reader.GetStringContent(), true);
                
            }
            finally
            {
                // L is called on the execution whether the exchange succeeds or throws.
                execution.L();
            }
        }

        private string GetClientToken(HttpRequestConfig config)
        {
            config.SetAuthentication("Basic: " + StringUtil.BC(clientId + ":" + clientSecret));
            config.SetContentType("application/json");
            config.SetAccept("application/json");
            config.SetUrl(this.tokenUrl);
            HttpExecution execution = new HttpExecution(config);
            try
            {
                execution.v("{\"grant_type\":\"client_credentials\"}");
                string response = new HttpCommandRunner().q(execution);
                JsonReaderWrapper reader = new JsonReaderWrapper();
                reader.SetTrackComments(true);
                reader.SetKeyName(response);
                reader.MoveNext();
                reader.SetInput("/json/access_token");
                return StringUtil.Jv(reader.GetStringContent(), true);
            }
            finally
            {
                execution.L();
            }
        }
    }
}
