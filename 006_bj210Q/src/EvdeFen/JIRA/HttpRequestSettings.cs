using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;

namespace EvdeFen.JIRA {
    /// <summary>
    /// What one HTTP call is sent with: the address, the Authorization header (Basic from the
    /// settings' user and password unless set), the settings' cookiename/cookievalue pairs, and
    /// whether redirects are followed.
    /// </summary>
    class HttpRequestSettings {
        private readonly NameValueCollection _settings;
        private readonly List<string> _cacheProperties = new List<string>();
        private string _uri;
        private bool _followRedirects = true;
        private string _authorization;
        private bool _authorizationSet;
        private bool _keepCacheValueUpdated;

        public HttpRequestSettings(NameValueCollection settings) {
            _settings = settings;
        }

        public void SetUri(string uri) {
            _uri = uri;
        }

        public void SetFollowRedirects(bool follow) {
            _followRedirects = follow;
        }

        public void SetAuthorization(string authorization) {
            _authorization = authorization;
            _authorizationSet = true;
        }

        public void SetKeepCacheValueUpdated(bool keep) {
            _keepCacheValueUpdated = keep;
        }

        public List<string> GetCacheProperties() {
            return _cacheProperties;
        }

        internal string Uri { get { return _uri; } }

        /// <summary>Sends through the settings' proxy (ProxyServer, ProxyPort), trusting the SSLServerCert.</summary>
        internal void ApplyProxy(HttpWebRequest request) {
            ApplyProxy(request, _settings.Get("ProxyServer"), _settings.Get("ProxyPort"), _settings.Get("SSLServerCert"));
        }

        /// <summary>
        /// Sends a request through a proxy (ProxyServer, ProxyPort). SSLServerCert names the server
        /// certificate to trust besides the system's: "*" any, or the certificate's thumbprint,
        /// file or PEM text.
        /// </summary>
        internal static void ApplyProxy(HttpWebRequest request, string server, string port, string sslServerCert) {
            if (!string.IsNullOrEmpty(server)) {
                int number;
                request.Proxy = new WebProxy(server, int.TryParse(port, out number) ? number : 80);
            }
            if (!string.IsNullOrEmpty(sslServerCert)) {
                request.ServerCertificateValidationCallback = (sender, certificate, chain, errors) =>
                    errors == System.Net.Security.SslPolicyErrors.None || Trusted(sslServerCert, certificate);
            }
        }

        private static bool Trusted(string sslServerCert, X509Certificate certificate) {
            if (sslServerCert == "*") {
                return true;
            }
            var presented = new X509Certificate2(certificate);
            if (string.Equals(sslServerCert.Replace(":", "").Replace(" ", ""), presented.Thumbprint, StringComparison.OrdinalIgnoreCase)) {
                return true;
            }
            byte[] expected = null;
            if (sslServerCert.Contains("-----BEGIN")) {
                string body = sslServerCert.Substring(sslServerCert.IndexOf("-----", 5) + 5);
                body = body.Substring(0, body.IndexOf("-----"));
                expected = Convert.FromBase64String(body.Trim());
            } else if (File.Exists(sslServerCert)) {
                expected = new X509Certificate2(sslServerCert).RawData;
            }
            return expected != null && expected.SequenceEqual(presented.RawData);
        }
        internal bool FollowRedirects { get { return _followRedirects; } }

        internal string Authorization {
            get {
                if (_authorizationSet) {
                    return _authorization;
                }
                string user = _settings.Get("user");
                if (StringHelper.StringInsensitiveEquals(_settings.Get("authscheme"), "Basic") && !string.IsNullOrEmpty(user)) {
                    return "Basic " + StringHelper.Encode(user + ":" + _settings.Get("password"));
                }
                return null;
            }
        }

        internal string Cookies {
            get {
                string[] names = _settings.GetValues("cookiename");
                string[] values = _settings.GetValues("cookievalue");
                var parts = new List<string>();
                for (int i = 0; i < names.Length && i < values.Length; i++) {
                    parts.Add(names[i] + "=" + values[i]);
                }
                return parts.Count == 0 ? null : string.Join("; ", parts);
            }
        }
    }
}
