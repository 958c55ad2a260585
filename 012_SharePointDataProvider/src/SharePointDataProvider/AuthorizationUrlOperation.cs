using System.Text;
using System.Web;

namespace SharePointDataProvider
{
    /// <summary>
    /// GetOAuthAuthorizationURL and the admin-consent URL: the tenant's (AzureTenant, else
    /// "common") v2.0 authorize address ("adminconsent" for the admin) with the client id,
    /// callback, scope, state and prompt; outputs URL.
    /// </summary>
    internal class AuthorizationUrlOperation : IOperation
    {
        public void Execute(RequestContext context)
        {
            // AdminAuthURL matches in any case and picks the admin-consent address. Any other
            // value picks the authorize address.
            bool admin = StringHelper.EqualsIgnoreCase(context.GetInputValue("authurltype"), "AdminAuthURL");
            StringBuilder url = new StringBuilder("https://login.microsoftonline.com/" + StringHelper.qd(context.GetInputValue("azuretenant"), "common") + (admin ? "/v2.0/adminconsent" : "/oauth2/v2.0/authorize"));
            url.Append("?client_id=").Append(HttpUtility.UrlEncode(context.GetInputValue("oauthclientid") ?? ""));
            // The admin-consent URL carries neither response_type nor prompt. Only the authorize
            // URL gets them.
            if (!admin)
            {
                url.Append("&response_type=code");
            }
            url.Append("&redirect_uri=").Append(HttpUtility.UrlEncode(context.GetInputValue("callbackurl") ?? ""));
            url.Append("&scope=").Append(HttpUtility.UrlEncode(context.GetInputValue("scope") ?? ""));
            // state is appended only when the input is not empty, so an empty state adds no bare
            // &state= to the URL.
            if (!StringHelper.IsNullOrEmpty(context.GetInputValue("state")))
            {
                url.Append("&state=").Append(HttpUtility.UrlEncode(context.GetInputValue("state")));
            }
            if (!admin)
            {
                url.Append("&prompt=").Append(HttpUtility.UrlEncode(StringHelper.qd(context.GetInputValue("prompt"), "select_account")));
            }
            context.SetOutputValue("URL", url.ToString());
            context.PushOutput();
        }
    }
}
