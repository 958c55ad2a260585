/*
 * Adds the Microsoft Graph settings to an OAuth token request, in the same pattern as the data
 * lake provider: version 2.0 endpoints, a callback flag, and a scope picked by grant type, auth
 * scheme and the operation name given to the constructor. The override and resource methods return
 * fixed strings.
 */
using RSSBus;
using EvdeFen.Sql;

namespace SharePointConnector
{
	/// <summary>
	/// Class representing the oauth data for the connection.
	/// </summary>
	internal class GraphAuthProvider : TokenRequestBuilder
	{


		protected internal RSSBus.RSBItem authItem = null;
		protected internal RSSBus.RSBContext authContext = null;
		private string operationId = "AuthURL";
		public GraphAuthProvider()
            : base()
		{
		}


		public GraphAuthProvider(string operationSpecificValue) : base()
		{
			operationId = operationSpecificValue;
		}

		public override RSSBus.RSBItem CreateRequestItem(RSSBus.RSBContext context)
		{
			RSSBus.RSBItem item = base.CreateRequestItem(context);
			EvdeFen.Sql.IDataConnection connection = (EvdeFen.Sql.IDataConnection)(object)context.GetObject("connection");
			string type = connection.GetConnectionProperty("oauthgranttype");
			item.SetAttr("useEvdeFenCallback", "true");
			item.SetAttr("oauthendpointversion", "2.0");

			// Because && binds tighter than ||, this reads as (type non-empty and CLIENT) or
			// service principal. Either way, the .default scope is set even when a scope input
			// exists.
			if (!StringUtil.IsNullOrEmpty(type) && StringUtil.EqualsIgnoreCase(type, "CLIENT") || StringUtil.EqualsIgnoreCase(connection.GetConnectionProperty("authscheme"), "azureServicePrincipal"))
			{
				item.SetAttr("scope", "https://graph.microsoft.com/.default");
			}
			else if (StringUtil.IsNullOrEmpty(context.GetInput("scope")) && StringUtil.EqualsIgnoreCase(operationId, "AdminAuthURL"))
			{
				// Admin consent without a scope input asks only for files.readwrite.all. The next
				// branch adds offline_access, the standard scope for requesting a refresh token.
				item.SetAttr("scope", "https://graph.microsoft.com/files.readwrite.all");
			}
			else if (StringUtil.IsNullOrEmpty(context.GetInput("scope")))
			{
				item.SetAttr("scope", "offline_access https://graph.microsoft.com/files.readwrite.all");
			}
			return item;
		}

		public override string GetResourceOverride()
		{
			string newkey = "<GRAPH_CLIENT_ID>";
			return newkey;
		}

		public override string GetScopeOverride()
		{
			string newkey = "<GRAPH_CLIENT_SECRET>";
			return newkey;
		}

		public override string GetResourceName()
		{
			string redirectUri = "https://graph.microsoft.com/";
			return redirectUri;
		}
	}
}
