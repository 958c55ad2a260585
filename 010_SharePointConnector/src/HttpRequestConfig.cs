/*
 * Holds the settings for an HTTP request (target URL, headers, cookies, authentication and
 * Kerberos values, SSL certificates, proxy and firewall details, logging switches, and error and
 * retry rules) and fills them from a connection-string item. Configure is the entry point. It
 * first reads the URL, pool key and user agent, then runs the Apply helpers in a fixed order and
 * wraps any failure in an AzureConfigException. The helpers write fields directly or through the
 * public setters. ApplyLoggingProperties reads the authScheme that ApplyAuthProperties stored just
 * before it. Retry rules can also come from a map of string arrays through ApplyRetryRulesFromMap,
 * and the getters hand out the instance's own collections and arrays.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace SharePointConnector {

/// <summary>
/// Field initializers are the defaults for both constructors. Configure overwrites many fields
/// unconditionally. Others, such as charset, contentType, proxySslType, generatedTestFile and the
/// retry and error lists, change only when their attribute is present, so they keep their defaults
/// or the values from an earlier call.
/// </summary>
internal class HttpRequestConfig {
    /// <summary>
    /// Holds "Name=value" strings added by AddInternalConfig. ApplyInternalProperties adds to this
    /// list on each Configure call without clearing it first, and GetInternalConfigs returns this
    /// same list object.
    /// </summary>
    private IList<string> internalConfigs = new StringList<string>();
    /// <summary>
    /// SetSensitiveUrlParams replaces this list outright. ApplyLoggingProperties may then append
    /// "Authorization" to the new list, so the order of those two steps matters.
    /// </summary>
    private StringList<string> sensitiveUrlParams = new StringList<string>();
    /// <summary>
    /// SetSensitiveResponseAttributes replaces this list. Configure only does so inside the logging
    /// block, and only when the sensitiveresponseattributes attribute is non-empty.
    /// </summary>
    private StringList<string> sensitiveResponseAttributes = new StringList<string>();
    /// <summary>
    /// Set only through SetInputStream or SetInputFile. Neither of them puts null back, so once a
    /// stream is set it stays until another non-null stream replaces it.
    /// </summary>
    private BodyStream inputStream = null;
    private BodyStream outputStream = null;

    // Non-persisted http properties:
    private HeaderMap headers = new HeaderMap();
    /// <summary>
    /// Filled by AddCookie from the paired cookiename and cookievalue attributes. GetCookies
    /// returns this same map, so changes made by a caller show up here.
    /// </summary>
    private StringMap<string, string> cookies = new StringMap<string, string>();
    /// <summary>
    /// Keys are content types in lower case. ApplyRequestProperties registers a fixed set of them
    /// as "binary", and IsTextContentType treats a registered type as text only when its value is
    /// "text".
    /// </summary>
    private StringMap<string, string> contentTypeEncodings = new StringMap<string, string>();
    private string accept = null;                  // "accept"
    private string authentication = null;          // "authentication"
    private string authScheme = null;              // "authscheme"
    /// <summary>
    /// Configure replaces this only when the charset attribute is non-empty, so an absent or empty
    /// attribute leaves "utf-8".
    /// </summary>
    private string charset = "utf-8";              // "charset"
    private string contentEncoding = null;         // "contentencoding"
    private string connectionPoolKey = null;       // "connectionpoolkey"
    private string connectionId = null;            // "connectionid"
    /// <summary>
    /// Configure replaces this only when the contenttype attribute is non-empty, so form-urlencoded
    /// stays the type otherwise.
    /// </summary>
    private string contentType = "application/x-www-form-urlencoded"; // "contenttype"
    private string httpVersion = null;             // "httpversion"
    private string ifModifiedSince = null;         // "ifmodifiedsince"
    private string kerberosSpn = null;             // "kerberosspn"
    private string kerberosRealm = null;           // "kerberosrealm"
    private string kerberosKdc = null;             // "kerberoskdc"
    private string kerberosServiceRealm = null;    // "kerberosservicerealm"
    private string kerberosServiceKdc = null;      // "kerberosservicekdc"
    private string kerberosToken = null;           // "kerberostoken"
    private string kerberosTicketCache = null;     // "kerberosticketcache"
    private string kerberosKeytabFile = null;      // "kerberoskeytabfile"
    /// <summary>
    /// ApplyAuthProperties passes the same literal to StringUtil.IfEmpty. If this list changes,
    /// change both places together so that an unconfigured instance and a configured one agree.
    /// </summary>
    private string kerberosEncryptionTypes = "aes256-cts-hmac-sha1-96,aes128-cts-hmac-sha1-96,rc4-hmac,des-cbc-md5"; // "kerberosencryptiontypes"
    private bool kerberosUseTcp = true;            // "kerberosusetcp"
    private bool ignoreSslErrors = false;
    private string localHost = null;               // "localhost"
    private string localFile = null;               // "localfile"
    private string password = null;               // "password"
    private string referer = null;                 // "referer"
    private string sslCert = null;                 // "sslcert"
    private string sslClientCert = null;           // "sslclientcert"
    private string sslClientCertPassword = null;   // "sslclientcertpassword"
    private string sslClientCertSubject = null;    // "sslclientcertsubject"
    private string sslClientCertType = null;       // "sslclientcerttype"
    /// <summary>
    /// Configure reads the url attribute only while this field is null. A URL already stored,
    /// directly here or through SetUrl, is kept when Configure runs again.
    /// </summary>
    protected internal string url = null;          // "url"
    private string user = null;                    // "user"
    private string userAgent = null;               // "useragent"
    private bool followRedirects = true;           // "followredirects"
    private bool useHttpKeepAlive = true;          // "usehttpkeepalive"
    /// <summary>
    /// Configure passes this current value as the second argument to StringUtil.ParseInt when it
    /// reads the timeout attribute.
    /// </summary>
    private int timeout = 60;                      // "timeout"
    private int transferDataLimit = 102400;        // "transferdatalimit"
    private int httpInBufferSize = 262144;         // "HttpInBufferSize"
    private bool encodingSensitivePostData = false;   // "encodingsensitivepostdata"
    private bool encodingSensitiveAttributes = false; // "encodingsensitiveattributes"
    private bool hidingRequest = false;            // "hidingrequest"
    /// <summary>
    /// The attribute key is "hidingreponse", the same string that ApplyLoggingProperties reads, so
    /// a connection string must use that exact spelling to set this flag.
    /// </summary>
    private bool hidingResponse = false;           // "hidingreponse"
    private bool useNtlmV1 = false;                // "usentlmv1"
    private bool allowGetWithPostData = false;     // "AllowGETwithPostData"
    private string logFile = null;                 // "logfile"
    /// <summary>
    /// Stays -1 unless the verbosity attribute is non-empty. In that case SetVerbosity parses it
    /// with 1 as the second argument to ParseInt.
    /// </summary>
    private int verbosity = -1;                    // "verbosity"
    private string httpTestFile = null;            // "__httptestfile"
    private bool httpTestFileIsByteData = false;   // "__httpTestFileIsByteData"
    /// <summary>
    /// Built by TestFileSpec.e from the __genhttptestfile and __genhttptestfileparams attributes,
    /// and only when the first of them is non-empty. Otherwise the earlier value stays.
    /// </summary>
    private TestFileSpec generatedTestFile = null; // "__genhttptestfile", "__genhttptestfileparams"
    private string errorMessageEncoding = null;    // "errormessageencoding"
    /// <summary>
    /// errorCodePaths, errorMessagePaths and errorRetryRules are added to by ApplyRetryRules,
    /// ApplyRetryRulesFromMap and AddErrorMessagePath, and none of those clear them first.
    /// </summary>
    private ArnPairList<string> errorCodePaths = new ArnPairList<string>();       // the errorcodepaths to check.
    private ArnPairList<string> errorMessagePaths = new ArnPairList<string>();    // the errormessagepaths to check.
    private ArnPairList<RetryRule> errorRetryRules = new ArnPairList<RetryRule>(); // the errorretry paths and values to check.
    /// <summary>
    /// An empty array when nothing is configured. A non-empty platformerrors attribute replaces it
    /// with a new array of the same length as StringUtil.JU's result, copied element by element.
    /// </summary>
    private string[] platformErrors = new string[0]; // "platformerrors"
    private bool retryOnCommonError = true;        // "retryoncommonerror"
    /// <summary>
    /// Like keyNotFoundStatusCodes below, this becomes a new int array whose entries are converted
    /// one by one through StringUtil.YN.
    /// </summary>
    private int[] retryStatusCodes = new int[0];   // "retrystatuscodes"
    private int[] keyNotFoundStatusCodes = new int[0]; // "keynotfoundstatuscodes"
    private string proxyServer = null;             // "proxy_server"
    /// <summary>
    /// ApplyProxyProperties assigns GetAttr("proxy_auto") without any check, so after Configure
    /// this field holds whatever that call returned, not "false".
    /// </summary>
    private string proxyAuto = "false";            // "proxy_auto"
    /// <summary>
    /// After Configure this holds the parsed proxy_port, with 0 as the second argument to ParseInt.
    /// The -1 remains only on an instance that was never configured or was later set through
    /// SetProxyPort.
    /// </summary>
    private int proxyPort = -1;                    // "proxy_port"
    private string proxyUser = null;               // "proxy_user"
    private string proxyPassword = null;           // "proxy_password"
    private string proxyAuthScheme = null;         // "proxy_authscheme"
    private string proxyAuthToken = null;          // "proxy_authtoken"
    /// <summary>
    /// Replaced only when GetAttr("proxy_ssltype") is not null. Because the test is for null and
    /// not for empty, an empty string does replace "auto".
    /// </summary>
    private string proxySslType = "auto";          // "proxy_ssltype"
    private string proxyExceptions = null;         // "proxy_exceptions"
    private string firewallPassword = null;        // "firewall_password"
    private int firewallPort = 0;                  // "firewall_port"
    private string firewallServer = null;          // "firewall_server"
    private string firewallType = null;            // "firewall_type"
    private string firewallUser = null;            // "firewall_user"

    /// <summary>
    /// Set the Http properties from the given item, with null values
    /// being replaced by the default values.
    /// </summary>
    public HttpRequestConfig(RSSBus.RSBItem connectionStringAttributes) {
        // Runs the field initializers, then Configure. A bad attribute, such as an unknown
        // httpversion or a URL without an http scheme, makes the constructor itself throw
        // AzureConfigException.
        Configure(connectionStringAttributes);
    }
    /// <summary>
    /// Create a new default instance of the HTTP properties.
    /// </summary>
    public HttpRequestConfig() {
    }

    /// <summary>
    /// Reads the attributes in a fixed order. URL, pool key and user agent come first, then headers
    /// and cookies, then the request, auth, logging and miscellaneous settings, the timeout, proxy,
    /// firewall and internal settings. Calling Configure again over the same instance adds to the
    /// headers, cookies, error lists and internal configs instead of resetting them.
    /// </summary>
    public void Configure(RSSBus.RSBItem connectionStringAttributes) {
        // Any exception thrown below is caught and rethrown as a new AzureConfigException with the
        // message from StringUtil.Td. This covers the AzureConfigException from SetHttpVersion or
        // SetInputFile and the error built in GetUrlAttribute.
        try {
            this.useHttpKeepAlive = StringUtil.ToBool(connectionStringAttributes.GetAttr("usehttpkeepalive"), true);

            // The guard keeps a URL stored earlier. GetUrlAttribute still throws for a non-http
            // scheme, but only when url is null here.
            if (this.url == null) {
                String url = GetUrlAttribute(connectionStringAttributes);
                // An empty string never reaches SetUrl here. GetUrlAttribute has already thrown
                // for "", because it does not start with an http scheme.
                if (url != null && url.Length > 0) {
                    SetUrl(url);
                }
            }

            // Assigned without any check, so an absent attribute overwrites a key set earlier with
            // whatever GetAttr returns.
            connectionPoolKey = connectionStringAttributes.GetAttr("connectionpoolkey");
            this.SetUserAgent(connectionStringAttributes.GetAttr("useragent"));
            this.ApplyHeadersAndCookies(connectionStringAttributes);
            this.ApplyRequestProperties(connectionStringAttributes);
            // Must run before ApplyLoggingProperties, which reads authScheme to decide whether to
            // append "Authorization" to sensitiveUrlParams. With the order swapped, a first
            // Configure would check a null scheme.
            ApplyAuthProperties(connectionStringAttributes);
            ApplyLoggingProperties(connectionStringAttributes);
            ApplyMiscProperties(connectionStringAttributes);
            // The current timeout is the second argument to StringUtil.ParseInt. On a fresh
            // instance that is 60.
            SetTimeout(
                StringUtil.ParseInt(connectionStringAttributes.GetAttr("timeout"), this.timeout));
            // Proxy and firewall values are assigned from GetAttr without presence checks, apart
            // from proxy_ssltype. An absent attribute therefore replaces any value a caller set
            // through the setters before Configure.
            ApplyProxyProperties(connectionStringAttributes);
            ApplyFirewallProperties(connectionStringAttributes);
            ApplyInternalProperties(connectionStringAttributes);
        } catch (Exception ex) {
            throw new AzureConfigException(StringUtil.Td(ex));
        }
    }

    /// <summary>
    /// Adds one header per header:name/header:value index and one cookie per cookiename/cookievalue
    /// index, pairing the two lists by position.
    /// </summary>
    private void ApplyHeadersAndCookies(RSSBus.RSBItem connectionStringAttributes) {
        // Additional request headers are given as paired "header:name" and
        // "header:value" attributes; cookies as paired "cookiename" and
        // "cookievalue" attributes.
        if (connectionStringAttributes.GetAttrCount("header:name") > 0) {
            // Each index reads GetAttr(key, i) for both lists, so the name at position i always
            // pairs with the value at position i.
            int numHeaderNames = connectionStringAttributes.GetAttrCount("header:name");
            int numHeaderValues = connectionStringAttributes.GetAttrCount("header:value");

            // Just use the smallest of the two attribute counts:
            int num = System.Math.Min(numHeaderNames, numHeaderValues);
            for (int i = 0; i < num; i++) {
                this.AddHeader(connectionStringAttributes.GetAttr("header:name", i), connectionStringAttributes.GetAttr("header:value", i));
            }
        }

        // Handle cookies:
        int cookies = connectionStringAttributes.GetAttrCount("cookiename");
        // Unlike headers, cookies use the larger count. With 2 cookiename and 3 cookievalue
        // attributes the loop runs i = 0, 1, 2 and asks GetAttr for cookiename at index 2 as well.
        cookies = System.Math.Max(cookies, connectionStringAttributes.GetAttrCount("cookievalue"));
        for (int i = 0; i < cookies; i++) {
            this.AddCookie(connectionStringAttributes.GetAttr("cookiename", i), connectionStringAttributes.GetAttr("cookievalue", i));
        }
    }

    private void ApplyRequestProperties(RSSBus.RSBItem connectionStringAttributes) {
        // sslcert and localhost are copied through the setters without checks, so an absent
        // attribute replaces any earlier value.
        SetSslCert(connectionStringAttributes.GetAttr("sslcert"));
        SetLocalHost(connectionStringAttributes.GetAttr("localhost"));

        SetSslClientCert(connectionStringAttributes.GetAttr("SSLClientCert"));
        SetSslClientCertPassword(connectionStringAttributes.GetAttr("SSLClientCertPassword"));
        // An absent or empty SSLClientCertSubject is stored as "*" instead of null or empty.
        SetSslClientCertSubject(StringUtil.IsNullOrEmpty(connectionStringAttributes.GetAttr("SSLClientCertSubject")) ? "*" : connectionStringAttributes.GetAttr("SSLClientCertSubject"));
        SetSslClientCertType(connectionStringAttributes.GetAttr("SSLClientCertType"));

        // get request / response properties:
        if (StringUtil.IsNullOrEmpty(connectionStringAttributes.GetAttr("contenttype")) == false) {
            this.SetContentType(connectionStringAttributes.GetAttr("contenttype"));
        }
        // Runs even when httpversion is absent. SetHttpVersion then stores "1.1", and an
        // unrecognised value throws, which Configure wraps.
        this.SetHttpVersion(connectionStringAttributes.GetAttr("httpversion"));
        // Reads the key "TransferDataLimit" and keeps the current limit as the second argument to
        // ParseInt.
        SetTransferDataLimitFromString(connectionStringAttributes.GetAttr("TransferDataLimit"));
        SetIfModifiedSince(connectionStringAttributes.GetAttr("ifmodifiedsince"));
        // The current followRedirects value, true by default, is the second argument to ToBool.
        // The same pattern is used for HttpInBufferSize and AllowGETwithPostData below.
        SetFollowRedirects(StringUtil.ToBool(connectionStringAttributes.GetAttr("followredirects"), this.followRedirects));
        SetAccept(connectionStringAttributes.GetAttr("accept"));
        SetReferer(connectionStringAttributes.GetAttr("referer"));
        SetLocalFile(connectionStringAttributes.GetAttr("localfile"));
        this.SetContentEncoding(connectionStringAttributes.GetAttr("contentencoding"));
        SetHttpInBufferSize(StringUtil.ParseInt(connectionStringAttributes.GetAttr("HttpInBufferSize"), this.httpInBufferSize));
        SetAllowGetWithPostData(StringUtil.ToBool(connectionStringAttributes.GetAttr("AllowGETwithPostData"), this.allowGetWithPostData));

        // These registrations repeat on every Configure call. AddBinaryContentType lowercases each
        // key, and IsTextContentType then returns false for all seven types.
        this.AddBinaryContentType("application/x-protobuf");        // GRPC
        this.AddBinaryContentType("application/grpc");
        this.AddBinaryContentType("application/vnd.openxmlformats-officedocument.wordprocessingml.document");
        this.AddBinaryContentType("application/vnd.openxmlformats-officedocument.spreadsheetml.sheet");
        this.AddBinaryContentType("application/vnd.openxmlformats-officedocument.presentationml.presentation");
        this.AddBinaryContentType("application/octet-stream");
        this.AddBinaryContentType("application/x-thrift");
    }

    /// <summary>
    /// Copies authentication and Kerberos attributes through their setters. Most of them are
    /// assigned whether present or not, so values set before Configure are replaced.
    /// </summary>
    private void ApplyAuthProperties(RSSBus.RSBItem connectionStringAttributes) {
        // get authentication properties:
        SetUser(connectionStringAttributes.GetAttr("user"));
        SetPassword(connectionStringAttributes.GetAttr("password"));
        SetAuthScheme(connectionStringAttributes.GetAttr("authscheme"));
        // NTLMv1 is off unless usentlmv1 converts to true. The second argument is the literal
        // false, not the current field value.
        SetUseNtlmV1(StringUtil.ToBool(connectionStringAttributes.GetAttr("usentlmv1"), false));
        SetAuthentication(connectionStringAttributes.GetAttr("authentication"));
        SetKerberosSpn(connectionStringAttributes.GetAttr("kerberosspn"));
        SetKerberosRealm(connectionStringAttributes.GetAttr("kerberosrealm"));
        SetKerberosKdc(connectionStringAttributes.GetAttr("kerberoskdc"));
        SetKerberosServiceRealm(connectionStringAttributes.GetAttr("kerberosservicerealm"));
        SetKerberosServiceKdc(connectionStringAttributes.GetAttr("kerberosservicekdc"));
        SetKerberosToken(connectionStringAttributes.GetAttr("kerberostoken"));
        SetKerberosTicketCache(connectionStringAttributes.GetAttr("kerberosTicketCache"));
        SetKerberosKeytabFile(connectionStringAttributes.GetAttr("kerberosKeytabFile"));
        // The encryption-type list falls back to the same default literal as the field initializer
        // when the attribute is empty or absent.
        SetKerberosEncryptionTypes(StringUtil.IfEmpty(connectionStringAttributes.GetAttr("kerberosEncryptionTypes"), "aes256-cts-hmac-sha1-96,aes128-cts-hmac-sha1-96,rc4-hmac,des-cbc-md5"));
        // The second argument true matches the field's default for kerberosUseTcp.
        SetKerberosUseTcp(StringUtil.PA(connectionStringAttributes.GetAttr("kerberosUseTCP"), true));
    }

    /// <summary>
    /// The whole block depends on verbosity being non-empty. Without it, logfile, the hiding flags,
    /// connectionid and both sensitive lists are left as they were, even if those attributes are
    /// present.
    /// </summary>
    private void ApplyLoggingProperties(RSSBus.RSBItem connectionStringAttributes) {
        if (!StringUtil.IsNullOrEmpty(connectionStringAttributes.GetAttr("verbosity"))) {
            this.SetLogFile(connectionStringAttributes.GetAttr("logfile"));
            this.SetVerbosity(connectionStringAttributes.GetAttr("verbosity"));
            this.SetHidingRequest(StringUtil.ToBool(connectionStringAttributes.GetAttr("hidingrequest"), false));
            this.SetHidingResponse(StringUtil.ToBool(connectionStringAttributes.GetAttr("hidingreponse"), false));
            this.SetConnectionId(connectionStringAttributes.GetAttr("connectionid"));
            string strUrlSensitiveParams = connectionStringAttributes.GetAttr("sensitiveurlparams");
            if (!StringUtil.IsNullOrEmpty(strUrlSensitiveParams)) {
                // SetSensitiveUrlParams replaces the list, so the Authorization entry below has to
                // be appended after it.
                this.SetSensitiveUrlParams(strUrlSensitiveParams);
                // For example, sensitiveurlparams="token" with authscheme "Basic"
                // (case-insensitive) gives the list from "token" plus "Authorization". With no
                // sensitiveurlparams attribute, Authorization is not added at all.
                if (this.authScheme != null && StringUtil.EqualsIgnoreCase(this.authScheme, "basic"))
                    this.sensitiveUrlParams.Add("Authorization");
            }
            string strResponseSensitiveAttrs = connectionStringAttributes.GetAttr("sensitiveresponseattributes");
            if (!StringUtil.IsNullOrEmpty(strResponseSensitiveAttrs)) {
                this.SetSensitiveResponseAttributes(strResponseSensitiveAttrs);
            }
        }
    }

    /// <summary>
    /// Each setting here changes only when its attribute is non-empty, except the __httptestfile
    /// and __httpTestFileIsByteData reads, which run on every call.
    /// </summary>
    private void ApplyMiscProperties(RSSBus.RSBItem connectionStringAttributes) {
            if (!StringUtil.IsNullOrEmpty(connectionStringAttributes.GetAttr("attachfile"))) {
                this.SetInputFile(connectionStringAttributes.GetAttr("attachfile"));
            }
            if (!StringUtil.IsNullOrEmpty(connectionStringAttributes.GetAttr("charset"))) {
                this.SetCharset(connectionStringAttributes.GetAttr("charset"));
            }
            if (!StringUtil.IsNullOrEmpty(connectionStringAttributes.GetAttr("retryoncommonerror"))) {
                this.SetRetryOnCommonError(StringUtil.ToBool(connectionStringAttributes.GetAttr("retryoncommonerror"), true));
            }
            if (!StringUtil.IsNullOrEmpty(connectionStringAttributes.GetAttr("platformerrors"))) {
                // The new array has the same length as JU's result and is filled in index order.
                String[] staticPlatformErrors = StringUtil.JU(connectionStringAttributes.GetAttr("platformerrors"), true);
                this.platformErrors = new String[staticPlatformErrors.Length];
                for (int i = 0; i < this.platformErrors.Length; i++) {
                    this.platformErrors[i] = staticPlatformErrors[i];
                }
            }
            // The retry and error rules come in through this call, so they are part of every
            // Configure run and add to the lists already there.
            this.ApplyRetryRules(connectionStringAttributes);
            if (!StringUtil.IsNullOrEmpty(connectionStringAttributes.GetAttr("encodingsensitiveattributes"))) {
                // The second argument to ToBool is false. A present but non-boolean value can
                // therefore clear a flag that was true.
                this.encodingSensitiveAttributes = StringUtil.ToBool(connectionStringAttributes.GetAttr("encodingsensitiveattributes"), false);
            }
            if (!StringUtil.IsNullOrEmpty(connectionStringAttributes.GetAttr("encodingsensitivepostdata"))) {
                this.encodingSensitivePostData = StringUtil.ToBool(connectionStringAttributes.GetAttr("encodingsensitivepostdata"), false);
            }

            // Get the httptestfile:
            this.httpTestFile = connectionStringAttributes.GetAttr("__httptestfile");

            // The current httpTestFileIsByteData value is the second argument, so an absent
            // attribute keeps it.
            this.httpTestFileIsByteData = StringUtil.ToBool(connectionStringAttributes.GetAttr("__httpTestFileIsByteData"), this.httpTestFileIsByteData);

            // Get the __genhttptestfile, if any:
            string strGenHttpTestFile = connectionStringAttributes.GetAttr("__genhttptestfile");
            string strGenHttpTestFileParams = connectionStringAttributes.GetAttr("__genhttptestfileparams");
            if (!StringUtil.IsNullOrEmpty(strGenHttpTestFile)) {
                // The params string is passed even when it is empty or absent. Only the file
                // attribute decides whether a spec is built.
                this.generatedTestFile = TestFileSpec.e(strGenHttpTestFile, strGenHttpTestFileParams);
            }
    }

    /// <summary>
    /// Writes proxy fields directly instead of through the setters. Every attribute except
    /// proxy_ssltype replaces the field whether present or not.
    /// </summary>
    private void ApplyProxyProperties(RSSBus.RSBItem connectionStringAttributes) {
        // get proxy properties:
        this.proxyServer = connectionStringAttributes.GetAttr("proxy_server");
        this.proxyAuto = connectionStringAttributes.GetAttr("proxy_auto");
        // The second argument is 0, so after Configure an absent port reads as 0, not the
        // initializer's -1.
        this.proxyPort = StringUtil.ParseInt(connectionStringAttributes.GetAttr("proxy_port"), 0);
        this.proxyUser = connectionStringAttributes.GetAttr("proxy_user");
        this.proxyPassword = connectionStringAttributes.GetAttr("proxy_password");
        String ssltype = connectionStringAttributes.GetAttr("proxy_ssltype");
        // Only a null result keeps the default "auto". An empty string counts as a value here.
        if (ssltype != null) {
            this.proxySslType = connectionStringAttributes.GetAttr("proxy_ssltype");
        }
        this.proxyAuthToken = connectionStringAttributes.GetAttr("proxy_authtoken");
        this.proxyAuthScheme = connectionStringAttributes.GetAttr("proxy_authscheme");
        this.proxyExceptions = connectionStringAttributes.GetAttr("proxy_exceptions");
    }

    /// <summary>
    /// Firewall fields are also written directly. After Configure, firewall_port uses 0 as the
    /// second argument to ParseInt and firewall_type becomes "" instead of null when absent.
    /// </summary>
    private void ApplyFirewallProperties(RSSBus.RSBItem connectionStringAttributes) {
        // get firewall properties:
        this.firewallServer = connectionStringAttributes.GetAttr("firewall_server");
        this.firewallPort = StringUtil.ParseInt(connectionStringAttributes.GetAttr("firewall_port"), 0);
        this.firewallUser = connectionStringAttributes.GetAttr("firewall_user");
        this.firewallPassword = connectionStringAttributes.GetAttr("firewall_password");
        this.firewallType = StringUtil.IfEmpty(connectionStringAttributes.GetAttr("firewall_type"), "");
    }

    /// <summary>
    /// Turns several attributes into "Name=value" strings in internalConfigs. Raw internalconfig
    /// entries come first, then the derived ones, in this order.
    /// </summary>
    private void ApplyInternalProperties(RSSBus.RSBItem connectionStringAttributes) {
        if (connectionStringAttributes.GetAttrCount("internalconfig") > 0) {
            int size = connectionStringAttributes.GetAttrCount("internalconfig");
            for (int i = 0; i < size; i++) {
                // Each internalconfig attribute is added as given, with no parsing or duplicate
                // check.
                this.AddInternalConfig(connectionStringAttributes.GetAttr("internalconfig", i));
            }
        }

        // Set the internal keyword "`recordtofile`":
        String strRecordToFile = connectionStringAttributes.GetAttr("recordtofile");
        if (!StringUtil.IsNullOrEmpty(strRecordToFile)) {
            AddInternalConfig("RecordToFile=\"" + strRecordToFile + "\"");
        }

        // Only one security API entry is ever added. When both flags convert to true,
        // UseInternalSecurityAPI wins and UseManagedSecurityAPI is ignored.
        if (StringUtil.ToBool(connectionStringAttributes.GetAttr("UseInternalSecurityAPI"), false)) {
            AddInternalConfig("UseInternalSecurityAPI=true");
        } else if (StringUtil.ToBool(connectionStringAttributes.GetAttr("UseManagedSecurityAPI"), false)) {
            AddInternalConfig("UseManagedSecurityAPI=true");
        }

        // The attribute UsePlatformHTTP produces the entry named UsePlatformHTTPClient.
        if (StringUtil.ToBool(connectionStringAttributes.GetAttr("UsePlatformHTTP"), false)) {
            AddInternalConfig("UsePlatformHTTPClient=true");
        }

        if (!StringUtil.IsNullOrEmpty(connectionStringAttributes.GetAttr("SSLEnabledProtocols"))) {
            // The protocols string is appended exactly as given, without validation.
            AddInternalConfig("SSLEnabledProtocols=" + connectionStringAttributes.GetAttr("SSLEnabledProtocols"));
        }

        if (StringUtil.ToBool(connectionStringAttributes.GetAttr("PreAuthenticate"), false)) {
            AddInternalConfig("PreAuthenticate=true");
        }

        if (!StringUtil.IsNullOrEmpty(connectionStringAttributes.GetAttr("PostDataAfterNegotiate"))) {
            // Concatenating a bool in C# gives "True" or "False". A value that converts to false
            // adds "PostDataAfterNegotiate=False", and one that fails to convert uses the second
            // argument true.
            AddInternalConfig("PostDataAfterNegotiate=" + StringUtil.ToBool(connectionStringAttributes.GetAttr("PostDataAfterNegotiate"), true));
        }

        // Added on every call whether or not the attribute is present. With no attribute the entry
        // is "AlwaysFireStartTransfer=True".
        AddInternalConfig("AlwaysFireStartTransfer=" + StringUtil.ToBool(connectionStringAttributes.GetAttr("AlwaysFireStartTransfer"), true));
    }

    /*
     * Get/Set Methods for API Properties:
     */

    public String GetAccept() {
        return this.accept;
    }

    public void SetAccept(String value) {
        this.accept = value;
    }

    public BodyStream GetInputStream() {
        return this.inputStream;
    }

    /// <summary>
    /// Any exception from opening the file becomes an AzureConfigException with a fixed message, so
    /// the file name and the original cause are not carried along.
    /// </summary>
    public void SetInputFile(String filename) {
        try {
            this.SetInputStream(new FileBodyStream(filename));
        } catch (Exception) {
            throw new AzureConfigException("Unable to open the file.");
        }
    }

    /// <summary>
    /// A null argument is ignored, which keeps the current input stream. A non-null value is cast
    /// to BodyStream before it is stored.
    /// </summary>
    public void SetInputStream(Stream value) {
        if (value != null) {
            this.inputStream = (BodyStream) value;
        }
    }

    public String GetAuthScheme() {
        return this.authScheme;
    }

    public void SetAuthScheme(String value) {
        this.authScheme = value;
    }

    public String GetAuthentication() {
        return this.authentication;
    }

    public void SetAuthentication(String value) {
        this.authentication = value;
    }

    public String GetCharset() {
        return this.charset;
    }

    public void SetCharset(String value) {
        this.charset = value;
    }

    /// <summary>
    /// Returns the internal map itself, so changes made through it affect the cookies this instance
    /// holds.
    /// </summary>
    public StringMap<String, String> GetCookies() {
        return this.cookies;
    }

    public void AddCookie(string key, string value) {
        // The key and value are passed to Wu unchanged. Keys are not lowercased here, unlike
        // content types.
        this.cookies.Wu(key, value);
    }

    public void AddBinaryContentType(String value) {
        // Lowercasing the key lets IsTextContentType, which also lowercases, match types
        // regardless of the case they were registered or received in.
        this.contentTypeEncodings.Wu(value.ToLower(), "binary");
    }

    /// <summary>
    /// Support for different charsets i.e. `text` versus `binary`:
    /// </summary>
    /// <param name="responseType">e.g. application/json; charset=us-ascii</param>
    public bool IsTextContentType(string responseType) {
        // A null or empty response type counts as text.
        if (StringUtil.IsNullOrEmpty(responseType)) {
            return true;
        } else {
            // e.g. "application/json; charset=us-ascii":
            responseType = StringUtil.wU(responseType.ToLower(), true, ";")[0];
            // For example, "APPLICATION/OCTET-STREAM" maps to "binary" and gives false, while
            // "application/json" is not registered and gives true.
            if (this.contentTypeEncodings.ContainsKey(responseType)) {
                return this.contentTypeEncodings.X(responseType).Equals("text");
            } else {
                return true;
            }
        }
    }

    /// <summary>
    /// Returns the live list, so entries added by a caller become part of the configuration.
    /// </summary>
    public IList<string> GetInternalConfigs() {
        return this.internalConfigs;
    }

    public void AddInternalConfig(String attribute) {
        this.internalConfigs.Add(attribute);
    }

    public String GetConnectionId() {
        return this.connectionId;
    }

    public void SetConnectionId(String value) {
        this.connectionId = value;
    }

    public String GetConnectionPoolKey() {
        return this.connectionPoolKey;
    }

    public void SetConnectionPoolKey(String value) {
        this.connectionPoolKey = value;
    }

    public String GetContentEncoding() {
        return this.contentEncoding;
    }

    public void SetContentEncoding(String value) {
        this.contentEncoding = value;
    }

    public String GetContentType() {
        return this.contentType;
    }

    public void SetContentType(String value) {
        this.contentType = value;
    }

    public bool GetEncodingSensitivePostData() {
        return this.encodingSensitivePostData;
    }

    public void SetEncodingSensitivePostData(bool value) {
        this.encodingSensitivePostData = value;
    }

    public void SetEncodingSensitiveAttributes(bool value) {
        this.encodingSensitiveAttributes = value;
    }

    public bool GetEncodingSensitiveAttributes() {
        return this.encodingSensitiveAttributes;
    }

    /// <summary>
    /// Reads status codes, the error-message encoding, and error code, message and retry paths from
    /// a connection-string item. The array-valued fields are replaced when present; the path lists
    /// and retry rules are added to.
    /// </summary>
    public void ApplyRetryRules(RSSBus.RSBItem connectionStringAttribs) {
    /**
    * Check to see if there are any retrystatuscodes attributes.
    */
    if (StringUtil.IsNullOrEmpty(connectionStringAttribs.GetAttr("retrystatuscodes")) == false) {
        // retrystatuscodes replaces the whole array. Each entry goes through StringUtil.YN, and
        // the order is kept.
        String[] strStatusCodes = StringUtil.JU(connectionStringAttribs.GetAttr("retrystatuscodes"), true);
        this.retryStatusCodes = new int[strStatusCodes.Length];
            for (int i = 0; i < strStatusCodes.Length; i++) {
                this.retryStatusCodes[i] = StringUtil.YN(strStatusCodes[i]);
            }
        }

    // Same conversion as retrystatuscodes, but kept apart in keyNotFoundStatusCodes.
    if (StringUtil.IsNullOrEmpty(connectionStringAttribs.GetAttr("keynotfoundstatuscodes")) == false) {
        String[] strStatusCodes = StringUtil.JU(connectionStringAttribs.GetAttr("keynotfoundstatuscodes"), true);
        this.keyNotFoundStatusCodes = new int[strStatusCodes.Length];
            for (int i = 0; i < strStatusCodes.Length; i++) {
                this.keyNotFoundStatusCodes[i] = StringUtil.YN(strStatusCodes[i]);
            }
        }

    if (StringUtil.IsNullOrEmpty(connectionStringAttribs.GetAttr("errormessageencoding")) == false) {
            this.SetErrorMessageEncoding(connectionStringAttribs.GetAttr("errormessageencoding"));
        }

    // Error code and message paths are added in attribute order, after any paths already stored.
    int length = connectionStringAttribs.GetAttrCount("errorcodepath");
            if (length > 0) {
                for (int i = 0; i < length; i++) {
                    this.errorCodePaths.Add(connectionStringAttribs.GetAttr("errorcodepath", i));
                }
            }
    length = connectionStringAttribs.GetAttrCount("errormessagepath");
            if (length > 0) {
                for (int i = 0; i < length; i++) {
                    this.errorMessagePaths.Add(connectionStringAttribs.GetAttr("errormessagepath", i));
                }
            }

    // Each errorretrypath index i becomes one RetryRule, paired by position with errorretryvalue,
    // errormaxreqretries and errorretrywaittime at the same index.
    length = connectionStringAttribs.GetAttrCount("errorretrypath");
            if (length > 0) {
                String retryMatch = "EQUALS";
                // Any retrymatch other than a case-insensitive "CONTAINS", including an absent
                // one, leaves "EQUALS".
                if (StringUtil.IsNullOrEmpty(connectionStringAttribs.GetAttr("retrymatch")) == false && StringUtil.EqualsIgnoreCase(connectionStringAttribs.GetAttr("retrymatch"), "CONTAINS")) {
                    retryMatch = "CONTAINS";
                }

                for (int i = 0; i < length; i++) {
                    RetryRule retryobj = new RetryRule("");
            retryobj.q(connectionStringAttribs.GetAttr("errorretrypath", i));
            retryobj.U(connectionStringAttribs.GetAttr("errorretryvalue", i));

                    // A limit is set only for indexes the list actually has. With 3 paths and 1
                    // errormaxreqretries, only rule 0 gets O called. The wait time below follows
                    // the same rule.
                    if (connectionStringAttribs.GetAttrCount("errormaxreqretries") > i) {
                        retryobj.O(StringUtil.ParseInt(connectionStringAttribs.GetAttr("errormaxreqretries", i), -1));
            }

                    if (connectionStringAttribs.GetAttrCount("errorretrywaittime") > i) {
                        retryobj.P(StringUtil.ParseInt(connectionStringAttribs.GetAttr("errorretrywaittime", i), -1));
            }

            // One retryMatch applies to every rule created in this call.
            retryobj.h(retryMatch);

            this.errorRetryRules.Add(retryobj);
        }
    }
}

/// <summary>
/// Map version of ApplyRetryRules, reading string arrays by key. It does not read
/// keynotfoundstatuscodes, and it checks each array for null instead of using attribute counts.
/// </summary>
public void ApplyRetryRulesFromMap(StringMap<string, string[]> mapOfProps) {
    // A present array replaces retryStatusCodes, with each element converted through
    // StringUtil.YN.
    string[] retryStatusCodes = mapOfProps.X("retrystatuscodes");
            if (retryStatusCodes != null) {
                this.retryStatusCodes = new int[retryStatusCodes.Length];
                for (int i = 0; i < retryStatusCodes.Length; i++) {
                    this.retryStatusCodes[i] = StringUtil.YN(retryStatusCodes[i]);
                }
            }

    // The variable is reused to hold the errormessageencoding array, and only its first element is
    // stored.
    retryStatusCodes = mapOfProps.X("errormessageencoding");
            if (retryStatusCodes != null) {
                if (mapOfProps.P() > 0) {
                    this.SetErrorMessageEncoding(retryStatusCodes[0]);
                }
            }

    // Code and message paths are added to the existing lists in array order.
    retryStatusCodes = mapOfProps.X("errorcodepath");
            if (retryStatusCodes != null) {
                for (int i = 0; i < retryStatusCodes.Length; i++) {
                    this.errorCodePaths.Add(retryStatusCodes[i]);
                }
            }

    retryStatusCodes = mapOfProps.X("errormessagepath");
            if (retryStatusCodes != null) {
                for (int i = 0; i < retryStatusCodes.Length; i++) {
                    this.errorMessagePaths.Add(retryStatusCodes[i]);
                }
            }

    // Rules are built only when errorretrypath is present and non-empty. Otherwise the existing
    // rules are left alone.
    string[] errorRetryPaths = mapOfProps.X("errorretrypath");
            if (errorRetryPaths != null && errorRetryPaths.Length > 0) {
                String retryMatch = "EQUALS";
        string[] retryMatch2 = mapOfProps.X("retrymatch");
                // Only the first retrymatch element is compared with "CONTAINS" through
                // StringUtil.PQ. Otherwise every rule gets "EQUALS".
                if (retryMatch2 != null && retryMatch2.Length > 0 && StringUtil.PQ(retryMatch2[0], "CONTAINS")) {
                    retryMatch = "CONTAINS";
                }

        // These arrays are indexed by the same i as the paths.
        string[] errorRetryValues = mapOfProps.X("errorretryvalue");
        string[] errorMaxRetries  = mapOfProps.X("errormaxreqretries");
        string[] errorRetryTime   = mapOfProps.X("errorretrywaittime");

                for (int i = 0; i < errorRetryPaths.Length; i++) {
                    RetryRule retryobj = new RetryRule("");
            retryobj.q(errorRetryPaths[i]);
            retryobj.U(errorRetryValues[i]);

                    // A shorter or missing errormaxreqretries or errorretrywaittime array leaves
                    // the later rules without that setting. For example, 2 paths and a max-retries
                    // array of length 1 set it on rule 0 only.
                    if (errorMaxRetries != null && errorMaxRetries.Length > i) {
                        retryobj.O(StringUtil.ParseInt(errorMaxRetries[i], -1));
            }

                    if (errorRetryTime != null && errorRetryTime.Length > i) {
                        retryobj.P(StringUtil.ParseInt(errorRetryTime[i], -1));
            }

            retryobj.h(retryMatch);
                    this.errorRetryRules.Add(retryobj);
                }
            }
}

/// <summary>
/// Adds to the message paths without a duplicate check, after any already added by Configure.
/// </summary>
public void AddErrorMessagePath(String desc) {
            this.errorMessagePaths.Add(desc);
}

/// <summary>
/// Returns the internal list itself, as GetErrorMessagePaths and GetErrorRetryRules do.
/// </summary>
public ArnPairList<string> GetErrorCodePaths() {
    return this.errorCodePaths;
}

public String GetErrorMessageEncoding() {
    return this.errorMessageEncoding;
}

public void SetErrorMessageEncoding(String value) {
    this.errorMessageEncoding = value;
}

public ArnPairList<string> GetErrorMessagePaths() {
    return this.errorMessagePaths;
}

public String GetFirewallPassword() {
    return this.firewallPassword;
}

public void SetFirewallPassword(String value) {
    this.firewallPassword = value;
}

public int GetFirewallPort() {
    return this.firewallPort;
}

public void SetFirewallPort(int value) {
    this.firewallPort = value;
}

public String GetFirewallServer() {
    return this.firewallServer;
}

public void SetFirewallServer(String value) {
    this.firewallServer = value;
}

public String GetFirewallType() {
    return this.firewallType;
}

public void SetFirewallType(String value) {
    this.firewallType = value;
}

public String GetFirewallUser() {
    return this.firewallUser;
}

public void SetFirewallUser(String value) {
    this.firewallUser = value;
}

public HeaderMap GetHeaders() {
    return this.headers;
}

/// <summary>
/// Returns null for a missing key instead of throwing.
/// </summary>
public string GetHeader(string key) {
    if (this.headers.ContainsKey(key)) {
                return (string) this.headers.w(key);
            }

    return null;
}

public void AddHeader(string key, string value) {
    // Headers added here and through ApplyHeadersAndCookies all go to the same map returned by
    // GetHeaders.
    this.headers.D(key, value);
}

public bool GetFollowRedirects() {
            return this.followRedirects;
}

public void SetFollowRedirects(bool value) {
            this.followRedirects = value;
}

public bool GetHidingRequest() {
    return this.hidingRequest;
}

public void SetHidingRequest(bool value) {
    this.hidingRequest = value;
}

public bool GetHidingResponse() {
    return this.hidingResponse;
}

public void SetHidingResponse(bool value) {
    this.hidingResponse = value;
}

public String GetHttpTestFile() {
    return this.httpTestFile;
}

public void SetHttpTestFile(String value) {
    this.httpTestFile = value;
}

public bool GetHttpTestFileIsByteData() {
    return this.httpTestFileIsByteData;
}

public void SetHttpTestFileIsByteData(bool value) {
    this.httpTestFileIsByteData = value;
}

public String GetHttpVersion() {
    return this.httpVersion;
}

/// <summary>
/// Accepts only exact strings. "1" and "1.0" become "1.0", "1.1" stays, "2.0" stays, null or empty
/// becomes "1.1", and anything else throws.
/// </summary>
public void SetHttpVersion(String value) {
    if (StringUtil.IsNullOrEmpty(value) == false) {
                string cleanVersion = value;
                if (cleanVersion.Equals("1.0") || cleanVersion.Equals("1")) {
                    this.httpVersion = "1.0";
                } else if (cleanVersion.Equals("1.1")) {
                    this.httpVersion = "1.1";
                } else if (cleanVersion.Equals("2.0")) {
                    this.httpVersion = "2.0";
                } else {
                    // Matching is exact, so "2", "HTTP/1.1" or "1.1 " with a trailing space all
                    // land here and throw.
                    throw new AzureConfigException("Unknown HTTP Protocol version: " + value);
                }
            } else {
                this.httpVersion = "1.1";
            }
}

public String GetIfModifiedSince() {
    return this.ifModifiedSince;
}

public void SetIfModifiedSince(String value) {
    this.ifModifiedSince = value;
}

public bool GetUseNtlmV1() {
    return this.useNtlmV1;
}

public void SetUseNtlmV1(bool value) {
    this.useNtlmV1 = value;
}

public bool GetAllowGetWithPostData() {
    return this.allowGetWithPostData;
}

public void SetAllowGetWithPostData(bool value) {
    this.allowGetWithPostData = value;
}

public String GetKerberosSpn() {
    return this.kerberosSpn;
}

public void SetKerberosSpn(String value) {
    this.kerberosSpn = value;
}

public String GetKerberosRealm() {
    return this.kerberosRealm;
}

public void SetKerberosRealm(String value) {
    this.kerberosRealm = value;
}

public String GetKerberosKdc() {
    return this.kerberosKdc;
}

public void SetKerberosKdc(String value) {
    this.kerberosKdc = value;
}

public String GetKerberosServiceRealm() {
    return this.kerberosServiceRealm;
}

public void SetKerberosServiceRealm(String value) {
    this.kerberosServiceRealm = value;
}

public String GetKerberosServiceKdc() {
    return this.kerberosServiceKdc;
}

public void SetKerberosServiceKdc(String value) {
    this.kerberosServiceKdc = value;
}

public String GetKerberosToken() {
    return this.kerberosToken;
}

public void SetKerberosToken(String value) {
    this.kerberosToken = value;
}

public String GetKerberosTicketCache() {
    return this.kerberosTicketCache;
}

public void SetKerberosTicketCache(String value) {
    this.kerberosTicketCache = value;
}

public String GetKerberosKeytabFile() {
    return this.kerberosKeytabFile;
}

public void SetKerberosKeytabFile(String value) {
    this.kerberosKeytabFile = value;
}

public String GetKerberosEncryptionTypes() {
    return this.kerberosEncryptionTypes;
}

public void SetKerberosEncryptionTypes(String value) {
    this.kerberosEncryptionTypes = value;
}

public bool GetKerberosUseTcp() {
    return this.kerberosUseTcp;
}

public void SetKerberosUseTcp(bool value) {
    this.kerberosUseTcp = value;
}

public bool GetIgnoreSslErrors() {
    return this.ignoreSslErrors;
}

public int[] GetKeyNotFoundStatusCodes() {
    return this.keyNotFoundStatusCodes;
}

/// <summary>
/// Stores the caller's array reference, so later changes to that array are seen here.
/// SetRetryStatusCodes and SetPlatformErrors work the same way.
/// </summary>
public void SetKeyNotFoundStatusCodes(int[] codes) {
    this.keyNotFoundStatusCodes = codes;
}

public String GetLocalFile() {
    return this.localFile;
}

public void SetLocalFile(String value) {
    this.localFile = value;
}

public BodyStream GetOutputStream() {
    return this.outputStream;
}

public String GetLocalHost() {
    return this.localHost;
}

public void SetLocalHost(String value) {
    this.localHost = value;
}

public String GetLogFile() {
    return this.logFile;
}

public void SetLogFile(String value) {
    this.logFile = value;
}

public TestFileSpec GetGeneratedTestFile() {
    return this.generatedTestFile;
}

public void SetGeneratedTestFile(TestFileSpec value) {
    this.generatedTestFile = value;
}

public String GetPassword() {
    return this.password;
}

public void SetPassword(String value) {
    this.password = value;
}

public String GetProxyAuto() {
    return this.proxyAuto;
}

public void SetProxyAuto(String value) {
    this.proxyAuto = value;
}

public String GetProxyAuthScheme() {
    return this.proxyAuthScheme;
}

public void SetProxyAuthScheme(String value) {
    this.proxyAuthScheme = value;
}

public String GetProxyAuthToken() {
    return this.proxyAuthToken;
}

public String GetProxyExceptions() {
    return this.proxyExceptions;
}

public void SetProxyExceptions(String value) {
    this.proxyExceptions = value;
}

public String GetProxyPassword() {
    return this.proxyPassword;
}

public void SetProxyPassword(String value) {
    this.proxyPassword = value;
}

public int GetProxyPort() {
    return this.proxyPort;
}

public void SetProxyPort(int value) {
    this.proxyPort = value;
}

public String GetProxyServer() {
    return this.proxyServer;
}

public void SetProxyServer(String value) {
    this.proxyServer = value;
}

public String GetProxySslType() {
    return this.proxySslType;
}

public void SetProxySslType(String value) {
    this.proxySslType = value;
}

public String GetProxyUser() {
    return this.proxyUser;
}

public void SetProxyUser(String value) {
    this.proxyUser = value;
}

public String GetReferer() {
    return this.referer;
}

public void SetReferer(String value) {
    this.referer = value;
}

public bool GetRetryOnCommonError() {
    return this.retryOnCommonError;
}

public void SetRetryOnCommonError(bool value) {
    this.retryOnCommonError = value;
}

public ArnPairList<RetryRule> GetErrorRetryRules() {
    return this.errorRetryRules;
}

public String[] GetPlatformErrors() {
    return this.platformErrors;
}

public void SetPlatformErrors(String[] value) {
    this.platformErrors = value;
}

public int[] GetRetryStatusCodes() {
    return this.retryStatusCodes;
}

public void SetRetryStatusCodes(int[] value) {
    this.retryStatusCodes = value;
}

public void SetSensitiveUrlParams(string value) {
    // Replaces the list outright with the one built from StringUtil.Tx.
    this.sensitiveUrlParams = StringUtil.Tx(StringUtil.JU(value, true));
}

public StringList<string> GetSensitiveUrlParams() {
    return this.sensitiveUrlParams;
}

public void SetSensitiveResponseAttributes(string value) {
    this.sensitiveResponseAttributes = StringUtil.Tx(StringUtil.JU(value, true));
}

public StringList<string> GetSensitiveResponseAttributes() {
    return this.sensitiveResponseAttributes;
}

public String GetSslCert() {
    return this.sslCert;
}

public void SetSslCert(String value) {
    this.sslCert = value;
}

public String GetSslClientCert() {
    return this.sslClientCert;
}

public void SetSslClientCert(String value) {
    this.sslClientCert = value;
}

public String GetSslClientCertPassword() {
    return this.sslClientCertPassword;
}

public void SetSslClientCertPassword(String value) {
    this.sslClientCertPassword = value;
}

public String GetSslClientCertSubject() {
    return this.sslClientCertSubject;
}

public void SetSslClientCertSubject(String value) {
    this.sslClientCertSubject = value;
}

public String GetSslClientCertType() {
    return this.sslClientCertType;
}

public void SetSslClientCertType(String value) {
    this.sslClientCertType = value;
}

public int GetTransferDataLimit() {
    return this.transferDataLimit;
}

public void SetTransferDataLimitFromString(String value) {
    // The current limit is the second argument to ParseInt, which on a fresh instance is 102400.
    SetTransferDataLimit(StringUtil.ParseInt(value, this.transferDataLimit));
}

public void SetTransferDataLimit(int value) {
    this.transferDataLimit = value;
}

public int GetHttpInBufferSize() {
    return this.httpInBufferSize;
}

public void SetHttpInBufferSize(int value) {
    this.httpInBufferSize = value;
}

public int GetTimeout() {
    return this.timeout;
}

public void SetTimeout(int value) {
    this.timeout = value;
}

public String GetUrl() {
    return this.url;
}

public void SetUrl(String value) {
    // Setting a URL before Configure stops Configure from reading or checking the url attribute.
    this.url = value;
}

public String GetUser() {
    return this.user;
}

public void SetUser(String value) {
    this.user = value;
}

public String GetUserAgent() {
    return this.userAgent;
}

public void SetUserAgent(String value) {
    this.userAgent = value;
}

public bool GetUseHttpKeepAlive() {
    return this.useHttpKeepAlive;
}

public void SetUseHttpKeepAlive(bool value) {
    this.useHttpKeepAlive = value;
}

public int GetVerbosity() {
    return this.verbosity;
}

public void SetVerbosity(String strValue) {
    // The second argument is 1, so a present value that ParseInt cannot convert would give
    // verbosity 1 and not the initial -1.
    this.verbosity = StringUtil.ParseInt(strValue, 1);
}

private String GetUrlAttribute(RSSBus.RSBItem connectionStringAttributes) {
    // Returns null when the attribute is absent, so Configure leaves url unset.
    string url = connectionStringAttributes.GetAttr("url");
    if (url != null && !url.ToLower().StartsWith("http://") && !url.ToLower().StartsWith("https://")) {
        throw ErrorFactory.O("HttpException", "The url must begin with http:// or https://");
    }
    return url;
}
}
}
