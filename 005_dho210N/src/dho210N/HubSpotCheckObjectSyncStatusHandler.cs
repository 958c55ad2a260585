/*
 * Looks up the e-commerce sync status of one object. ez builds a GET address from the objecttype
 * and integratorobjectid inputs and sends it with this handler as receiver, and fv turns each row
 * it gets into one output item.
 */
namespace dho210N
{
	/// <summary>
	/// Resulthandler for HubSpot.CheckObjectSyncStatus
	///
	/// </summary>
	internal class HubSpotCheckObjectSyncStatusHandler :  HubSpotRequestHandler, IO, Om
	{
		public void ez(HubSpotOperationContext statement)
		{
			SetCredentials();
			o = "https://api.hubapi.com/extensions/ecomm/v1/sync-status/" +
				statement.GetInput("objecttype") + "/" +
				statement.GetInput("integratorobjectid");
			T.SetValue("requestType", "GET");
			T.SetValue("url", o);
			statement.SendRequest(new HubSpotPlainRequestOperation(), T, this);
		}

		public void fv(HubSpotScriptItem row)
		{
			string val1 = row.GetValue("lastProcessedAt");
			string val2 = row.GetValue("numErrors");
            string val3 = row.GetValue("hubspotId");
            string val4 = row.GetValue("objectType");
            string val5 = row.GetValue("externalObjectId");

			// Each call pushes exactly one output item, so the output has as many items as rows
			// handed to fv.
			v.SetOutput("LastProcessedAt", val1);
			v.SetOutput("NumErrors", val2);
			v.SetOutput("HubspotId", val3);
			v.SetOutput("ObjectType", val4);
			v.SetOutput("ExternalObjectId", val5);
			v.PushItem();
		}

		public string fl()
		{
			return null;
		}
	}
}
