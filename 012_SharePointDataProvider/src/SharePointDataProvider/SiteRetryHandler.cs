using System;
using EvdeFen.Sql;

namespace SharePointDataProvider
{
	// Test connection, not versboten if not specified as a supported procedure.
	internal class SiteRetryHandler : SiteRetryBase, IOperation
	{

		public void Execute(RequestContext requestObject)
		{
			this.PrepareRequest(requestObject);
			
			AuthSettingsProvider.ConfigureConnection((IDataConnection)siteConnection, requestObject, requestSettings);
			bool isOnPremise = StringHelper.EqualsIgnoreCase(requestSettings.GetValue("edition"), @"sharepointonpremise");
			requestSettings.SetValue("url", siteUrl + "_api/" + ( isOnPremise ? "web/" : ""));
			
			try {
				this.u(requestObject);
			} catch (ConnectorException e) {
				if (!isOnPremise || !StringHelper.GetMessage(e).Contains("Unrecognized response from the server")) {
					
					// Rethrow, unless connecting to an on-premise edition.
					throw e;
				}
			}
		}

		public string GetSourceTag()
		{
			string text = "";
			return text;
		}
	}
}
