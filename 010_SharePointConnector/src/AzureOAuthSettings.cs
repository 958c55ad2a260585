/*
 * Checks the Azure OAuth connection properties, then sets the authorize and token URLs for the
 * chosen Azure environment and tenant, and switches to internal OAuth with a callback.
 * MapAttributeName maps the alternate account and tenant property names onto the names used
 * elsewhere.
 */
using System;
using EvdeFen.Sql;
using RSSBus;

namespace SharePointConnector
{
	internal class AzureOAuthSettings : OAuthConnectorBase
	{
		public override void Execute(RSSBus.RSBContext context, EvdeFen.Sql.IDataConnection connection, RSSBus.RSBItem item)
		{
			Bind(context, connection, item);
			CheckProperty("Directory");
			CheckProperty("ChunkSize");
			CheckPropertyValue("AzureEnvironment", "GLOBAL,CHINA,GERMANY,USGOVT");
			// Account is required only when StorageSourceMode is not true; a missing value falls
			// back to false, so Account is required by default.
			CheckPropertyRequired("Account", ! StringUtil.ToBool((string)item.GetAttr("StorageSourceMode"), false));
			CheckProperty("AzureAccount");
			CheckProperty("TenantID");
			CheckProperty("AzureTenantID");
			CheckProperty("AzureTenant");
			CheckProperty("DirectoryRetrievalDepth");
			CheckProperty("authscheme");
			CheckPropertyWithValue("oauthgranttype",false,"CLIENT,CODE");
			string tenantID = item.GetAttr("TenantID");
			string azureEnv = ((string)item.GetAttr("AzureEnvironment")).ToUpper();
			AuthorizeUrl = UrlBuilder.BuildAuthorizeUrl(azureEnv, tenantID, 1);
			AccessTokenUrl = UrlBuilder.BuildTokenUrl(azureEnv, tenantID, 1);
			AuthMode = AuthMode2.InternalOAuth;
			ClientId = "<AZURE_CLIENT_ID>";
			ClientSecret = "<AZURE_CLIENT_SECRET>";
			UseCallback = true;
			ApplyAttributes();
		}

		protected internal override string MapAttributeName(string name)
		{
			string a;
			// AzureAccount becomes "account", and both AzureTenantID and AzureTenant become
			// "TenantID". Matching ignores case, and any other name is returned unchanged.
			if (StringUtil.EqualsIgnoreCase(name, "AzureAccount"))
			{
				a = "account";
			}
			else if (StringUtil.EqualsIgnoreCase(name, "AzureTenantID") || (StringUtil.EqualsIgnoreCase(name, "AzureTenant")))
			{
				a = "TenantID";
			}
			else
			{
				a = name;
			}
			return a;
		}
	}
}
