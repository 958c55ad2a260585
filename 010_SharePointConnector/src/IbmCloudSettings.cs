/*
 * Sets external OAuth and the IBM Cloud IAM token URL before running the base Execute, then
 * requires ApiKey among the object storage properties.
 */
using EvdeFen.Sql;
using RSSBus;

namespace SharePointConnector
{
	internal class IbmCloudSettings : OAuthConnectorBase
	{
		public override void Execute(RSSBus.RSBContext context, EvdeFen.Sql.IDataConnection connection, RSSBus.RSBItem item)
		{
			AuthMode = AuthMode2.ExternalOAuth;
			AccessTokenUrl = "https://iam.bluemix.net/identity/token";
			base.Execute(context, connection, item);
		}

		public override void OnAfterConfigure()
		{
			CheckPropertyRequired("ApiKey", true);
			CheckProperty("CloudObjectStorageCRN");
			CheckProperty("Location");
			CheckProperty("Region");
		}
	}
}
