/*
 * Fills an OAuth request item for Box from the connection's properties. The client pair and
 * callback are chosen in one of three ways: by the app flag on the item, by an empty callback URL,
 * or by a custom callback URL that is carried in state while a fixed redirect is used. Optional
 * token, JWT and custom-field properties are copied only when set. The Box authorize and token
 * URLs are written at the end.
 */
using RSSBus;

namespace SharePointConnector
{
    class BoxConnectionSettings
    {
        private static readonly string ClientID = "<BOX_APP_CLIENT_ID>";
        private static readonly string ClientSecret = "<BOX_APP_CLIENT_SECRET>";
        private static readonly string CloudID = "<BOX_CLOUD_CLIENT_ID>";
        private static readonly string VaultClientSecret = "<BOX_CLOUD_CLIENT_SECRET>";

        /// <summary>
        /// The private constructor keeps the class from being instantiated; callers use the static
        /// methods.
        /// </summary>
        private BoxConnectionSettings()
        {
        }

        public static void ApplyBoxSettingsFromContext(RSSBus.RSBContext context, RSSBus.RSBItem item)
        {
            ApplyBoxSettings((EvdeFen.Sql.IDataConnection)(object)context.GetObject("connection"), item);
        }

        public static void ApplyBoxSettings(EvdeFen.Sql.IDataConnection connection, RSSBus.RSBItem item)
        {
            TableLookup.b(item, connection);
            // A missing IsEvdeFenApp attribute falls back to false, which leads to the callback
            // URL branches below.
            if (StringUtil.ToBool(item.GetAttr("IsEvdeFenApp"), false))
            {
                item.SetAttr("UseEvdeFenCallback", "true");
                OAuthRequestBuilder.BuildOAuthV2Request(connection, item, BoxConnectionSettings.ClientID, BoxConnectionSettings.ClientSecret);
            }
            else
            {
                // without a CallbackURL, use the default callback
                if (StringUtil.IsNullOrEmpty(connection.GetConnectionProperty("callbackurl")))
                {
                    item.SetAttr("UseEvdeFenCallback", "true");
                    OAuthRequestBuilder.BuildOAuthV2Request(connection, item, BoxConnectionSettings.CloudID, BoxConnectionSettings.VaultClientSecret);
                }
                else
                {
                    // The user's callback URL travels in state, while the redirect sent to Box is
                    // the fixed callback address. The CloudID pair is used here, as in the
                    // empty-callback case.
                    item.SetAttr("state", connection.GetConnectionProperty("callbackurl"));
                    item.SetAttr("CallbackUrl", "https://oauth.callback.example/oauth/");
                    OAuthRequestBuilder.BuildOAuthV2RequestWithRedirect(connection, item, BoxConnectionSettings.CloudID, BoxConnectionSettings.VaultClientSecret, "https://oauth.callback.example/oauth/");
                }
            }
            if (!StringUtil.IsNullOrEmpty(connection.GetConnectionProperty("OAuthAccessToken")))
            {
                item.SetAttr("accesstoken", connection.GetConnectionProperty("OAuthAccessToken"));
            }
            if (!StringUtil.IsNullOrEmpty(connection.GetConnectionProperty("OAuthJWTSubjectType")))
            {
                item.SetAttr("OAuthJWTSubjectType", connection.GetConnectionProperty("OAuthJWTSubjectType"));
            }
            if (!StringUtil.IsNullOrEmpty(connection.GetConnectionProperty("OAuthJWTPublicKeyId")))
            {
                item.SetAttr("OAuthJWTPublicKeyId", connection.GetConnectionProperty("OAuthJWTPublicKeyId"));
            }
            if (!StringUtil.IsNullOrEmpty(connection.GetConnectionProperty("IncludeCustomFields")))
            {
                item.SetAttr("IncludeCustomFields", connection.GetConnectionProperty("IncludeCustomFields"));
            }
            // Unlike the optional properties above, this one is copied unconditionally, so the
            // item gets whatever the connection returns, even when it is unset.
            item.SetAttr("ImpersonateUserMode", connection.GetConnectionProperty("ImpersonateUserMode"));
            item.SetAttr("authorize_url", "https://app.box.com/api/oauth2/authorize");
            item.SetAttr("access_token_url", "https://app.box.com/api/oauth2/token");
        }
    }
}
