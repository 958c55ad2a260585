using System;
using EvdeFen.JIRA;

namespace bj210Q {
    /// <summary>Builds the OAuth 1.0 Authorization header of a request.</summary>
    static class OAuth1Header {
        /// <summary>
        /// The client id comes from the context's OAuthClientId setting, the rest from the signing
        /// settings; the signature covers method and url, so build one per request.
        /// </summary>
        public static string Build(OAuth1SigningSettings settings, string method, string url) {
            var auth = new OAuthSettings();
            auth.ClientId = settings.Context.GetSetting("OAuthClientId");
            auth.SetAccessToken(settings.Token);
            auth.SetSignatureMethod(settings.Method);
            auth.SetCertificateStore(settings.Store);
            auth.SetCertificateStoreType(settings.StoreType);
            auth.SetCertificatePassword(settings.Password);
            return OAuthClient.AuthorizationHeader(auth, method, url);
        }
    }
}
