/*
 * Prepares the request, applies the connection's auth settings, sets the request URL to the site
 * URL plus "_api", and then hands off to the inherited l.
 */
using EvdeFen.Sql;
namespace SharePointDataProvider {
    class ApiUrlHandler : ApiHandlerBase, IOperation {
        public void Execute(RequestContext f) {
            PrepareRequest(f);
            AuthSettingsProvider.ConfigureConnection(siteConnection, f, requestSettings);
            requestSettings.SetValue("url", siteUrl + "_api");
            l(f);
        }
    }
}
