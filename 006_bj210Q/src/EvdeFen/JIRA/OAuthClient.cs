using System;
using System.Collections.Generic;
using System.Linq;

namespace EvdeFen.JIRA {
    /// <summary>The OAuth 1.0a three-legged flow: request token, authorization URL, access token, refresh.</summary>
    static class OAuthClient {
        public static string GetAuthorizationUrl(OAuthSettings auth, ActionProperties props, bool store) {
            var extra = new SortedDictionary<string, string>(StringComparer.Ordinal);
            extra["oauth_callback"] = string.IsNullOrEmpty(auth.CallbackUrl) ? "oob" : auth.CallbackUrl;
            var reply = Post(auth, auth.RequestTokenUrl, null, extra);
            auth.SetAccessToken((string)reply.Get("oauth_token"));
            auth.SetAccessTokenSecret((string)reply.Get("oauth_token_secret"));
            return auth.AuthorizeUrl + "?oauth_token=" + Uri.EscapeDataString(auth.GetAccessToken() ?? "");
        }

        /// <summary>Trades the authorized request token (and verifier) for the access token.</summary>
        public static void AuthorizeStep2(OAuthSettings auth, ActionProperties props, bool store, int mode) {
            var extra = new SortedDictionary<string, string>(StringComparer.Ordinal);
            if (!string.IsNullOrEmpty(auth.Verifier)) {
                extra["oauth_verifier"] = auth.Verifier;
            }
            Exchange(auth, extra);
        }

        public static void RefreshAccessToken(OAuthSettings auth, ActionProperties props, bool store) {
            var extra = new SortedDictionary<string, string>(StringComparer.Ordinal);
            string handle = (string)auth.GetOtherParameters().Get("oauth_session_handle");
            if (!string.IsNullOrEmpty(handle)) {
                extra["oauth_session_handle"] = handle;
            }
            Exchange(auth, extra);
        }

        private static void Exchange(OAuthSettings auth, SortedDictionary<string, string> extra) {
            var reply = Post(auth, auth.AccessTokenUrl, auth.GetAccessToken(), extra);
            auth.SetAccessToken((string)reply.Get("oauth_token"));
            auth.SetAccessTokenSecret((string)reply.Get("oauth_token_secret"));
            var others = new CollectionHelper();
            var keys = reply.ForwardKeys();
            while (keys.HasMoreElements()) {
                string key = (string)keys.NextElement();
                if (key != "oauth_token" && key != "oauth_token_secret") {
                    others.Set(key, reply.Get(key));
                }
            }
            auth.SetOtherParameters(others);
        }

        /// <summary>The signed OAuth 1.0 Authorization header of a request with the access token.</summary>
        internal static string AuthorizationHeader(OAuthSettings auth, string method, string url) {
            var parameters = new SortedDictionary<string, string>(StringComparer.Ordinal);
            parameters["oauth_consumer_key"] = auth.ClientId ?? "";
            parameters["oauth_nonce"] = Guid.NewGuid().ToString("N");
            parameters["oauth_signature_method"] = auth.SignatureMethodName;
            parameters["oauth_timestamp"] = ((long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds).ToString();
            parameters["oauth_version"] = "1.0";
            parameters["oauth_token"] = auth.GetAccessToken() ?? "";
            var uri = new Uri(url);
            foreach (var pair in (uri.Query.TrimStart('?')).Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries)) {
                int eq = pair.IndexOf('=');
                string key = Uri.UnescapeDataString(eq < 0 ? pair : pair.Substring(0, eq));
                parameters[key] = Uri.UnescapeDataString(eq < 0 ? "" : pair.Substring(eq + 1).Replace('+', ' '));
            }
            return Header(auth, method.ToUpperInvariant(), uri.GetLeftPart(UriPartial.Path), parameters);
        }

        private static string Header(OAuthSettings auth, string method, string url, SortedDictionary<string, string> parameters) {
            string normalized = string.Join("&", parameters.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value)));
            string baseString = method + "&" + Uri.EscapeDataString(url) + "&" + Uri.EscapeDataString(normalized);
            string signature = auth.Sign(baseString);
            return "OAuth " + string.Join(", ", parameters.Where(p => p.Key.StartsWith("oauth_")).Select(p => p.Key + "=\"" + Uri.EscapeDataString(p.Value) + "\"")) + ", oauth_signature=\"" + Uri.EscapeDataString(signature) + "\"";
        }

        private static CollectionHelper Post(OAuthSettings auth, string url, string token, SortedDictionary<string, string> extra) {
            var parameters = new SortedDictionary<string, string>(extra, StringComparer.Ordinal);
            parameters["oauth_consumer_key"] = auth.ClientId ?? "";
            parameters["oauth_nonce"] = Guid.NewGuid().ToString("N");
            parameters["oauth_signature_method"] = auth.SignatureMethodName;
            parameters["oauth_timestamp"] = ((long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds).ToString();
            parameters["oauth_version"] = "1.0";
            if (!string.IsNullOrEmpty(token)) {
                parameters["oauth_token"] = token;
            }
            string header = Header(auth, "POST", url, parameters);

            var settings = new HttpRequestSettings(auth.Settings);
            settings.SetUri(url);
            settings.SetAuthorization(header);
            var request = new HttpRequest(settings);
            request.SetPostData("");
            string body = new HttpUtility().Execute(request, "post");
            return PropertyParser.Parse(body.Replace('&', ';'));
        }
    }
}
