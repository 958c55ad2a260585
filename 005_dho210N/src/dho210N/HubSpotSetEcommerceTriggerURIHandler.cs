/*
 * Stores an app's ecommerce import trigger URI with one PUT request to the import-settings
 * endpoint, using the appid input as a query parameter. fv then emits one row whose
 * ImportTriggerURI is read from the command's output item.
 */
namespace dho210N
{
    internal class HubSpotSetEcommerceTriggerURIHandler : HubSpotRequestHandler, IO, Om
    {
        public HubSpotSetEcommerceTriggerURIHandler()
        {
        }

        public void ez(HubSpotOperationContext cmd)
        {
            LoadCall(cmd);

            SetCredentials();
            var importTriggerUrl = cmd.GetInput("importtriggeruri");
            o = "https://api.hubapi.com/extensions/ecomm/v1/import-settings?appId=" + cmd.GetInput("appid");

            T.SetValue("requestType", "PUT");
            var data = "{\"importTriggerUri\":\"" + importTriggerUrl + "\"}";
            T.SetValue("postdata", data);
            T.SetValue("url", o);
            cmd.SendRequest(new HubSpotPlainRequestOperation(), T, this);
        }

        public void fv(HubSpotScriptItem res)
        {
            // The value comes from the command's output item, not from the res argument.
            var body = v.GetOutputItem();
            v.SetOutput("ImportTriggerURI", body.GetValue("importTriggerUri"));
            v.PushItem();
        }

        public string fl()
        {
            return null;
        }
    }
}
