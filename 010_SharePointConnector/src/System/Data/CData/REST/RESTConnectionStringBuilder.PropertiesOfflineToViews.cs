/*
 * Exposes one slice of the REST connection-string builder's settings as typed properties, covering
 * caching, proxy, pooling, SSH, SSL, SSO, schema filtering and logging. Each property follows the
 * same pattern: a backing field holds the typed value, the getter returns that field, and the
 * setter stores into the field and then passes the same value to SetValue. The key given to
 * SetValue is always identical to the property's DisplayName text, for example "Proxy Auth Scheme"
 * for ProxyAuthScheme. Attributes drive how a designer such as a PropertyGrid presents each entry:
 * RefreshProperties.All makes the grid re-read every property after any change, DefaultValue marks
 * the reset value, and PasswordPropertyText masks secret text. None of the setters here checks
 * ranges or candidate lists.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;

namespace System.Data.CData.REST
{
  public partial class RESTConnectionStringBuilder : System.Data.Common.DbConnectionStringBuilder
  {
    

    /// <summary>
    /// Boolean flag with a default of false. A designer compares the current value with
    /// DefaultValue to decide whether the entry counts as changed and to support a reset.
    /// </summary>
    [Description("Use offline mode to get the data from the cache instead of the live source.")]
    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue(false)]
    [DisplayName("Offline")]
    [Category("Caching")]
    public bool Offline
    {
      // The getter reads only the backing field and never looks the key up again, so it returns
      // whatever was last stored in _Offline.
      get
      {
        var __value = _Offline;
        return __value;
      }
      set
      {
        // The field is assigned before SetValue runs, so if SetValue throws, the field already
        // holds the new value.
        _Offline = value;
        // The key string "Offline" matches the DisplayName above. Every property in this part
        // keeps that pairing, so renaming one side alone breaks the match between them.
        SetValue("Offline", value); }
    }

    /// <summary>
    /// Plain string with no candidate list. The setter passes on whatever it is given, including
    /// null, because nothing here inspects the value.
    /// </summary>
    [Category("Connection")]
    [Description("The Oracle Cloud Object Storage namespace to use.")]
    [DisplayName("Oracle Namespace")]
    [DefaultValue("")]
    [RefreshProperties(RefreshProperties.All)]
    public string OracleNamespace
    {
      get
      {
        var __value = _OracleNamespace;
        return __value;
      }
      set
      {
        _OracleNamespace = value;
        SetValue("Oracle Namespace", value); }
    }

    /// <summary>
    /// A single catch-all string. Nothing in this code splits or parses it, so SetValue receives
    /// the whole text as one piece.
    /// </summary>
    [DisplayName("Other")]
    [Category("")]
    [Description("These hidden properties are used only in specific use cases.")]
    [DefaultValue("")]
    [RefreshProperties(RefreshProperties.All)]
    public string Other
    {
      get
      {
        var __value = _Other;
        return __value;
      }
      set
      {
        _Other = value;
        SetValue("Other", value); }
    }

    /// <summary>
    /// Integer with a default of 1000. The setter accepts any int, including zero or negative
    /// numbers, and does no clamping before storing it.
    /// </summary>
    [DisplayName("Pagesize")]
    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue(1000)]
    [Description("The maximum number of results to return per page from REST.")]
    [Category("")]
    public int Pagesize
    {
      get
      {
        var __value = _Pagesize;
        return __value;
      }
      set
      {
        _Pagesize = value;
        SetValue("Pagesize", value); }
    }

    /// <summary>
    /// PasswordPropertyText(true) masks the value only when a PropertyGrid displays it. The getter
    /// and the value sent to SetValue are still the plain string.
    /// </summary>
    [RefreshProperties(RefreshProperties.All)]
    [MyBrowsable]
    [PasswordPropertyText(true)]
    [Description("The password used to authenticate the user.")]
    [DefaultValue("")]
    [DisplayName("Password")]
    [Category("Authentication")]
    public string Password
    {
      get
      {
        // Returns the stored text unmasked; masking is a display concern only.
        var __value = _Password;
        return __value;
      }
      set
      {
        _Password = value;
        SetValue("Password", value); }
    }

    /// <summary>
    /// Integer with a default of 60, stored as given. Any unit comes only from the description,
    /// because no conversion happens here.
    /// </summary>
    [DisplayName("Pool Idle Timeout")]
    [RefreshProperties(RefreshProperties.All)]
    [Category("")]
    [DefaultValue(60)]
    [Description("The allowed idle time for a connection before it is closed.")]
    public int PoolIdleTimeout
    {
      get
      {
        var __value = _PoolIdleTimeout;
        return __value;
      }
      set
      {
        _PoolIdleTimeout = value;
        SetValue("Pool Idle Timeout", value); }
    }

    /// <summary>
    /// Integer with a default of 100. No check ties it to Pool Min Size: setting the minimum to 200
    /// while this stays at 100 is stored by both setters unchanged.
    /// </summary>
    [DisplayName("Pool Max Size")]
    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue(100)]
    [Description("The maximum connections in the pool.")]
    [Category("")]
    public int PoolMaxSize
    {
      get
      {
        var __value = _PoolMaxSize;
        return __value;
      }
      set
      {
        _PoolMaxSize = value;
        SetValue("Pool Max Size", value); }
    }

    /// <summary>
    /// Integer with a default of 1. Like the other pool settings it is stored on its own, whether
    /// or not Use Connection Pooling is true.
    /// </summary>
    [DisplayName("Pool Min Size")]
    [RefreshProperties(RefreshProperties.All)]
    [Category("")]
    [Description("The minimum number of connections in the pool.")]
    [DefaultValue(1)]
    public int PoolMinSize
    {
      get
      {
        var __value = _PoolMinSize;
        return __value;
      }
      set
      {
        _PoolMinSize = value;
        SetValue("Pool Min Size", value); }
    }

    /// <summary>
    /// Integer with a default of 60. It is independent of Pool Idle Timeout, which shares the same
    /// default but has its own field and key.
    /// </summary>
    [DisplayName("Pool Wait Time")]
    [RefreshProperties(RefreshProperties.All)]
    [Description("The max seconds to wait for an available connection.")]
    [DefaultValue(60)]
    [Category("")]
    public int PoolWaitTime
    {
      get
      {
        var __value = _PoolWaitTime;
        return __value;
      }
      set
      {
        _PoolWaitTime = value;
        SetValue("Pool Wait Time", value); }
    }

    /// <summary>
    /// Free-text string with an empty default, forwarded to SetValue under the key "Project Id",
    /// which contains a space.
    /// </summary>
    [DisplayName("Project Id")]
    [RefreshProperties(RefreshProperties.All)]
    [Description("The id of the project where your Google Cloud Storage instance resides.")]
    [DefaultValue("")]
    [Category("Connection")]
    public string ProjectId
    {
      get
      {
        var __value = _ProjectId;
        return __value;
      }
      set
      {
        _ProjectId = value;
        SetValue("Project Id", value); }
    }

    /// <summary>
    /// The six allowed choices sit in one comma-separated CandidateValue string, and the default
    /// BASIC is one of them. The class's own converter is attached for this entry, but the setter
    /// itself accepts any string, including one outside the list.
    /// </summary>
    [DisplayName("Proxy Auth Scheme")]
    [RefreshProperties(RefreshProperties.All)]
    [TypeConverter(typeof(RESTConnectionStringBuilderConverter))]
    [DefaultValue("BASIC")]
    [CandidateValue("BASIC,DIGEST,NONE,NEGOTIATE,NTLM,PROPRIETARY")]
    [Category("Proxy")]
    [Description("The authentication type to use to authenticate to the ProxyServer proxy.")]
    public string ProxyAuthScheme
    {
      get
      {
        var __value = _ProxyAuthScheme;
        return __value;
      }
      set
      {
        _ProxyAuthScheme = value;
        SetValue("Proxy Auth Scheme", value); }
    }

    /// <summary>
    /// One of three bool properties in this part that default to true; the other two are
    /// SupportEnhancedSQL and UseVirtualHosting.
    /// </summary>
    [RefreshProperties(RefreshProperties.All)]
    [Category("Proxy")]
    [DefaultValue(true)]
    [DisplayName("Proxy Auto Detect")]
    [Description("This indicates whether to use the system proxy settings or not. This takes precedence over other proxy settings, so you'll need to set ProxyAutoDetect to FALSE in order use custom proxy settings.")]
    public bool ProxyAutoDetect
    {
      get
      {
        var __value = _ProxyAutoDetect;
        return __value;
      }
      set
      {
        _ProxyAutoDetect = value;
        SetValue("Proxy Auto Detect", value); }
    }

    /// <summary>
    /// Holds the whole semicolon-separated list as one string. It is not split or trimmed here.
    /// </summary>
    [Category("Proxy")]
    [RefreshProperties(RefreshProperties.All)]
    [Description("A semicolon separated list of destination hostnames or IPs that are exempt from connecting through the ProxyServer .")]
    [DisplayName("Proxy Exceptions")]
    [DefaultValue("")]
    public string ProxyExceptions
    {
      get
      {
        var __value = _ProxyExceptions;
        return __value;
      }
      set
      {
        _ProxyExceptions = value;
        SetValue("Proxy Exceptions", value); }
    }

    /// <summary>
    /// Masked in a PropertyGrid through PasswordPropertyText, like Password and the certificate
    /// passwords. The stored text stays plain.
    /// </summary>
    [RefreshProperties(RefreshProperties.All)]
    [PasswordPropertyText(true)]
    [DisplayName("Proxy Password")]
    [DefaultValue("")]
    [Description("A password to be used to authenticate to the ProxyServer proxy.")]
    [Category("Proxy")]
    public string ProxyPassword
    {
      get
      {
        var __value = _ProxyPassword;
        return __value;
      }
      set
      {
        _ProxyPassword = value;
        SetValue("Proxy Password", value); }
    }

    /// <summary>
    /// Integer with a default of 80. No check keeps it within the TCP port range, so a value such
    /// as 70000 is stored and forwarded unchanged.
    /// </summary>
    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue(80)]
    [DisplayName("Proxy Port")]
    [Description("The TCP port the ProxyServer proxy is running on.")]
    [Category("Proxy")]
    public int ProxyPort
    {
      get
      {
        var __value = _ProxyPort;
        return __value;
      }
      set
      {
        _ProxyPort = value;
        SetValue("Proxy Port", value); }
    }

    /// <summary>
    /// Host text with an empty default, stored exactly as given, without trimming or validation.
    /// </summary>
    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue("")]
    [DisplayName("Proxy Server")]
    [Description("The hostname or IP address of a proxy to route HTTP traffic through.")]
    [Category("Proxy")]
    public string ProxyServer
    {
      get
      {
        var __value = _ProxyServer;
        return __value;
      }
      set
      {
        _ProxyServer = value;
        SetValue("Proxy Server", value); }
    }

    /// <summary>
    /// Four candidates with AUTO as the default. As with the other candidate lists, nothing in the
    /// setter rejects a value outside them.
    /// </summary>
    [TypeConverter(typeof(RESTConnectionStringBuilderConverter))]
    [CandidateValue("AUTO,ALWAYS,NEVER,TUNNEL")]
    [DefaultValue("AUTO")]
    [RefreshProperties(RefreshProperties.All)]
    [Description("The SSL type to use when connecting to the ProxyServer proxy.")]
    [Category("Proxy")]
    [DisplayName("Proxy SSL Type")]
    public string ProxySSLType
    {
      get
      {
        var __value = _ProxySSLType;
        return __value;
      }
      set
      {
        _ProxySSLType = value;
        SetValue("Proxy SSL Type", value); }
    }

    /// <summary>
    /// Paired with Proxy Password but stored under its own field and key, so setting one never
    /// touches the other.
    /// </summary>
    [RefreshProperties(RefreshProperties.All)]
    [Category("Proxy")]
    [DisplayName("Proxy User")]
    [DefaultValue("")]
    [Description("A user name to be used to authenticate to the ProxyServer proxy.")]
    public string ProxyUser
    {
      get
      {
        var __value = _ProxyUser;
        return __value;
      }
      set
      {
        _ProxyUser = value;
        SetValue("Proxy User", value); }
    }

    /// <summary>
    /// A string, even though its description reads like a yes-or-no choice. Whatever text is set is
    /// forwarded without interpretation.
    /// </summary>
    [DisplayName("Pseudo Columns")]
    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue("")]
    [Description("This property indicates whether or not to include pseudo columns as columns to the table.")]
    [Category("")]
    public string PseudoColumns
    {
      get
      {
        var __value = _PseudoColumns;
        return __value;
      }
      set
      {
        _PseudoColumns = value;
        SetValue("Pseudo Columns", value); }
    }

    /// <summary>
    /// Unlike most candidate lists here, these values are lowercase: none, parent and full. Nothing
    /// here normalizes case, so "FULL" is stored as written.
    /// </summary>
    [Category("")]
    [RefreshProperties(RefreshProperties.All)]
    [TypeConverter(typeof(RESTConnectionStringBuilderConverter))]
    [DisplayName("Qualify Columns")]
    [DefaultValue("none")]
    [CandidateValue("none,parent,full")]
    [Description("Controls whether the provider will use relative column names.")]
    public string QualifyColumns
    {
      get
      {
        var __value = _QualifyColumns;
        return __value;
      }
      set
      {
        _QualifyColumns = value;
        SetValue("Qualify Columns", value); }
    }

    /// <summary>
    /// Boolean with a default of false, stored and forwarded as a bool without any other effect in
    /// this code.
    /// </summary>
    [DefaultValue(false)]
    [Category("")]
    [DisplayName("Readonly")]
    [RefreshProperties(RefreshProperties.All)]
    [Description("You can use this property to enforce read-only access to REST from the provider.")]
    public bool Readonly
    {
      get
      {
        var __value = _Readonly;
        return __value;
      }
      set
      {
        _Readonly = value;
        SetValue("Readonly", value); }
    }

    /// <summary>
    /// Typed as string, so the default is the string "100". DefaultValueAttribute compares with
    /// Equals, so an int 100 would never match the string "100", and the entry would always look
    /// changed.
    /// </summary>
    [Description("The number of rows to scan when dynamically determining columns for the table.")]
    [DisplayName("Row Scan Depth")]
    [RefreshProperties(RefreshProperties.All)]
    [Category("")]
    [DefaultValue("100")]
    public string RowScanDepth
    {
      get
      {
        var __value = _RowScanDepth;
        return __value;
      }
      set
      {
        _RowScanDepth = value;
        SetValue("Row Scan Depth", value); }
    }

    /// <summary>
    /// String with an empty default, forwarded under the key "RTK".
    /// </summary>
    [DisplayName("RTK")]
    [RefreshProperties(RefreshProperties.All)]
    [Category("")]
    [Description("The runtime key used for licensing.")]
    [DefaultValue("")]
    public string RTK
    {
      get
      {
        var __value = _RTK;
        return __value;
      }
      set
      {
        _RTK = value;
        SetValue("RTK", value); }
    }

    /// <summary>
    /// String with an empty default, forwarded under the key "Secret Key".
    /// </summary>
    [Category("Authentication")]
    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue("")]
    [DisplayName("Secret Key")]
    [Description("Your  account secret key. This value is accessible from your security credentials page.")]
    public string SecretKey
    {
      get
      {
        var __value = _SecretKey;
        return __value;
      }
      set
      {
        _SecretKey = value;
        SetValue("Secret Key", value); }
    }

    /// <summary>
    /// Two candidates with SharePointOnline as the default. Note that the SetValue key splits the
    /// word as "Share Point Edition", matching the DisplayName rather than the property name.
    /// </summary>
    [DefaultValue("SharePointOnline")]
    [DisplayName("Share Point Edition")]
    [TypeConverter(typeof(RESTConnectionStringBuilderConverter))]
    [MyBrowsable]
    [RefreshProperties(RefreshProperties.All)]
    [Description("The edition of SharePoint being used. Set either SharePointOnline or SharePointOnPremise.")]
    [Category("Authentication")]
    [CandidateValue("SharePointOnline,SharePointOnPremise")]
    public string SharePointEdition
    {
      get
      {
        var __value = _SharePointEdition;
        return __value;
      }
      set
      {
        _SharePointEdition = value;
        SetValue("Share Point Edition", value); }
    }

    /// <summary>
    /// Typed as string, although its description speaks of a byte count. No numeric parsing happens
    /// here, so a non-numeric value is stored as given.
    /// </summary>
    [DisplayName("Simple Upload Limit")]
    [RefreshProperties(RefreshProperties.All)]
    [Description("This setting specifies the threshold, in bytes, above which the provider will choose to perform a multipart upload rather than uploading everything in one request.")]
    [DefaultValue("")]
    [Category("Connection")]
    public string SimpleUploadLimit
    {
      get
      {
        var __value = _SimpleUploadLimit;
        return __value;
      }
      set
      {
        _SimpleUploadLimit = value;
        SetValue("Simple Upload Limit", value); }
    }

    /// <summary>
    /// Three candidates with Password as the default. Public_Key keeps its mixed case with an
    /// underscore, and any other spelling still passes the setter.
    /// </summary>
    [RefreshProperties(RefreshProperties.All)]
    [DisplayName("SSH Auth Mode")]
    [DefaultValue("Password")]
    [CandidateValue("None,Password,Public_Key")]
    [TypeConverter(typeof(RESTConnectionStringBuilderConverter))]
    [Category("SSH")]
    [Description("The authentication method to be used to log on to an SFTP server.")]
    public string SSHAuthMode
    {
      get
      {
        var __value = _SSHAuthMode;
        return __value;
      }
      set
      {
        _SSHAuthMode = value;
        SetValue("SSH Auth Mode", value); }
    }

    /// <summary>
    /// Certificate reference text with an empty default, paired with SSH Client Cert Password and
    /// SSH Client Cert Type through separate keys.
    /// </summary>
    [DisplayName("SSH Client Cert")]
    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue("")]
    [Description("A certificate to be used for authenticating the user.")]
    [Category("SSH")]
    public string SSHClientCert
    {
      get
      {
        var __value = _SSHClientCert;
        return __value;
      }
      set
      {
        _SSHClientCert = value;
        SetValue("SSH Client Cert", value); }
    }

    /// <summary>
    /// Masked in a designer through PasswordPropertyText. The getter returns the plain value.
    /// </summary>
    [DisplayName("SSH Client Cert Password")]
    [RefreshProperties(RefreshProperties.All)]
    [PasswordPropertyText(true)]
    [Category("SSH")]
    [DefaultValue("")]
    [Description("The password of the SSHClientCert certificate if it has one.")]
    public string SSHClientCertPassword
    {
      get
      {
        var __value = _SSHClientCertPassword;
        return __value;
      }
      set
      {
        _SSHClientCertPassword = value;
        SetValue("SSH Client Cert Password", value); }
    }

    /// <summary>
    /// Eighteen candidates with PUBLIC_KEY_FILE as the default. This list includes P7BBLOB and
    /// PPKBLOB, which the SSL Client Cert Type list lacks, so the two lists must not be treated as
    /// interchangeable.
    /// </summary>
    [DisplayName("SSH Client Cert Type")]
    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue("PUBLIC_KEY_FILE")]
    [Category("SSH")]
    [TypeConverter(typeof(RESTConnectionStringBuilderConverter))]
    [CandidateValue("USER,MACHINE,PFXFILE,PFXBLOB,JKSFILE,JKSBLOB,PEMKEY_FILE,PEMKEY_BLOB,PUBLIC_KEY_FILE,PUBLIC_KEY_BLOB,SSHPUBLIC_KEY_BLOB,P7BFILE,P7BBLOB,SSHPUBLIC_KEY_FILE,PPKFILE,PPKBLOB,XMLFILE,XMLBLOB")]
    [Description("The type of SSHClientCert certificate.")]
    public string SSHClientCertType
    {
      get
      {
        var __value = _SSHClientCertType;
        return __value;
      }
      set
      {
        _SSHClientCertType = value;
        SetValue("SSH Client Cert Type", value); }
    }

    /// <summary>
    /// The MultilineStringEditor, named by assembly-qualified strings, gives a PropertyGrid a
    /// multi-line text box, so pasted text that contains line breaks can be entered.
    /// </summary>
    [DisplayName("SSL Client Cert")]
    [RefreshProperties(RefreshProperties.All)]
    [Editor("System.ComponentModel.Design.MultilineStringEditor, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    [DefaultValue("")]
    [Category("SSL")]
    [Description("The TLS/SSL client certificate store for SSL Client Authentication (2-way SSL).")]
    public string SSLClientCert
    {
      get
      {
        var __value = _SSLClientCert;
        return __value;
      }
      set
      {
        _SSLClientCert = value;
        SetValue("SSL Client Cert", value); }
    }

    /// <summary>
    /// Masked in a designer through PasswordPropertyText, and stored under a key separate from the
    /// SSH certificate password.
    /// </summary>
    [Category("SSL")]
    [DisplayName("SSL Client Cert Password")]
    [RefreshProperties(RefreshProperties.All)]
    [PasswordPropertyText(true)]
    [Description("The password for the TLS/SSL client certificate.")]
    [DefaultValue("")]
    public string SSLClientCertPassword
    {
      get
      {
        var __value = _SSLClientCertPassword;
        return __value;
      }
      set
      {
        _SSLClientCertPassword = value;
        SetValue("SSL Client Cert Password", value); }
    }

    /// <summary>
    /// Defaults to "*" rather than an empty string, so clearing the entry in a designer through
    /// reset restores "*".
    /// </summary>
    [Description("The subject of the TLS/SSL client certificate.")]
    [DisplayName("SSL Client Cert Subject")]
    [RefreshProperties(RefreshProperties.All)]
    [Category("SSL")]
    [DefaultValue("*")]
    public string SSLClientCertSubject
    {
      get
      {
        var __value = _SSLClientCertSubject;
        return __value;
      }
      set
      {
        _SSLClientCertSubject = value;
        SetValue("SSL Client Cert Subject", value); }
    }

    /// <summary>
    /// Sixteen candidates with USER as the default, which differs from the SSH certificate type
    /// default of PUBLIC_KEY_FILE.
    /// </summary>
    [DisplayName("SSL Client Cert Type")]
    [Category("SSL")]
    [RefreshProperties(RefreshProperties.All)]
    [CandidateValue("USER,MACHINE,PFXFILE,PFXBLOB,JKSFILE,JKSBLOB,PEMKEY_FILE,PEMKEY_BLOB,PUBLIC_KEY_FILE,PUBLIC_KEY_BLOB,SSHPUBLIC_KEY_FILE,SSHPUBLIC_KEY_BLOB,P7BFILE,PPKFILE,XMLFILE,XMLBLOB")]
    [TypeConverter(typeof(RESTConnectionStringBuilderConverter))]
    [DefaultValue("USER")]
    [Description("The type of key store containing the TLS/SSL client certificate.")]
    public string SSLClientCertType
    {
      get
      {
        var __value = _SSLClientCertType;
        return __value;
      }
      set
      {
        _SSLClientCertType = value;
        SetValue("SSL Client Cert Type", value); }
    }

    /// <summary>
    /// Four candidates with AUTOMATIC as the default. It carries MyBrowsable, as do Password, User
    /// and Share Point Edition in this part.
    /// </summary>
    [TypeConverter(typeof(RESTConnectionStringBuilderConverter))]
    [MyBrowsable]
    [DefaultValue("AUTOMATIC")]
    [CandidateValue("AUTOMATIC,NONE,IMPLICIT,EXPLICIT")]
    [RefreshProperties(RefreshProperties.All)]
    [DisplayName("SSL Mode")]
    [Description("The authentication mechanism to be used when connecting to the FTP or FTPS server.")]
    [Category("SSL")]
    public string SSLMode
    {
      get
      {
        var __value = _SSLMode;
        return __value;
      }
      set
      {
        _SSLMode = value;
        SetValue("SSL Mode", value); }
    }

    /// <summary>
    /// Uses the same multi-line string editor as SSL Client Cert, so certificate text can span
    /// several lines when edited in a designer.
    /// </summary>
    [DisplayName("SSL Server Cert")]
    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue("")]
    [Category("SSL")]
    [Description("The certificate to be accepted from the server when connecting using TLS/SSL.")]
    [Editor("System.ComponentModel.Design.MultilineStringEditor, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    public string SSLServerCert
    {
      get
      {
        var __value = _SSLServerCert;
        return __value;
      }
      set
      {
        _SSLServerCert = value;
        SetValue("SSL Server Cert", value); }
    }

    /// <summary>
    /// String with an empty default. It is stored without any URL validation.
    /// </summary>
    [Category("SSO")]
    [DisplayName("SSO Login URL")]
    [RefreshProperties(RefreshProperties.All)]
    [Description("The identity provider's login URL.")]
    [DefaultValue("")]
    public string SSOLoginURL
    {
      get
      {
        var __value = _SSOLoginURL;
        return __value;
      }
      set
      {
        _SSOLoginURL = value;
        SetValue("SSO Login URL", value); }
    }

    /// <summary>
    /// Holds the whole semicolon-separated list as one string. It is not split into name-value
    /// pairs here.
    /// </summary>
    [DisplayName("SSO Properties")]
    [DefaultValue("")]
    [RefreshProperties(RefreshProperties.All)]
    [Description("Additional properties required to connect to the identity provider in a semicolon-separated list.")]
    [Category("SSO")]
    public string SSOProperties
    {
      get
      {
        var __value = _SSOProperties;
        return __value;
      }
      set
      {
        _SSOProperties = value;
        SetValue("SSO Properties", value); }
    }

    /// <summary>
    /// String with an empty default. It is stored without URL parsing or validation.
    /// </summary>
    [DefaultValue("")]
    [DisplayName("Storage Base URL")]
    [Description("The URL of a cloud storage service provider.")]
    [Category("Connection")]
    [RefreshProperties(RefreshProperties.All)]
    public string StorageBaseURL
    {
      get
      {
        var __value = _StorageBaseURL;
        return __value;
      }
      set
      {
        _StorageBaseURL = value;
        SetValue("Storage Base URL", value); }
    }

    /// <summary>
    /// Defaults to true, so a freshly reset builder reports true unless this is set to false.
    /// </summary>
    [DisplayName("Support Enhanced SQL")]
    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue(true)]
    [Description("This property enhances SQL functionality beyond what can be supported through the API directly, by enabling in-memory client-side processing.")]
    [Category("")]
    public bool SupportEnhancedSQL
    {
      get
      {
        var __value = _SupportEnhancedSQL;
        return __value;
      }
      set
      {
        _SupportEnhancedSQL = value;
        SetValue("Support Enhanced SQL", value); }
    }

    /// <summary>
    /// Holds the comma-separated table list as one string. It is not split or checked for
    /// duplicates here.
    /// </summary>
    [Description("This property restricts the tables reported to a subset of the available tables. For example, Tables=TableA,TableB,TableC.")]
    [Category("Schema")]
    [DisplayName("Tables")]
    [DefaultValue("")]
    [RefreshProperties(RefreshProperties.All)]
    public string Tables
    {
      get
      {
        var __value = _Tables;
        return __value;
      }
      set
      {
        _Tables = value;
        SetValue("Tables", value); }
    }

    /// <summary>
    /// Integer with a default of 60. Zero and negative values pass the setter unchanged.
    /// </summary>
    [Category("")]
    [DisplayName("Timeout")]
    [Description("The value in seconds until the timeout error is thrown, canceling the operation.")]
    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue(60)]
    public int Timeout
    {
      get
      {
        var __value = _Timeout;
        return __value;
      }
      set
      {
        _Timeout = value;
        SetValue("Timeout", value); }
    }

    /// <summary>
    /// Two candidates with RowScan as the default. Nothing here links it to Row Scan Depth: each
    /// has its own field and key.
    /// </summary>
    [DisplayName("Type Detection Scheme")]
    [RefreshProperties(RefreshProperties.All)]
    [Description("Determines how to determine the data types of columns.")]
    [Category("")]
    [CandidateValue("None,RowScan")]
    [DefaultValue("RowScan")]
    [TypeConverter(typeof(RESTConnectionStringBuilderConverter))]
    public string TypeDetectionScheme
    {
      get
      {
        var __value = _TypeDetectionScheme;
        return __value;
      }
      set
      {
        _TypeDetectionScheme = value;
        SetValue("Type Detection Scheme", value); }
    }

    /// <summary>
    /// Registers FileSelector as the UITypeEditor, so a PropertyGrid can open that editor for this
    /// entry. The value itself is still stored as plain text.
    /// </summary>
    [RefreshProperties(RefreshProperties.All)]
    [Editor(typeof(FileSelector), typeof(UITypeEditor))]
    [DisplayName("URI")]
    [Description("The Uniform Resource Identifier (URI) for the XML/JSON resource location.")]
    [DefaultValue("")]
    [Category("Connection")]
    public string URI
    {
      get
      {
        var __value = _URI;
        return __value;
      }
      set
      {
        _URI = value;
        SetValue("URI", value); }
    }

    /// <summary>
    /// Defaults to a single comma. This property does not split URI; it only stores the delimiter
    /// under its own key.
    /// </summary>
    [Category("")]
    [RefreshProperties(RefreshProperties.All)]
    [DisplayName("URI Separator")]
    [DefaultValue(",")]
    [Description("A delimiter used to separate different values in the URI property.")]
    public string URISeparator
    {
      get
      {
        var __value = _URISeparator;
        return __value;
      }
      set
      {
        _URISeparator = value;
        SetValue("URI Separator", value); }
    }

    /// <summary>
    /// Defaults to false. The Pool settings above are stored whether or not this flag is set.
    /// </summary>
    [Category("")]
    [DisplayName("Use Connection Pooling")]
    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue(false)]
    [Description("This property enables connection pooling.")]
    public bool UseConnectionPooling
    {
      get
      {
        var __value = _UseConnectionPooling;
        return __value;
      }
      set
      {
        _UseConnectionPooling = value;
        SetValue("Use Connection Pooling", value); }
    }

    /// <summary>
    /// String with an empty default, forwarded under the key "User".
    /// </summary>
    [DisplayName("User")]
    [DefaultValue("")]
    [MyBrowsable]
    [Description("The REST user account used to authenticate.")]
    [RefreshProperties(RefreshProperties.All)]
    [Category("Authentication")]
    public string User
    {
      get
      {
        var __value = _User;
        return __value;
      }
      set
      {
        _User = value;
        SetValue("User", value); }
    }

    /// <summary>
    /// Defaults to true. The setter only stores what it is given and does not react to any other
    /// setting.
    /// </summary>
    [DisplayName("Use Virtual Hosting")]
    [DefaultValue(true)]
    [RefreshProperties(RefreshProperties.All)]
    [Description("If true (default), buckets will be referenced in the request using the hosted-style request: http://yourbucket.s3.amazonaws.com/yourobject. If set to false, the bean will use the path-style request: http://s3.amazonaws.com/yourbucket/yourobject. Note that this property will be set to false, in case of an S3 based custom service when the CustomURL is specified.")]
    [Category("Connection")]
    public bool UseVirtualHosting
    {
      get
      {
        var __value = _UseVirtualHosting;
        return __value;
      }
      set
      {
        _UseVirtualHosting = value;
        SetValue("Use Virtual Hosting", value); }
    }

    /// <summary>
    /// Typed as string with the string default "1", so the same DefaultValue matching rule applies
    /// as for Row Scan Depth: an int default would never compare equal.
    /// </summary>
    [RefreshProperties(RefreshProperties.All)]
    [Category("Logging")]
    [Description("The verbosity level that determines the amount of detail included in the log file.")]
    [DefaultValue("1")]
    [DisplayName("Verbosity")]
    public string Verbosity
    {
      get
      {
        var __value = _Verbosity;
        return __value;
      }
      set
      {
        _Verbosity = value;
        SetValue("Verbosity", value); }
    }

    /// <summary>
    /// Holds the comma-separated view list as one string, the counterpart of Tables, with a
    /// separate field and key.
    /// </summary>
    [DisplayName("Views")]
    [DefaultValue("")]
    [RefreshProperties(RefreshProperties.All)]
    [Description("Restricts the views reported to a subset of the available tables. For example, Views=ViewA,ViewB,ViewC.")]
    [Category("Schema")]
    public string Views
    {
      get
      {
        var __value = _Views;
        return __value;
      }
      set
      {
        _Views = value;
        SetValue("Views", value); }
    }

  }
}
