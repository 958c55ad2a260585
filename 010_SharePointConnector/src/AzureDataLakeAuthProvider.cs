/*
 * Adds the Azure Data Lake settings to an OAuth token request: endpoint version 2.0, a callback
 * flag, and a scope chosen from the connection's auth scheme, its grant type and the operation
 * value given to the constructor. The resource and override methods return fixed values.
 */
using RSSBus;

namespace SharePointConnector
{
	/// <summary>
	/// Class representing the oauth data for the connection.
	/// </summary>
	internal class AzureDataLakeAuthProvider : TokenRequestBuilder
	{

		private string clientId = "<AZURE_CLIENT_ID>";
		private string clientSecret = "<AZURE_CLIENT_SECRET>";
		/// <summary>
		/// Stays "AuthURL" when the parameterless constructor is used; of the values passed in,
		/// only "AdminAuthURL" changes the scope chosen in CreateRequestItem.
		/// </summary>
		private string operationId = "AuthURL";
		public AzureDataLakeAuthProvider()
            : base()
		{
		}
		public AzureDataLakeAuthProvider(string operationSpecificValue) : base()
		{
			operationId = operationSpecificValue;
		}

		public override RSSBus.RSBItem CreateRequestItem(RSSBus.RSBContext context)
		{
			RSSBus.RSBItem item = base.CreateRequestItem(context);
			EvdeFen.Sql.IDataConnection connection = (EvdeFen.Sql.IDataConnection)(object)context.GetObject("connection");
			string type = connection.GetConnectionProperty("oauthgranttype");
			item.SetAttr("oauthendpointversion", "2.0");
			item.SetAttr("useEvdeFenCallback", "true");
			// Service-principal and client-grant connections always get the .default scope, even
			// if the caller passed a scope input. The later branches run only when no scope input
			// was given, so with an explicit input no scope attribute is set here.
			if (StringUtil.EqualsIgnoreCase(connection.GetConnectionProperty("authscheme"), "azureServicePrincipal") || StringUtil.EqualsIgnoreCase(type, "CLIENT"))
			{
				item.SetAttr("scope", "https://datalake.azure.net//.default");
			}
			else if (StringUtil.IsNullOrEmpty(context.GetInput("scope")) && StringUtil.EqualsIgnoreCase(operationId, "AdminAuthURL"))
			{
				item.SetAttr("scope", "https://datalake.azure.net//.default");
			}
			else if (StringUtil.IsNullOrEmpty(context.GetInput("scope")))
			{
				item.SetAttr("scope", "https://datalake.azure.net//user_impersonation offline_access");
			}
			return item;
		}

		public override string GetResourceName()
		{
			string redirectUri = "https://datalake.azure.net/";
			return redirectUri;
		}

		public override string GetResourceOverride()
		{
			string a = clientId;
			return a;
		}

		public override string GetScopeOverride()
		{
			string a = clientSecret;
			return a;
		}
	}
}
