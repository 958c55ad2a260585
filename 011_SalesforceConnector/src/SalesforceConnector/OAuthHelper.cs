using System;
using EvdeFen.Sql;

namespace SalesforceConnector
{
    /// <summary>
    /// The OAuth token calls (GetOAuthAccessToken, RefreshOAuthAccessToken): posts the grant of
    /// the "GrantType" input (CODE with "verifier", PASSWORD, REFRESH with "refresh_token") to the
    /// "OAuthAccessTokenUrl" input and pushes OAuthAccessToken, OAuthRefreshToken, ExpiresIn and
    /// OAuthServerUrl. The static members read the server address of a token (userinfo).
    /// </summary>
    internal class OAuthHelper : SoapOperationBase, ICommand
    {
        private const string DefaultTokenUrl = "https://login.salesforce.com/services/oauth2/token";

        public void Execute(CommandContext context)
        {
            k = context;
            // The grant defaults to CODE, and any value other than REFRESH or PASSWORD is sent as
            // an authorization_code grant.
            string grant = StringUtil.Coalesce(context.GetInput("GrantType"), "CODE").ToUpperInvariant();
            System.Text.StringBuilder form = new System.Text.StringBuilder();
            if (grant == "REFRESH")
            {
                Add(form, "grant_type", "refresh_token");
                Add(form, "refresh_token", context.GetInput("refresh_token"));
            }
            else if (grant == "PASSWORD")
            {
                Add(form, "grant_type", "password");
                Add(form, "username", context.GetInput("user"));
                // The security token is appended straight to the password, so "pw" and "tok" are
                // sent as "pwtok".
                Add(form, "password", context.GetInput("password") + context.GetInput("accesstoken"));
            }
            else
            {
                Add(form, "grant_type", "authorization_code");
                Add(form, "code", context.GetInput("verifier"));
                Add(form, "redirect_uri", context.GetInput("callback_url"));
            }
            // The client id and secret are added after the grant fields for every grant type.
            Add(form, "client_id", context.GetInput("oauth_client_id"));
            Add(form, "client_secret", context.GetInput("oauth_client_secret"));
            HttpRequest request = new HttpRequest(context.GetInputItem());
            request.Nr(StringUtil.Coalesce(context.GetInput("OAuthAccessTokenUrl"), DefaultTokenUrl));
            request.lS("application/x-www-form-urlencoded");
            HttpRequestWriter writer = new HttpRequestWriter(request);
            string reply;
            try
            {
                writer.g(form.ToString());
                reply = writer.Text();
            }
            finally
            {
                // The writer is closed in finally, so it is released even when the post or the
                // read throws.
                writer.t();
            }
            DataRow2 token = BulkApi.PushJsonQuiet(reply);
            context.AddColumn("OAuthAccessToken", token.GetValue("access_token"));
            // When the reply holds no refresh_token, the token that was sent is pushed again, so a
            // refresh grant does not lose it.
            context.AddColumn("OAuthRefreshToken", StringUtil.Coalesce(token.GetValue("refresh_token"), context.GetInput("refresh_token")));
            // When the reply has no expires_in, ExpiresIn is pushed as 7200.
            context.AddColumn("ExpiresIn", StringUtil.Coalesce(token.GetValue("expires_in"), "7200"));
            context.AddColumn("OAuthServerUrl", token.GetValue("instance_url"));
            context.EndRow();
        }

        /// <summary>
        /// Null values are left out of the form entirely, but an empty string is still sent as
        /// "name=".
        /// </summary>
        private static void Add(System.Text.StringBuilder form, string name, string value)
        {
            if (value == null) return;
            if (form.Length > 0) form.Append('&');
            form.Append(Uri.EscapeDataString(name)).Append('=').Append(Uri.EscapeDataString(value));
        }

        /// <summary>The partner address the userinfo call gives for the access token.</summary>
        public static string j(CommandContext context, HttpRequest request, string userInfoUrl, string accessToken)
        {
            request.Nr(userInfoUrl);
            request.T("Bearer " + accessToken);
            HttpRequestWriter writer = new HttpRequestWriter(request);
            try
            {
                // A null body sends the request without content.
                writer.g((string)null);
                DataRow2 info = BulkApi.PushJsonQuiet(writer.Text());
                // urls_partner is preferred, and profile is the fallback.
                return StringUtil.Coalesce(info.GetValue("urls_partner"), info.GetValue("profile"));
            }
            finally
            {
                writer.t();
            }
        }

        /// <summary>The scheme, host and port of the address, ending with a slash.</summary>
        public static string b(CommandContext context, string url)
        {
            Uri uri = new Uri(url);
            return uri.GetLeftPart(UriPartial.Authority) + "/";
        }

        /// <summary>The address as the calls use it.</summary>
        public static string W(CommandContext context, string url) { return url; }
    }
}
