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
            // The "OAuthAuthorizationUrl" input takes precedence over the default address. That
            // address must not carry its own query, since "?" is always appended.
            System.Text.StringBuilder url = new System.Text.StringBuilder(StringUtil.Coalesce(context.GetInput("OAuthAuthorizationUrl"), DefaultAuthorizationUrl));
            url.Append("?response_type=code");
            url.Append("&client_id=").Append(Uri.EscapeDataString(context.GetInput("oauth_client_id") ?? ""));
            // "callbackurl" comes before "callback_url". redirect_uri is written even when both
            // are missing, as an empty value.
            url.Append("&redirect_uri=").Append(Uri.EscapeDataString(StringUtil.Coalesce(context.GetInput("callbackurl"), context.GetInput("callback_url") ?? "")));
            // scope and state are only added when non-empty.
            if (!StringUtil.IsNullOrEmpty(context.GetInput("scope"))) url.Append("&scope=").Append(Uri.EscapeDataString(context.GetInput("scope")));
            if (!StringUtil.IsNullOrEmpty(context.GetInput("state"))) url.Append("&state=").Append(Uri.EscapeDataString(context.GetInput("state")));
            // The result is a single row with one "URL" column.
            context.AddColumn("URL", url.ToString());
            context.EndRow();
        }
    }
}
