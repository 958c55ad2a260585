/*
 * Prepares the request and clears three inherited flags. It then applies the connection's auth
 * settings, sets the request URL to the site URL plus "_api", and hands off to the inherited w.
 */
namespace SharePointDataProvider {
    class OAuthHandler : OAuthHandlerBase, IOperation {
        public void Execute(RequestContext f) {
            base.PrepareRequest(f);
            this.ddp = false;
            this.ddq = false;
            this.dej = false;
            AuthSettingsProvider.ConfigureConnection(this.siteConnection, f, this.requestSettings);
            this.requestSettings.SetValue("url", this.siteUrl + "_api");
            this.w(f);
        }
    }
}
