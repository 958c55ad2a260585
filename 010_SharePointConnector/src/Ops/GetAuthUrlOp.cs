using System.Collections.Generic;
using RSSBus;

namespace SharePointConnector
{
    /// <summary>
    /// Builds the address a user signs in at: OAuthAuthorizationURL with the client id, callback,
    /// scope, state and extra OAuthParam values, pushed as URL.
    /// </summary>
    internal class GetAuthUrlOp : RSBOperation
    {
        public string Info()
        {
            return "";
        }

        public void Exec(RSBContext context)
        {
            RSBItem input = context.GetInputItem();
            string url = OAuthHttp.First(input, "OAuthAuthorizationURL", "AuthorizationURL");
            if (string.IsNullOrEmpty(url))
            {
                throw new RSBException("OAuth", "OAuthAuthorizationURL must be set to get the authorization URL.");
            }
            Dictionary<string, string> query = new Dictionary<string, string>();
            query["response_type"] = (OAuthHttp.First(input, "response_type") ?? "code").ToLowerInvariant();
            query["client_id"] = OAuthHttp.First(input, "OAuthClientId", "AuthToken", "client_id");
            query["redirect_uri"] = OAuthHttp.First(input, "CallbackURL", "redirect_uri");
            query["scope"] = OAuthHttp.First(input, "Scope");
            query["state"] = OAuthHttp.First(input, "State");
            OAuthHttp.AddExtras(input, query);
            context.SetOutput("URL", url + (url.Contains("?") ? "&" : "?") + OAuthHttp.Encode(query));
            context.PushItem();
        }
    }
}
