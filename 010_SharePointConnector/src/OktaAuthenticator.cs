/*
 * Signs in to Okta and turns the sign-in into a SAML response. GetSamlResponse first checks the
 * session store for a cached OKTA_SAML_RESPONSE. Otherwise, Authenticate posts the user and
 * password to /api/v1/authn and gets back either a session token or a state token with the
 * enrolled factors. In the MFA case, VerifyFactor posts the pass code for the factor matching
 * MFAType. GetSamlFromEmbedLink then fetches the login URL with the session token and extracts the
 * SAML from the HTML. Every request goes through SendRequest on the one config built by
 * CreateRequestConfig.
 */
using System;
using RSSBus;
using EvdeFen.Sql;

namespace SharePointConnector
{
    internal class OktaAuthenticator : AuthenticatorBase
    {
        private readonly string oktaHost;
        private readonly string apiToken;
        private readonly string loginUrl;
        private readonly string password;
        private readonly string user;
        private readonly ConnectionInfo connection;
        private DateTimeValue sessionExpiry;
        private readonly string mfaType;
        private readonly string mfaPassCode;

        /// <summary>
        /// Resolves the login URL through GetLoginUrl with the OKTA scheme and delegates to the
        /// other constructor, which parses the SSO properties again.
        /// </summary>
        public OktaAuthenticator(ConnectionInfo connection) : this(SsoConfiguration.GetLoginUrl(connection, SsoConfiguration.ParseSsoProperties(connection), AuthSchemeKind.OKTA), connection) { }

        public OktaAuthenticator(string url, ConnectionInfo connection)
        {
            this.connection = connection;
            SsoProperties properties = SsoConfiguration.ParseSsoProperties(connection);

            loginUrl = url;
            if (StringUtil.IsNullOrEmpty(loginUrl))
                throw new RSBException("OKTA", "The SSO Login URL must be specified when using OKTA.");

            // Any exception while deriving oktaHost from the login URL is rethrown as
            // AzureConfigException; oktaHost becomes the host of the authn URL.
            try
            {
                oktaHost = new FileReader((string)loginUrl).l();
            }
            catch (Exception ex)
            {
                throw new AzureConfigException(StringUtil.Td(ex));
            }

            // OktaApiToken takes precedence and APIToken is used only when it is empty; a
            // non-empty token makes SendRequest send an SSWS authorization.
            apiToken = StringUtil.IfEmpty(properties.Lookup("OktaApiToken"), properties.Lookup("APIToken"));

            user = SsoConfiguration.GetUser(connection, properties);
            password = SsoConfiguration.GetPassword(connection, properties);
            // User and password are both required, even when an API token is present.
            if (StringUtil.IsNullOrEmpty(user))
                throw ExceptionFactory.CreateException("OKTA", "User is required when using OKTA authentication scheme!");
            if (StringUtil.IsNullOrEmpty(password))
                throw ExceptionFactory.CreateException("OKTA", "Password is required when using OKTA authentication scheme!");

            mfaType = StringUtil.IfEmpty(properties.Lookup("MFAType"), "OktaVerify");
            mfaPassCode = SsoConfiguration.GetMfaPassCode(connection, properties);
        }

        public string GetSamlResponse(RSSBus.RSBContext context)
        {
            string samlResponse;
            // A non-empty cached value skips the whole sign-in.
            string cached = (string)GetSessionValue(connection.sC(), "OKTA_SAML_RESPONSE");
            if (!StringUtil.IsNullOrEmpty(cached))
                samlResponse = cached;
            else
            {
                HttpRequestConfig config = CreateRequestConfig();

                AuthnResponse authn = Authenticate(config);
                bool usedMfa = false;
                string sessionToken = authn.SessionToken;
                string token;
                // A null session token means Authenticate took the MFA branch, so VerifyFactor
                // must supply one.
                if (sessionToken == null)
                {
                    token = VerifyFactor(config, authn);
                    usedMfa = true;
                }
                else
                    token = sessionToken;

                string saml = StringUtil.Bh(GetSamlFromEmbedLink(config, token, loginUrl));
                // Only a response obtained through MFA is cached, so a plain password sign-in
                // repeats on every call.
                if (usedMfa)
                    SetSessionValue(connection.sC(), "OKTA_SAML_RESPONSE", saml);
                samlResponse = saml;
            }
            return samlResponse;
        }

        /// <summary>
        /// Returns null when store.jp gives null; an object of another type under the key makes the
        /// cast throw InvalidCastException.
        /// </summary>
        private static object GetSessionValue(SessionStore store, string key)
        {
            SessionValue entry = (SessionValue)store.jp(key);
            object value;
            if (entry != null)
                value = entry.Value;
            else
                value = null;
            return value;
        }

        /// <summary>
        /// Reuses an existing entry for the key when there is one, replaces its Value and passes it
        /// to store.Af under the same key.
        /// </summary>
        private static void SetSessionValue(SessionStore store, string key, object value)
        {
            SessionValue entry = (SessionValue)store.jp(key);
            if (entry == null)
                entry = new SessionValue();
            entry.Value = value;
            store.Af(key, entry);
        }

        /// <summary>
        /// User and password are embedded with JsonConvert.ToString, which quotes and escapes them
        /// as JSON strings.
        /// </summary>
        private AuthnResponse Authenticate(HttpRequestConfig config)
        {
            string url = "https://" + oktaHost + "/api/v1/authn";
            AuthnResponse response = null;
            string body = SendRequest(url, "{\"username\": " + Newtonsoft.Json.JsonConvert.ToString(user) + ",\"password\": " + Newtonsoft.Json.JsonConvert.ToString(password) + ",\"options\": {\"multiOptionalFactorEnroll\": true,\"warnBeforePasswordExpired\": true}}", "POST", config);
            JsonReaderWrapper reader = new JsonReaderWrapper();
            reader.SetTrackComments(true);
            reader.SetKeyName(body);
            reader.MoveNext();
            // Any exception while reading sessionToken or expiresAt falls through the empty catch
            // to the MFA branch. Otherwise, a non-empty expiresAt is parsed into sessionExpiry,
            // and a response holding only the session token is returned.
            try
            {
                reader.SetInput("/json/sessionToken");
                string sessionToken = StringUtil.Jv(reader.GetStringContent(), true);
                reader.SetInput("/json/expiresAt");
                if (!StringUtil.IsNullOrEmpty(StringUtil.Jv(reader.GetStringContent(), true)))
                    sessionExpiry = DateTimeValue.D(StringUtil.Jv(reader.GetStringContent(), true));
                return new AuthnResponse(null, sessionToken);
            }
            catch (Exception)
            {
            }

            reader.SetInput("/json/stateToken");
            string stateToken = StringUtil.Jv(reader.GetStringContent(), true);
            reader.SetInput("/json/_embedded/factors");
            int count = reader.GetChildCount();
            // An MFA reply that lists no factors cannot go on, so it fails here.
            if (count == 0)
                throw new RSBException("[OKTA MFA Login]", "No factor is enrolled in OKTA.");

            response = new AuthnResponse(stateToken, null);
            // Factor paths are 1-based, so with three factors the loop reads [1], [2] and [3] and
            // collects them in reply order.
            for (int i = 1; i <= count; i++)
            {
                reader.SetInput("/json/_embedded/factors/[" + i + "]/provider");
                string provider = StringUtil.Jv(reader.GetStringContent(), true);
                reader.SetInput("/json/_embedded/factors/[" + i + "]/factorType");
                string factorType = StringUtil.Jv(reader.GetStringContent(), true);
                reader.SetInput("/json/_embedded/factors/[" + i + "]/_links/verify/href");
                string verifyUrl = StringUtil.Jv(reader.GetStringContent(), true);
                response.Factors.Add(new MfaFactor(provider, factorType, verifyUrl));
            }
            return response;
        }

        private string VerifyFactor(HttpRequestConfig config, AuthnResponse authn)
        {
            string sessionToken = null;
            // An MFAType with no matching enrolled factor fails before any request is sent.
            MfaFactor factor = FindFactor(authn);
            if (factor == null)
                throw new RSBException("[OKTA MFA Login]", "Unable to find the specified MFAType:" + mfaType);

            string body = "";
            try
            {
                body = SendRequest(factor.VerifyUrl, "{\"stateToken\" : \"" + authn.StateToken + "\",\"passCode\" : \"" + mfaPassCode + "\"}", "POST", config);
            } catch (RSBException ex)
            {
                // A failure whose message contains E0000068 is retried once with an empty
                // passCode; any other RSBException is rethrown.
                if (ex.GetMessage().Contains("E0000068"))
                    body = SendRequest(factor.VerifyUrl, "{\"stateToken\" : \"" + authn.StateToken + "\",\"passCode\" : \"\"}", "POST", config);
                else
                    throw ex;
            }
            
            JsonReaderWrapper reader = new JsonReaderWrapper();
            try
            {
                reader.SetTrackComments(true);
                reader.SetKeyName(body);
                reader.MoveNext();
                // A status of MFA_CHALLENGE raises an error asking the user to reconnect with
                // MFAPassCode; otherwise sessionToken is read when present.
                if (reader.HasProperty("/json/status"))
                {
                    string status = StringUtil.Jv(reader.GetStringContent(), true);
                    if (StringUtil.EqualsIgnoreCase(status, "MFA_CHALLENGE"))
                        throw ExceptionFactory.CreateException("[OKTA MFA Login]", "MFA challenge initiated. We could not retrieve an access token, but we have executed a request for your MFA code. Please check your MFA device, extract the pass code and re-initiate the connection with pass code provided via MFAPassCode connection property.");
                    if (reader.HasProperty("/json/sessionToken"))
                        sessionToken = StringUtil.Jv(reader.GetStringContent(), true);
                }
                // A reply without a status, or without a session token, ends here as a failed
                // challenge.
                if (StringUtil.IsNullOrEmpty(sessionToken))
                    throw new RSBException("[OKTA MFA Login]", "Unable to initiate MFA challenge.");
            }
            finally
            {
                // The reader is disposed in finally, so it is released even when either error
                // above is thrown.
                reader.Dispose();
            }

            return sessionToken;
        }

        /// <summary>
        /// Sends a GET to {url}?sessionToken={token} with no body and hands the HTML reply to
        /// ExtractSamlFromHtml, which throws when it finds no SAMLResponse input.
        /// </summary>
        private string GetSamlFromEmbedLink(HttpRequestConfig config, string sessionToken, string url)
        {
            string format = "{0}?sessionToken={1}";
            string saml = SsoConfiguration.ExtractSamlFromHtml(SendRequest(StringUtil.Format(format, url, sessionToken), null, "GET", config));
            return saml;
        }

        /// <summary>
        /// Points the shared config at url and sets the auth scheme to None before each call.
        /// </summary>
        private string SendRequest(string url, string body, string method, HttpRequestConfig config)
        {
            config.SetUrl(url);
            config.SetAuthScheme("None");

            if (!StringUtil.IsNullOrEmpty(apiToken))
                config.SetAuthentication("SSWS " + apiToken);

            HttpExecution execution = new HttpExecution(config, true);

            // A null or empty body, as for the embed-link GET, attaches nothing and leaves the
            // content type as it was.
            if (!StringUtil.IsNullOrEmpty(body))
            {
                execution.v(body);
                config.SetContentType("application/json");
            }

            try
            {
                return new HttpCommandRunner().Send(execution, method);
            }
            finally
            {
                // Exceptions from L are discarded, so they cannot replace the response or the
                // request's own exception.
                try { execution.L(); }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Maps MFAType, ignoring case: OktaVerify gives token:software:totp with OKTA,
        /// GoogleAuthenticator the same type with GOOGLE, Email gives email with OKTA, and SMS
        /// gives sms with OKTA. Any other value leaves both empty. The first enrolled factor
        /// matching both, ignoring case, is returned, or null if none matches.
        /// </summary>
        private MfaFactor FindFactor(AuthnResponse authn)
        {
            string factorType = "";
            string provider = "";
            if (StringUtil.EqualsIgnoreCase(mfaType, "OktaVerify"))
            {
                factorType = "token:software:totp";
                provider = "OKTA";
            }
            else if (StringUtil.EqualsIgnoreCase(mfaType, "GoogleAuthenticator"))
            {
                factorType = "token:software:totp";
                provider = "GOOGLE";
            }
            else if (StringUtil.EqualsIgnoreCase(mfaType, "Email"))
            {
                factorType = "email";
                provider = "OKTA";
            }
            else if (StringUtil.EqualsIgnoreCase(mfaType, "SMS"))
            {
                factorType = "sms";
                provider = "OKTA";
            }

            for (int i = 0; i < authn.Factors.QG(); i++)
            {
                MfaFactor factor = authn.Factors.Cf(i);
                if (StringUtil.EqualsIgnoreCase(factorType, factor.FactorType) && StringUtil.EqualsIgnoreCase(factor.Provider, provider))
                    return factor;
            }

            return null;
        }

        /// <summary>
        /// Okta error replies are read from /json/errorSummary and /json/errorCode, and the four
        /// token and session names are passed to StringUtil.Jk with both sensitive collections.
        /// </summary>
        private HttpRequestConfig CreateRequestConfig()
        {
            HttpRequestConfig config = TableLookup.UB(connection);
            StringMap<string, string[]> rules = new StringMap<string, string[]>();
            rules.Wu("errormessagepath", new string[] { "/json/errorSummary" });
            rules.Wu("errorcodepath", new string[] { "/json/errorCode" });
            config.ApplyRetryRulesFromMap(rules);
            string[] sensitive = new string[4] { "sessionToken", "JSESSIONID", "stateToken", "X-UserToken" };
            StringUtil.Jk(config.GetSensitiveResponseAttributes(), sensitive);
            StringUtil.Jk(config.GetSensitiveUrlParams(), sensitive);
            config.SetEncodingSensitivePostData(true);
            config.SetEncodingSensitiveAttributes(true);
            return config;
        }

        /// <summary>
        /// Authenticate builds it either with only SessionToken or, for MFA, with StateToken plus
        /// the collected Factors.
        /// </summary>
        internal sealed class AuthnResponse
        {
            public readonly string SessionToken;
            public readonly string StateToken;
            public StringList<MfaFactor> Factors;
            public AuthnResponse(string stateToken, string sessionToken)
            {
                StateToken = stateToken;
                SessionToken = sessionToken;
                Factors = new StringList<MfaFactor>();
            }
        }

        internal sealed class MfaFactor
        {
            public readonly string Provider;
            public readonly string FactorType;
            public readonly string VerifyUrl;
            public MfaFactor(string provider, string factorType, string verifyUrl)
            {
                Provider = provider;
                FactorType = factorType;
                VerifyUrl = verifyUrl;
            }
        }

        /// <summary>
        /// Entry kept in the session store to hold the cached SAML response; Reset clears the held
        /// value.
        /// </summary>
        private sealed class SessionValue : IDirectoryStore
        {
            public object Value;

            public void Reset() { Value = null; }
        }
    }
}
