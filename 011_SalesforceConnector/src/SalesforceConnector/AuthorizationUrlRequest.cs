using System;
using EvdeFen.Sql;

namespace SalesforceConnector
{
    /// <summary>
    /// The address a user signs in at to grant access (GetOAuthAuthorizationURL): the
    /// "OAuthAuthorizationUrl" input with the client id, callback, scope and state.
    /// </summary>
    internal class AuthorizationUrlRequest : ICommand
    {
        private const string DefaultAuthorizationUrl = "https://login.salesforce.com/services/oauth2/authorize";

        public void Execute(CommandContext context)
        {
            System.Text.StringBuilder url = new System.Text.StringBuilder(StringUtil.Coalesce(context.ll("OAuthAuthorizationUrl"), DefaultAuthorizationUrl));
            url.Append("?response_type=code");
            url.Append("&client_id=").Append(Uri.EscapeDataString(context.ll("oauth_client_id") ?? ""));
            url.Append("&redirect_uri=").Append(Uri.EscapeDataString(StringUtil.Coalesce(context.ll("callbackurl"), context.ll("callback_url") ?? "")));
            if (!StringUtil.IsNullOrEmpty(context.ll("scope"))) url.Append("&scope=").Append(Uri.EscapeDataString(context.ll("scope")));
            if (!StringUtil.IsNullOrEmpty(context.ll("state"))) url.Append("&state=").Append(Uri.EscapeDataString(context.ll("state")));
            context.BC("URL", url.ToString());
            context.ll();
        }
    }
}
