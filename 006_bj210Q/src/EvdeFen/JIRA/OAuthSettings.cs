using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using EvdeFen.Sql;

namespace EvdeFen.JIRA {
    /// <summary>
    /// One OAuth exchange's state: client id and secret, token and token secret, the signing
    /// certificate, and the extra parameters sent and received.
    /// </summary>
    class OAuthSettings {
        private string _accessToken;
        private string _accessTokenSecret;
        private int _signatureMethod;
        private string _certificateStore;
        private string _certificateStoreType;
        private string _certificatePassword;
        private CollectionHelper _otherParameters = new CollectionHelper();

        internal string ClientId;
        internal string ClientSecret;
        internal string CallbackUrl;
        internal string AuthorizeUrl;
        internal string RequestTokenUrl;
        internal string AccessTokenUrl;
        internal string Verifier;
        /// <summary>The settings the exchange is sent with (its proxy).</summary>
        internal NameValueCollection Settings = new NameValueCollection();

        /// <summary>
        /// Reads the exchange's state from the action's properties. The token secret, signature
        /// method and certificate settings are not read here and stay unset until their setters
        /// run.
        /// </summary>
        public static OAuthSettings Create(ActionProperties props) {
            var settings = new OAuthSettings();
            settings.ClientId = props.Get("OAuthClientId");
            settings.ClientSecret = props.Get("OAuthClientSecret");
            settings.CallbackUrl = props.Get("CallbackURL");
            settings.AuthorizeUrl = props.Get("authorize_url");
            settings.RequestTokenUrl = props.Get("request_token_url");
            settings.AccessTokenUrl = props.Get("access_token_url");
            settings.Verifier = props.Get("OAuthVerifier");
            settings._accessToken = props.Get("OAuthAccessToken");
            settings.Settings = props.GetMetadataInfo();
            return settings;
        }

        public void SetAccessToken(string value) { _accessToken = value; }
        public string GetAccessToken() { return _accessToken; }
        public void SetAccessTokenSecret(string value) { _accessTokenSecret = value; }
        public string GetAccessTokenSecret() { return _accessTokenSecret; }
        public void SetSignatureMethod(int value) { _signatureMethod = value; }
        public void SetCertificateStore(string value) { _certificateStore = value; }
        public void SetCertificateStoreType(string value) { _certificateStoreType = value; }
        public void SetCertificatePassword(string value) { _certificatePassword = value; }
        public CollectionHelper GetOtherParameters() { return _otherParameters; }
        public void SetOtherParameters(CollectionHelper value) { _otherParameters = value; }

        /// <summary>Signature method 1 is RSA-SHA1 with the certificate store's key; 0 is PLAINTEXT.</summary>
        internal string SignatureMethodName { get { return _signatureMethod == 1 ? "RSA-SHA1" : "PLAINTEXT"; } }

        /// <summary>
        /// With PLAINTEXT the signature is the percent-encoded client secret and token secret
        /// joined by "&amp;". A null secret counts as empty, so secret "a b" with no token secret
        /// gives "a%20b&amp;".
        /// </summary>
        internal string Sign(string baseString) {
            // Any method value other than 1 signs as PLAINTEXT, which matches SignatureMethodName.
            if (_signatureMethod != 1) {
                return Uri.EscapeDataString(ClientSecret ?? "") + "&" + Uri.EscapeDataString(_accessTokenSecret ?? "");
            }
            // RSA-SHA1 needs a certificate file. Without one this throws with code "500" before
            // any key is loaded.
            if (string.IsNullOrEmpty(_certificateStore)) {
                throw new EvdeFenException("500", "CertificateStore is required to sign OAuth 1.0 requests.");
            }
            // The store value is read as a certificate file path and loaded again on every call.
            var certificate = new X509Certificate2(_certificateStore, _certificatePassword, X509KeyStorageFlags.Exportable);
            var rsa = (RSACryptoServiceProvider)certificate.PrivateKey;
            // Encoding.ASCII turns each non-ASCII character into '?', so the base string should
            // already be percent-encoded.
            byte[] signature = rsa.SignData(Encoding.ASCII.GetBytes(baseString), new SHA1CryptoServiceProvider());
            return Convert.ToBase64String(signature);
        }
    }
}
