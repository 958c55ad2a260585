/*
 * Holds REST provider connection settings as a DbConnectionStringBuilder whose typed properties
 * double as a property-grid surface through their designer attributes. Each property setter stores
 * its value in a private backing field and then calls SetValue under a spaced display-name key,
 * such as "Auth Scheme", so the typed value and the keyed entry change together. The
 * ConnectionString getter rebuilds the text from the keyed entries, lower-casing each key, and
 * then appends any listed undocumented pairs. The setter passes incoming text through a
 * ConnectionStringReader and a ConnectionStringWriter before handing it to the base class.
 * Construction clears the builder first and then applies the given string.
 */
using System                                ;
using System.Collections.Generic            ;
using System.Collections.ObjectModel       ;
using System.ComponentModel                 ;
using System.ComponentModel.Design          ;
using System.Data.Common                    ;
using System.Drawing.Design                 ;
using System.Globalization                  ;

using SharePointConnector                   ;

namespace System.Data.CData.REST
{
  [DefaultProperty("AuthScheme")]
  [TypeConverter(typeof(RESTConnectionStringBuilderPropertySorter))]
  public partial class RESTConnectionStringBuilder : DbConnectionStringBuilder
  {
		/// <summary>
		/// Each underscore field backs the public property with the same name. Only that property's
		/// setter writes both the field and the keyed entry, so the two stay paired only when a
		/// value goes through the property.
		/// </summary>
		string          _AccessKey                          ;

		string          _ApiKey                             ;

		string          _AuthKey                            ;

		string          _AuthScheme                         ;

		string          _AuthToken                          ;

		/// <summary>
		/// The bool backing fields, like this one, start as false and the int ones as 0 until their
		/// setters run. Their DefaultValue attributes do not assign these fields.
		/// </summary>
		bool              _AutoCache                        ;

		string          _AWSAccessKey                       ;

		string          _AWSPrincipalArn                    ;

    /// <summary>
    /// Any region text is stored here unchecked. The candidate list on AWSRegion is attribute
    /// metadata, not a check made by the setter.
    /// </summary>
    string _AWSRegion ;

		string          _AWSRoleARN                         ;

		string          _AWSSecretKey                       ;

		string          _AWSSessionToken                    ;

		string          _AzureAccessKey                     ;

		string          _AzureEnvironment                   ;

		string          _AzureSharedAccessSignature         ;

		/// <summary>
    /// The name of your Azure storage account.
    /// </summary>

		string          _AzureStorageAccount                ;

    /// <summary>
    /// The Microsoft Online tenant being used to access data. If not specified, your default tentant will be used.
    /// </summary>

		string          _AzureTenant                        ;

		/// <summary>
    /// Set BackwardsCompatibilityMode to true to use the XML/JSON functionality and features available in the 2017 version.
    /// </summary>

		bool              _BackwardsCompatibilityMode       ;

		string          _BrowsableSchemas                   ;

		string          _CacheConnection                    ;

		string          _CacheLocation                      ;

		bool              _CacheMetadata                    ;

    string          _CacheProvider                      ;

    /// <summary>
    /// Stored as an int and written out through the invariant culture, so a value of 600 appears as
    /// "600" in ConnectionString.
    /// </summary>
    int             _CacheTolerance                     ;

    string          _CallbackURL                        ;

    string          _Charset                            ;

		string _ClientCulture ;

		int _ConnectionLifeTime ;

		string _Culture ;

		string _CustomHeaders ;

		string _CustomUrlParams ;

		string _DataModel ;

		string _DataSource ;

		/// <summary>
		/// Kept as a string even though its default is "-1", so a value is stored as given and no
		/// number is parsed in this class.
		/// </summary>
		string          _DirectoryRetrievalDepth            ;

		string          _ExcludeFiles                       ;

    string          _FirewallPassword                   ;

    /// <summary>
    /// An int port, so 0 is a legal stored value. The setter does no range check.
    /// </summary>
    int             _FirewallPort                       ;

		string _FirewallServer ;

		string _FirewallType ;

		string          _FirewallUser                       ;

		/// <summary>
		/// Stored as text rather than bool, unlike _FlattenObjects below, so any string is
		/// accepted.
		/// </summary>
		string          _FlattenArrays                      ;

		bool              _FlattenObjects                   ;

		string          _Format                             ;

		string          _GenerateSchemaFiles                ;

		bool              _IncludeDropboxTeamResources      ;

		string          _IncludeFiles                       ;

		string          _InitiateOAuth                      ;

		string          _JSONFormat                         ;

		string          _KerberosKDC                        ;

		string          _KerberosKeytabFile                 ;

		string          _KerberosRealm                      ;

		string          _KerberosServiceKDC                 ;

		string          _KerberosServiceRealm               ;

		string          _KerberosSPN                        ;

		string          _KerberosTicketCache                ;

		string          _Location                           ;

		string          _Logfile                            ;

		string          _LogModules                         ;

		/// <summary>
		/// The int fields in this block, such as this one, _MaxRows and _Pagesize, hold whatever
		/// number is assigned, negative values included, since no setter shown bounds them.
		/// </summary>
		int             _MaxLogFileCount                    ;

		string          _MaxLogFileSize                     ;

		int             _MaxRows                            ;

		string          _MetadataDiscoveryURI               ;

		string          _MFASerialNumber                    ;

		string          _MFAToken                           ;

		string          _OAuthAccessToken                   ;

		string          _OAuthAccessTokenSecret             ;

		string          _OAuthAccessTokenURL                ;

		string          _OAuthAuthorizationURL              ;

		string          _OAuthClientId                      ;

		string          _OAuthClientSecret                  ;

		string          _OAuthExpiresIn                     ;

		string          _OAuthGrantType                     ;

		bool              _OAuthIncludeCallbackURL          ;

		string          _OAuthJWTCert                       ;

		string          _OAuthJWTCertPassword               ;

		string          _OAuthJWTCertSubject                ;

		string          _OAuthJWTCertType                   ;

		string          _OAuthJWTIssuer                     ;

		string          _OAuthJWTSubject                    ;

		string          _OAuthParams                        ;

		string          _OAuthPasswordGrantMode             ;

		string          _OAuthRefreshToken                  ;

		string          _OAuthRefreshTokenURL               ;

		string          _OAuthRequestTokenURL               ;

		string          _OAuthSettingsLocation              ;

		string          _OAuthTokenTimestamp                ;

		string          _OAuthVerifier                      ;

		string          _OAuthVersion                       ;

		bool              _Offline                          ;

		string          _OracleNamespace                    ;

		string          _Other                              ;

		int             _Pagesize                           ;

		/// <summary>
		/// Credential fields like this one hold plain strings. When ConnectionString is read, their
		/// entries are written out like any other key.
		/// </summary>
		string          _Password                           ;

		int             _PoolIdleTimeout                    ;

		int             _PoolMaxSize                        ;

		int             _PoolMinSize                        ;

		int             _PoolWaitTime                       ;

		string          _ProjectId                          ;

		string          _ProxyAuthScheme                    ;

		bool              _ProxyAutoDetect                  ;

		string          _ProxyExceptions                    ;

		string          _ProxyPassword                      ;

		int             _ProxyPort                          ;

		string          _ProxyServer                        ;

		string          _ProxySSLType                       ;

		string          _ProxyUser                          ;

		string          _PseudoColumns                      ;

		string          _QualifyColumns                     ;

		bool              _Readonly                         ;

		string          _RowScanDepth                       ;

		string          _RTK                                ;

		string          _SecretKey                          ;

		string          _SharePointEdition                  ;

		string          _SimpleUploadLimit                  ;

		string          _SSHAuthMode                        ;

		string          _SSHClientCert                      ;

		string          _SSHClientCertPassword              ;

		string          _SSHClientCertType                  ;

		string          _SSLClientCert                      ;

		string          _SSLClientCertPassword              ;

		string          _SSLClientCertSubject               ;

		string          _SSLClientCertType                  ;

		string          _SSLMode                            ;

		string          _SSLServerCert                      ;

		string          _SSOLoginURL                        ;

		string          _SSOProperties                      ;

		string          _StorageBaseURL                     ;

		bool              _SupportEnhancedSQL               ;

		string          _Tables                             ;

		int             _Timeout                            ;

		string          _TypeDetectionScheme                ;

		string          _URI                                ;

		string          _URISeparator                       ;

		bool              _UseConnectionPooling             ;

		string          _User                               ;

		bool              _UseVirtualHosting                ;

		string          _Verbosity                          ;

		string          _Views                              ;

		string          _XMLFormat                          ;

		string          _XPath                              ;

		/// <summary>
		/// Extra key/value pairs outside the typed properties. The ConnectionString getter reads
		/// them through UndocumentedProperties, looking each one up by its lower-cased name.
		/// </summary>
		Dictionary<string, string >                    _undocumentedProperties             ;

		/// <summary>
		/// Names of extra settings, consulted in list order after the documented keys. A name is
		/// written only if it is also found in the extra-pairs dictionary.
		/// </summary>
		List<string >                                  _providerUndocumentedPropertyList    ;

                                              /// <summary>
                                              /// Chains to the string constructor with "", so Clear
                                              /// runs and the empty-string branch of the
                                              /// ConnectionString setter is taken.
                                              /// </summary>
                                              public         RESTConnectionStringBuilder()
                                              : this("")
                                              {                                               }

                                        /// <summary>
                                        /// Starts as null. Nothing shown here fills it.
                                        /// </summary>
                                        private ReadOnlyCollection<string > _validKeyWords = null;
                                        /// <summary>
                                        /// An ordinal comparer that ignores case, so "Auth Scheme"
                                        /// and "auth scheme" compare equal under it.
                                        /// </summary>
                                        private StringComparer _comparer = StringComparer.OrdinalIgnoreCase;

                                              /// <summary>
                                              /// The order matters: Clear empties the builder
                                              /// before the new text is applied, so nothing from an
                                              /// earlier state can mix with the parsed pairs.
                                              /// </summary>
                                              public         RESTConnectionStringBuilder( string connString )
                                                {
                                                  Clear();

                                                  // Goes through this class's ConnectionString setter,
                                                  // not the base one, so the text is normalized by the
                                                  // reader and writer.
                                                  ConnectionString = connString;
                                                }

                                        /// <summary>
                                        /// This declaration hides the base ConnectionString rather
                                        /// than overriding it, since the base property is not
                                        /// virtual. Code that holds the object as a
                                        /// DbConnectionStringBuilder uses the base getter and
                                        /// setter, not these.
                                        /// </summary>
                                        public string       ConnectionString
                                        {
                                              get
                                              {
                                                // A new writer is built on every read, so the result
                                                // reflects the entries as they are at this call.
                                                var writer = new ConnectionStringWriter();

                                                // Walks the base key collection, so only entries
                                                // already stored through SetValue or the base setter
                                                // take part.
                                                foreach (string key in Keys)
                                                {
                                                    // Keys are lower-cased with the invariant culture
                                                    // before use, so "Auth Scheme" is emitted as "auth
                                                    // scheme". The base dictionary matches keys without
                                                    // regard to case, so the lookups below still find
                                                    // the entry.
                                                    var k = key.ToLowerInvariant();

                                                    object value;
                                                    // Both tests must pass. ShouldSerialize can drop a
                                                    // key that holds a value, and TryGetValue skips keys
                                                    // that are absent. The value from TryGetValue is not
                                                    // reused; the next line reads this[k] again and
                                                    // turns it into invariant-culture text. For example,
                                                    // true becomes "True" and 600 becomes "600", and a
                                                    // null value is passed on as null.
                                                    if (this.ShouldSerialize(k) && this.TryGetValue(k, out value))
                                                    writer.b(k, this[k] == null ? null : Convert.ToString(this[k], (IFormatProvider)CultureInfo.InvariantCulture));
                                                }


                                                // Runs only after the documented keys, so any
                                                // undocumented pairs always come after them in the
                                                // output.
                                                foreach (string key in this.ProviderUndocumentedPropertyList)
                                                {
                                                    // Lower-cased the same way as the documented keys,
                                                    // so a list entry written as "Foo" matches a
                                                    // dictionary key "foo" only if the dictionary holds
                                                    // the lower-cased form.
                                                    var k = key.ToLowerInvariant();
                                                    // List names with no matching dictionary entry are
                                                    // skipped without error.
                                                    if (this.UndocumentedProperties.ContainsKey(k))
                                                    writer.b(k, this.UndocumentedProperties[k]);
                                                }


                                                // The writer's result is the returned text. Nothing
                                                // here caches it, so each read builds it again.
                                                return writer.O();
                                              }
                                              set
                                              {

                                                // Null and empty text skip the reader entirely and
                                                // go straight to the base property, which leaves the
                                                // builder with no entries.
                                                if (string.IsNullOrEmpty(value))
                                                {
                                                    // For empty input, the base class does the clearing,
                                                    // and no parsed pairs are written.
                                                    base.ConnectionString = value;

                                                    return;
                                                }


                                                // Non-empty input is read pair by pair rather than
                                                // given straight to the base, so the base only ever
                                                // receives the writer's rebuilt text.
                                                var reader = new ConnectionStringReader(value);

                                                var writer = new ConnectionStringWriter();

                                                ConnectionStringPair kvp;

                                                // Loops until q returns null, which ends the input.
                                                // Each returned pair is handed to the writer in the
                                                // order it was read.
                                                while ((kvp = reader.q()) != null)
                                                {
                                                    // Key and value are passed on exactly as read, and
                                                    // no typed property or backing field is updated
                                                    // here.
                                                    writer.b(kvp.W, kvp.x);
                                                }


                                                // Setting the base property here replaces all keyed
                                                // entries with the rebuilt text. The underscore
                                                // fields are not touched by this path.
                                                base.ConnectionString = writer.O();
                                              }
                                        }

        /// <summary>
        /// Stored under the key "Access Key", which the ConnectionString getter emits as "access
        /// key". The empty-string default is designer metadata only.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue("")]
        [DisplayName("Access Key")]
        [Description("Your  account access key. This value is accessible from your security credentials page.")]
        [Category("Authentication")]
        public         string AccessKey {
        get
          {
            return _AccessKey;
          }
        set
          {
            // The field is written before SetValue, so the getter above returns the new value even
            // if SetValue changes nothing else.
            _AccessKey = value;
            SetValue("Access Key", value);
          }
        }


        /// <summary>
        /// Same pattern: the field is stored, then the entry keyed "Api Key" is updated.
        /// RefreshProperties.All asks a property grid to re-read every property after this one
        /// changes.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [Description("The API Key used to identify the user to IBM Cloud.")]
        [DisplayName("Api Key")]
        [DefaultValue("")]
        [Category("Authentication")]
        public         string ApiKey {
        get
          {
            return _ApiKey;
          }
        set
          {
            _ApiKey = value;
            SetValue("Api Key", value);
          }
        }


        /// <summary>
        /// Set through the entry keyed "Auth Key". No check ties it to the OAuth settings; any
        /// string, null included, is stored.
        /// </summary>
        [Description("The authentication secret used to request and obtain the OAuth Access Token.")]
        [DefaultValue("")]
        [DisplayName("Auth Key")]
        [RefreshProperties(RefreshProperties.All)]
        [Category("OAuth")]
        public         string AuthKey {
        get
          {
            return _AuthKey;
          }
        set
          {
            _AuthKey = value;
            SetValue("Auth Key", value);
          }
        }


        /// <summary>
        /// The candidate list and converter serve designer tools. The setter itself accepts any
        /// string, so a value outside the list, such as "Custom", is still stored and written out.
        /// The class-level DefaultProperty points designers to this property first.
        /// </summary>
        [CandidateValue("None,Basic,Auto,Digest,NTLM,Negotiate,OAuth,OAuthJWT,SFTP,FTP,SSLCertificate,AwsRootKeys,AwsIAMRoles,AwsEC2Roles,AwsMFA,AwsTempCredentials,AwsCredentialsFile,AzureAD,AzureServicePrincipal,AzureMSI,OKTA,ADFS,OneLogin,PingFederate,HMAC")]
        [TypeConverter(typeof(RESTConnectionStringBuilderConverter))]
        [DefaultValue("None")]
        [RefreshProperties(RefreshProperties.All)]
        [Category("Authentication")]
        [Description("The type of authentication to use when connecting to remote services.")]
        [DisplayName("Auth Scheme")]
        public         string AuthScheme {
        get
          {
            return _AuthScheme;
          }
        set
          {
            _AuthScheme = value;
            SetValue("Auth Scheme", value);
          }
        }


        /// <summary>
        /// Kept under "Auth Token". Like AuthKey, it is stored as given, with no coupling to
        /// AuthScheme in this class.
        /// </summary>
        [Description("The authentication token used to request and obtain the OAuth Access Token.")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Auth Token")]
        [DefaultValue("")]
        [Category("OAuth")]
        public         string AuthToken {
        get
          {
            return _AuthToken;
          }
        set
          {
            _AuthToken = value;
            SetValue("Auth Token", value);
          }
        }


        /// <summary>
        /// A bool passed to SetValue as an object. When ConnectionString is read, it becomes "True"
        /// or "False" through the invariant culture.
        /// </summary>
        [DisplayName("Auto Cache")]
        [DefaultValue(  false )]
        [Category("Caching")]
        [RefreshProperties(RefreshProperties.All)]
        [Description("Automatically caches the results of SELECT queries into a cache database specified by either CacheLocation or both of CacheConnection and CacheProvider .")]
        public         bool AutoCache {
        get
          {
            return _AutoCache;
          }
        set
          {
            _AutoCache = value;
            SetValue("Auto Cache", value);
          }
        }


        /// <summary>
        /// Written under "AWS Access Key". The key's spaces and capitals are kept here and
        /// lower-cased only when the connection string is built.
        /// </summary>
        [DisplayName("AWS Access Key")]
        [RefreshProperties(RefreshProperties.All)]
        [MyBrowsable]
        [Description("Your AWS account access key. This value is accessible from your AWS security credentials page.")]
        [DefaultValue("")]
        [Category("AWS Authentication")]
        public         string AWSAccessKey {
        get
          {
            return _AWSAccessKey;
          }
        set
          {
            _AWSAccessKey = value;
            SetValue("AWS Access Key", value);
          }
        }


        /// <summary>
        /// Unlike its AWS neighbours, this property lacks MyBrowsable. Otherwise it stores and sets
        /// its entry the same way.
        /// </summary>
        [Description("The ARN of the SAML Identity provider in your AWS account.")]
        [DisplayName("AWS Principal Arn")]
        [Category("AWS Authentication")]
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue("")]
        public         string AWSPrincipalArn {
        get
          {
            return _AWSPrincipalArn;
          }
        set
          {
            _AWSPrincipalArn = value;
            SetValue("AWS Principal Arn", value);
          }
        }


        /// <summary>
        /// Its default is "NORTHERNVIRGINIA" in the attribute only. Until the setter runs, the
        /// backing field starts as null.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [MyBrowsable]
        [DisplayName("AWS Region")]
        [DefaultValue("NORTHERNVIRGINIA")]
        [Category("AWS Authentication")]
        [TypeConverter(typeof(RESTConnectionStringBuilderConverter))]
        [CandidateValue("OHIO,NORTHERNVIRGINIA,NORTHERNCALIFORNIA,OREGON,CAPETOWN,HONGKONG,MUMBAI,OSAKA,SEOUL,SINGAPORE,SYDNEY,TOKYO,CENTRAL,BEIJING,NINGXIA,FRANKFURT,IRELAND,LONDON,MILAN,PARIS,STOCKHOLM,BAHRAIN,SAOPAULO,GOVCLOUDEAST,GOVCLOUDWEST")]
        [Description("The hosting region for your Amazon Web Services.")]
        public         string AWSRegion {
        get
          {
            return _AWSRegion;
          }
        set
          {
            _AWSRegion = value;
            SetValue("AWS Region", value);
          }
        }


        /// <summary>
        /// Written under "AWS Role ARN", keeping the upper-case ARN in the key name used by
        /// SetValue.
        /// </summary>
        [Category("AWS Authentication")]
        [Description("The Amazon Resource Name of the role to use when authenticating.")]
        [DisplayName("AWS Role ARN")]
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue("")]
        [MyBrowsable]
        public         string AWSRoleARN {
        get
          {
            return _AWSRoleARN;
          }
        set
          {
            _AWSRoleARN = value;
            SetValue("AWS Role ARN", value);
          }
        }


        /// <summary>
        /// The secret is kept as plain text, both in the field and in the entry. It has no
        /// PasswordPropertyText attribute, so a property grid shows it unmasked.
        /// </summary>
        [DisplayName("AWS Secret Key")]
        [Description("Your AWS account secret key. This value is accessible from your AWS security credentials page.")]
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [MyBrowsable]
        [Category("AWS Authentication")]
        public         string AWSSecretKey {
        get
          {
            return _AWSSecretKey;
          }
        set
          {
            _AWSSecretKey = value;
            SetValue("AWS Secret Key", value);
          }
        }


        /// <summary>
        /// Keyed "AWS Session Token". It is stored as given, with no expiry handling here.
        /// </summary>
        [DisplayName("AWS Session Token")]
        [RefreshProperties(RefreshProperties.All)]
        [Category("AWS Authentication")]
        [Description("Your AWS session token.")]
        [DefaultValue("")]
        public         string AWSSessionToken {
        get
          {
            return _AWSSessionToken;
          }
        set
          {
            _AWSSessionToken = value;
            SetValue("AWS Session Token", value);
          }
        }


        /// <summary>
        /// Stored under "Azure Access Key". The same value reaches ConnectionString as "azure
        /// access key".
        /// </summary>
        [DefaultValue("")]
        [Description("The storage key associated with your REST account.")]
        [Category("Azure Authentication")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Azure Access Key")]
        [MyBrowsable]
        public         string AzureAccessKey {
        get
          {
            return _AzureAccessKey;
          }
        set
          {
            _AzureAccessKey = value;
            SetValue("Azure Access Key", value);
          }
        }


        /// <summary>
        /// The candidate values describe the choices a designer offers. Any other text assigned in
        /// code is still stored unchanged.
        /// </summary>
        [DefaultValue("GLOBAL")]
        [DisplayName("Azure Environment")]
        [Description("The Azure Environment to use when establishing a connection.")]
        [CandidateValue("GLOBAL,CHINA,GERMANY,USGOVT,USGOVTDOD")]
        [TypeConverter(typeof(RESTConnectionStringBuilderConverter))]
        [Category("Azure Authentication")]
        [RefreshProperties(RefreshProperties.All)]
        public         string AzureEnvironment {
        get
          {
            return _AzureEnvironment;
          }
        set
          {
            _AzureEnvironment = value;
            SetValue("Azure Environment", value);
          }
        }


        /// <summary>
        /// Keyed "Azure Shared Access Signature". The long display name is also the lookup key used
        /// by SetValue.
        /// </summary>
        [DefaultValue("")]
        [MyBrowsable]
        [Category("Azure Authentication")]
        [Description("A shared access key signature that may be used for authentication.")]
        [DisplayName("Azure Shared Access Signature")]
        [RefreshProperties(RefreshProperties.All)]
        public         string AzureSharedAccessSignature {
        get
          {
            return _AzureSharedAccessSignature;
          }
        set
          {
            _AzureSharedAccessSignature = value;
            SetValue("Azure Shared Access Signature", value);
          }
        }


        /// <summary>
        /// The setter stores the account name under the key "Azure Storage Account" and does no
        /// format check.
        /// </summary>
        [Description("The name of your Azure storage account.")]
        [DefaultValue("")]
        [Category("Azure Authentication")]
        [MyBrowsable]
        [DisplayName("Azure Storage Account")]
        [RefreshProperties(RefreshProperties.All)]
        public         string AzureStorageAccount {
        get
          {
            return _AzureStorageAccount;
          }
        set
          {
            _AzureStorageAccount = value;
            SetValue("Azure Storage Account", value);
          }
        }


        /// <summary>
        /// An empty value is stored as an empty string and still passed to SetValue, so the entry
        /// exists even when blank.
        /// </summary>
        [DefaultValue("")]
        [Description("The Microsoft Online tenant being used to access data. If not specified, your default tentant will be used.")]
        [MyBrowsable]
        [RefreshProperties(RefreshProperties.All)]
        [Category("Azure Authentication")]
        [DisplayName("Azure Tenant")]
        public         string AzureTenant {
        get
          {
            return _AzureTenant;
          }
        set
          {
            _AzureTenant = value;
            SetValue("Azure Tenant", value);
          }
        }


        /// <summary>
        /// An empty Category string places this property, like the others with Category(""), under
        /// a blank category heading in a property grid.
        /// </summary>
        [DisplayName("Backwards Compatibility Mode")]
        [Description("Set BackwardsCompatibilityMode to true to use the XML/JSON functionality and features available in the 2017 version.")]
        [Category("")]
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue(false)]
        public         bool BackwardsCompatibilityMode {
        get
          {
            return _BackwardsCompatibilityMode;
          }
        set
          {
            _BackwardsCompatibilityMode = value;
            SetValue("Backwards Compatibility Mode", value);
          }
        }


        /// <summary>
        /// The whole comma-separated list is stored as one string. It is not split or checked here.
        /// </summary>
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Browsable Schemas")]
        [Category("Schema")]
        [Description("This property restricts the schemas reported to a subset of the available schemas. For example, BrowsableSchemas=SchemaA,SchemaB,SchemaC.")]
        public         string BrowsableSchemas {
        get
          {
            return _BrowsableSchemas;
          }
        set
          {
            _BrowsableSchemas = value;
            SetValue("Browsable Schemas", value);
          }
        }


        /// <summary>
        /// No check is made against CacheProvider or CacheLocation, so any combination can be set.
        /// </summary>
        [Description("The connection string for the cache database. This property is always used in conjunction with CacheProvider . Setting both properties will override the value set for CacheLocation for caching data.")]
        [DisplayName("Cache Connection")]
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [Category("Caching")]
        public         string CacheConnection {
        get
          {
            return _CacheConnection;
          }
        set
          {
            _CacheConnection = value;
            SetValue("Cache Connection", value);
          }
        }


        /// <summary>
        /// The default contains "%APPDATA%" as literal text. The setter stores paths as given and
        /// does not expand environment variables. FolderSelector supplies the folder-picking editor
        /// in a property grid.
        /// </summary>
        [DefaultValue("%APPDATA%\\CData\\REST Data Provider")]
        [DisplayName("Cache Location")]
        [Category("Caching")]
        [RefreshProperties(RefreshProperties.All)]
        [Description("Specifies the path to the cache when caching to a file.")]
        [Editor(typeof(FolderSelector), typeof(UITypeEditor))]
        public         string CacheLocation {
        get
          {
            return _CacheLocation;
          }
        set
          {
            _CacheLocation = value;
            SetValue("Cache Location", value);
          }
        }


        /// <summary>
        /// As with AutoCache, the bool is emitted as "True" or "False" when the connection string
        /// is rebuilt.
        /// </summary>
        [DefaultValue(  false )]
        [Category("Caching")]
        [RefreshProperties(RefreshProperties.All)]
        [Description("This property determines whether or not to cache the table metadata to a file store.")]
        [DisplayName("Cache Metadata")]
        public         bool CacheMetadata {
        get
          {
            return _CacheMetadata;
          }
        set
          {
            _CacheMetadata = value;
            SetValue("Cache Metadata", value);
          }
        }


        /// <summary>
        /// Stored under "Cache Provider". Any provider name is accepted as plain text.
        /// </summary>
        [DisplayName("Cache Provider")]
        [RefreshProperties(RefreshProperties.All)]
        [Category("Caching")]
        [DefaultValue("")]
        [Description("The name of the provider to be used to cache data.")]
        public         string CacheProvider {
        get
          {
            return _CacheProvider;
          }
        set
          {
            _CacheProvider = value;
            SetValue("Cache Provider", value);
          }
        }


        /// <summary>
        /// The int goes to SetValue unchanged. With the attribute default of 600, an explicitly set
        /// value appears as "cache tolerance=600"-style text once written out by the getter's
        /// writer.
        /// </summary>
        [DisplayName("Cache Tolerance")]
        [RefreshProperties(RefreshProperties.All)]
        [Category("Caching")]
        [DefaultValue(  600 )]
        [Description("The tolerance for stale data in the cache specified in seconds when using AutoCache .")]
        public         int CacheTolerance {
        get
          {
            return _CacheTolerance;
          }
        set
          {
            _CacheTolerance = value;
            SetValue("Cache Tolerance", value);
          }
        }


        /// <summary>
        /// Keyed "Callback URL". The URL text is not parsed or validated here.
        /// </summary>
        [DefaultValue("")]
        [Description("The OAuth callback URL to return to when authenticating. This value must match the callback URL you specify in your app settings.")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Callback URL")]
        [Category("OAuth")]
        public         string CallbackURL {
        get
          {
            return _CallbackURL;
          }
        set
          {
            _CallbackURL = value;
            SetValue("Callback URL", value);
          }
        }


        /// <summary>
        /// "UTF-8" is only the designer default. Any charset name is stored without checking.
        /// </summary>
        [DisplayName("Charset")]
        [RefreshProperties(RefreshProperties.All)]
        [Category("")]
        [DefaultValue("UTF-8")]
        [Description("Specifies the session character set for encoding and decoding character data transferred to and from the REST file. The default value is UTF-8.")]
        public         string Charset {
        get
          {
            return _Charset;
          }
        set
          {
            _Charset = value;
            SetValue("Charset", value);
          }
        }


        /// <summary>
        /// Culture names such as "en-US" are stored as strings and are not turned into CultureInfo
        /// objects here.
        /// </summary>
        [Description("This property can be used to specify the format of data (e.g., currency values) that is accepted by the client application.  This property can be used when the client application does not support the machine's culture settings. For example, Microsoft Access requires 'en-US'.")]
        [Category("")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Client Culture")]
        [DefaultValue("")]
        public         string ClientCulture {
        get
          {
            return _ClientCulture;
          }
        set
          {
            _ClientCulture = value;
            SetValue("Client Culture", value);
          }
        }


        /// <summary>
        /// Zero is both the attribute default and a legal stored value. Negative numbers are also
        /// stored unchecked.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue(  0 )]
        [Category("")]
        [Description("The maximum lifetime of a connection in seconds. Once the time has elapsed, the connection object is disposed.")]
        [DisplayName("Connection Life Time")]
        public         int ConnectionLifeTime {
        get
          {
            return _ConnectionLifeTime;
          }
        set
          {
            _ConnectionLifeTime = value;
            SetValue("Connection Life Time", value);
          }
        }


        /// <summary>
        /// Stored as text. The getter's own number formatting always uses the invariant culture,
        /// whatever this value holds.
        /// </summary>
        [Description("This setting can be used to specify culture settings that determine how the provider interprets certain data types that are passed into the provider. For example, setting Culture='de-DE' will output German formats even on an American machine.")]
        [DefaultValue("")]
        [Category("")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Culture")]
        public         string Culture {
        get
          {
            return _Culture;
          }
        set
          {
            _Culture = value;
            SetValue("Culture", value);
          }
        }


        /// <summary>
        /// MultilineStringEditor lets a property grid edit several lines. Any line breaks entered
        /// are stored in the field and the entry unchanged.
        /// </summary>
        [Description("Other headers as determined by the user (optional).")]
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue("")]
        [Editor(typeof(MultilineStringEditor), typeof(UITypeEditor))]
        [Category("")]
        [DisplayName("Custom Headers")]
        public         string CustomHeaders {
        get
          {
            return _CustomHeaders;
          }
        set
          {
            _CustomHeaders = value;
            SetValue("Custom Headers", value);
          }
        }


        /// <summary>
        /// The query text is stored as one string, with no encoding applied by this setter.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [Description("The custom query string to be included in the request.")]
        [Category("")]
        [DefaultValue("")]
        [DisplayName("Custom Url Params")]
        public         string CustomUrlParams {
        get
          {
            return _CustomUrlParams;
          }
        set
          {
            _CustomUrlParams = value;
            SetValue("Custom Url Params", value);
          }
        }


        /// <summary>
        /// Like the other CandidateValue properties, the allowed names guide designers only. The
        /// setter stores whatever text is given under "Data Model".
        /// </summary>
        [CandidateValue("Document,FlattenedDocuments,Relational")]
        [Description("Specifies the data model to use when parsing XML/JSON documents and generating the database metadata.")]
        [TypeConverter(typeof(RESTConnectionStringBuilderConverter))]
        [DefaultValue("Document")]
        [Category("Connection")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Data Model")]
        public         string DataModel {
        get
          {
            return _DataModel;
          }
        set
          {
            _DataModel = value;
            SetValue("Data Model", value);
          }
        }


        /// <summary>
        /// FileSelector supplies a file-picking editor in a property grid. The stored value is
        /// whatever path or URI text results, kept under "Data Source".
        /// </summary>
        [DisplayName("Data Source")]
        [MyBrowsable]
        [Editor(typeof(FileSelector), typeof(UITypeEditor))]
        [Description("This property specifies a URI for the XML/JSON resource location.")]
        [RefreshProperties(RefreshProperties.All)]
        [Category("")]
        [DefaultValue("")]
        public         string DataSource {
        get
          {
            return _DataSource;
          }
        set
          {
            _DataSource = value;
            SetValue("Data Source", value);
          }
        }


        /// <summary>
        /// Because the property is a string, a depth such as "-1" or "3" is stored as text, and a
        /// non-numeric value is accepted too.
        /// </summary>
        [DisplayName("Directory Retrieval Depth")]
        [RefreshProperties(RefreshProperties.All)]
        [Category("")]
        [Description("Limit the subfolders recursively scanned when IncludeSubdirectories is enabled.")]
        [DefaultValue("-1")]
        public         string DirectoryRetrievalDepth {
        get
          {
            return _DirectoryRetrievalDepth;
          }
        set
          {
            _DirectoryRetrievalDepth = value;
            SetValue("Directory Retrieval Depth", value);
          }
        }


        /// <summary>
        /// The comma-separated extensions stay one string in the entry keyed "Exclude Files".
        /// </summary>
        [DisplayName("Exclude Files")]
        [RefreshProperties(RefreshProperties.All)]
        [Description("Comma-separated list of file extensions to exclude from the set of the files modeled as tables.")]
        [DefaultValue("")]
        [Category("")]
        public         string ExcludeFiles {
        get
          {
            return _ExcludeFiles;
          }
        set
          {
            _ExcludeFiles = value;
            SetValue("Exclude Files", value);
          }
        }


        /// <summary>
        /// PasswordPropertyText masks the value in a property grid. The field and entry still hold
        /// plain text, and the ConnectionString getter writes it out like any other key.
        /// </summary>
        [Description("A password used to authenticate to a proxy-based firewall.")]
        [PasswordPropertyText(  true )]
        [DefaultValue("")]
        [Category("Firewall")]
        [DisplayName("Firewall Password")]
        [RefreshProperties(RefreshProperties.All)]
        public         string FirewallPassword {
        get
          {
            return _FirewallPassword;
          }
        set
          {
            _FirewallPassword = value;
            SetValue("Firewall Password", value);
          }
        }


        /// <summary>
        /// An int port, with 0 as the designer default. The setter accepts any int, including
        /// values outside the TCP port range.
        /// </summary>
        [DisplayName("Firewall Port")]
        [Description("The TCP port for a proxy-based firewall.")]
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue(  0 )]
        [Category("Firewall")]
        public         int FirewallPort {
        get
          {
            return _FirewallPort;
          }
        set
          {
            _FirewallPort = value;
            SetValue("Firewall Port", value);
          }
        }


        /// <summary>
        /// The server name or address is stored as given under "Firewall Server".
        /// </summary>
        [Description("The name or IP address of a proxy-based firewall.")]
        [DisplayName("Firewall Server")]
        [Category("Firewall")]
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        public         string FirewallServer {
        get
          {
            return _FirewallServer;
          }
        set
          {
            _FirewallServer = value;
            SetValue("Firewall Server", value);
          }
        }


        /// <summary>
        /// "NONE" is the attribute default. As with AuthScheme, the candidate list is not enforced
        /// when the property is set in code.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [TypeConverter(typeof(RESTConnectionStringBuilderConverter))]
        [CandidateValue("NONE,TUNNEL,SOCKS4,SOCKS5")]
        [DisplayName("Firewall Type")]
        [Description("The protocol used by a proxy-based firewall.")]
        [Category("Firewall")]
        [DefaultValue("NONE")]
        public         string FirewallType {
        get
          {
            return _FirewallType;
          }
        set
          {
            // As in every setter here, the field is assigned first and then mirrored to the keyed
            // entry. Removing either step would leave the property getter and ConnectionString out
            // of step.
            _FirewallType = value;
            SetValue("Firewall Type", value);
          }
        }
  }

}
