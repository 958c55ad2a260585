using System;
using System.Collections.Generic;
using System.Web.Script.Serialization;
using RSSBus;

namespace SharePointConnector
{
    /// <summary>
    /// Exchanges a verifier (GrantType CODE), client credentials (CLIENT), a user's password
    /// (PASSWORD) or a refresh token (REFRESH) for tokens at OAuthAccessTokenURL and pushes
    /// OAuthAccessToken, OAuthRefreshToken and ExpiresIn.
    /// </summary>
    internal class GetAccessTokenOp : RSBOperation
    {
        public string Info()
        {
            return "";
        }

        public void Exec(RSBContext context)
        {
            RSBItem input = context.GetInputItem();
            string url = OAuthHttp.First(input, "OAuthAccessTokenURL", "AccessTokenURL", "TokenURL");
            if (string.IsNullOrEmpty(url))
            {
                throw new RSBException("OAuth", "OAuthAccessTokenURL must be set to get an access token.");
            }
            // A missing GrantType, or one that is not recognised, falls through to the
            // authorization code grant.
            string grant = (OAuthHttp.First(input, "GrantType", "grant_type") ?? "CODE").ToUpperInvariant();
            Dictionary<string, string> form = new Dictionary<string, string>();
            switch (grant)
            {
                case "REFRESH":
                    form["grant_type"] = "refresh_token";
                    form["refresh_token"] = OAuthHttp.First(input, "OAuthRefreshToken", "refresh_token");
                    break;
                case "CLIENT":
                    form["grant_type"] = "client_credentials";
                    break;
                case "PASSWORD":
                    form["grant_type"] = "password";
                    form["username"] = OAuthHttp.First(input, "User", "username");
                    form["password"] = OAuthHttp.First(input, "Password", "password");
                    break;
                default:
                    form["grant_type"] = "authorization_code";
                    form["code"] = OAuthHttp.First(input, "Verifier", "code");
                    form["redirect_uri"] = OAuthHttp.First(input, "CallbackURL", "redirect_uri");
                    break;
            }
            // Client credentials are sent with every grant type, and the older AuthToken and
            // AuthKey names are also accepted.
            form["client_id"] = OAuthHttp.First(input, "OAuthClientId", "AuthToken", "client_id");
            form["client_secret"] = OAuthHttp.First(input, "OAuthClientSecret", "AuthKey", "client_secret");
            form["scope"] = OAuthHttp.First(input, "Scope");
            OAuthHttp.AddExtras(input, form);
            // Both a missing timeout and one of zero or less end up as 60.
            int timeout = StringUtil.ParseInt(input.GetAttr("timeout"), 60);
            string reply = OAuthHttp.Post(url, OAuthHttp.Encode(form), timeout <= 0 ? 60 : timeout);
            Dictionary<string, object> token = new JavaScriptSerializer().Deserialize<Dictionary<string, object>>(reply);
            context.SetOutput("OAuthAccessToken", Value(token, "access_token"));
            // When a refresh reply has no new refresh token, the one that was sent is returned, so
            // the caller keeps a usable token.
            context.SetOutput("OAuthRefreshToken", Value(token, "refresh_token") ?? (grant == "REFRESH" ? form["refresh_token"] : null));
            context.SetOutput("ExpiresIn", Value(token, "expires_in"));
            context.SetOutput("OAuthAccessTokenSecret", Value(token, "token_secret"));
            context.PushItem();
        }

        /// <summary>
        /// Returns null for a null reply, a missing key or a null value. Numbers are formatted with
        /// the invariant culture, so an expires_in of 3600 becomes "3600" on any machine.
        /// </summary>
        private static string Value(Dictionary<string, object> values, string name)
        {
            object value;
            return values != null && values.TryGetValue(name, out value) && value != null ? Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture) : null;
        }
    }
}
