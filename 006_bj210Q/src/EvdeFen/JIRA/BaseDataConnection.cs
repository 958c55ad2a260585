/*
 * Turns a Jira connection's properties into the settings collection used for its HTTP requests.
 * The constructor picks one authentication mode from the properties that are filled in and copies
 * the required url. It then decides whether the site is cloud-hosted and caches that answer in the
 * connection's shared memory. PreEngineInitialize obtains session cookies for the SSO and LDAP
 * modes, and PostEngineInitialize copies the credentials and endpoints for the chosen mode. Both
 * read the mode and cloud flag fixed by the constructor, and a non-empty value already in the
 * settings wins over the connection property when values are copied.
 */
using EvdeFen.Sql;
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Linq;
using System.Security.Cryptography;

namespace EvdeFen.JIRA {
    class BaseDataConnection {
        private enum ConnectionMode {
            OAuth2,
            OAuth1,
            Basic,
            LDAPAndOnPremises,
            Cookies
        }

        private IDataConnection _connection;
        private ActionProperties _properties;
        private NameValueCollection _settings;
        private ConnectionMode _connectionMode;
        /// <summary>
        /// Filled by SetIsCloudInstance from the API probe, the shared-memory cache or the url
        /// guess.
        /// </summary>
        private bool _isCloudInstance;

        public BaseDataConnection(ActionProperties properties, IDataConnection connection, NameValueCollection settings) {
            _connection = connection;
            _properties = properties;
            _settings = settings;
            // The mode must be known before SetIsCloudInstance runs, because the serverInfo probe
            // adds Basic credentials only in LDAPAndOnPremises mode.
            _connectionMode = DetermineConnectionMode();

            // The url is required, and a missing value throws "url connection property is
            // required.". The second true strips one trailing slash. It must be in the settings
            // before SetIsCloudInstance reads it.
            AddConnectionProperty("url", true, true);

            SetIsCloudInstance();
        }

        /// <summary>
        /// Strips at most one slash: a value ending in "/" loses that character, while one ending
        /// in "//" still ends in "/".
        /// </summary>
        private static string RemoveTrailingSlashes(string url) {
            string newurl;
            if (url.EndsWith("/")) {
                newurl = TextHelper.Substring(url, 0, url.Length - 1);
            } else {
                newurl = url;
            }

            return newurl;
        }

        /// <summary>
        /// A null validValues accepts anything. Otherwise the value is compared case-insensitively
        /// with each comma-separated entry. For "1.0,2.0", the value "2.0" passes and "3" throws
        /// error 500 naming the property.
        /// </summary>
        private static void ValidateValueForProperties(string name, string value, string validValues) {
            if (validValues != null) {

                var foundValue = false;

                string[] parts = StringHelper.Split(validValues, ",");
                foreach (var p in parts) {
                    foundValue = foundValue || StringHelper.StringInsensitiveEquals(p, value);
                }
                if (!foundValue) {
                    string argFormat = "The specified value: [{0}] is not valid for property: [{1}].";
                    string[] args = new string[2];
                    args[0] = value;
                    args[1] = name;
                    throw SqlException.Create("500", argFormat, args);
                }
            }
        }

        /// <summary>
        /// Only the two cookie-based modes do work here. LDAP is refused for cloud sites with a 401
        /// before any login request is sent.
        /// </summary>
        public void PreEngineInitialize() {
            if (_connectionMode == ConnectionMode.Cookies) {
                AddSsoCookiesToConnection();
            } else if (_connectionMode == ConnectionMode.LDAPAndOnPremises) {
                if (_isCloudInstance) {
                    throw ValidationExceptionType.ForColumn("401", "AuthScheme=LDAP is only supported for On-Premise instances.");
                }

                GetLDAPCookies();
            }
        }

        public void PostEngineInitialize() {
            // OAuthVersion may only be 1.0 or 2.0. The other properties here are optional and are
            // copied only when set.
            AddConnectionProperty("OAuthVersion", false, false, "1.0,2.0");
            AddConnectionProperty("UseClientSidePaging", false, false);
            AddConnectionProperty("UseSimpleNames", false, false);
            AddConnectionProperty("_userconnection", false, false);
            AddConnectionProperty("IncludeCustomFields", false, false);
            string url = _settings.Get(@"url");

            if (_connectionMode == ConnectionMode.Basic) {
                AddBasicAuthProperties();
            } else if (_connectionMode == ConnectionMode.OAuth1) {
                AddOAuth1Properties(url);
            } else if (_connectionMode == ConnectionMode.OAuth2) {
                AddOAuth2Properties();
            } else if (_connectionMode == ConnectionMode.Cookies) {
                AddCookiesProperties();
            } else if (_connectionMode == ConnectionMode.LDAPAndOnPremises) {
                AddLDAPProperties();
            } else {
                throw ValidationExceptionType.ForColumn("500", "Missing credentials for authentication. Please specify User and ApiToken for basic authentication or OAuthClientId and Certificate Location for OAuth1 authentication.");
            }
        }

        /// <summary>
        /// On-premises LDAP is sent as Basic credentials, so both user and password are required.
        /// </summary>
        private void AddLDAPProperties() {
            _settings.Set("authscheme", "Basic");
            AddConnectionProperty("user", true, false);
            AddConnectionProperty("password", true, false);
        }

        /// <summary>
        /// On cloud sites the ApiToken becomes the Basic password, and a missing token throws error
        /// 500. On-premises sites require the password property instead.
        /// </summary>
        private void AddBasicAuthProperties() {
            _settings.Set("authscheme", "Basic");
            AddConnectionProperty("user", true, false);

            if (_isCloudInstance) {
                var apiToken = _connection.GetConnectionProperty("ApiToken");
                if (!String.IsNullOrEmpty(apiToken)) {
                    _settings.Set("password", apiToken);
                } else {
                    throw SqlException.Create("500", "To authenticate with Atlassian Basic Auth: User and APIToken properties are required.");
                }
            } else {
                AddConnectionProperty("password", true, false);
            }
        }

        /// <summary>
        /// An explicit cloudId connection property wins; otherwise the value stored under
        /// _persist_cloudId is used. The authorize and token endpoints are fixed Atlassian
        /// addresses, not derived from the site url.
        /// </summary>
        private void AddOAuth2Properties() {
            string cloudId;
            if (!String.IsNullOrEmpty(_connection.GetConnectionProperty("cloudId"))) {
                AddConnectionProperty("cloudId", false, false);
            } else {
                cloudId = _connection.GetConnectionProperty("_persist_cloudId");
                if (!String.IsNullOrEmpty(cloudId)) {
                    _settings.Set("cloudId", cloudId);
                }
            }

            OAuthHelper.AddCommonOAuth2Properties(_connection, _settings, null, null);
            _settings.Set("authorize_url", "https://auth.atlassian.com/authorize");
            _settings.Set("access_token_url", "https://auth.atlassian.com/oauth/token");
        }

        /// <summary>
        /// The three OAuth 1.0 endpoints are paths appended to the site url, which already lost its
        /// trailing slash in the constructor. CertificatePassword is read from the
        /// CertificateStorePassword connection property.
        /// </summary>
        private void AddOAuth1Properties(string url) {
            AddConnectionProperty("CertificateStore", true, false);
            AddConnectionProperty("CertificateStoreType", true, false);
            AddConnectionProperty("CertificateSubject", false, false);
            AddConnectionProperty("CertificatePassword", "CertificateStorePassword", false, false, null);

            OAuthHelper.AddCommonOAuth1Properties(_connection, _settings, null, null);

            _settings.Set("authorize_url", url + @"/plugins/servlet/oauth/authorize");
            _settings.Set("request_token_url", url + @"/plugins/servlet/oauth/request-token");
            _settings.Set("access_token_url", url + @"/plugins/servlet/oauth/access-token");
        }

        /// <summary>
        /// For the OKTA or CROWD auth schemes, usesso is forced on and the SSO provider and
        /// credentials are taken from authscheme, user and password. Otherwise the explicit SSO
        /// properties are copied when present.
        /// </summary>
        private void AddCookiesProperties() {
            string authScheme = _connection.GetConnectionProperty("authscheme");
            var ssoProvidersRequired = StringHelper.StringInsensitiveEquals(authScheme, "OKTA")
                || StringHelper.StringInsensitiveEquals(authScheme, "CROWD");
            if (ssoProvidersRequired) {
                _settings.Set("usesso", "true");
                AddConnectionProperty("SSOProvider", "authscheme", false, false, null);
                AddConnectionProperty("SSOUser", "user", false, false, null);
                AddConnectionProperty("SSOPassword", "password", false, false, null);
            } else {
                AddConnectionProperty("usesso", false, false);
                AddConnectionProperty("SSOProvider", false, false);
                AddConnectionProperty("SSOUser", false, false);
                AddConnectionProperty("SSOPassword", false, false);
            }

            AddConnectionProperty("SSOLoginUrl", false, false);
            AddConnectionProperty("SSOExchangeUrl", false, false);
            AddConnectionProperty("SamlInstant", false, false);

            // SSOProperties is parsed into key/value pairs, and each pair overwrites the setting
            // of the same name. Any exception while parsing or copying is ignored, so pairs copied
            // before it remain.
            try {
                CollectionHelper ssoProperties = PropertyParser.Parse(_connection.GetConnectionProperty("SSOProperties"));
                var keys = ssoProperties.ForwardKeys();
                while (keys.HasMoreElements()) {
                    var key = (string)keys.NextElement();
                    var val = (string)ssoProperties.Get(key);
                    _settings.Set(key, val);
                }
            } catch { }
        }

        /// <summary>
        /// JSESSIONID is appended to the comma-separated sensitive URL parameter and response
        /// attribute lists before the handler runs.
        /// </summary>
        private void AddSsoCookiesToConnection() {
            string sensitiveParams = _settings.Get("sensitiveurlparams");
            _settings.Set("sensitiveurlparams", sensitiveParams + ",JSESSIONID");
            string sensitiveAttrs = _settings.Get("sensitiveresponseattributes");
            _settings.Set("sensitiveresponseattributes", sensitiveAttrs + ",JSESSIONID");
            SingleSignonHandler ssoHandler = new SingleSignonHandler(_properties, _connection, _settings);
            ssoHandler.Handle();
        }

        /// <summary>
        /// Each cookie becomes a cookiename entry followed by its cookievalue entry, so the two
        /// repeated lists stay aligned by position.
        /// </summary>
        private void AddManagerCookiesToConnection(CollectionHelper cookies) {
            KeyEnumerator keys = cookies.ForwardKeys();

            while (keys.HasMoreElements()) {
                string cookieName = keys.NextElement().ToString();
                string cookieValue = (string)cookies.Get(cookieName);
                _settings.AddWithoutName(@"cookiename", cookieName);
                _settings.AddWithoutName(@"cookievalue", cookieValue);
            }
        }

        /// <summary>
        /// Login cookies are shared through shared memory under "Cookies", and the login endpoint
        /// is called only on a miss. The POST sends the credentials both as a Basic header and as
        /// form fields, with null values sent as empty strings, and redirects are not followed.
        /// IsLDAP is set whether the cookies came from the cache or not.
        /// </summary>
        private void GetLDAPCookies() {
            SharedMemory helperMem = ((SqlConnectionBase)_connection).GetSharedMemory();
            CollectionHelper cookies = (CollectionHelper)Cache.Get(helperMem, "Cookies");
            if (cookies == null) {
                string user = _connection.GetConnectionProperty("user");
                string password = _connection.GetConnectionProperty("password");
                string authHeader = "Basic " + StringHelper.Encode(user + ":" + password);

                HttpRequestSettings req = new HttpRequestSettings(_settings);
                req.SetUri(_settings.Get(@"Url") + @"/rest/gadget/1.0/login");
                req.SetFollowRedirects(false);
                req.SetAuthorization(authHeader);
                req.SetKeepCacheValueUpdated(true);
                req.GetCacheProperties().Add(@"os_password");
                req.GetCacheProperties().Add(@"JSESSIONID");

                HttpRequest httpReq = new HttpRequest(req);
                httpReq.SetPostData("os_username=" + Uri.EscapeDataString(user ?? "") + "&os_password=" + Uri.EscapeDataString(password ?? ""));
                new HttpLoginUtility().Execute(httpReq, "post");
                cookies = httpReq.GetResponseCookies();
                Cache.Set(helperMem, "Cookies", cookies);
            }
            _settings.Set(@"IsLDAP", "true");
            AddManagerCookiesToConnection(cookies);
        }

        /// <summary>
        /// An OKTA or CROWD auth scheme, or usesso=true, selects Cookies. Otherwise, a user with a
        /// password or ApiToken selects LDAPAndOnPremises when authscheme is LDAP, and Basic
        /// otherwise. Failing that, an oauthclientid with OAuthVersion 1.0 selects OAuth1, and
        /// every other case, including no credentials, stays OAuth2. For example, authscheme=LDAP
        /// with a user but no password or token reaches the OAuth branch.
        /// </summary>
        private ConnectionMode DetermineConnectionMode() {
            var connectMode = ConnectionMode.OAuth2;
            string authScheme = _connection.GetConnectionProperty("authscheme");

            if (StringHelper.StringInsensitiveEquals(authScheme, "OKTA")
                || StringHelper.StringInsensitiveEquals(authScheme, "CROWD")
                || StringHelper.ConvertToBoolean(_connection.GetConnectionProperty("usesso"), false)) {
                connectMode = ConnectionMode.Cookies;
            } else if (!String.IsNullOrEmpty(_connection.GetConnectionProperty("user"))
                       && (!String.IsNullOrEmpty(_connection.GetConnectionProperty("password"))
                           || !String.IsNullOrEmpty(_connection.GetConnectionProperty("ApiToken")))) {
                connectMode = StringHelper.StringInsensitiveEquals(authScheme, "LDAP")
                    ? ConnectionMode.LDAPAndOnPremises
                    : ConnectionMode.Basic;
            } else {
                var oauthclientid = _connection.GetConnectionProperty("oauthclientid");
                if (!String.IsNullOrEmpty(oauthclientid)) {
                    var isOAuth1 = StringHelper.StringInsensitiveEquals(_connection.GetConnectionProperty("OAuthVersion"), "1.0");
                    connectMode = isOAuth1 ? ConnectionMode.OAuth1 : ConnectionMode.OAuth2;
                }
            }

            return connectMode;
        }

        /// <summary>
        /// The answer is computed once per shared memory and reused by later connections. When
        /// __OfflineTest is true, the API probe runs only if DetectCloudInstanceUsingAPI is also
        /// true. A skipped or inconclusive probe falls back to GuessIsCloudInstance.
        /// </summary>
        private void SetIsCloudInstance() {
            SharedMemory helperMem = ((SqlConnectionBase)_connection).GetSharedMemory();
            var urlChecked = (bool?)Cache.Get(helperMem, "IsCloudInstance");
            if (urlChecked == null) {
                var checkUrlContent = true;

                if (StringHelper.ConvertToBoolean(_connection.GetConnectionProperty("__OfflineTest"), false)) {
                    checkUrlContent = StringHelper.ConvertToBoolean(_connection.GetConnectionProperty("DetectCloudInstanceUsingAPI"), false);
                }

                if (checkUrlContent) {
                    urlChecked = CheckIfUrlExistsForCloudInstance();
                }

                if (urlChecked == null) {
                    urlChecked = GuessIsCloudInstance();
                }

                Cache.Set(helperMem, "IsCloudInstance", urlChecked);
            }

            _settings.Set("IsCloudInstance", urlChecked == true ? "true" : "false");
            _isCloudInstance = (bool)urlChecked;
        }

        /// <summary>
        /// Lowercases the url and tests substrings: a url containing ".atlassian.net",
        /// ".atlassian.com" or ".jira.com" counts as cloud. The result is never null.
        /// </summary>
        private bool? GuessIsCloudInstance() {
            var url = _settings.Get(@"url").ToLower();
            bool? guessIsCloud = url.Contains(".atlassian.net") || url.Contains(".atlassian.com") || url.Contains(".jira.com");
            return guessIsCloud;
        }

        /// <summary>
        /// Queries serverInfo and treats deploymentType CLOUD, in any letter case, as cloud. It
        /// returns null when the response does not have exactly one row or an EvdeFenException is
        /// thrown, which sends the caller to the url guess.
        /// </summary>
        private bool? CheckIfUrlExistsForCloudInstance() {
            bool? isCloud = null;

            try {
                var url = _settings.Get(@"url");
                HttpRequestSettings request = new HttpRequestSettings(_settings);
                request.SetUri(url + "/rest/api/2/serverInfo");
                if (_connectionMode == ConnectionMode.LDAPAndOnPremises) {
                    var user = _connection.GetConnectionProperty("user");
                    var password = _connection.GetConnectionProperty("password");
                    request.SetAuthorization("Basic " + StringHelper.Encode(user + ":" + password));
                }

                HttpRequest wr = new HttpRequest(request);
                HttpUtility httpUtility = new HttpUtility();
                var response = httpUtility.ExecuteRequest(wr);

                var resultSet = new JiraResultSet(_properties);
                resultSet.Initialize(null, "/json", true);
                resultSet.Load(response);
                var rows = resultSet.GetRows();

                if (rows.Size() == 1) {
                    isCloud = StringHelper.StringInsensitiveEquals(rows.Get(0).Get("deploymentType"), "CLOUD");
                }
            } catch (EvdeFenException) { }
            return isCloud;
        }

        void AddConnectionProperty(string property, bool required, bool useDefaultAlways) {
            AddConnectionProperty(property, required, useDefaultAlways, null);
        }

        void AddConnectionProperty(string property, bool required, bool useDefaultAlways, string validValues) {
            AddConnectionProperty(property, property, required, useDefaultAlways, validValues);
        }

        /// <summary>
        /// Reads connProperty from the connection and stores it in the settings under property,
        /// keeping any non-empty setting already there; that value is still validated.
        /// useDefaultAlways only controls trailing-slash removal. An empty connection property
        /// throws error 500 when required and is otherwise skipped, leaving the settings untouched.
        /// </summary>
        void AddConnectionProperty(string property, string connProperty, bool required, bool useDefaultAlways, string validValues) {
            if (!String.IsNullOrEmpty(_connection.GetConnectionProperty(connProperty))) {
                var propertyValue = String.IsNullOrEmpty(_settings.Get(property))
                    ? _connection.GetConnectionProperty(connProperty)
                    : _settings.Get(property);
                if (useDefaultAlways) {
                    propertyValue = RemoveTrailingSlashes(propertyValue);
                }

                ValidateValueForProperties(connProperty, propertyValue, validValues);
                _settings.Set(property, propertyValue);
            } else {
                if (required) {
                    string argFormat = "{0} connection property is required.";
                    string[] args = new string[1];
                    args[0] = connProperty;
                    throw SqlException.Create("500", argFormat, args);
                }
            }
        }
    }
}
