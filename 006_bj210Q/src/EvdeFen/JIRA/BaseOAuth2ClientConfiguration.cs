using System;
using System.Collections.Generic;

namespace EvdeFen.JIRA {
    /// <summary>
    /// The OAuth 2.0 authorization-code flow; a product's configuration adds its own parameters
    /// to the authorization request and handles the token it gets back.
    /// </summary>
    abstract class BaseOAuth2ClientConfiguration {
        public virtual void AddCustomParameters(ActionProperties props, OAuthSettings config) {
        }

        /// <summary>Stores the token as the action's output.</summary>
        public virtual void ProcessAccessToken(ActionProperties props, OAuthSettings config) {
            props.Set("OAuthAccessToken", config.GetAccessToken());
            props.Commit();
        }

        /// <summary>Trades the authorization code (OAuthVerifier) for tokens at access_token_url.</summary>
        public void GetAccessToken(ActionProperties props) {
            RequestToken(props, "grant_type=authorization_code&code=" + Uri.EscapeDataString(props.Get("OAuthVerifier") ?? "")
                + "&redirect_uri=" + Uri.EscapeDataString(props.Get("CallbackURL") ?? ""));
        }

        /// <summary>Trades the refresh token for new tokens at access_token_url.</summary>
        public void RefreshAccessToken(ActionProperties props) {
            RequestToken(props, "grant_type=refresh_token&refresh_token=" + Uri.EscapeDataString(props.Get("OAuthRefreshToken") ?? ""));
        }

        private void RequestToken(ActionProperties props, string grant) {
            OAuthSettings config = OAuthSettings.Create(props);
            var settings = new HttpRequestSettings(props.GetMetadataInfo());
            settings.SetUri(config.AccessTokenUrl);
            settings.SetAuthorization(null);
            var request = new HttpRequest(settings);
            request.SetPostData(grant + "&client_id=" + Uri.EscapeDataString(config.ClientId ?? "") + "&client_secret=" + Uri.EscapeDataString(config.ClientSecret ?? ""));
            var reply = Newtonsoft.Json.Linq.JObject.Parse(new HttpUtility().Execute(request, "post"));
            config.SetAccessToken((string)reply["access_token"]);
            props.Set("OAuthRefreshToken", (string)reply["refresh_token"]);
            props.Set("OAuthExpiresIn", (string)reply["expires_in"]);
            ProcessAccessToken(props, config);
        }

        /// <summary>The authorize_url with client id, callback, scope and the custom parameters.</summary>
        public string GetAuthorizationUrl(ActionProperties props) {
            OAuthSettings config = OAuthSettings.Create(props);
            AddCustomParameters(props, config);
            var query = new List<string> {
                "response_type=code",
                "client_id=" + Uri.EscapeDataString(config.ClientId ?? ""),
                "redirect_uri=" + Uri.EscapeDataString(config.CallbackUrl ?? ""),
                "scope=" + Uri.EscapeDataString(props.Get("Scope") ?? "read:jira-user read:jira-work write:jira-work offline_access")
            };
            var keys = config.GetOtherParameters().ForwardKeys();
            while (keys.HasMoreElements()) {
                string key = (string)keys.NextElement();
                query.Add(key + "=" + Uri.EscapeDataString((string)config.GetOtherParameters().Get(key)));
            }
            return config.AuthorizeUrl + "?" + string.Join("&", query);
        }
    }
}
