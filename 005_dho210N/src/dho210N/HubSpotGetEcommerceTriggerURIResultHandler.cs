/*
 * Reads the e-commerce import trigger address for an app. ez sends a GET with the appid input in
 * the query string, and fv publishes each row's importTriggerUri field as ImportTriggerURI, one
 * output item per row.
 */
namespace dho210N
{
    /// <summary>
    /// Resulthandler for HubSpot.SpecialCommands GetEcommerceTriggerURI operation.
    /// </summary>
    internal class HubSpotGetEcommerceTriggerURIResultHandler : HubSpotRequestHandler, IO, Om
    {
        public void ez(HubSpotOperationContext statement)
        {

            SetCredentials();
            o = "https://api.hubapi.com/extensions/ecomm/v1/import-settings?appId=" + statement.GetInput("appid");
            T.SetValue("requestType", "GET");
            T.SetValue("url", o);
            statement.SendRequest(new HubSpotPlainRequestOperation(), T, this);
        }

        public void fv(HubSpotScriptItem row)
        {

            string val1 = row.GetValue("importTriggerUri");
            v.SetOutput("ImportTriggerURI", val1);
            v.PushItem();
        }

        public string fl()
        {
            return null;
        }
    }
}
