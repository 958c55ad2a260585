/*
 * Fills a Google Drive OAuth request item from a connection, choosing the client pair by the app
 * flag on the item, then writes the Drive options. Each option takes the connection's value when
 * it is non-empty and a default otherwise. A normal return therefore always leaves
 * TeamDriveSupport, OfflineTestsTcl, RandomTclServerPort, MaximumRequestRetries and RetryWaitTime
 * set.
 */
using RSSBus;

namespace SharePointConnector
{
    internal class GoogleDriveSettings
    {
        private static readonly string ClientID = "<GOOGLE_DRIVE_CLIENT_ID>";
        private static readonly string ClientSecret = "<GOOGLE_DRIVE_CLIENT_SECRET>";

        public static void ApplyDriveSettingsFromContext(RSSBus.RSBContext context, RSSBus.RSBItem item)
        {
            ApplyDriveSettings((EvdeFen.Sql.IDataConnection)(object)context.GetObject("connection"), item);
        }

        public static void ApplyDriveSettings(EvdeFen.Sql.IDataConnection connection, RSSBus.RSBItem item)
        {
            TableLookup.b(item, connection);
            // A missing IsEvdeFenApp falls back to false. Only this branch also sets
            // UseEvdeFenCallback.
            if (StringUtil.ToBool((string)item.GetAttr("IsEvdeFenApp"), false))
            {
                item.SetAttr("UseEvdeFenCallback", "true");
                OAuthRequestBuilder.BuildOAuthV2RequestWithRedirect(connection, item, "<GOOGLE_DRIVE_APP_CLIENT_ID>", "<GOOGLE_DRIVE_APP_CLIENT_SECRET>", null);
            }
            else
            {
                OAuthRequestBuilder.BuildOAuthV2RequestWithRedirect(connection, item, GoogleDriveSettings.ClientID, GoogleDriveSettings.ClientSecret, null);

            }
            // An empty or unset value becomes "false", so the attribute is never left unset.
            if (!StringUtil.IsNullOrEmpty(connection.GetConnectionProperty("TeamDriveSupport")))
            {
                item.SetAttr("TeamDriveSupport", connection.GetConnectionProperty("TeamDriveSupport"));
            }
            else
            {
                item.SetAttr("TeamDriveSupport", "false");
            }
            // The access token is copied only when present, and no default is written.
            if (!StringUtil.IsNullOrEmpty(connection.GetConnectionProperty("oauthaccesstoken")))
            {
                item.SetAttr("oauthaccesstoken", connection.GetConnectionProperty("oauthaccesstoken"));
            }
            if (!StringUtil.IsNullOrEmpty(connection.GetConnectionProperty("OfflineTestsTcl")))
            {
                item.SetAttr("OfflineTestsTcl", connection.GetConnectionProperty("OfflineTestsTcl"));
            }
            else
            {
                item.SetAttr("OfflineTestsTcl", "false");
            }
            if (!StringUtil.IsNullOrEmpty(connection.GetConnectionProperty("RandomTclServerPort")))
            {
                item.SetAttr("RandomTclServerPort", connection.GetConnectionProperty("RandomTclServerPort"));
            }
            else
            {
                // The defaults are written as strings: port "2000", then "5" retries and a wait
                // time of "2" below.
                item.SetAttr("RandomTclServerPort", "2000");
            }
            if (!StringUtil.IsNullOrEmpty(connection.GetConnectionProperty("MaximumRequestRetries")))
            {
                item.SetAttr("MaximumRequestRetries", connection.GetConnectionProperty("MaximumRequestRetries"));
            }
            else
            {
                item.SetAttr("MaximumRequestRetries", "5");
            }
            if (!StringUtil.IsNullOrEmpty(connection.GetConnectionProperty("RetryWaitTime")))
            {
                item.SetAttr("RetryWaitTime", connection.GetConnectionProperty("RetryWaitTime"));
            }
            else
            {
                item.SetAttr("RetryWaitTime", "2");
            }
            // This is copied as is with no default, so an unset skipChildren writes whatever the
            // connection returns.
            item.SetAttr("skipChildren", connection.GetConnectionProperty("skipChildren"));
        }
    }
}
