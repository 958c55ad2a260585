/*
 * Sets the Dropbox OAuth endpoints and client values in the constructor and checks the
 * Dropbox-specific properties after configuration. It also turns on the callback when the bound
 * item carries the app flag.
 */
using EvdeFen.Sql;
using RSSBus;

namespace SharePointConnector
{
	internal class DropboxSettings : OAuthConnectorBase
	{
        public DropboxSettings()
            : base()
        {
            AccessTokenUrl = "https://www.dropbox.com/oauth2/token";
            AuthorizeUrl = "https://www.dropbox.com/oauth2/authorize";
            ClientId = "<DROPBOX_CLIENT_ID>";
            ClientSecret = "<DROPBOX_CLIENT_SECRET>";
        }

		public override void OnAfterConfigure()
		{
			CheckProperty("IncludeSubDirectories");
			CheckProperty("ImpersonateUserMode");
			CheckProperty("ImpersonateUserId");
            CheckProperty("IncludeTeamResources");
        }

        public override void Bind(RSSBus.RSBContext context, EvdeFen.Sql.IDataConnection connection, RSSBus.RSBItem item)
        {
            base.Bind(context, connection, item);
            // Runs after base.Bind. A missing IsEvdeFenApp falls back to false, which leaves
            // UseCallback untouched here.
            if (StringUtil.ToBool((string)item.GetAttr("IsEvdeFenApp"), false))
            {
                UseCallback = true;
            }
        }
    }
}
