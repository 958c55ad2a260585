/*
 * Builds the Google Cloud Storage OAuth request item from the connection stored on the context.
 * When neither an OAuth client id nor a secret is configured, the callback target is resolved and
 * passed in state, while a fixed callback URL is set. ProjectId is required, and the optional
 * access token and upload limit are copied when present.
 */
using EvdeFen.Sql;
using RSSBus;

namespace SharePointConnector
{
    internal class GoogleCloudSettings
    {
        public GoogleCloudSettings()
            : base()
        {
        }

        public static void ApplyGoogleCloudSettings(RSSBus.RSBContext context, RSSBus.RSBItem item)
        {
            EvdeFen.Sql.IDataConnection connection;
            connection = (EvdeFen.Sql.IDataConnection)(object)context.GetObject("connection");
            TableLookup.b(item, connection);
            OAuthRequestBuilder.BuildOAuthV2RequestWithRedirect(connection, item, "<GOOGLE_CLOUD_CLIENT_ID>", "<GOOGLE_CLOUD_CLIENT_SECRET>", null);
            string clientId = connection.GetConnectionProperty("oauthclientid");
            string clientSecret = connection.GetConnectionProperty("oauthclientsecret");
            // This runs only when both the client id and the secret are empty; if either is set,
            // no callback or state attributes are written here.
            if (StringUtil.IsNullOrEmpty(clientId) && StringUtil.IsNullOrEmpty(clientSecret))
            {
                string CallbackUrl;
                CallbackUrl = item.GetAttr("CallbackUrl");
                if (StringUtil.IsNullOrEmpty(CallbackUrl))
                {
                    CallbackUrl = connection.GetConnectionProperty("CallbackUrl");
                }
                if (StringUtil.IsNullOrEmpty(CallbackUrl) || StringUtil.EqualsIgnoreCase("http://127.0.0.1/", CallbackUrl))
                {
                    CallbackUrl = "http://127.0.0.1:33332";
                }
                item.SetAttr("callback_url", "https://oauth.callback.example/oauth/");
                item.SetAttr("state", CallbackUrl);
            }
            if (!StringUtil.IsNullOrEmpty(connection.GetConnectionProperty("ProjectId")))
            {
                item.SetAttr("ProjectId", connection.GetConnectionProperty("ProjectId"));
            }
            else
            {
                // This is thrown after the OAuth attributes have already been set on the item.
                throw ConnectorErrorFactory.CreateConnectorError("OAuthException", "Connection property {0} is required", new object[] { "ProjectId" });
            }
            if (!StringUtil.IsNullOrEmpty(connection.GetConnectionProperty("oauthaccesstoken")))
            {
                item.SetAttr("oauthaccesstoken", connection.GetConnectionProperty("oauthaccesstoken"));
            }
            if (!StringUtil.IsNullOrEmpty(connection.GetConnectionProperty("SimpleUploadLimit")))
            {
                item.SetAttr("SimpleUploadLimit", connection.GetConnectionProperty("SimpleUploadLimit"));
            }
        }
    }

}
