using System;
    using System.ComponentModel;
    using System.Data.Common;
    using System.Drawing.Design;
namespace System.Data.CData.REST { 
  /// <summary>
  /// A strongly-typed ConnectionStringBuilder for REST.
  ///
  /// Typed accessor properties are supplied to get and set the most commonly
  /// used connection string properties, and all properties (including
  /// provider-specific connection string properties that are not explicitly
  /// supplied as typed properties) are supported via indexer or via the
  /// (normalized) Keys and Values collections.
  /// </summary>
  public partial class RESTConnectionStringBuilder : DbConnectionStringBuilder {
  
    /// <summary>
    /// The user name to use to authenticate with a proxy-based firewall.
    /// </summary>
    [DefaultValueAttribute("")]
    [DisplayName("Firewall User")]
    [DescriptionAttribute("The user name to use to authenticate with a proxy-based firewall.")]
    [CategoryAttribute("Firewall")]
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    public string FirewallUser {
      get { return _FirewallUser; }
      // This setter passes the value on unchanged, with no trimming or null check.
      // RefreshProperties.All makes the property grid re-read every property after an edit.
      set {
        _FirewallUser = value;
        // The key passed to SetValue matches the DisplayName text exactly ("Firewall User"), so
        // the connection string entry and the grid label keep the same name. Any rename should
        // change both together. The backing field is assigned first, so the getter returns the new
        // value even if SetValue throws.
        SetValue("Firewall User", value);
      }
    }
    
    /// <summary>
    /// By default, nested arrays are returned as strings of JSON. The FlattenArrays property can be used to flatten the elements of nested arrays into columns of their own. Set FlattenArrays to the number of elements you want to return from nested arrays.
    /// </summary>
    [DefaultValueAttribute("")]
    [DisplayName("Flatten Arrays")]
    [DescriptionAttribute("By default, nested arrays are returned as strings of JSON. The FlattenArrays property can be used to flatten the elements of nested arrays into columns of their own. Set FlattenArrays to the number of elements you want to return from nested arrays.")]
    [CategoryAttribute("Schema")]
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    public string FlattenArrays {
      get { return _FlattenArrays; }
      // FlattenArrays holds a count of elements, but it is typed as a string, so a non-numeric
      // value is accepted and stored here as given. The empty default leaves nested arrays as JSON
      // strings.
      set {
        _FlattenArrays = value;
        SetValue("Flatten Arrays", value);
      }
    }
    
    /// <summary>
    /// Set FlattenObjects to true to flatten object properties into columns of their own. Otherwise, objects nested in arrays are returned as strings of XML/JSON.
    /// </summary>
    [DefaultValueAttribute(true)]
    [DisplayName("Flatten Objects")]
    [DescriptionAttribute("Set FlattenObjects to true to flatten object properties into columns of their own. Otherwise, objects nested in arrays are returned as strings of XML/JSON.")]
    [CategoryAttribute("Schema")]
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    public bool FlattenObjects {
      get { return _FlattenObjects; }
      // A bool property is passed to SetValue as a bool, not as text. Its default of true means
      // objects are flattened unless the user turns it off.
      set {
        _FlattenObjects = value;
        SetValue("Flatten Objects", value);
      }
    }
    
    /// <summary>
    /// The Format property specifies whether the data from the REST data source is in XML or JSON format.
    /// </summary>
    [DefaultValueAttribute("JSON")]
    [TypeConverterAttribute(typeof(RESTConnectionStringBuilderConverter))]
    [CandidateValue("XML,JSON")]
    [DisplayName("Format")]
    [DescriptionAttribute("The Format property specifies whether the data from the REST data source is in XML or JSON format.")]
    [CategoryAttribute("Connection")]
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    public string Format {
      get { return _Format; }
      // CandidateValue lists XML and JSON for the drop-down only. The setter itself stores any
      // string, including one outside that list.
      set {
        _Format = value;
        SetValue("Format", value);
      }
    }
    
    /// <summary>
    /// Indicates the user preference as to when schemas should be generated and saved.
    /// </summary>
    [DefaultValueAttribute("Never")]
    [TypeConverterAttribute(typeof(RESTConnectionStringBuilderConverter))]
    [CandidateValue("Never,OnUse,OnStart,OnCreate")]
    [DisplayName("Generate Schema Files")]
    [DescriptionAttribute("Indicates the user preference as to when schemas should be generated and saved.")]
    [CategoryAttribute("")]
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    public string GenerateSchemaFiles {
      get { return _GenerateSchemaFiles; }
      // The accepted values are Never, OnUse, OnStart and OnCreate. Like the other candidate
      // lists, this one is shown in the editor but not checked here.
      set {
        _GenerateSchemaFiles = value;
        SetValue("Generate Schema Files", value);
      }
    }
    
    /// <summary>
    /// Indicates if you want to include Dropbox team files and folders.
    /// </summary>
    [DefaultValueAttribute(false)]
    [DisplayName("Include Dropbox Team Resources")]
    [DescriptionAttribute("Indicates if you want to include Dropbox team files and folders.")]
    [CategoryAttribute("")]
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    public bool IncludeDropboxTeamResources {
      get { return _IncludeDropboxTeamResources; }
      // Category is empty, so the grid places this property with the other uncategorised ones.
      set {
        _IncludeDropboxTeamResources = value;
        SetValue("Include Dropbox Team Resources", value);
      }
    }
    
    /// <summary>
    /// Comma-separated list of file extensions to include into the set of the files modeled as tables.
    /// </summary>
    [DefaultValueAttribute("TXT,TAB")]
    [DisplayName("Include Files")]
    [DescriptionAttribute("Comma-separated list of file extensions to include into the set of the files modeled as tables.")]
    [CategoryAttribute("")]
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    public string IncludeFiles {
      get { return _IncludeFiles; }
      // This is a comma-separated extension list, for example "TXT,TAB". It is stored as a single
      // string, not split here.
      set {
        _IncludeFiles = value;
        SetValue("Include Files", value);
      }
    }
    
    /// <summary>
    /// Set this property to initiate the process to obtain or refresh the OAuth access token when you connect.
    /// </summary>
    [DefaultValueAttribute("OFF")]
    [DisplayName("Initiate OAuth")]
    [TypeConverterAttribute(typeof(RESTConnectionStringBuilderConverter))]
    [CandidateValue("OFF,GETANDREFRESH,REFRESH")]
    [DescriptionAttribute("Set this property to initiate the process to obtain or refresh the OAuth access token when you connect.")]
    [CategoryAttribute("OAuth")]
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    public string InitiateOAuth {
      get { return _InitiateOAuth; }
      // The setter does not compare this against OFF, GETANDREFRESH or REFRESH. Any text reaches
      // SetValue unchanged.
      set {
        _InitiateOAuth = value;
        SetValue("Initiate OAuth", value);
      }
    }
    
    /// <summary>
    /// Specifies the format of the JSON document. Only has an effect when Format is set to JSON.
    /// </summary>
    [DefaultValueAttribute("JSON")]
    [DisplayName("JSON Format")]
    [TypeConverterAttribute(typeof(RESTConnectionStringBuilderConverter))]
    [CandidateValue("JSON,JSONRows,LDJSON")]
    [DescriptionAttribute("Specifies the format of the JSON document. Only has an effect when Format is set to JSON.")]
    [CategoryAttribute("Connection")]
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    public string JSONFormat {
      get { return _JSONFormat; }
      // JSONFormat is stored whatever Format holds. Its effect only applies when Format is JSON,
      // and this builder does not link the two.
      set {
        _JSONFormat = value;
        SetValue("JSON Format", value);
      }
    }
    
    /// <summary>
    /// The Kerberos Key Distribution Center (KDC) service used to authenticate the user.
    /// </summary>
    [DefaultValueAttribute("")]
    [DisplayName("Kerberos KDC")]
    [DescriptionAttribute("The Kerberos Key Distribution Center (KDC) service used to authenticate the user.")]
    [CategoryAttribute("Kerberos")]
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    public string KerberosKDC {
      get { return _KerberosKDC; }
      // The Kerberos settings are independent strings. None of them is validated or derived from
      // another here.
      set {
        _KerberosKDC = value;
        SetValue("Kerberos KDC", value);
      }
    }
    
    /// <summary>
    /// The Keytab file containing your pairs of Kerberos principals and encrypted keys.
    /// </summary>
    [DefaultValueAttribute("")]
    [DisplayName("Kerberos Keytab File")]
    [DescriptionAttribute("The Keytab file containing your pairs of Kerberos principals and encrypted keys.")]
    [CategoryAttribute("Kerberos")]
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    public string KerberosKeytabFile {
      get { return _KerberosKeytabFile; }
      // This is a file path taken as text. The setter does not check that the file exists.
      set {
        _KerberosKeytabFile = value;
        SetValue("Kerberos Keytab File", value);
      }
    }
    
    /// <summary>
    /// The Kerberos Realm used to authenticate the user with.
    /// </summary>
    [DefaultValueAttribute("")]
    [DisplayName("Kerberos Realm")]
    [DescriptionAttribute("The Kerberos Realm used to authenticate the user with.")]
    [CategoryAttribute("Kerberos")]
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    public string KerberosRealm {
      get { return _KerberosRealm; }
      set {
        _KerberosRealm = value;
        SetValue("Kerberos Realm", value);
      }
    }
    
    /// <summary>
    /// The Kerberos KDC of the service.
    /// </summary>
    [DefaultValueAttribute("")]
    [DisplayName("Kerberos Service KDC")]
    [DescriptionAttribute("The Kerberos KDC of the service.")]
    [CategoryAttribute("Kerberos")]
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    public string KerberosServiceKDC {
      get { return _KerberosServiceKDC; }
      set {
        _KerberosServiceKDC = value;
        SetValue("Kerberos Service KDC", value);
      }
    }
    
    /// <summary>
    /// The Kerberos realm of the service.
    /// </summary>
    [DefaultValueAttribute("")]
    [DisplayName("Kerberos Service Realm")]
    [DescriptionAttribute("The Kerberos realm of the service.")]
    [CategoryAttribute("Kerberos")]
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    public string KerberosServiceRealm {
      get { return _KerberosServiceRealm; }
      set {
        _KerberosServiceRealm = value;
        SetValue("Kerberos Service Realm", value);
      }
    }
    
    /// <summary>
    /// The service principal name (SPN) for the Kerberos Domain Controller.
    /// </summary>
    [DefaultValueAttribute("")]
    [DisplayName("Kerberos SPN")]
    [DescriptionAttribute("The service principal name (SPN) for the Kerberos Domain Controller.")]
    [CategoryAttribute("Kerberos")]
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    public string KerberosSPN {
      get { return _KerberosSPN; }
      set {
        _KerberosSPN = value;
        SetValue("Kerberos SPN", value);
      }
    }
    
    /// <summary>
    /// The full file path to an MIT Kerberos credential cache file.
    /// </summary>
    [DefaultValueAttribute("")]
    [DisplayName("Kerberos Ticket Cache")]
    [DescriptionAttribute("The full file path to an MIT Kerberos credential cache file.")]
    [CategoryAttribute("Kerberos")]
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    public string KerberosTicketCache {
      get { return _KerberosTicketCache; }
      set {
        _KerberosTicketCache = value;
        // This is a full path to a credential cache. It is stored as given, with no expansion.
        SetValue("Kerberos Ticket Cache", value);
      }
    }
    
    /// <summary>
    /// A path to the directory that contains the schema files defining tables, views, and stored procedures.
    /// </summary>
    [DefaultValueAttribute("%APPDATA%\\CData\\REST Data Provider\\Schema")]
    [EditorAttribute(typeof(FolderSelector), typeof(UITypeEditor))]
    [DisplayName("Location")]
    [DescriptionAttribute("A path to the directory that contains the schema files defining tables, views, and stored procedures.")]
    [CategoryAttribute("Schema")]
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    public string Location {
      get { return _Location; }
      set {
        // The default contains %APPDATA%, which is left unexpanded here. DefaultValueAttribute
        // only informs the grid about reset and bold display; it does not set the field.
        _Location = value;
        SetValue("Location", value);
      }
    }
    
    /// <summary>
    /// A filepath which designates the name and location of the log file.
    /// </summary>
    [DefaultValueAttribute("")]
    [EditorAttribute(typeof(FileSelector), typeof(UITypeEditor))]
    [DisplayName("Logfile")]
    [DescriptionAttribute("A filepath which designates the name and location of the log file.")]
    [CategoryAttribute("Logging")]
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    public string Logfile {
      get { return _Logfile; }
      set {
        // The FileSelector editor helps pick a path. A typed value is stored as is.
        _Logfile = value;
        SetValue("Logfile", value);
      }
    }
    
    /// <summary>
    /// Core modules to be included in the log file.
    /// </summary>
    [DefaultValueAttribute("")]
    [DisplayName("Log Modules")]
    [DescriptionAttribute("Core modules to be included in the log file.")]
    [CategoryAttribute("Logging")]
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    public string LogModules {
      get { return _LogModules; }
      set {
        _LogModules = value;
        SetValue("Log Modules", value);
      }
    }
    
    /// <summary>
    /// A string specifying the maximum file count of log files.
    /// </summary>
    [DefaultValueAttribute(-1)]
    [DisplayName("Max Log File Count")]
    [DescriptionAttribute("A string specifying the maximum file count of log files.")]
    [CategoryAttribute("Logging")]
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    public int MaxLogFileCount {
      get { return _MaxLogFileCount; }
      // The default is -1, an int below any real count. The grid treats -1 as the default value
      // when deciding reset and bold display.
      set {
        _MaxLogFileCount = value;
        SetValue("Max Log File Count", value);
      }
    }
    
    /// <summary>
    /// A string specifying the maximum size in bytes for a log file (for example, 10 MB).
    /// </summary>
    [DefaultValueAttribute("100MB")]
    [DisplayName("Max Log File Size")]
    [DescriptionAttribute("A string specifying the maximum size in bytes for a log file (for example, 10 MB).")]
    [CategoryAttribute("Logging")]
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    public string MaxLogFileSize {
      get { return _MaxLogFileSize; }
      set {
        // The size is kept as text with a unit, for example "100MB", so no numeric range is
        // enforced in this builder.
        _MaxLogFileSize = value;
        SetValue("Max Log File Size", value);
      }
    }
    
    /// <summary>
    /// Limits the number of rows returned rows when no aggregation or group by is used in the query. This helps avoid performance issues at design time.
    /// </summary>
    [DefaultValueAttribute(-1)]
    [DisplayName("Max Rows")]
    [DescriptionAttribute("Limits the number of rows returned rows when no aggregation or group by is used in the query. This helps avoid performance issues at design time.")]
    [CategoryAttribute("")]
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    public int MaxRows {
      get { return _MaxRows; }
      set {
        // -1 is the default, and the int setter accepts any value, including 0 and negatives.
        _MaxRows = value;
        SetValue("Max Rows", value);
      }
    }
    
    /// <summary>
    /// Used when aggregating multiple files into one table, this property specifies a specific file to read to determined the aggregated table schema.
    /// </summary>
    [DefaultValueAttribute("")]
    [DisplayName("Metadata Discovery URI")]
    [DescriptionAttribute("Used when aggregating multiple files into one table, this property specifies a specific file to read to determined the aggregated table schema.")]
    [CategoryAttribute("")]
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    public string MetadataDiscoveryURI {
      get { return _MetadataDiscoveryURI; }
      set {
        // This names one file whose layout is read to build the schema of a table that aggregates
        // many files.
        _MetadataDiscoveryURI = value;
        SetValue("Metadata Discovery URI", value);
      }
    }
    
    /// <summary>
    /// The serial number of the MFA device if one is being used.
    /// </summary>
    [DefaultValueAttribute("")]
    [DisplayName("MFA Serial Number")]
    [DescriptionAttribute("The serial number of the MFA device if one is being used.")]
    [CategoryAttribute("AWS Authentication")]
    [MyBrowsable]
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    public string MFASerialNumber {
      get { return _MFASerialNumber; }
      set {
        // MyBrowsable sits on both MFA properties, which puts them under the same browsability
        // rule in the grid.
        _MFASerialNumber = value;
        SetValue("MFA Serial Number", value);
      }
    }
    
    /// <summary>
    /// The temporary token available from your MFA device.
    /// </summary>
    [DefaultValueAttribute("")]
    [DisplayName("MFA Token")]
    [DescriptionAttribute("The temporary token available from your MFA device.")]
    [CategoryAttribute("AWS Authentication")]
    [MyBrowsable]
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    public string MFAToken {
      get { return _MFAToken; }
      // The MFA token is temporary, and this builder stores whatever is current without checking
      // it.
      set {
        _MFAToken = value;
        SetValue("MFA Token", value);
      }
    }
    
    /// <summary>
    /// The access token for connecting using OAuth.
    /// </summary>
    [DefaultValueAttribute("")]
    [DisplayName("OAuth Access Token")]
    [DescriptionAttribute("The access token for connecting using OAuth.")]
    [CategoryAttribute("OAuth")]
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    public string OAuthAccessToken {
      get { return _OAuthAccessToken; }
      set {
        // The access token is kept in plain text in both the field and the SetValue entry. No
        // PasswordPropertyText masking is applied, unlike the JWT cert password.
        _OAuthAccessToken = value;
        SetValue("OAuth Access Token", value);
      }
    }
    
    /// <summary>
    /// The OAuth access token secret for connecting using OAuth.
    /// </summary>
    [DefaultValueAttribute("")]
    [DisplayName("OAuth Access Token Secret")]
    [DescriptionAttribute("The OAuth access token secret for connecting using OAuth.")]
    [CategoryAttribute("OAuth")]
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    public string OAuthAccessTokenSecret {
      get { return _OAuthAccessTokenSecret; }
      set {
        // This secret is stored unmasked, like the access token.
        _OAuthAccessTokenSecret = value;
        SetValue("OAuth Access Token Secret", value);
      }
    }
    
    /// <summary>
    /// The URL to retrieve the OAuth access token from.
    /// </summary>
    [DefaultValueAttribute("")]
    [DisplayName("OAuth Access Token URL")]
    [DescriptionAttribute("The URL to retrieve the OAuth access token from.")]
    [CategoryAttribute("OAuth")]
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    public string OAuthAccessTokenURL {
      get { return _OAuthAccessTokenURL; }
      set {
        _OAuthAccessTokenURL = value;
        SetValue("OAuth Access Token URL", value);
      }
    }
    
    /// <summary>
    /// The authorization URL for the OAuth service.
    /// </summary>
    [DefaultValueAttribute("")]
    [DisplayName("OAuth Authorization URL")]
    [DescriptionAttribute("The authorization URL for the OAuth service.")]
    [CategoryAttribute("OAuth")]
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    public string OAuthAuthorizationURL {
      get { return _OAuthAuthorizationURL; }
      set {
        _OAuthAuthorizationURL = value;
        SetValue("OAuth Authorization URL", value);
      }
    }
    
    /// <summary>
    /// The client ID assigned when you register your application with an OAuth authorization server.
    /// </summary>
    [DefaultValueAttribute("")]
    [DisplayName("OAuth Client Id")]
    [DescriptionAttribute("The client ID assigned when you register your application with an OAuth authorization server.")]
    [CategoryAttribute("OAuth")]
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    public string OAuthClientId {
      get { return _OAuthClientId; }
      set {
        _OAuthClientId = value;
        SetValue("OAuth Client Id", value);
      }
    }
    
    /// <summary>
    /// The client secret assigned when you register your application with an OAuth authorization server.
    /// </summary>
    [DefaultValueAttribute("")]
    [DisplayName("OAuth Client Secret")]
    [DescriptionAttribute("The client secret assigned when you register your application with an OAuth authorization server.")]
    [CategoryAttribute("OAuth")]
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    public string OAuthClientSecret {
      get { return _OAuthClientSecret; }
      set {
        // The client secret is not marked PasswordPropertyText, so the grid shows it in clear
        // text.
        _OAuthClientSecret = value;
        SetValue("OAuth Client Secret", value);
      }
    }
    
    /// <summary>
    /// The lifetime in seconds of the OAuth AccessToken.
    /// </summary>
    [DefaultValueAttribute("")]
    [DisplayName("OAuth Expires In")]
    [DescriptionAttribute("The lifetime in seconds of the OAuth AccessToken.")]
    [CategoryAttribute("OAuth")]
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    public string OAuthExpiresIn {
      get { return _OAuthExpiresIn; }
      set {
        // This is a lifetime in seconds, held as a string. For example, "3600" means one hour. It
        // pairs with OAuthTokenTimestamp, which is in milliseconds, so the expiry is 3600 × 1000
        // ms after that timestamp.
        _OAuthExpiresIn = value;
        SetValue("OAuth Expires In", value);
      }
    }
    
    /// <summary>
    /// The grant type for the OAuth flow.
    /// </summary>
    [DefaultValueAttribute("CODE")]
    [DisplayName("OAuth Grant Type")]
    [TypeConverterAttribute(typeof(RESTConnectionStringBuilderConverter))]
    [CandidateValue("CODE,CLIENT,PASSWORD")]
    [DescriptionAttribute("The grant type for the OAuth flow.")]
    [CategoryAttribute("OAuth")]
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    public string OAuthGrantType {
      get { return _OAuthGrantType; }
      // The accepted values are CODE, CLIENT and PASSWORD. OAuthPasswordGrantMode only concerns
      // PASSWORD.
      set {
        _OAuthGrantType = value;
        SetValue("OAuth Grant Type", value);
      }
    }
    
    /// <summary>
    /// Whether to include the callback URL in an access token request.
    /// </summary>
    [DefaultValueAttribute(true)]
    [DisplayName("OAuth Include Callback URL")]
    [DescriptionAttribute("Whether to include the callback URL in an access token request.")]
    [CategoryAttribute("OAuth")]
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    public bool OAuthIncludeCallbackURL {
      get { return _OAuthIncludeCallbackURL; }
      set {
        _OAuthIncludeCallbackURL = value;
        SetValue("OAuth Include Callback URL", value);
      }
    }
    
    /// <summary>
    /// The JWT Certificate store.
    /// </summary>
    [DefaultValueAttribute("")]
    [DisplayName("OAuth JWT Cert")]
    [EditorAttribute(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(UITypeEditor))]
    [DescriptionAttribute("The JWT Certificate store.")]
    [CategoryAttribute("JWT OAuth")]
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    public string OAuthJWTCert {
      get { return _OAuthJWTCert; }
      // The MultilineStringEditor allows a pasted blob over several lines. How the value is read
      // depends on OAuthJWTCertType.
      set {
        _OAuthJWTCert = value;
        SetValue("OAuth JWT Cert", value);
      }
    }
    
    /// <summary>
    /// The password for the OAuth JWT certificate.
    /// </summary>
    [DefaultValueAttribute("")]
    [DisplayName("OAuth JWT Cert Password")]
    [DescriptionAttribute("The password for the OAuth JWT certificate.")]
    [PasswordPropertyTextAttribute(true)]
    [CategoryAttribute("JWT OAuth")]
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    public string OAuthJWTCertPassword {
      get { return _OAuthJWTCertPassword; }
      // PasswordPropertyText masks only the grid display. The value still goes to SetValue as
      // plain text.
      set {
        _OAuthJWTCertPassword = value;
        SetValue("OAuth JWT Cert Password", value);
      }
    }
    
    /// <summary>
    /// The subject of the OAuth JWT certificate.
    /// </summary>
    [DefaultValueAttribute("*")]
    [DisplayName("OAuth JWT Cert Subject")]
    [DescriptionAttribute("The subject of the OAuth JWT certificate.")]
    [CategoryAttribute("JWT OAuth")]
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    public string OAuthJWTCertSubject {
      get { return _OAuthJWTCertSubject; }
      // The default "*" is stored as a literal string here.
      set {
        _OAuthJWTCertSubject = value;
        SetValue("OAuth JWT Cert Subject", value);
      }
    }
    
    /// <summary>
    /// The type of key store containing the JWT Certificate.
    /// </summary>
    [DefaultValueAttribute("USER")]
    [DisplayName("OAuth JWT Cert Type")]
    [TypeConverterAttribute(typeof(RESTConnectionStringBuilderConverter))]
    [CandidateValue("USER,MACHINE,PFXFILE,PFXBLOB,JKSFILE,JKSBLOB,PEMKEY_FILE,PEMKEY_BLOB,PUBLIC_KEY_FILE,PUBLIC_KEY_BLOB,SSHPUBLIC_KEY_FILE,SSHPUBLIC_KEY_BLOB,P7BFILE,PPKFILE,XMLFILE,XMLBLOB,GOOGLEJSON,GOOGLEJSONBLOB")]
    [DescriptionAttribute("The type of key store containing the JWT Certificate.")]
    [CategoryAttribute("JWT OAuth")]
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    public string OAuthJWTCertType {
      get { return _OAuthJWTCertType; }
      // Values ending in FILE name a path, and values ending in BLOB mean the cert text sits in
      // OAuthJWTCert. The setter checks neither.
      set {
        _OAuthJWTCertType = value;
        SetValue("OAuth JWT Cert Type", value);
      }
    }
    
    /// <summary>
    /// The issuer of the Java Web Token.
    /// </summary>
    [DefaultValueAttribute("")]
    [DisplayName("OAuth JWT Issuer")]
    [DescriptionAttribute("The issuer of the Java Web Token.")]
    [CategoryAttribute("JWT OAuth")]
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    public string OAuthJWTIssuer {
      get { return _OAuthJWTIssuer; }
      set {
        _OAuthJWTIssuer = value;
        SetValue("OAuth JWT Issuer", value);
      }
    }
    
    /// <summary>
    /// The user subject for which the application is requesting delegated access.
    /// </summary>
    [DefaultValueAttribute("")]
    [DisplayName("OAuth JWT Subject")]
    [DescriptionAttribute("The user subject for which the application is requesting delegated access.")]
    [CategoryAttribute("JWT OAuth")]
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    public string OAuthJWTSubject {
      get { return _OAuthJWTSubject; }
      set {
        _OAuthJWTSubject = value;
        SetValue("OAuth JWT Subject", value);
      }
    }
    
    /// <summary>
    /// A comma-separated list of other parameters to submit in the request for the OAuth access token in the format paramname=value.
    /// </summary>
    [DefaultValueAttribute("")]
    [DisplayName("OAuth Params")]
    [DescriptionAttribute("A comma-separated list of other parameters to submit in the request for the OAuth access token in the format paramname=value.")]
    [CategoryAttribute("OAuth")]
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    public string OAuthParams {
      get { return _OAuthParams; }
      // The expected format is "a=1,b=2": comma-separated paramname=value pairs, kept as one
      // string.
      set {
        _OAuthParams = value;
        SetValue("OAuth Params", value);
      }
    }
    
    /// <summary>
    /// How to pass Client ID and Secret with OAuthGrantType is set to Password.
    /// </summary>
    [DefaultValueAttribute("Post")]
    [DisplayName("OAuth Password Grant Mode")]
    [TypeConverterAttribute(typeof(RESTConnectionStringBuilderConverter))]
    [CandidateValue("Post,Basic")]
    [DescriptionAttribute("How to pass Client ID and Secret with OAuthGrantType is set to Password.")]
    [CategoryAttribute("OAuth")]
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    public string OAuthPasswordGrantMode {
      get { return _OAuthPasswordGrantMode; }
      // This matters only when OAuthGrantType is PASSWORD. Post and Basic are the listed choices.
      set {
        _OAuthPasswordGrantMode = value;
        SetValue("OAuth Password Grant Mode", value);
      }
    }
    
    /// <summary>
    /// The OAuth refresh token for the corresponding OAuth access token.
    /// </summary>
    [DefaultValueAttribute("")]
    [DisplayName("OAuth Refresh Token")]
    [DescriptionAttribute("The OAuth refresh token for the corresponding OAuth access token.")]
    [CategoryAttribute("OAuth")]
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    public string OAuthRefreshToken {
      get { return _OAuthRefreshToken; }
      set {
        _OAuthRefreshToken = value;
        SetValue("OAuth Refresh Token", value);
      }
    }
    
    /// <summary>
    /// The URL to refresh the OAuth token from.
    /// </summary>
    [DefaultValueAttribute("")]
    [DisplayName("OAuth Refresh Token URL")]
    [DescriptionAttribute("The URL to refresh the OAuth token from.")]
    [CategoryAttribute("OAuth")]
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    public string OAuthRefreshTokenURL {
      get { return _OAuthRefreshTokenURL; }
      set {
        _OAuthRefreshTokenURL = value;
        SetValue("OAuth Refresh Token URL", value);
      }
    }
    
    /// <summary>
    /// The URL the service provides to retrieve request tokens from. This is required in OAuth 1.0.
    /// </summary>
    [DefaultValueAttribute("")]
    [DisplayName("OAuth Request Token URL")]
    [DescriptionAttribute("The URL the service provides to retrieve request tokens from. This is required in OAuth 1.0.")]
    [CategoryAttribute("OAuth")]
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    public string OAuthRequestTokenURL {
      get { return _OAuthRequestTokenURL; }
      set {
        _OAuthRequestTokenURL = value;
        SetValue("OAuth Request Token URL", value);
      }
    }
    
    /// <summary>
    /// The location of the settings file where OAuth values are saved when InitiateOAuth is set to GETANDREFRESH or REFRESH. Alternatively, this can be held in memory by specifying a value starting with memory://.
    /// </summary>
    [DefaultValueAttribute("%APPDATA%\\CData\\REST Data Provider\\OAuthSettings.txt")]
    [EditorAttribute(typeof(FileSelector), typeof(UITypeEditor))]
    [DisplayName("OAuth Settings Location")]
    [DescriptionAttribute("The location of the settings file where OAuth values are saved when InitiateOAuth is set to GETANDREFRESH or REFRESH. Alternatively, this can be held in memory by specifying a value starting with memory://.")]
    [CategoryAttribute("OAuth")]
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    public string OAuthSettingsLocation {
      get { return _OAuthSettingsLocation; }
      set {
        _OAuthSettingsLocation = value;
        SetValue("OAuth Settings Location", value);
      }
    }
    
    /// <summary>
    /// The Unix epoch timestamp in milliseconds when the current Access Token was created.
    /// </summary>
    [DefaultValueAttribute("")]
    [DisplayName("OAuth Token Timestamp")]
    [DescriptionAttribute("The Unix epoch timestamp in milliseconds when the current Access Token was created.")]
    [CategoryAttribute("OAuth")]
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    public string OAuthTokenTimestamp {
      get { return _OAuthTokenTimestamp; }
      set {
        // This is Unix epoch time in milliseconds, held as a string. For example, "1700000000000"
        // is 1.7e12 ms.
        _OAuthTokenTimestamp = value;
        SetValue("OAuth Token Timestamp", value);
      }
    }
    
    /// <summary>
    /// The verifier code returned from the OAuth authorization URL.
    /// </summary>
    [DefaultValueAttribute("")]
    [DisplayName("OAuth Verifier")]
    [DescriptionAttribute("The verifier code returned from the OAuth authorization URL.")]
    [CategoryAttribute("OAuth")]
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    public string OAuthVerifier {
      get { return _OAuthVerifier; }
      set {
        _OAuthVerifier = value;
        SetValue("OAuth Verifier", value);
      }
    }
    
    /// <summary>
    /// The version of OAuth being used.
    /// </summary>
    [DefaultValueAttribute("Disabled")]
    [DisplayName("OAuth Version")]
    [TypeConverterAttribute(typeof(RESTConnectionStringBuilderConverter))]
    [CandidateValue("Disabled,1.0,2.0")]
    [DescriptionAttribute("The version of OAuth being used.")]
    [CategoryAttribute("OAuth")]
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    public string OAuthVersion {
      get { return _OAuthVersion; }
      // The listed values are Disabled, 1.0 and 2.0, as strings rather than numbers.
      // OAuthRequestTokenURL is described as needed for 1.0.
      set {
        _OAuthVersion = value;
        SetValue("OAuth Version", value);
      }
    }
  }
}
