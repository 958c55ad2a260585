/*
 * Exposes one block of the OData connection string builder's settings, from MaxRows to
 * SupportsFormulas in alphabetical order, as typed public properties. Each getter returns a
 * private backing field. Each setter writes that field and then calls SetValue with a key whose
 * text matches the property's DisplayName. The attributes are design-time metadata for a property
 * grid. DefaultValue, Description, Category and DisplayName drive display and reset.
 * RefreshProperties.All makes the grid re-read every property after any edit. CandidateValue
 * together with the builder's converter marks the settings that take one of a fixed set of string
 * choices.
 */
namespace System.Data.CData.OData {
  using System;
  using System.ComponentModel;
  using System.Data.Common;
  using System.Drawing.Design;

  public partial class ODataConnectionStringBuilder : DbConnectionStringBuilder {
    /// <summary>
    /// DefaultValueAttribute is metadata only: the designer uses -1 to decide whether the property
    /// shows as changed and what a reset restores, but the attribute never assigns -1 to _MaxRows
    /// itself.
    /// </summary>
    [Category("")]
    [RefreshProperties(RefreshProperties.All)]
    [Description("Limits the number of rows returned rows when no aggregation or group by is used in the query. This helps avoid performance issues at design time.")]
    [DisplayName("Max Rows")]
    [DefaultValue(-1)]
    public int MaxRows {
      // The getter reads only the backing field, not the base builder's key/value pairs, so it
      // shows whatever the setter last stored.
      get {
        return this._MaxRows;
      }
      // The field is written first and SetValue second, so the getter already returns the new
      // value by the time SetValue runs. Every setter in this file follows the same two-step
      // pattern.
      set {
        this._MaxRows = value;
        // The key string is exactly the DisplayName text ("Max Rows"), and every property here
        // keeps that match. When renaming either one, change both so the displayed name and the
        // stored key stay identical.
        SetValue("Max Rows", value);
      }
    }

    /// <summary>
    /// The bool default is true, so under the usual designer rules only false counts as a changed
    /// value. A grid reset puts the property back to true.
    /// </summary>
    [Category("")]
    [DisplayName("Navigation Properties As Views")]
    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue(true)]
    [Description("A boolean indicating navigation properties should be promoted to full views.")]
    public bool NavigationPropertiesAsViews {
      get {
        return this._NavigationPropertiesAsViews;
      }
      set {
        this._NavigationPropertiesAsViews = value;
        // The bool goes to SetValue unconverted; turning it into connection-string text is up to
        // SetValue, not this setter.
        SetValue("Navigation Properties As Views", value);
      }
    }

    /// <summary>
    /// The default is the empty string, not null, so assigning null differs from the default when
    /// the designer compares values and the property shows as modified.
    /// </summary>
    [DefaultValue("")]
    [DisplayName("OAuth Access Token")]
    [RefreshProperties(RefreshProperties.All)]
    [Category("OAuth")]
    [Description("The access token for connecting using OAuth.")]
    public string OAuthAccessToken {
      get {
        return this._OAuthAccessToken;
      }
      set {
        this._OAuthAccessToken = value;
        SetValue("OAuth Access Token", value);
      }
    }

    /// <summary>
    /// Like the other OAuth string settings, this setter accepts any text, including empty or null,
    /// and passes it on without checking.
    /// </summary>
    [Category("OAuth")]
    [DisplayName("OAuth Access Token Secret")]
    [RefreshProperties(RefreshProperties.All)]
    [Description("The OAuth access token secret for connecting using OAuth.")]
    [DefaultValue("")]
    public string OAuthAccessTokenSecret {
      get {
        return this._OAuthAccessTokenSecret;
      }
      set {
        this._OAuthAccessTokenSecret = value;
        SetValue("OAuth Access Token Secret", value);
      }
    }

    /// <summary>
    /// Every OAuth setting carries Category("OAuth"), which is what makes the grid show the token,
    /// URL, client and grant settings together in one group.
    /// </summary>
    [Description("The URL to retrieve the OAuth access token from.")]
    [Category("OAuth")]
    [RefreshProperties(RefreshProperties.All)]
    [DisplayName("OAuth Access Token URL")]
    [DefaultValue("")]
    public string OAuthAccessTokenURL {
      get {
        return this._OAuthAccessTokenURL;
      }
      set {
        this._OAuthAccessTokenURL = value;
        SetValue("OAuth Access Token URL", value);
      }
    }

    [DisplayName("OAuth Authorization URL")]
    [RefreshProperties(RefreshProperties.All)]
    [Description("The authorization URL for the OAuth service.")]
    [DefaultValue("")]
    [Category("OAuth")]
    public string OAuthAuthorizationURL {
      get {
        return this._OAuthAuthorizationURL;
      }
      set {
        this._OAuthAuthorizationURL = value;
        SetValue("OAuth Authorization URL", value);
      }
    }

    /// <summary>
    /// The client id, like its matching secret below, is a plain string with an empty default, and
    /// no check here requires the two to be set together.
    /// </summary>
    [DefaultValue("")]
    [DisplayName("OAuth Client Id")]
    [RefreshProperties(RefreshProperties.All)]
    [Description("The client ID assigned when you register your application with an OAuth authorization server.")]
    [Category("OAuth")]
    public string OAuthClientId {
      get {
        return this._OAuthClientId;
      }
      set {
        this._OAuthClientId = value;
        SetValue("OAuth Client Id", value);
      }
    }

    [Category("OAuth")]
    [DisplayName("OAuth Client Secret")]
    [DefaultValue("")]
    [RefreshProperties(RefreshProperties.All)]
    [Description("The client secret assigned when you register your application with an OAuth authorization server.")]
    public string OAuthClientSecret {
      get {
        return this._OAuthClientSecret;
      }
      set {
        this._OAuthClientSecret = value;
        SetValue("OAuth Client Secret", value);
      }
    }

    /// <summary>
    /// CandidateValue holds the permitted choices as one comma-separated string (CODE, CLIENT,
    /// PASSWORD), paired with the builder's own converter type. The default CODE is the first
    /// entry, so a reset always lands on a listed value.
    /// </summary>
    [TypeConverter(typeof(ODataConnectionStringBuilderConverter))]
    [CandidateValue("CODE,CLIENT,PASSWORD")]
    [DefaultValue("CODE")]
    [DisplayName("OAuth Grant Type")]
    [RefreshProperties(RefreshProperties.All)]
    [Description("The grant type for the OAuth flow.")]
    [Category("OAuth")]
    public string OAuthGrantType {
      get {
        return this._OAuthGrantType;
      }
      set {
        // The value is not checked against the candidate list here. Whatever string arrives, such
        // as "code" in lowercase or null, is stored in the field and passed to SetValue unchanged.
        this._OAuthGrantType = value;
        SetValue("OAuth Grant Type", value);
      }
    }

    /// <summary>
    /// The default is true, so under the usual designer rules setting it to false marks the
    /// property as changed. The setter stores either value without looking at OAuthVersion or
    /// OAuthGrantType.
    /// </summary>
    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue(true)]
    [DisplayName("OAuth Include Callback URL")]
    [Description("Whether to include the callback URL in an access token request.")]
    [Category("OAuth")]
    public bool OAuthIncludeCallbackURL {
      get {
        return this._OAuthIncludeCallbackURL;
      }
      set {
        this._OAuthIncludeCallbackURL = value;
        SetValue("OAuth Include Callback URL", value);
      }
    }

    /// <summary>
    /// The comma-separated name=value pairs are kept as one string. This setter does not split or
    /// validate them, so a malformed list is stored just as written.
    /// </summary>
    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue("")]
    [DisplayName("OAuth Params")]
    [Category("OAuth")]
    [Description("A comma-separated list of other parameters to submit in the request for the OAuth access token in the format paramname=value.")]
    public string OAuthParams {
      get {
        return this._OAuthParams;
      }
      set {
        this._OAuthParams = value;
        SetValue("OAuth Params", value);
      }
    }

    /// <summary>
    /// The description ties this setting to a password grant, but the setters of OAuthGrantType and
    /// this property never read each other. Each stores its own value independently, and the
    /// default Post stays in place whatever the grant type is.
    /// </summary>
    [DefaultValue("Post")]
    [RefreshProperties(RefreshProperties.All)]
    [Category("OAuth")]
    [DisplayName("OAuth Password Grant Mode")]
    [Description("How to pass Client ID and Secret with OAuthGrantType is set to Password.")]
    [CandidateValue("Post,Basic")]
    [TypeConverter(typeof(ODataConnectionStringBuilderConverter))]
    public string OAuthPasswordGrantMode {
      get {
        return this._OAuthPasswordGrantMode;
      }
      set {
        this._OAuthPasswordGrantMode = value;
        SetValue("OAuth Password Grant Mode", value);
      }
    }

    /// <summary>
    /// The refresh token is stored as one opaque string with an empty default; nothing here links
    /// it to OAuthAccessToken or checks that both are present.
    /// </summary>
    [DisplayName("OAuth Refresh Token")]
    [RefreshProperties(RefreshProperties.All)]
    [Category("OAuth")]
    [DefaultValue("")]
    [Description("The OAuth refresh token for the corresponding OAuth access token.")]
    public string OAuthRefreshToken {
      get {
        return this._OAuthRefreshToken;
      }
      set {
        this._OAuthRefreshToken = value;
        SetValue("OAuth Refresh Token", value);
      }
    }

    /// <summary>
    /// The refresh URL is kept separately from OAuthAccessTokenURL, so the two may differ or one
    /// may be empty. The setter compares neither.
    /// </summary>
    [DisplayName("OAuth Refresh Token URL")]
    [RefreshProperties(RefreshProperties.All)]
    [Category("OAuth")]
    [Description("The URL to refresh the OAuth token from.")]
    [DefaultValue("")]
    public string OAuthRefreshTokenURL {
      get {
        return this._OAuthRefreshTokenURL;
      }
      set {
        this._OAuthRefreshTokenURL = value;
        SetValue("OAuth Refresh Token URL", value);
      }
    }

    /// <summary>
    /// The description names OAuth 1.0, but the setter does not look at OAuthVersion, so a value
    /// can be stored while the version is still the default 2.0.
    /// </summary>
    [DisplayName("OAuth Request Token URL")]
    [RefreshProperties(RefreshProperties.All)]
    [Category("OAuth")]
    [DefaultValue("")]
    [Description("The URL the service provides to retrieve request tokens from. This is required in OAuth 1.0.")]
    public string OAuthRequestTokenURL {
      get {
        return this._OAuthRequestTokenURL;
      }
      set {
        this._OAuthRequestTokenURL = value;
        SetValue("OAuth Request Token URL", value);
      }
    }

    /// <summary>
    /// The default path keeps the literal %APPDATA% token, and this accessor never expands it: the
    /// text is stored and returned just as it is. The Editor attribute sets FileSelector as the
    /// grid's UITypeEditor for this property.
    /// </summary>
    [DefaultValue("%APPDATA%\\CData\\OData Data Provider\\OAuthSettings.txt")]
    [RefreshProperties(RefreshProperties.All)]
    [Editor(typeof(FileSelector), typeof(UITypeEditor))]
    [DisplayName("OAuth Settings Location")]
    [Description("The location of the settings file where OAuth values are saved when InitiateOAuth is set to GETANDREFRESH or REFRESH. Alternatively, this can be held in memory by specifying a value starting with memory://.")]
    [Category("OAuth")]
    public string OAuthSettingsLocation {
      get {
        return this._OAuthSettingsLocation;
      }
      set {
        this._OAuthSettingsLocation = value;
        SetValue("OAuth Settings Location", value);
      }
    }

    /// <summary>
    /// The verifier is a plain string with an empty default, stored and forwarded like the other
    /// OAuth values without any check.
    /// </summary>
    [Category("OAuth")]
    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue("")]
    [DisplayName("OAuth Verifier")]
    [Description("The verifier code returned from the OAuth authorization URL.")]
    public string OAuthVerifier {
      get {
        return this._OAuthVerifier;
      }
      set {
        this._OAuthVerifier = value;
        SetValue("OAuth Verifier", value);
      }
    }

    /// <summary>
    /// The candidate list offers 1.0 and 2.0, and the default 2.0 is one of them. As with the other
    /// choice settings, the setter does not enforce the list.
    /// </summary>
    [DisplayName("OAuth Version")]
    [Category("OAuth")]
    [CandidateValue("1.0,2.0")]
    [RefreshProperties(RefreshProperties.All)]
    [TypeConverter(typeof(ODataConnectionStringBuilderConverter))]
    [DefaultValue("2.0")]
    [Description("The version of OAuth being used.")]
    public string OAuthVersion {
      get {
        return this._OAuthVersion;
      }
      set {
        this._OAuthVersion = value;
        SetValue("OAuth Version", value);
      }
    }

    /// <summary>
    /// AUTO is both the default and the first candidate, so a reset goes back to autodetection. The
    /// explicit choices are the strings 2.0, 3.0 and 4.0.
    /// </summary>
    [RefreshProperties(RefreshProperties.All)]
    [DisplayName("OData Version")]
    [CandidateValue("AUTO,2.0,3.0,4.0")]
    [TypeConverter(typeof(ODataConnectionStringBuilderConverter))]
    [DefaultValue("AUTO")]
    [Description("The version of OData to use. By default the provider will attempt to autodetect the version.")]
    [Category("")]
    public string ODataVersion {
      get {
        return this._ODataVersion;
      }
      set {
        this._ODataVersion = value;
        SetValue("OData Version", value);
      }
    }

    /// <summary>
    /// This is the only property in this block under the Caching category. The setter stores the
    /// flag without touching any other setting.
    /// </summary>
    [Category("Caching")]
    [DisplayName("Offline")]
    [RefreshProperties(RefreshProperties.All)]
    [Description("Use offline mode to get the data from the cache instead of the live source.")]
    [DefaultValue(false)]
    public bool Offline {
      get {
        return this._Offline;
      }
      set {
        this._Offline = value;
        SetValue("Offline", value);
      }
    }

    /// <summary>
    /// This is a free-form string with an empty default, stored and returned verbatim; any
    /// structure inside it is not parsed here.
    /// </summary>
    [Description("These hidden properties are used only in specific use cases.")]
    [Category("")]
    [RefreshProperties(RefreshProperties.All)]
    [DisplayName("Other")]
    [DefaultValue("")]
    public string Other {
      get {
        return this._Other;
      }
      set {
        this._Other = value;
        SetValue("Other", value);
      }
    }

    /// <summary>
    /// The default page size is 1000. No range check is made, so zero or a negative number is
    /// stored and passed to SetValue just like any other int.
    /// </summary>
    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue(1000)]
    [Category("")]
    [Description("The maximum number of results to return per page from OData.")]
    [DisplayName("Pagesize")]
    public int Pagesize {
      get {
        return this._Pagesize;
      }
      set {
        this._Pagesize = value;
        SetValue("Pagesize", value);
      }
    }

    /// <summary>
    /// PasswordPropertyText(true) makes a property grid mask the characters it shows; the getter
    /// still returns the plain text from the field. MyBrowsable is applied only to this property in
    /// this block.
    /// </summary>
    [DefaultValue("")]
    [DisplayName("Password")]
    [PasswordPropertyText(true)]
    [MyBrowsable]
    [RefreshProperties(RefreshProperties.All)]
    [Description("The password used to authenticate the user.")]
    [Category("Authentication")]
    public string Password {
      get {
        return this._Password;
      }
      set {
        this._Password = value;
        SetValue("Password", value);
      }
    }

    /// <summary>
    /// The idle timeout defaults to 60, and the setter accepts any int without a range check.
    /// </summary>
    [Category("")]
    [DisplayName("Pool Idle Timeout")]
    [RefreshProperties(RefreshProperties.All)]
    [Description("The allowed idle time for a connection before it is closed.")]
    [DefaultValue(60)]
    public int PoolIdleTimeout {
      get {
        return this._PoolIdleTimeout;
      }
      set {
        this._PoolIdleTimeout = value;
        SetValue("Pool Idle Timeout", value);
      }
    }

    /// <summary>
    /// PoolMaxSize and PoolMinSize are set independently, so nothing here keeps the minimum at or
    /// below the maximum. With the defaults, 1 and 100, the pair is consistent, but assigning min
    /// 200 and max 100 would be stored without complaint.
    /// </summary>
    [Category("")]
    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue(100)]
    [DisplayName("Pool Max Size")]
    [Description("The maximum connections in the pool.")]
    public int PoolMaxSize {
      get {
        return this._PoolMaxSize;
      }
      set {
        this._PoolMaxSize = value;
        SetValue("Pool Max Size", value);
      }
    }

    [DisplayName("Pool Min Size")]
    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue(1)]
    [Description("The minimum number of connections in the pool.")]
    [Category("")]
    public int PoolMinSize {
      get {
        return this._PoolMinSize;
      }
      set {
        this._PoolMinSize = value;
        SetValue("Pool Min Size", value);
      }
    }

    /// <summary>
    /// The wait time defaults to 60. Like the other pool settings it is a plain int stored with no
    /// bounds check.
    /// </summary>
    [Category("")]
    [DisplayName("Pool Wait Time")]
    [RefreshProperties(RefreshProperties.All)]
    [Description("The max seconds to wait for an available connection.")]
    [DefaultValue(60)]
    public int PoolWaitTime {
      get {
        return this._PoolWaitTime;
      }
      set {
        this._PoolWaitTime = value;
        SetValue("Pool Wait Time", value);
      }
    }

    /// <summary>
    /// BASIC is the default and the first of six candidates. A lowercase "basic" would be stored as
    /// given, because the setter does not normalise case.
    /// </summary>
    [Category("Proxy")]
    [DisplayName("Proxy Auth Scheme")]
    [CandidateValue("BASIC,DIGEST,NONE,NEGOTIATE,NTLM,PROPRIETARY")]
    [TypeConverter(typeof(ODataConnectionStringBuilderConverter))]
    [DefaultValue("BASIC")]
    [Description("The authentication type to use to authenticate to the ProxyServer proxy.")]
    [RefreshProperties(RefreshProperties.All)]
    public string ProxyAuthScheme {
      get {
        return this._ProxyAuthScheme;
      }
      set {
        this._ProxyAuthScheme = value;
        SetValue("Proxy Auth Scheme", value);
      }
    }

    /// <summary>
    /// The default is true, and this setter does not clear or change ProxyServer, ProxyPort or the
    /// other proxy settings when the flag changes. They keep their stored values either way.
    /// </summary>
    [RefreshProperties(RefreshProperties.All)]
    [Description("This indicates whether to use the system proxy settings or not. This takes precedence over other proxy settings, so you'll need to set ProxyAutoDetect to FALSE in order use custom proxy settings.")]
    [DisplayName("Proxy Auto Detect")]
    [DefaultValue(true)]
    [Category("Proxy")]
    public bool ProxyAutoDetect {
      get {
        return this._ProxyAutoDetect;
      }
      set {
        this._ProxyAutoDetect = value;
        SetValue("Proxy Auto Detect", value);
      }
    }

    /// <summary>
    /// The semicolon-separated list is kept as one string, and no splitting or trimming happens in
    /// this accessor.
    /// </summary>
    [DefaultValue("")]
    [Description("A semicolon separated list of destination hostnames or IPs that are exempt from connecting through the ProxyServer .")]
    [RefreshProperties(RefreshProperties.All)]
    [Category("Proxy")]
    [DisplayName("Proxy Exceptions")]
    public string ProxyExceptions {
      get {
        return this._ProxyExceptions;
      }
      set {
        this._ProxyExceptions = value;
        SetValue("Proxy Exceptions", value);
      }
    }

    /// <summary>
    /// This value is masked in the grid through PasswordPropertyText in the same way as Password,
    /// while the field itself holds plain text.
    /// </summary>
    [PasswordPropertyText(true)]
    [DefaultValue("")]
    [Description("A password to be used to authenticate to the ProxyServer proxy.")]
    [Category("Proxy")]
    [DisplayName("Proxy Password")]
    [RefreshProperties(RefreshProperties.All)]
    public string ProxyPassword {
      get {
        return this._ProxyPassword;
      }
      set {
        this._ProxyPassword = value;
        SetValue("Proxy Password", value);
      }
    }

    /// <summary>
    /// The default is 80. Any int is stored, including values outside the 0–65535 TCP port range,
    /// because the setter does not check.
    /// </summary>
    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue(80)]
    [Description("The TCP port the ProxyServer proxy is running on.")]
    [Category("Proxy")]
    [DisplayName("Proxy Port")]
    public int ProxyPort {
      get {
        return this._ProxyPort;
      }
      set {
        this._ProxyPort = value;
        SetValue("Proxy Port", value);
      }
    }

    /// <summary>
    /// The proxy host is a plain string with an empty default. ProxyPort, ProxyUser and
    /// ProxyPassword are separate properties that this setter does not touch.
    /// </summary>
    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue("")]
    [DisplayName("Proxy Server")]
    [Description("The hostname or IP address of a proxy to route HTTP traffic through.")]
    [Category("Proxy")]
    public string ProxyServer {
      get {
        return this._ProxyServer;
      }
      set {
        this._ProxyServer = value;
        SetValue("Proxy Server", value);
      }
    }

    /// <summary>
    /// AUTO is the default and the first of four candidates. The choice is stored independently of
    /// ProxyAutoDetect and ProxyServer.
    /// </summary>
    [CandidateValue("AUTO,ALWAYS,NEVER,TUNNEL")]
    [DefaultValue("AUTO")]
    [Description("The SSL type to use when connecting to the ProxyServer proxy.")]
    [TypeConverter(typeof(ODataConnectionStringBuilderConverter))]
    [Category("Proxy")]
    [DisplayName("Proxy SSL Type")]
    [RefreshProperties(RefreshProperties.All)]
    public string ProxySSLType {
      get {
        return this._ProxySSLType;
      }
      set {
        this._ProxySSLType = value;
        SetValue("Proxy SSL Type", value);
      }
    }

    /// <summary>
    /// The proxy user name is stored as given. It is not masked, unlike ProxyPassword, since it has
    /// no PasswordPropertyText attribute.
    /// </summary>
    [DisplayName("Proxy User")]
    [RefreshProperties(RefreshProperties.All)]
    [Description("A user name to be used to authenticate to the ProxyServer proxy.")]
    [DefaultValue("")]
    [Category("Proxy")]
    public string ProxyUser {
      get {
        return this._ProxyUser;
      }
      set {
        this._ProxyUser = value;
        SetValue("Proxy User", value);
      }
    }

    /// <summary>
    /// The description speaks of a yes/no choice, but the type is string with an empty default, so
    /// the value is stored as text and any parsing happens outside this accessor.
    /// </summary>
    [RefreshProperties(RefreshProperties.All)]
    [Category("")]
    [DisplayName("Pseudo Columns")]
    [Description("This property indicates whether or not to include pseudo columns as columns to the table.")]
    [DefaultValue("")]
    public string PseudoColumns {
      get {
        return this._PseudoColumns;
      }
      set {
        this._PseudoColumns = value;
        SetValue("Pseudo Columns", value);
      }
    }

    /// <summary>
    /// The default is false. The flag is only recorded here; this setter applies no read-only
    /// behaviour itself.
    /// </summary>
    [DisplayName("Readonly")]
    [RefreshProperties(RefreshProperties.All)]
    [Description("You can use this property to enforce read-only access to OData from the provider.")]
    [DefaultValue(false)]
    [Category("")]
    public bool Readonly {
      get {
        return this._Readonly;
      }
      set {
        this._Readonly = value;
        SetValue("Readonly", value);
      }
    }

    [DisplayName("RTK")]
    [DefaultValue("")]
    [Category("")]
    [RefreshProperties(RefreshProperties.All)]
    [Description("The runtime key used for licensing.")]
    public string RTK {
      get {
        // Copying the field into a local changes nothing, and the getter returns the field's value
        // just as the other getters do.
        string RTK = this._RTK;
        return RTK;
      }
      set {
        this._RTK = value;
        SetValue("RTK", value);
      }
    }

    /// <summary>
    /// The time zone is kept as free text with an empty default. The setter does not check that the
    /// name exists or converts to anything.
    /// </summary>
    [DisplayName("Server Time Zone")]
    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue("")]
    [Description("The timezone by which the server's Edm.DateTime values are represented. The value of this property will affect how Edm.DateTime filters and results are converted between the server and the client machine.")]
    [Category("")]
    public string ServerTimeZone {
      get {
        return this._ServerTimeZone;
      }
      set {
        this._ServerTimeZone = value;
        SetValue("Server Time Zone", value);
      }
    }

    /// <summary>
    /// The domain sits under the SSO category, while SharePointUseSSO sits under Authentication, so
    /// the grid shows these two related settings in different groups.
    /// </summary>
    [DisplayName("Share Point SSO Domain")]
    [RefreshProperties(RefreshProperties.All)]
    [Category("SSO")]
    [Description("The domain of the user when using single sign-on (SSO).")]
    [DefaultValue("")]
    public string SharePointSSODomain {
      get {
        return this._SharePointSSODomain;
      }
      set {
        this._SharePointSSODomain = value;
        SetValue("Share Point SSO Domain", value);
      }
    }

    /// <summary>
    /// The default is false. Turning it on does not fill in or require SharePointSSODomain; the two
    /// setters are independent.
    /// </summary>
    [DisplayName("Share Point Use SSO")]
    [RefreshProperties(RefreshProperties.All)]
    [Description("Whether or not to use single sign-on (SSO) to authenticate to SharePoint Online.")]
    [DefaultValue(false)]
    [Category("Authentication")]
    public bool SharePointUseSSO {
      get {
        return this._SharePointUseSSO;
      }
      set {
        this._SharePointUseSSO = value;
        SetValue("Share Point Use SSO", value);
      }
    }

    /// <summary>
    /// MultilineStringEditor gives the grid a multi-line text box, so a value spanning several
    /// lines can be typed or pasted and stored whole.
    /// </summary>
    [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(UITypeEditor))]
    [DisplayName("SSL Client Cert")]
    [DefaultValue("")]
    [Category("SSL")]
    [Description("The TLS/SSL client certificate store for SSL Client Authentication (2-way SSL).")]
    [RefreshProperties(RefreshProperties.All)]
    public string SSLClientCert {
      get {
        return this._SSLClientCert;
      }
      set {
        this._SSLClientCert = value;
        SetValue("SSL Client Cert", value);
      }
    }

    /// <summary>
    /// This value is masked through PasswordPropertyText like the other password properties in this
    /// block.
    /// </summary>
    [DisplayName("SSL Client Cert Password")]
    [RefreshProperties(RefreshProperties.All)]
    [PasswordPropertyText(true)]
    [DefaultValue("")]
    [Description("The password for the TLS/SSL client certificate.")]
    [Category("SSL")]
    public string SSLClientCertPassword {
      get {
        return this._SSLClientCertPassword;
      }
      set {
        this._SSLClientCertPassword = value;
        SetValue("SSL Client Cert Password", value);
      }
    }

    /// <summary>
    /// The default is the one-character string "*", not empty, so an empty subject differs from the
    /// default and shows as changed.
    /// </summary>
    [DefaultValue("*")]
    [DisplayName("SSL Client Cert Subject")]
    [RefreshProperties(RefreshProperties.All)]
    [Description("The subject of the TLS/SSL client certificate.")]
    [Category("SSL")]
    public string SSLClientCertSubject {
      get {
        return this._SSLClientCertSubject;
      }
      set {
        this._SSLClientCertSubject = value;
        SetValue("SSL Client Cert Subject", value);
      }
    }

    /// <summary>
    /// The candidate string lists 16 store types, and the default USER is the first. The setter
    /// does not check that the chosen type suits the text in SSLClientCert.
    /// </summary>
    [CandidateValue("USER,MACHINE,PFXFILE,PFXBLOB,JKSFILE,JKSBLOB,PEMKEY_FILE,PEMKEY_BLOB,PUBLIC_KEY_FILE,PUBLIC_KEY_BLOB,SSHPUBLIC_KEY_FILE,SSHPUBLIC_KEY_BLOB,P7BFILE,PPKFILE,XMLFILE,XMLBLOB")]
    [TypeConverter(typeof(ODataConnectionStringBuilderConverter))]
    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue("USER")]
    [Description("The type of key store containing the TLS/SSL client certificate.")]
    [DisplayName("SSL Client Cert Type")]
    [Category("SSL")]
    public string SSLClientCertType {
      get {
        return this._SSLClientCertType;
      }
      set {
        this._SSLClientCertType = value;
        SetValue("SSL Client Cert Type", value);
      }
    }

    /// <summary>
    /// This uses the same multi-line editor as SSLClientCert, so a value with line breaks is stored
    /// as one string.
    /// </summary>
    [RefreshProperties(RefreshProperties.All)]
    [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(UITypeEditor))]
    [Category("SSL")]
    [DisplayName("SSL Server Cert")]
    [DefaultValue("")]
    [Description("The certificate to be accepted from the server when connecting using TLS/SSL.")]
    public string SSLServerCert {
      get {
        return this._SSLServerCert;
      }
      set {
        this._SSLServerCert = value;
        SetValue("SSL Server Cert", value);
      }
    }

    /// <summary>
    /// The default is true. Like the other "as views" flag, NavigationPropertiesAsViews, it is
    /// stored here without any cross-check.
    /// </summary>
    [DisplayName("Stored Procedures As Views")]
    [DefaultValue(true)]
    [RefreshProperties(RefreshProperties.All)]
    [Description("A boolean indicating if we should list stored procedures which return a collection of entities as views.")]
    [Category("")]
    public bool StoredProceduresAsViews {
      get {
        return this._StoredProceduresAsViews;
      }
      set {
        this._StoredProceduresAsViews = value;
        SetValue("Stored Procedures As Views", value);
      }
    }

    /// <summary>
    /// The default is true, and false is the changed value. The flag is recorded only, and the
    /// setter enables or disables nothing itself.
    /// </summary>
    [DisplayName("Support Enhanced SQL")]
    [RefreshProperties(RefreshProperties.All)]
    [Category("")]
    [Description("This property enhances SQL functionality beyond what can be supported through the API directly, by enabling in-memory client-side processing.")]
    [DefaultValue(true)]
    public bool SupportEnhancedSQL {
      get {
        return this._SupportEnhancedSQL;
      }
      set {
        this._SupportEnhancedSQL = value;
        SetValue("Support Enhanced SQL", value);
      }
    }

    /// <summary>
    /// The default is true. The setter stores the flag without reading NavigationPropertiesAsViews,
    /// even though both concern navigation properties.
    /// </summary>
    [DisplayName("Supports Expand")]
    [RefreshProperties(RefreshProperties.All)]
    [Description("Whether you need to specify the base entity's key to query navigation property views.")]
    [DefaultValue(true)]
    [Category("")]
    public bool SupportsExpand {
      get {
        return this._SupportsExpand;
      }
      set {
        this._SupportsExpand = value;
        SetValue("Supports Expand", value);
      }
    }

    /// <summary>
    /// SupportsFormulas is the last property in this block and one of the few bools here that
    /// default to false. It follows the same field-then-SetValue pattern with the key "Supports
    /// Formulas".
    /// </summary>
    [Category("")]
    [DisplayName("Supports Formulas")]
    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue(false)]
    [Description("A boolean indicating if the odata service supports server side formulas.")]
    public bool SupportsFormulas {
      get {
        return this._SupportsFormulas;
      }
      set {
        this._SupportsFormulas = value;
        SetValue("Supports Formulas", value);
      }
    }
  }
}
