using System.Drawing.Design;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data.Common;
using System;

namespace System.Data.CData.SharePoint {
  /// <summary>
  ///  The builder class for connection strings for the SharePoint.
  /// </summary>
  public partial class SharePointConnectionStringBuilder : DbConnectionStringBuilder {
    /* BEGIN CONNECTIONSTRINGBUILDER PROPERTIES */
    /// <summary>
    /// The JWT Certificate store.
    /// </summary>
    [EditorAttribute(typeof(MultilineStringEditor), typeof(UITypeEditor))]
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    [CategoryAttribute("JWT OAuth")]
    [DefaultValueAttribute("")]
    [DescriptionAttribute("The JWT Certificate store.")]
    [DisplayNameAttribute("OAuth JWT Cert")]
    public string OAuthJWTCert {
      // Returns the backing field rather than reading the connection string. It stays in step only
      // because the setter below writes both the field and the key.
      get { return _OAuthJWTCert; }
      set {
        // The field is assigned before SetValue, so the getter already returns the new value when
        // SetValue runs.
        _OAuthJWTCert = value;
        // The key passed to SetValue matches this property's DisplayName, "OAuth JWT Cert". Every
        // setter in this class follows that pattern, so renaming either the key or the display
        // name alone makes the two disagree.
        SetValue("OAuth JWT Cert", value);
      }
    }

    /// <summary>
    /// The password for the OAuth JWT certificate.
    /// </summary>
    [PasswordPropertyTextAttribute(true)]
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    [CategoryAttribute("JWT OAuth")]
    [DefaultValueAttribute("")]
    [DescriptionAttribute("The password for the OAuth JWT certificate.")]
    [DisplayNameAttribute("OAuth JWT Cert Password")]
    public string OAuthJWTCertPassword {
      get { return _OAuthJWTCertPassword; }
      set {
        _OAuthJWTCertPassword = value;
        // The value is stored under the spaced key "OAuth JWT Cert Password". PasswordPropertyText
        // only masks it in the grid; the text itself still goes into the connection string.
        SetValue("OAuth JWT Cert Password", value);
      }
    }

    /// <summary>
    /// The subject of the OAuth JWT certificate.
    /// </summary>
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    [CategoryAttribute("JWT OAuth")]
    [DefaultValueAttribute("*")]
    [DescriptionAttribute("The subject of the OAuth JWT certificate.")]
    [DisplayNameAttribute("OAuth JWT Cert Subject")]
    public string OAuthJWTCertSubject {
      get { return _OAuthJWTCertSubject; }
      set {
        _OAuthJWTCertSubject = value;
        // Stored under "OAuth JWT Cert Subject". The grid default is "*", but a value written here
        // replaces it with whatever the caller passes, including null.
        SetValue("OAuth JWT Cert Subject", value);
      }
    }

    /// <summary>
    /// The type of key store containing the JWT Certificate.
    /// </summary>
    [TypeConverterAttribute(typeof(SharePointConnectionStringBuilderConverter))]
    [CandidateValueAttribute("USER,MACHINE,PFXFILE,PFXBLOB,JKSFILE,JKSBLOB,PEMKEY_FILE,PEMKEY_BLOB,PUBLIC_KEY_FILE,PUBLIC_KEY_BLOB,SSHPUBLIC_KEY_FILE,SSHPUBLIC_KEY_BLOB,P7BFILE,PPKFILE,XMLFILE,XMLBLOB")]
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    [CategoryAttribute("JWT OAuth")]
    [DefaultValueAttribute("USER")]
    [DescriptionAttribute("The type of key store containing the JWT Certificate.")]
    [DisplayNameAttribute("OAuth JWT Cert Type")]
    public string OAuthJWTCertType {
      get { return _OAuthJWTCertType; }
      set {
        _OAuthJWTCertType = value;
        // Stored under "OAuth JWT Cert Type". The candidate list only feeds the grid's drop-down
        // through the type converter. This setter itself accepts any string.
        SetValue("OAuth JWT Cert Type", value);
      }
    }

    /// <summary>
    /// The issuer of the Java Web Token.
    /// </summary>
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    [CategoryAttribute("JWT OAuth")]
    [DefaultValueAttribute("")]
    [DescriptionAttribute("The issuer of the Java Web Token.")]
    [DisplayNameAttribute("OAuth JWT Issuer")]
    public string OAuthJWTIssuer {
      get { return _OAuthJWTIssuer; }
      set {
        _OAuthJWTIssuer = value;
        // Stored under "OAuth JWT Issuer". The JWT OAuth properties share the same pattern and
        // differ only in key and field.
        SetValue("OAuth JWT Issuer", value);
      }
    }

    /// <summary>
    ///  The user subject for which the application is requesting delegated access.
    /// </summary>
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    [CategoryAttribute("JWT OAuth")]
    [DefaultValueAttribute("")]
    [DescriptionAttribute("The user subject for which the application is requesting delegated access.")]
    [DisplayNameAttribute("OAuth JWT Subject")]
    public string OAuthJWTSubject {
      get { return _OAuthJWTSubject; }
      set {
        _OAuthJWTSubject = value;
        // Stored under "OAuth JWT Subject". Keep this key distinct from "OAuth JWT Cert Subject";
        // the two differ by one word.
        SetValue("OAuth JWT Subject", value);
      }
    }

    /// <summary>
    /// The OAuth refresh token for the corresponding OAuth access token.
    /// </summary>
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    [CategoryAttribute("OAuth")]
    [DefaultValueAttribute("")]
    [DescriptionAttribute("The OAuth refresh token for the corresponding OAuth access token.")]
    [DisplayNameAttribute("OAuth Refresh Token")]
    public string OAuthRefreshToken {
      get { return _OAuthRefreshToken; }
      set {
        _OAuthRefreshToken = value;
        // Stored under "OAuth Refresh Token". This is the OAuth category, unlike the JWT OAuth
        // group above.
        SetValue("OAuth Refresh Token", value);
      }
    }

    /// <summary>
    ///  The location of the settings file where OAuth values are saved when InitiateOAuth is set to GETANDREFRESH or REFRESH. Alternatively, this can be held in memory by specifying a value starting with memory://.
    /// </summary>
    [EditorAttribute(typeof(FileSelector), typeof(UITypeEditor))]
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    [CategoryAttribute("OAuth")]
    [DefaultValueAttribute("%APPDATA%\\CData\\SharePoint Data Provider\\OAuthSettings.txt")]
    [DescriptionAttribute("The location of the settings file where OAuth values are saved when InitiateOAuth is set to GETANDREFRESH or REFRESH. Alternatively, this can be held in memory by specifying a value starting with memory://.")]
    [DisplayNameAttribute("OAuth Settings Location")]
    public string OAuthSettingsLocation {
      get { return _OAuthSettingsLocation; }
      set {
        _OAuthSettingsLocation = value;
        // Stored under "OAuth Settings Location". The grid default contains %APPDATA%; this setter
        // stores the text exactly as given, without expanding it.
        SetValue("OAuth Settings Location", value);
      }
    }

    /// <summary>
    ///  The Unix epoch timestamp in milliseconds when the current Access Token was created.
    /// </summary>
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    [CategoryAttribute("OAuth")]
    [DefaultValueAttribute("")]
    [DescriptionAttribute("The Unix epoch timestamp in milliseconds when the current Access Token was created.")]
    [DisplayNameAttribute("OAuth Token Timestamp")]
    public string OAuthTokenTimestamp {
      get { return _OAuthTokenTimestamp; }
      set {
        _OAuthTokenTimestamp = value;
        // Stored under "OAuth Token Timestamp". It is typed as a string even though the
        // description names a millisecond epoch count, so no numeric check happens here.
        SetValue("OAuth Token Timestamp", value);
      }
    }

    /// <summary>
    ///  The verifier code returned from the OAuth authorization URL.
    /// </summary>
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    [CategoryAttribute("OAuth")]
    [DefaultValueAttribute("")]
    [DescriptionAttribute("The verifier code returned from the OAuth authorization URL.")]
    [DisplayNameAttribute("OAuth Verifier")]
    public string OAuthVerifier {
      get { return _OAuthVerifier; }
      set {
        _OAuthVerifier = value;
        // Stored under "OAuth Verifier".
        SetValue("OAuth Verifier", value);
      }
    }

    /// <summary>
    ///  Use offline mode to get the data from the cache instead of the live source.
    /// </summary>
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    [CategoryAttribute("Caching")]
    [DefaultValueAttribute(false)]
    [DescriptionAttribute("Use offline mode to get the data from the cache instead of the live source.")]
    [DisplayNameAttribute("Offline")]
    public bool Offline {
      get { return _Offline; }
      set {
        _Offline = value;
        // A bool is passed to SetValue here, unlike the string properties. Keep the property type
        // and the default attribute type (false) the same, or the grid cannot tell whether the
        // value is the default.
        SetValue("Offline", value);
      }
    }

    /// <summary>
    ///  These hidden properties are used only in specific use cases.
    /// </summary>
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    [CategoryAttribute("")]
    [DefaultValueAttribute("")]
    [DescriptionAttribute("These hidden properties are used only in specific use cases.")]
    [DisplayNameAttribute("Other")]
    public string Other {
      get { return _Other; }
      set {
        _Other = value;
        // Stored under "Other". Its category is empty, so the grid places it with the other
        // uncategorised settings.
        SetValue("Other", value);
      }
    }

    /// <summary>
    ///  The maximum number of results to return per page from SharePoint.
    /// </summary>
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    [CategoryAttribute("")]
    [DefaultValueAttribute(1000)]
    [DescriptionAttribute("The maximum number of results to return per page from SharePoint.")]
    [DisplayNameAttribute("Pagesize")]
    public int Pagesize {
      get { return _Pagesize; }
      set {
        _Pagesize = value;
        // Stored under "Pagesize". Int default 1000; the setter accepts zero or negative values
        // without a check.
        SetValue("Pagesize", value);
      }
    }

    /// <summary>
    ///  The password used to authenticate the user.
    /// </summary>
    [PasswordPropertyTextAttribute(true)]
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    [CategoryAttribute("Authentication")]
    [DefaultValueAttribute("")]
    [DescriptionAttribute("The password used to authenticate the user.")]
    [DisplayNameAttribute("Password")]
    [MyBrowsable]
    public string Password {
      get { return _Password; }
      set {
        _Password = value;
        // Stored under "Password". MyBrowsable marks it, together with Schema, Share Point Edition
        // and URL, apart from the remaining properties.
        SetValue("Password", value);
      }
    }

    /// <summary>
    ///  The allowed idle time for a connection before it is closed.
    /// </summary>
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    [CategoryAttribute("")]
    [DefaultValueAttribute(60)]
    [DescriptionAttribute("The allowed idle time for a connection before it is closed.")]
    [DisplayNameAttribute("Pool Idle Timeout")]
    public int PoolIdleTimeout {
      get { return _PoolIdleTimeout; }
      set {
        _PoolIdleTimeout = value;
        // Stored under "Pool Idle Timeout". Int default 60.
        SetValue("Pool Idle Timeout", value);
      }
    }

    /// <summary>
    ///  The maximum connections in the pool.
    /// </summary>
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    [CategoryAttribute("")]
    [DefaultValueAttribute(100)]
    [DescriptionAttribute("The maximum connections in the pool.")]
    [DisplayNameAttribute("Pool Max Size")]
    public int PoolMaxSize {
      get { return _PoolMaxSize; }
      set {
        _PoolMaxSize = value;
        // Stored under "Pool Max Size". Int default 100. Nothing here keeps it at or above Pool
        // Min Size.
        SetValue("Pool Max Size", value);
      }
    }

    /// <summary>
    ///  The minimum number of connections in the pool.
    /// </summary>
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    [CategoryAttribute("")]
    [DefaultValueAttribute(1)]
    [DescriptionAttribute("The minimum number of connections in the pool.")]
    [DisplayNameAttribute("Pool Min Size")]
    public int PoolMinSize {
      get { return _PoolMinSize; }
      set {
        _PoolMinSize = value;
        // Stored under "Pool Min Size". Int default 1. Nothing here keeps it at or below Pool Max
        // Size.
        SetValue("Pool Min Size", value);
      }
    }

    /// <summary>
    ///  The max seconds to wait for an available connection.
    /// </summary>
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    [CategoryAttribute("")]
    [DefaultValueAttribute(60)]
    [DescriptionAttribute("The max seconds to wait for an available connection.")]
    [DisplayNameAttribute("Pool Wait Time")]
    public int PoolWaitTime {
      get { return _PoolWaitTime; }
      set {
        _PoolWaitTime = value;
        // Stored under "Pool Wait Time". Per its description the value is in seconds; default 60.
        SetValue("Pool Wait Time", value);
      }
    }

    /// <summary>
    ///  The authentication type to use to authenticate to the ProxyServer proxy.
    /// </summary>
    [TypeConverterAttribute(typeof(SharePointConnectionStringBuilderConverter))]
    [CandidateValueAttribute("BASIC,DIGEST,NONE,NEGOTIATE,NTLM,PROPRIETARY")]
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    [CategoryAttribute("Proxy")]
    [DefaultValueAttribute("BASIC")]
    [DescriptionAttribute("The authentication type to use to authenticate to the ProxyServer proxy.")]
    [DisplayNameAttribute("Proxy Auth Scheme")]
    public string ProxyAuthScheme {
      get { return _ProxyAuthScheme; }
      set {
        _ProxyAuthScheme = value;
        // Stored under "Proxy Auth Scheme". The candidates come from the attribute; the default is
        // "BASIC".
        SetValue("Proxy Auth Scheme", value);
      }
    }

    /// <summary>
    ///  This indicates whether to use the system proxy settings or not. This takes precedence over other proxy settings, so you'll need to set ProxyAutoDetect to FALSE in order use custom proxy settings.
    /// </summary>
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    [CategoryAttribute("Proxy")]
    [DefaultValueAttribute(true)]
    [DescriptionAttribute("This indicates whether to use the system proxy settings or not. This takes precedence over other proxy settings, so you'll need to set ProxyAutoDetect to FALSE in order use custom proxy settings.")]
    [DisplayNameAttribute("Proxy Auto Detect")]
    public bool ProxyAutoDetect {
      get { return _ProxyAutoDetect; }
      set {
        _ProxyAutoDetect = value;
        // Stored under "Proxy Auto Detect". Its default of true sits above the other Proxy
        // settings, as its description says.
        SetValue("Proxy Auto Detect", value);
      }
    }

    /// <summary>
    ///  A semicolon separated list of destination hostnames or IPs that are exempt from connecting through the ProxyServer .
    /// </summary>
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    [CategoryAttribute("Proxy")]
    [DefaultValueAttribute("")]
    [DescriptionAttribute("A semicolon separated list of destination hostnames or IPs that are exempt from connecting through the ProxyServer .")]
    [DisplayNameAttribute("Proxy Exceptions")]
    public string ProxyExceptions {
      get { return _ProxyExceptions; }
      set {
        _ProxyExceptions = value;
        // Stored under "Proxy Exceptions". The semicolon-separated list is kept as one string, and
        // its semicolons are written through SetValue.
        SetValue("Proxy Exceptions", value);
      }
    }

    /// <summary>
    ///  A password to be used to authenticate to the ProxyServer proxy.
    /// </summary>
    [PasswordPropertyTextAttribute(true)]
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    [CategoryAttribute("Proxy")]
    [DefaultValueAttribute("")]
    [DescriptionAttribute("A password to be used to authenticate to the ProxyServer proxy.")]
    [DisplayNameAttribute("Proxy Password")]
    public string ProxyPassword {
      get { return _ProxyPassword; }
      set {
        _ProxyPassword = value;
        // Stored under "Proxy Password". It is masked in the grid only.
        SetValue("Proxy Password", value);
      }
    }

    /// <summary>
    ///  The TCP port the ProxyServer proxy is running on.
    /// </summary>
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    [CategoryAttribute("Proxy")]
    [DefaultValueAttribute(80)]
    [DescriptionAttribute("The TCP port the ProxyServer proxy is running on.")]
    [DisplayNameAttribute("Proxy Port")]
    public int ProxyPort {
      get { return _ProxyPort; }
      set {
        _ProxyPort = value;
        // Stored under "Proxy Port". Int default 80; there is no range check for 0 to 65535 here.
        SetValue("Proxy Port", value);
      }
    }

    /// <summary>
    ///  The hostname or IP address of a proxy to route HTTP traffic through.
    /// </summary>
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    [CategoryAttribute("Proxy")]
    [DefaultValueAttribute("")]
    [DescriptionAttribute("The hostname or IP address of a proxy to route HTTP traffic through.")]
    [DisplayNameAttribute("Proxy Server")]
    public string ProxyServer {
      get { return _ProxyServer; }
      set {
        _ProxyServer = value;
        // Stored under "Proxy Server".
        SetValue("Proxy Server", value);
      }
    }

    /// <summary>
    ///  The SSL type to use when connecting to the ProxyServer proxy.
    /// </summary>
    [TypeConverterAttribute(typeof(SharePointConnectionStringBuilderConverter))]
    [CandidateValueAttribute("AUTO,ALWAYS,NEVER,TUNNEL")]
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    [CategoryAttribute("Proxy")]
    [DefaultValueAttribute("AUTO")]
    [DescriptionAttribute("The SSL type to use when connecting to the ProxyServer proxy.")]
    [DisplayNameAttribute("Proxy SSL Type")]
    public string ProxySSLType {
      get { return _ProxySSLType; }
      set {
        _ProxySSLType = value;
        // Stored under "Proxy SSL Type". The candidates are AUTO, ALWAYS, NEVER and TUNNEL; the
        // default is AUTO.
        SetValue("Proxy SSL Type", value);
      }
    }

    /// <summary>
    ///  A user name to be used to authenticate to the ProxyServer proxy.
    /// </summary>
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    [CategoryAttribute("Proxy")]
    [DefaultValueAttribute("")]
    [DescriptionAttribute("A user name to be used to authenticate to the ProxyServer proxy.")]
    [DisplayNameAttribute("Proxy User")]
    public string ProxyUser {
      get { return _ProxyUser; }
      set {
        _ProxyUser = value;
        // Stored under "Proxy User".
        SetValue("Proxy User", value);
      }
    }

    /// <summary>
    ///  This property indicates whether or not to include pseudo columns as columns to the table.
    /// </summary>
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    [CategoryAttribute("")]
    [DefaultValueAttribute("")]
    [DescriptionAttribute("This property indicates whether or not to include pseudo columns as columns to the table.")]
    [DisplayNameAttribute("Pseudo Columns")]
    public string PseudoColumns {
      get { return _PseudoColumns; }
      set {
        _PseudoColumns = value;
        // Stored under "Pseudo Columns". It is a string, not a bool, despite its description.
        SetValue("Pseudo Columns", value);
      }
    }

    /// <summary>
    ///  You can use this property to enforce read-only access to SharePoint from the provider.
    /// </summary>
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    [CategoryAttribute("")]
    [DefaultValueAttribute(false)]
    [DescriptionAttribute("You can use this property to enforce read-only access to SharePoint from the provider.")]
    [DisplayNameAttribute("Readonly")]
    public bool Readonly {
      get { return _Readonly; }
      set {
        _Readonly = value;
        // Stored under "Readonly". Bool default false.
        SetValue("Readonly", value);
      }
    }

    /// <summary>
    ///  The runtime key used for licensing.
    /// </summary>
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    [CategoryAttribute("")]
    [DefaultValueAttribute("")]
    [DescriptionAttribute("The runtime key used for licensing.")]
    [DisplayNameAttribute("RTK")]
    public string RTK {
      get { return _RTK; }
      set {
        _RTK = value;
        // Stored under "RTK". The key and the display name are identical.
        SetValue("RTK", value);
      }
    }

    /// <summary>
    ///  The type of schema to use.
    /// </summary>
    [TypeConverterAttribute(typeof(SharePointConnectionStringBuilderConverter))]
    [CandidateValueAttribute("REST,SOAP")]
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    [CategoryAttribute("Schema")]
    [DefaultValueAttribute("SOAP")]
    [DescriptionAttribute("The type of schema to use.")]
    [DisplayNameAttribute("Schema")]
    [MyBrowsable]
    public string Schema {
      get { return _Schema; }
      set {
        _Schema = value;
        // Stored under "Schema". The grid offers REST and SOAP, with SOAP as the default.
        SetValue("Schema", value);
      }
    }

    /// <summary>
    ///  The scope used for the OAuth flow to access data from the Application.
    /// </summary>
    [TypeConverterAttribute(typeof(SharePointConnectionStringBuilderConverter))]
    [CandidateValueAttribute("AllSites.Manage,AllSites.Read,AllSites.Write,.default")]
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    [CategoryAttribute("OAuth")]
    [DefaultValueAttribute("NONE")]
    [DescriptionAttribute("The scope used for the OAuth flow to access data from the Application.")]
    [DisplayNameAttribute("Scope")]
    public string Scope {
      get { return _Scope; }
      set {
        _Scope = value;
        // Stored under "Scope". The default "NONE" is not among the candidate values, so the
        // drop-down cannot show the default as one of its choices.
        SetValue("Scope", value);
      }
    }

    /// <summary>
    ///  The edition of SharePoint being used. Set either SharePoint Online or SharePoint On-Premise.
    /// </summary>
    [TypeConverterAttribute(typeof(SharePointConnectionStringBuilderConverter))]
    [CandidateValueAttribute("SharePoint Online,SharePoint OnPremise")]
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    [CategoryAttribute("Authentication")]
    [DefaultValueAttribute("SharePoint OnPremise")]
    [DescriptionAttribute("The edition of SharePoint being used. Set either SharePoint Online or SharePoint On-Premise.")]
    [DisplayNameAttribute("Share Point Edition")]
    [MyBrowsable]
    public string SharePointEdition {
      get { return _SharePointEdition; }
      set {
        _SharePointEdition = value;
        // Stored under "Share Point Edition", with spaces, although the property name is
        // SharePointEdition. The candidate values contain spaces too.
        SetValue("Share Point Edition", value);
      }
    }

    /// <summary>
    ///  Boolean determining if hidden columns should be shown or not. If false, all hidden columns will be removed from the column listing.
    /// </summary>
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    [CategoryAttribute("")]
    [DefaultValueAttribute(false)]
    [DescriptionAttribute("Boolean determining if hidden columns should be shown or not. If false, all hidden columns will be removed from the column listing.")]
    [DisplayNameAttribute("Show Hidden Columns")]
    public bool ShowHiddenColumns {
      get { return _ShowHiddenColumns; }
      set {
        _ShowHiddenColumns = value;
        // Stored under "Show Hidden Columns". Bool default false.
        SetValue("Show Hidden Columns", value);
      }
    }

    /// <summary>
    ///  Boolean determining if predefined columns should be shown or not. If false, all columns derived from a base type will be removed from the column listing.
    /// </summary>
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    [CategoryAttribute("")]
    [DefaultValueAttribute(true)]
    [DescriptionAttribute("Boolean determining if predefined columns should be shown or not. If false, all columns derived from a base type will be removed from the column listing.")]
    [DisplayNameAttribute("Show Predefined Columns")]
    public bool ShowPredefinedColumns {
      get { return _ShowPredefinedColumns; }
      set {
        _ShowPredefinedColumns = value;
        // Stored under "Show Predefined Columns". Bool default true.
        SetValue("Show Predefined Columns", value);
      }
    }

    /// <summary>
    ///  Indicate whether to display the view of list versions. Such as ListA_Versions.
    /// </summary>
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    [CategoryAttribute("")]
    [DefaultValueAttribute(false)]
    [DescriptionAttribute("Indicate whether to display the view of list versions. Such as ListA_Versions.")]
    [DisplayNameAttribute("Show Version Views")]
    public bool ShowVersionViews {
      get { return _ShowVersionViews; }
      set {
        _ShowVersionViews = value;
        // Stored under "Show Version Views". Bool default false.
        SetValue("Show Version Views", value);
      }
    }

    /// <summary>
    ///  The TLS/SSL client certificate store for SSL Client Authentication (2-way SSL).
    /// </summary>
    [EditorAttribute(typeof(MultilineStringEditor), typeof(UITypeEditor))]
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    [CategoryAttribute("SSL")]
    [DefaultValueAttribute("")]
    [DescriptionAttribute("The TLS/SSL client certificate store for SSL Client Authentication (2-way SSL).")]
    [DisplayNameAttribute("SSL Client Cert")]
    public string SSLClientCert {
      get { return _SSLClientCert; }
      set {
        _SSLClientCert = value;
        // Stored under "SSL Client Cert". The multiline editor lets the grid edit the certificate
        // text across several lines.
        SetValue("SSL Client Cert", value);
      }
    }

    /// <summary>
    ///  The password for the TLS/SSL client certificate.
    /// </summary>
    [PasswordPropertyTextAttribute(true)]
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    [CategoryAttribute("SSL")]
    [DefaultValueAttribute("")]
    [DescriptionAttribute("The password for the TLS/SSL client certificate.")]
    [DisplayNameAttribute("SSL Client Cert Password")]
    public string SSLClientCertPassword {
      get { return _SSLClientCertPassword; }
      set {
        _SSLClientCertPassword = value;
        // Stored under "SSL Client Cert Password". It is masked in the grid only.
        SetValue("SSL Client Cert Password", value);
      }
    }

    /// <summary>
    ///  The subject of the TLS/SSL client certificate.
    /// </summary>
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    [CategoryAttribute("SSL")]
    [DefaultValueAttribute("*")]
    [DescriptionAttribute("The subject of the TLS/SSL client certificate.")]
    [DisplayNameAttribute("SSL Client Cert Subject")]
    public string SSLClientCertSubject {
      get { return _SSLClientCertSubject; }
      set {
        _SSLClientCertSubject = value;
        // Stored under "SSL Client Cert Subject". Grid default "*".
        SetValue("SSL Client Cert Subject", value);
      }
    }

    /// <summary>
    ///  The type of key store containing the TLS/SSL client certificate.
    /// </summary>
    [TypeConverterAttribute(typeof(SharePointConnectionStringBuilderConverter))]
    [CandidateValueAttribute("USER,MACHINE,PFXFILE,PFXBLOB,JKSFILE,JKSBLOB,PEMKEY_FILE,PEMKEY_BLOB,PUBLIC_KEY_FILE,PUBLIC_KEY_BLOB,SSHPUBLIC_KEY_FILE,SSHPUBLIC_KEY_BLOB,P7BFILE,PPKFILE,XMLFILE,XMLBLOB")]
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    [CategoryAttribute("SSL")]
    [DefaultValueAttribute("USER")]
    [DescriptionAttribute("The type of key store containing the TLS/SSL client certificate.")]
    [DisplayNameAttribute("SSL Client Cert Type")]
    public string SSLClientCertType {
      get { return _SSLClientCertType; }
      set {
        _SSLClientCertType = value;
        // Stored under "SSL Client Cert Type". It uses the same candidate list as OAuth JWT Cert
        // Type, so change both lists together.
        SetValue("SSL Client Cert Type", value);
      }
    }

    /// <summary>
    ///  The certificate to be accepted from the server when connecting using TLS/SSL.
    /// </summary>
    [EditorAttribute(typeof(MultilineStringEditor), typeof(UITypeEditor))]
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    [CategoryAttribute("SSL")]
    [DefaultValueAttribute("")]
    [DescriptionAttribute("The certificate to be accepted from the server when connecting using TLS/SSL.")]
    [DisplayNameAttribute("SSL Server Cert")]
    public string SSLServerCert {
      get { return _SSLServerCert; }
      set {
        _SSLServerCert = value;
        // Stored under "SSL Server Cert".
        SetValue("SSL Server Cert", value);
      }
    }

    /// <summary>
    ///  The domain of the user when using single sign-on (SSO).
    /// </summary>
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    [CategoryAttribute("SSO")]
    [DefaultValueAttribute("")]
    [DescriptionAttribute("The domain of the user when using single sign-on (SSO).")]
    [DisplayNameAttribute("SSO Domain")]
    public string SSODomain {
      get { return _SSODomain; }
      set {
        _SSODomain = value;
        // Stored under "SSO Domain".
        SetValue("SSO Domain", value);
      }
    }

    /// <summary>
    ///  The identity provider's login URL.
    /// </summary>
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    [CategoryAttribute("SSO")]
    [DefaultValueAttribute("")]
    [DescriptionAttribute("The identity provider's login URL.")]
    [DisplayNameAttribute("SSO Login URL")]
    public string SSOLoginURL {
      get { return _SSOLoginURL; }
      set {
        _SSOLoginURL = value;
        // Stored under "SSO Login URL".
        SetValue("SSO Login URL", value);
      }
    }

    /// <summary>
    ///  Additional properties required to connect to the identity provider in a semicolon-separated list.
    /// </summary>
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    [CategoryAttribute("SSO")]
    [DefaultValueAttribute("")]
    [DescriptionAttribute("Additional properties required to connect to the identity provider in a semicolon-separated list.")]
    [DisplayNameAttribute("SSO Properties")]
    public string SSOProperties {
      get { return _SSOProperties; }
      set {
        _SSOProperties = value;
        // Stored under "SSO Properties". The semicolon-separated value is kept as one string.
        SetValue("SSO Properties", value);
      }
    }

    /// <summary>
    ///  The URL of the security token service (STS) when using single sign-on (SSO).
    /// </summary>
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    [CategoryAttribute("")]
    [DefaultValueAttribute("")]
    [DescriptionAttribute("The URL of the security token service (STS) when using single sign-on (SSO).")]
    [DisplayNameAttribute("STSURL")]
    public string STSURL {
      get { return _STSURL; }
      set {
        _STSURL = value;
        // Stored under "STSURL". Its category is empty, although the SSO properties above use the
        // SSO category.
        SetValue("STSURL", value);
      }
    }

    /// <summary>
    ///  This property enhances SQL functionality beyond what can be supported through the API directly, by enabling in-memory client-side processing.
    /// </summary>
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    [CategoryAttribute("")]
    [DefaultValueAttribute(true)]
    [DescriptionAttribute("This property enhances SQL functionality beyond what can be supported through the API directly, by enabling in-memory client-side processing.")]
    [DisplayNameAttribute("Support Enhanced SQL")]
    public bool SupportEnhancedSQL {
      get { return _SupportEnhancedSQL; }
      set {
        _SupportEnhancedSQL = value;
        // Stored under "Support Enhanced SQL". Bool default true.
        SetValue("Support Enhanced SQL", value);
      }
    }

    /// <summary>
    ///  This property restricts the tables reported to a subset of the available tables. For example, Tables=TableA,TableB,TableC.
    /// </summary>
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    [CategoryAttribute("Schema")]
    [DefaultValueAttribute("")]
    [DescriptionAttribute("This property restricts the tables reported to a subset of the available tables. For example, Tables=TableA,TableB,TableC.")]
    [DisplayNameAttribute("Tables")]
    public string Tables {
      get { return _Tables; }
      set {
        _Tables = value;
        // Stored under "Tables". The comma list, for example TableA,TableB,TableC, is passed
        // through as one string.
        SetValue("Tables", value);
      }
    }

    /// <summary>
    ///  The value in seconds until the timeout error is thrown, canceling the operation.
    /// </summary>
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    [CategoryAttribute("")]
    [DefaultValueAttribute(60)]
    [DescriptionAttribute("The value in seconds until the timeout error is thrown, canceling the operation.")]
    [DisplayNameAttribute("Timeout")]
    public int Timeout {
      get { return _Timeout; }
      set {
        _Timeout = value;
        // Stored under "Timeout". Per its description the value is in seconds; int default 60.
        SetValue("Timeout", value);
      }
    }

    /// <summary>
    ///  The base URL for the site.
    /// </summary>
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    [CategoryAttribute("Authentication")]
    [DefaultValueAttribute("")]
    [DescriptionAttribute("The base URL for the site.")]
    [DisplayNameAttribute("URL")]
    [MyBrowsable]
    public string URL {
      get { return _URL; }
      set {
        _URL = value;
        // Stored under "URL". The key and the display name are both uppercase.
        SetValue("URL", value);
      }
    }

    /// <summary>
    ///  This property enables connection pooling.
    /// </summary>
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    [CategoryAttribute("")]
    [DefaultValueAttribute(false)]
    [DescriptionAttribute("This property enables connection pooling.")]
    [DisplayNameAttribute("Use Connection Pooling")]
    public bool UseConnectionPooling {
      get { return _UseConnectionPooling; }
      set {
        _UseConnectionPooling = value;
        // Stored under "Use Connection Pooling". The four Pool settings above take effect together
        // with this flag, which defaults to false.
        SetValue("Use Connection Pooling", value);
      }
    }

    /// <summary>
    ///  Boolean determining if the display names for the columns should be used instead of the API names.
    /// </summary>
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    [CategoryAttribute("")]
    [DefaultValueAttribute(true)]
    [DescriptionAttribute("Boolean determining if the display names for the columns should be used instead of the API names.")]
    [DisplayNameAttribute("Use Display Names")]
    public bool UseDisplayNames {
      get { return _UseDisplayNames; }
      set {
        _UseDisplayNames = value;
        // Stored under "Use Display Names". Bool default true.
        SetValue("Use Display Names", value);
      }
    }

    /* END CONNECTIONSTRINGBUILDER PROPERTIES */
  }

}
