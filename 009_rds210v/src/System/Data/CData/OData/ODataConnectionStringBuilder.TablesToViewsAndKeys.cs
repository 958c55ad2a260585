/*
 * Holds the last run of connection-string options for the OData builder, plus the members that
 * treat all options as one keyword set. Each property keeps its value in a private field for the
 * getter and passes it to SetValue under its spaced keyword, such as "Use Client Side Paging". The
 * string indexer routes reads and writes through TryGetValue and TrySetValue and throws for
 * keywords they reject. Clear puts every backing field back to its default before clearing the
 * base storage. Keys builds the read-only list of 102 keywords once and returns the same list on
 * every later call.
 */
using System;
using System.ComponentModel;
using System.Data.Common;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.Drawing;

namespace System.Data.CData.OData {
  public partial class ODataConnectionStringBuilder : System.Data.Common.DbConnectionStringBuilder {

    #region Properties
    /// <summary>This property restricts the tables reported to a subset of the available tables. For example, Tables=TableA,TableB,TableC.</summary>
    [Category("Schema")]
    [DisplayName("Tables")]
    [RefreshProperties(RefreshProperties.All)]
    [Description("This property restricts the tables reported to a subset of the available tables. For example, Tables=TableA,TableB,TableC.")]
    [DefaultValue("")]
    public string Tables {
      get {
        return _Tables;
      }
      set {
        // The field is assigned before SetValue, so the getter returns the new value even though
        // it never reads back through the keyword storage.
        _Tables = value;
        // The keyword "Tables" must match the entry in the Keys list exactly. A comma-separated
        // value such as TableA,TableB,TableC is stored as one string, and nothing here splits it.
        SetValue("Tables", value);
      }
    }

    /// <summary>The value in seconds until the timeout error is thrown, canceling the operation.</summary>
    [Category("")]
    [DisplayName("Timeout")]
    [RefreshProperties(RefreshProperties.All)]
    [Description("The value in seconds until the timeout error is thrown, canceling the operation.")]
    [DefaultValue(60)]
    public int Timeout {
      get {
        return _Timeout;
      }
      set {
        // The number is kept as an int in seconds. Its default of 60 appears both in the
        // DefaultValue attribute and in Clear, so a change to one should be made in the other.
        _Timeout = value;
        SetValue("Timeout", value);
      }
    }

    /// <summary>URL to the Organization root or the OData services file. For example, http://MySite/MyOrganization.</summary>
    [Category("Authentication")]
    [MyBrowsable]
    [DisplayName("URL")]
    [RefreshProperties(RefreshProperties.All)]
    [Description("URL to the Organization root or the OData services file. For example, http://MySite/MyOrganization.")]
    [DefaultValue("")]
    public string URL {
      get {
        return _URL;
      }
      set {
        // The URL is stored as given, with no parsing or check of its format in this setter.
        _URL = value;
        SetValue("URL", value);
      }
    }

    /// <summary>Whether or  not the CData ADO.NET Provider for OData should use client side paging.</summary>
    [Category("")]
    [DisplayName("Use Client Side Paging")]
    [RefreshProperties(RefreshProperties.All)]
    [Description("Whether or  not the CData ADO.NET Provider for OData should use client side paging.")]
    [DefaultValue(false)]
    public bool UseClientSidePaging {
      get {
        return _UseClientSidePaging;
      }
      set {
        _UseClientSidePaging = value;
        // The keyword has spaces ("Use Client Side Paging") while the property name has none. The
        // Keys list uses the spaced form, so both spellings must stay in step.
        SetValue("Use Client Side Paging", value);
      }
    }

    /// <summary>This property enables connection pooling.</summary>
    [Category("")]
    [DisplayName("Use Connection Pooling")]
    [RefreshProperties(RefreshProperties.All)]
    [Description("This property enables connection pooling.")]
    [DefaultValue(false)]
    public bool UseConnectionPooling {
      get {
        return _UseConnectionPooling;
      }
      set {
        _UseConnectionPooling = value;
        // As with the other flags, the bool is passed to SetValue unchanged, and its default of
        // false is restored by Clear.
        SetValue("Use Connection Pooling", value);
      }
    }

    /// <summary>Whether or  not the OData source uses Etags.</summary>
    [Category("")]
    [DisplayName("Use Etags")]
    [RefreshProperties(RefreshProperties.All)]
    [Description("Whether or  not the OData source uses Etags.")]
    [DefaultValue(true)]
    public bool UseEtags {
      get {
        return _UseEtags;
      }
      set {
        _UseEtags = value;
        // This is one of the few flags here whose default is true, both in its attribute and in
        // Clear.
        SetValue("Use Etags", value);
      }
    }

    /// <summary>The OData user account used to authenticate.</summary>
    [Category("Authentication")]
    [MyBrowsable]
    [DisplayName("User")]
    [RefreshProperties(RefreshProperties.All)]
    [Description("The OData user account used to authenticate.")]
    [DefaultValue("")]
    public string User {
      get {
        return _User;
      }
      set {
        _User = value;
        // The account name is stored as plain text here; pairing it with a password or token is
        // left to the code that reads these options.
        SetValue("User", value);
      }
    }

    /// <summary>Boolean determining if simple names should be used for tables and columns.</summary>
    [Category("")]
    [DisplayName("Use Simple Names")]
    [RefreshProperties(RefreshProperties.All)]
    [Description("Boolean determining if simple names should be used for tables and columns.")]
    [DefaultValue(false)]
    public bool UseSimpleNames {
      get {
        return _UseSimpleNames;
      }
      set {
        _UseSimpleNames = value;
        // The keyword is "Use Simple Names", with spaces, which is the entry that appears in Keys.
        SetValue("Use Simple Names", value);
      }
    }

    /// <summary>The verbosity level that determines the amount of detail included in the log file.</summary>
    [Category("Logging")]
    [DisplayName("Verbosity")]
    [RefreshProperties(RefreshProperties.All)]
    [Description("The verbosity level that determines the amount of detail included in the log file.")]
    [DefaultValue("1")]
    public string Verbosity {
      get {
        return _Verbosity;
      }
      set {
        _Verbosity = value;
        // Verbosity is typed as a string, not a number, so its default is the text "1" and any
        // text is accepted here without a range check.
        SetValue("Verbosity", value);
      }
    }

    /// <summary>Restricts the views reported to a subset of the available tables. For example, Views=ViewA,ViewB,ViewC.</summary>
    [Category("Schema")]
    [DisplayName("Views")]
    [RefreshProperties(RefreshProperties.All)]
    [Description("Restricts the views reported to a subset of the available tables. For example, Views=ViewA,ViewB,ViewC.")]
    [DefaultValue("")]
    public string Views {
      get {
        return _Views;
      }
      set {
        _Views = value;
        // The setter follows the same field-then-SetValue order as Tables and stores the
        // comma-separated list as a single string.
        SetValue("Views", value);
      }
    }

    /// <summary>
    /// Returns the value associated with the specified key as an Object.
    /// </summary>
    public override object this[string key] {
      get {
	      // The local is set to null only because it is an out argument; on success TryGetValue's
	      // output is returned as it is.
	      object value = null;
	      if (TryGetValue(key, out value)){ return value; }

	      // InvalidKeyword returns an exception object that is thrown here, so reading an unknown
	      // keyword fails instead of yielding null.
	      throw InvalidKeyword(key);
      }
      set {
	      // Setting goes through TrySetValue, not a property setter, so one path handles every
	      // keyword by name.
	      bool success = TrySetValue(key, value);

	      if (!success) {
	        // A false result means the keyword was rejected. Throwing stops an unknown key from
	        // being dropped without notice.
	        throw InvalidKeyword(key);
	      }
      }
    }

    #endregion

    /// <summary>
    /// Clears the contents of the ODataConnectionStringBuilder instance. 
    /// </summary>
    public override void Clear() {
      // Each default here mirrors the DefaultValue attribute of its property, for example Timeout
      // 60, UseEtags true and Verbosity "1". Adding a property means adding a reset line here as
      // well.
      _AuthKey = "";
      _AuthScheme = "None";
      _AuthToken = "";
      _AutoCache = false;
      _AzureADTenant = "";
      _AzureResource = "";
      _AzureTenant = "";
      _BrowsableSchemas = "";
      _CacheConnection = "";
      // The path keeps %APPDATA% as literal text; nothing in Clear expands the variable.
      _CacheLocation = "%APPDATA%\\CData\\OData Data Provider";
      _CacheMetadata = false;
      _CacheProvider = "";
      _CacheTolerance = 600;
      _CallbackURL = "";
      _ConnectionLifeTime = 0;
      _ContinueOnError = true;
      _Cookies = "";
      _CustomHeaders = "";
      _CustomUrlParams = "";
      _DataFormat = "AUTO";
      _EnableAtomicBatchOperations = true;
      _FeedURL = "";
      _FirewallPassword = "";
      _FirewallPort = 0;
      _FirewallServer = "";
      _FirewallType = "NONE";
      _FirewallUser = "";
      _IncludeNavigationParentColumns = true;
      _IncludeReferenceColumn = false;
      _InitiateOAuth = "OFF";
      _KerberosKDC = "";
      _KerberosKeytabFile = "";
      _KerberosRealm = "";
      _KerberosServiceKDC = "";
      _KerberosServiceRealm = "";
      _KerberosSPN = "";
      _KerberosTicketCache = "";
      // This default lies under the same %APPDATA% folder as the cache location, with a Schema
      // subfolder appended.
      _Location = "%APPDATA%\\CData\\OData Data Provider\\Schema";
      _Logfile = "";
      _LogModules = "";
      _MaxLogFileCount = -1;
      _MaxLogFileSize = "100MB";
      _MaxRows = -1;
      _NavigationPropertiesAsViews = true;
      _OAuthAccessToken = "";
      _OAuthAccessTokenSecret = "";
      _OAuthAccessTokenURL = "";
      _OAuthAuthorizationURL = "";
      _OAuthClientId = "";
      _OAuthClientSecret = "";
      _OAuthGrantType = "CODE";
      _OAuthIncludeCallbackURL = true;
      _OAuthParams = "";
      _OAuthPasswordGrantMode = "Post";
      _OAuthRefreshToken = "";
      _OAuthRefreshTokenURL = "";
      _OAuthRequestTokenURL = "";
      // Like the other path defaults, this one is a literal string with the environment variable
      // left unexpanded.
      _OAuthSettingsLocation = "%APPDATA%\\CData\\OData Data Provider\\OAuthSettings.txt";
      _OAuthVerifier = "";
      _OAuthVersion = "2.0";
      _ODataVersion = "AUTO";
      _Offline = false;
      _Other = "";
      _Pagesize = 1000;
      _Password = "";
      _PoolIdleTimeout = 60;
      _PoolMaxSize = 100;
      _PoolMinSize = 1;
      _PoolWaitTime = 60;
      _ProxyAuthScheme = "BASIC";
      _ProxyAutoDetect = true;
      _ProxyExceptions = "";
      _ProxyPassword = "";
      _ProxyPort = 80;
      _ProxyServer = "";
      _ProxySSLType = "AUTO";
      _ProxyUser = "";
      _PseudoColumns = "";
      _Readonly = false;
      _RTK = "";
      _ServerTimeZone = "";
      _SharePointSSODomain = "";
      _SharePointUseSSO = false;
      _SSLClientCert = "";
      _SSLClientCertPassword = "";
      _SSLClientCertSubject = "*";
      _SSLClientCertType = "USER";
      _SSLServerCert = "";
      _StoredProceduresAsViews = true;
      _SupportEnhancedSQL = true;
      _SupportsExpand = true;
      _SupportsFormulas = false;
      // The fields from here down back the properties declared in this file and take the same
      // defaults as their attributes.
      _Tables = "";
      _Timeout = 60;
      _URL = "";
      _UseClientSidePaging = false;
      _UseConnectionPooling = false;
      _UseEtags = true;
      _User = "";
      _UseSimpleNames = false;
      _Verbosity = "1";
      _Views = "";
      // The field is set to null rather than emptied, so code that later reads it must allow for
      // null.
      _undocumentedProperties = null;
      // Base storage is cleared only after every backing field is reset, so both the typed fields
      // and the keyword storage end up empty or at default.
      base.Clear();
    }

    /// <summary>
    /// Returns a collection of the keys within the ODataConnectionStringBuilder.
    /// </summary>
    public override System.Collections.ICollection Keys {
      get {
        // The list is built only while the cached field is null, so the 102 Add calls below run on
        // the first read of Keys and later reads reuse the cached collection.
        if (_validKeyWords == null) {
          List<string> kw = new List<string>();
          // Entries follow the same order as the resets in Clear, and their spelling must match
          // the keywords passed to SetValue, e.g. "Share Point Use SSO" for the SharePoint flag.
          kw.Add("Auth Key");
          kw.Add("Auth Scheme");
          kw.Add("Auth Token");
          kw.Add("Auto Cache");
          kw.Add("Azure AD Tenant");
          kw.Add("Azure Resource");
          kw.Add("Azure Tenant");
          kw.Add("Browsable Schemas");
          kw.Add("Cache Connection");
          kw.Add("Cache Location");
          kw.Add("Cache Metadata");
          kw.Add("Cache Provider");
          kw.Add("Cache Tolerance");
          kw.Add("Callback URL");
          kw.Add("Connection Life Time");
          kw.Add("Continue On Error");
          kw.Add("Cookies");
          kw.Add("Custom Headers");
          kw.Add("Custom Url Params");
          kw.Add("Data Format");
          kw.Add("Enable Atomic Batch Operations");
          kw.Add("Feed URL");
          kw.Add("Firewall Password");
          kw.Add("Firewall Port");
          kw.Add("Firewall Server");
          kw.Add("Firewall Type");
          kw.Add("Firewall User");
          kw.Add("Include Navigation Parent Columns");
          kw.Add("Include Reference Column");
          kw.Add("Initiate OAuth");
          kw.Add("Kerberos KDC");
          kw.Add("Kerberos Keytab File");
          kw.Add("Kerberos Realm");
          kw.Add("Kerberos Service KDC");
          kw.Add("Kerberos Service Realm");
          kw.Add("Kerberos SPN");
          kw.Add("Kerberos Ticket Cache");
          kw.Add("Location");
          kw.Add("Logfile");
          kw.Add("Log Modules");
          kw.Add("Max Log File Count");
          kw.Add("Max Log File Size");
          kw.Add("Max Rows");
          kw.Add("Navigation Properties As Views");
          kw.Add("OAuth Access Token");
          kw.Add("OAuth Access Token Secret");
          kw.Add("OAuth Access Token URL");
          kw.Add("OAuth Authorization URL");
          kw.Add("OAuth Client Id");
          kw.Add("OAuth Client Secret");
          kw.Add("OAuth Grant Type");
          kw.Add("OAuth Include Callback URL");
          kw.Add("OAuth Params");
          kw.Add("OAuth Password Grant Mode");
          kw.Add("OAuth Refresh Token");
          kw.Add("OAuth Refresh Token URL");
          kw.Add("OAuth Request Token URL");
          kw.Add("OAuth Settings Location");
          kw.Add("OAuth Verifier");
          kw.Add("OAuth Version");
          kw.Add("OData Version");
          kw.Add("Offline");
          kw.Add("Other");
          kw.Add("Pagesize");
          kw.Add("Password");
          kw.Add("Pool Idle Timeout");
          kw.Add("Pool Max Size");
          kw.Add("Pool Min Size");
          kw.Add("Pool Wait Time");
          kw.Add("Proxy Auth Scheme");
          kw.Add("Proxy Auto Detect");
          kw.Add("Proxy Exceptions");
          kw.Add("Proxy Password");
          kw.Add("Proxy Port");
          kw.Add("Proxy Server");
          kw.Add("Proxy SSL Type");
          kw.Add("Proxy User");
          kw.Add("Pseudo Columns");
          kw.Add("Readonly");
          kw.Add("RTK");
          kw.Add("Server Time Zone");
          kw.Add("Share Point SSO Domain");
          kw.Add("Share Point Use SSO");
          kw.Add("SSL Client Cert");
          kw.Add("SSL Client Cert Password");
          kw.Add("SSL Client Cert Subject");
          kw.Add("SSL Client Cert Type");
          kw.Add("SSL Server Cert");
          kw.Add("Stored Procedures As Views");
          kw.Add("Support Enhanced SQL");
          kw.Add("Supports Expand");
          kw.Add("Supports Formulas");
          // The last ten keywords belong to the properties declared in this file and use the
          // spaced forms those setters pass to SetValue.
          kw.Add("Tables");
          kw.Add("Timeout");
          kw.Add("URL");
          kw.Add("Use Client Side Paging");
          kw.Add("Use Connection Pooling");
          kw.Add("Use Etags");
          kw.Add("User");
          kw.Add("Use Simple Names");
          kw.Add("Verbosity");
          // This is the final one of 102 entries, the same count as the option fields reset in
          // Clear.
          kw.Add("Views");
          // The list is copied into an array sized by kw.Count, so the array holds exactly the 102
          // keywords with no spare slots.
          string[] tmp = new string[kw.Count];
          kw.CopyTo(tmp);
          // The array is wrapped in a ReadOnlyCollection, so callers can read the keywords but
          // cannot add or remove entries through the returned collection.
          _validKeyWords = new System.Collections.ObjectModel.ReadOnlyCollection<string>(tmp);
        }
        // Every call after the first returns this same cached instance, so the keyword set is
        // fixed for the builder's lifetime, and Clear does not reset it.
        return _validKeyWords;
      }
    }
  }
}
