/*
 * Gets Jira session cookies through SAML single sign-on. A Crowd or Okta client produces a SAML
 * response, which is posted to the exchange endpoint, and the resulting JSESSIONID cookie is added
 * to the connection settings. Cookies and their expiry time are kept in shared memory, so
 * connections sharing it reuse one login until it expires.
 */
using EvdeFen.Sql;
using System;

namespace EvdeFen.JIRA {
    class SingleSignonHandler {
        private ActionProperties _properties;

        private NameValueCollection _connectionProps;

        private IDataConnection _dataConnection;

        public SingleSignonHandler(ActionProperties properties, IDataConnection dataConnection, NameValueCollection connectionProps) {
            _properties = properties;
            _dataConnection = dataConnection;
            _connectionProps = connectionProps;
        }

        /// <summary>
        /// Case-insensitive; any provider other than CROWD or OKTA, including null, maps to None.
        /// </summary>
        private static SsoProviderType ParseSsoProvider(string provider) {
            SsoProviderType type;
            if (StringHelper.StringInsensitiveEquals(provider, "CROWD")) {
                type = SsoProviderType.Crowd;
            } else if (StringHelper.StringInsensitiveEquals(provider, "OKTA")) {
                type = SsoProviderType.Okta;
            } else {
                type = SsoProviderType.None;
            }
            return type;
        }

        public void Handle() {
            var generalMem = ((SqlConnectionBase)_dataConnection).GetSharedMemory();
            var type = ParseSsoProvider(_connectionProps.Get("SSOProvider"));

            var samlResponseCookies = (CollectionHelper)Cache.Get(generalMem, "Cookies");
            // A refresh is needed when no cookies are cached, or, for Crowd and Okta, when a
            // stored expiry time has passed.
            bool needsRefresh = samlResponseCookies == null;

            if (type != SsoProviderType.None && Cache.Get(generalMem, "SSOCookieExpireDateTime") != null) {
                var currentDateTime = DateTimeHelper.Now();
                var ssoCookieExpireDateTime = (DateTimeHelper)Cache.Get(generalMem, "SSOCookieExpireDateTime");
                if (currentDateTime.CompareTo(ssoCookieExpireDateTime) > 0) {
                    needsRefresh = true;
                }
            }

            if (needsRefresh) {
                samlResponseCookies = new CollectionHelper();

                String samlResponse = "";

                if (type == SsoProviderType.Crowd) {
                    var crowdClient = new CrowdClient(_connectionProps, _properties);
                    samlResponse = crowdClient.GetSamlResponse(_properties);
                    CopyCollection(samlResponseCookies, crowdClient.GetCookies());

                    // Crowd's expiry is derived from the session timeout the client reports; Okta
                    // supplies its expiry directly.
                    var expireDateTime = DateTimeHelper.Add(crowdClient.GetSessionTimeout(), true);
                    Cache.Set(generalMem, "SSOCookieExpireDateTime", expireDateTime);
                } else if (type == SsoProviderType.Okta) {
                    var oktaClient = new OktaClient((SqlConnectionBase)_dataConnection);
                    samlResponse = oktaClient.GetSamlResponse(_properties);

                    Cache.Set(generalMem, "SSOCookieExpireDateTime", oktaClient.GetCookieExpireDateTime());
                }

                // Exchange cookies are copied after the Crowd client's, so a cookie with the same
                // name takes the exchange's value. For provider None the exchange is still posted,
                // with an empty SAMLResponse.
                var responseCookies = GetResponseCookies(_connectionProps, samlResponse);
                CopyCollection(samlResponseCookies, responseCookies);

                Cache.Set(generalMem, "Cookies", samlResponseCookies);
            }

            ApplySamlResponseCookies(samlResponseCookies);
        }

        /// <summary>
        /// Only JSESSIONID is added, as a cookiename entry followed by its cookievalue. Other
        /// cached cookies are kept but not sent.
        /// </summary>
        private void ApplySamlResponseCookies(CollectionHelper cookies) {
            KeyEnumerator keys = cookies.ForwardKeys();

            while (keys.HasMoreElements()) {
                var cookieName = keys.NextElement().ToString();
                string cookieValue = (string)cookies.Get(cookieName);
                if (String.Equals(@"JSESSIONID", cookieName)) {
                    _connectionProps.AddWithoutName(@"cookiename", cookieName);
                    _connectionProps.AddWithoutName(@"cookievalue", cookieValue);
                }
            }
        }

        /// <summary>
        /// Copies every key, overwriting entries in dest that have the same name.
        /// </summary>
        private void CopyCollection(CollectionHelper dest, CollectionHelper src) {
            KeyEnumerator keys = src.ForwardKeys();

            while (keys.HasMoreElements()) {
                string cookieKey = keys.NextElement().ToString();
                string cookieValue = (string)src.Get(cookieKey);

                dest.Set(cookieKey, cookieValue);
            }
        }

        /// <summary>
        /// Posts the SAML response as a form field to SSOExchangeUrl, or to the ACSUrl setting when
        /// that property is empty. Redirects are not followed. A 302 reported through an
        /// EvdeFenException counts as success, and its response cookies are returned. Any other
        /// failure is rethrown, and a call that does not throw yields an empty collection.
        /// </summary>
        private CollectionHelper GetResponseCookies(NameValueCollection _connectionProps, string samlResponse) {
            HttpRequestSettings request = new HttpRequestSettings(_connectionProps);
            request.SetUri(StringHelper.Coalesce(_dataConnection.GetConnectionProperty("SSOExchangeUrl"), _connectionProps.Get("ACSUrl")));
            request.SetFollowRedirects(false);
            request.SetAuthorization(null);

            HttpRequest oWr = new HttpRequest(request);
            oWr.SetPostData("SAMLResponse=" + StringHelper.UrlEncode(samlResponse));

            var responseCookies = new CollectionHelper();
            try {
                new HttpUtility().Execute(oWr, "post");
            } catch (EvdeFenException ex) {
                if (oWr.GetStatusCode() == 302) {
                    responseCookies = oWr.GetResponseCookies();
                } else {
                    throw ex;
                }
            }

            return responseCookies;
        }
    }
}
