/*
 * Gets a SAML assertion from PingFederate with a WS-Trust Issue request. The constructor gathers
 * the login URL, user, password, scheme and optional SSL client certificate settings from the SSO
 * properties and the connection. GetSamlAssertion fills a SOAP envelope, configures the request
 * and sends it through SendSoapRequest. It returns the BinarySecurityToken text from the reply.
 * Failures become RSBException, carrying the SOAP fault code and reason when the reply has them.
 */
using System;
using EvdeFen.Sql;
using RSSBus;

namespace SharePointConnector
{
    internal class PingFederateAuthenticator : AuthenticatorBase
    {
        readonly string loginUrl;
        readonly string user;
        readonly string password;
        readonly string endpoint;
        readonly ConnectionInfo connection;
        readonly string scheme;
        readonly string sslClientCert;
        readonly string sslClientCertType;
        readonly string sslClientCertSubject;
        readonly string sslClientCertPassword;

        public PingFederateAuthenticator(ConnectionInfo connection, string endpoint)
        {
            this.connection = connection;
            this.endpoint = endpoint;
            SsoProperties properties = SsoConfiguration.ParseSsoProperties(connection);
            loginUrl = SsoConfiguration.GetLoginUrl(connection, properties, AuthSchemeKind.PingFederate);
            scheme = StringUtil.IfEmpty(properties.Lookup(""), properties.Lookup("IdPSystemScheme"));
            // Each certificate setting is looked up by its plain name first and falls back to the
            // IdPSystem-prefixed name.
            sslClientCert = StringUtil.IfEmpty(properties.Lookup("SSLClientCert"), properties.Lookup("IdPSystemSSLClientCert"));
            sslClientCertType = StringUtil.IfEmpty(properties.Lookup("SSLClientCertType"), properties.Lookup("IdPSystemSSLClientCertType"));
            sslClientCertSubject = StringUtil.IfEmpty(properties.Lookup("SSLClientCertSubject"), properties.Lookup("IdPSystemSSLClientCertSubject"));
            sslClientCertPassword = StringUtil.IfEmpty(properties.Lookup("SSLClientCertPassword"), properties.Lookup("IdPSystemSSLClientCertPassword"));
            user = SsoConfiguration.GetUser(connection, properties);
            password = SsoConfiguration.GetPassword(connection, properties);
        }

        public string GetSamlAssertion(RSSBus.RSBContext context)
        {
            string tokenType = "urn:oasis:names:tc:SAML:2.0:profiles:SSO:browser";
            string[] timestamps = CreateTimestamps();
            // When HTTPTestFile is set, fixed timestamps and a fixed message ID replace the live
            // values, so the request text is identical on every run.
            bool useLiveValues = StringUtil.IsNullOrEmpty((string)connection.GetConnectionProperty("HTTPTestFile"));
            // Placeholders: {0} and {1} are the created and expiry times, each followed by a
            // literal Z; {2} and {3} are the escaped user and password; {4} and {6} are the
            // endpoint as the AppliesTo address and the To header; {5} is the message ID; {7} is
            // the token type. Any literal brace added here must be doubled, or string.Format
            // throws FormatException.
            string text = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:wsa=\"http://www.w3.org/2005/08/addressing\">\n  <soap:Header>\n    <wsa:Action xmlns:wsu=\"http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd\" wsu:Id=\"iF2x9uA9W1rO8zVxnV_6X4bWGckk\">http://docs.oasis-open.org/ws-sx/ws-trust/200512/RST/Issue</wsa:Action>\n    <wsa:MessageID>urn:uuid:{5}</wsa:MessageID>\n    <wsa:To soap:mustUnderstand=\"1\">{6}</wsa:To>\n    <wsse:Security xmlns:wsse=\"http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd\" soap:mustUnderstand=\"1\">\n      <wsu:Timestamp xmlns:wsu=\"http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd\" wsu:Id=\"iHHqo9RfGQqZXBhuXUxTZGZoEvlc\">\n        <wsu:Created>{0}Z</wsu:Created>\n        <wsu:Expires>{1}Z</wsu:Expires>\n      </wsu:Timestamp>\n      <wsse:UsernameToken xmlns:wsu=\"http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd\" wsu:Id=\"iA7TPCWEdE5l38Q0z1SNSU8z_zSg\">\n        <wsse:Username>{2}</wsse:Username>\n        <wsse:Password Type=\"http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-username-token-profile-1.0#PasswordText\">{3}</wsse:Password>\n      </wsse:UsernameToken>\n    </wsse:Security>\n  </soap:Header>\n  <soap:Body xmlns:wsu=\"http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd\" wsu:Id=\"i8ZlrxQI7mKby70RpUUoo6JDA8rk\">\n    <wst:RequestSecurityToken xmlns:wst=\"http://docs.oasis-open.org/ws-sx/ws-trust/200512/\">\n      <wst:TokenType>{7}</wst:TokenType>\n      <wst:RequestType>http://docs.oasis-open.org/ws-sx/ws-trust/200512/Issue</wst:RequestType>\n      <wsp:AppliesTo xmlns:wsp=\"http://schemas.xmlsoap.org/ws/2004/09/policy\">\n        <wsa:EndpointReference xmlns:wsa=\"http://www.w3.org/2005/08/addressing\">\n          <wsa:Address>{4}</wsa:Address>\n        </wsa:EndpointReference>\n      </wsp:AppliesTo>\n      <wst:OnBehalfOf>\n        <wsse:SecurityTokenReference xmlns:wsse=\"http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd\">\n          <wsse:Reference URI=\"#iA7TPCWEdE5l38Q0z1SNSU8z_zSg\" ValueType=\"http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-username-token-profile-1.0#UsernameToken\" />\n        </wsse:SecurityTokenReference>\n      </wst:OnBehalfOf>\n    </wst:RequestSecurityToken>\n  </soap:Body>\n</soap:Envelope>";
            object[] value = new object[8] { useLiveValues ? timestamps[0] : "1970-01-01T00:00:00.000", useLiveValues ? timestamps[1] : "1970-01-01T00:05:00.000", StringUtil.Escape(user), StringUtil.Escape(password), endpoint, useLiveValues ? StringUtil.U() : "00000000-0000-0000-0000-000000000000", endpoint, tokenType };
            string request = string.Format(text, value);
            HttpRequestConfig config = TableLookup.UB(connection);
            config.SetUrl(loginUrl);
            config.SetContentType("application/soap+xml");
            config.SetEncodingSensitivePostData(true);
            // Only a scheme of Basic, ignoring case, also sends the credentials in a header;
            // otherwise authentication is cleared and the credentials travel only in the
            // UsernameToken.
            if (StringUtil.EqualsIgnoreCase(scheme, "Basic"))
            {
                config.SetAuthScheme("Basic");
                config.SetAuthentication("Basic " + StringUtil.BC(user + ":" + password));
            }
            else
            {
                config.SetAuthScheme("None");
                config.SetAuthentication((string)null);
            }
            // Certificate settings are applied only when SSLClientCert is set, and an empty
            // subject becomes *.
            if (!StringUtil.IsNullOrEmpty(sslClientCert))
            {
                config.SetSslClientCert(sslClientCert);
                config.SetSslClientCertPassword(sslClientCertPassword);
                config.SetSslClientCertSubject(StringUtil.IsNullOrEmpty(sslClientCertSubject) ? "*" : sslClientCertSubject);
                config.SetSslClientCertType(sslClientCertType);
            }
            string response = null;
            string result = "";
            try
            {
                response = SendSoapRequest(request, config);
                XmlReaderWrapper reader = new XmlReaderWrapper();
                reader.SelectPath(response);
                // Without the BinarySecurityToken path, result stays empty and the check after the
                // try throws 'Assertion is null.'
                if (reader.TryMove("/Envelope/Body/RequestSecurityTokenResponseCollection/RequestSecurityTokenResponse/RequestedSecurityToken/BinarySecurityToken"))
                {
                    reader.SetPath("/Envelope/Body/RequestSecurityTokenResponseCollection/RequestSecurityTokenResponse/RequestedSecurityToken/BinarySecurityToken");
                    result = reader.CurrentText();
                }
            }
            catch (Exception innerException)
            {
                string str = "";
                // response is still null when SendSoapRequest itself threw, so StringUtil.Td of
                // the exception becomes the detail. With reply text, the fault code and reason are
                // reported instead. A reply without Fault/Code/Value leaves the detail empty.
                if (StringUtil.IsNullOrEmpty(response))
                {
                    str = StringUtil.Td(innerException);
                }
                else
                {
                    XmlReaderWrapper faultReader = new XmlReaderWrapper();
                    faultReader.SelectPath(response);
                    if (faultReader.TryMove("/Envelope/Body/Fault/Code/Value"))
                    {
                        faultReader.SetPath("/Envelope/Body/Fault/Code/Value");
                        str = "Code: " + faultReader.CurrentText();
                        faultReader.SetPath("/Envelope/Body/Fault/Reason/Text");
                        str = str + ", Message:" + faultReader.CurrentText();
                    }
                }
                throw new RSBException("PingFederate", "Failed to get SAMLResponse Assertion: '" + str + "'");
            }
            if (StringUtil.IsNullOrEmpty(result))
            {
                throw new RSBException("PingFederate", "Failed to get SAMLResponse Assertion: 'Assertion is null.'");
            }
            return result;
        }

        /// <summary>
        /// The created time comes from DateTimeValue.F() and the expiry from created.h() plus
        /// 3000000000; both are formatted with milliseconds and no zone suffix, because the
        /// envelope adds the Z.
        /// </summary>
        protected internal static string[] CreateTimestamps()
        {
            string[] array = new string[2];
            DateTimeValue created = DateTimeValue.F();
            DateTimeValue expires = new DateTimeValue(created.h() + 3000000000L, false, false).u();
            array[0] = created.xR("yyyy-MM-dd'T'HH:mm:ss.fff");
            array[1] = expires.xR("yyyy-MM-dd'T'HH:mm:ss.fff");
            return array;
        }

        /// <summary>
        /// Attaches the envelope as the body and returns the reply text; L runs in finally even
        /// when sending throws.
        /// </summary>
        protected internal string SendSoapRequest(string request, HttpRequestConfig config)
        {
            HttpExecution execution = new HttpExecution(config, false);
            string result = null;
            try
            {
                execution.v(request);
                result = new HttpCommandRunner().q(execution);
            }
            finally
            {
                execution.L();
            }
            return result;
        }
    }
}
