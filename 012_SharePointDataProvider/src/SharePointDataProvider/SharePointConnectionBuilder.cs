using System;
using System.Linq;

namespace SharePointDataProvider {
/// <summary>
/// Static utility methods for the SharePoint Provider.
/// </summary>
  internal sealed class SharePointConnectionBuilder {
		
		#region Static Fields

    /// <summary>
    /// Cache of built-in list template names to ID strings. It stays null until GetListTemplateIds
    /// first runs; that call fills it once, and later calls return the same instance.
    /// </summary>
    private static ListTemplateMap listTemplateIds;

    /// <summary>
    /// Number that the WriteSettings methods pass to the client's level setter for the ntlm scheme.
    /// The LogConnectionDetails methods compare the client's value against it to decide whether to
    /// write the current NTLM user, so the two must stay equal.
    /// </summary>
    private const int AuthSchemeNtlm = 4;

    /// <summary>
    /// Number passed for the negotiate scheme; it enables both the Kerberos log and the NTLM user
    /// line. The online edition later overrides the level with 7, which matches neither constant.
    /// </summary>
    private const int AuthSchemeNegotiate = 5;

		/// <summary>
		/// The ProductId value.
		/// </summary>
		public static string ProviderCode = "sps";

		/// <summary>
		/// The connection string's properties matching those in the connection dialog.
		/// </summary>
    public static string CommonInputsXml =
      "<input name=logfile      desc='Specifies a file where the request and response XML is logged.'/>" + 
      "<input name=verbosity    desc='An integer describing the level of logging detail to use.'/>";
    
		/// <summary>
		/// Site URL, STS URL, SSO domain, user and password declarations. Only siteurl is marked
		/// required here, and the WriteSettings methods enforce that through RequireInput.
		/// </summary>
		public static string CoreInputsXml =
      "<input name=siteurl         desc='The URL to use for connecting to the SharePoint server.' required=true source='sharepoint_url' />" +
      "<input name=stsurl         desc='The STS URL to use for connecting to the SharePoint server.' source='sharepoint_stsurl' />" +
      "<input name=ssodomain      desc='Office 365 domain for OneLogin'/>" +
      "<input name=user           desc='The user to use for authenticating to the SharePoint server.' required=false source='sharepoint_user' />" +
      "<input name=password       desc='The password to use for authenticating to the SharePoint server.' required=false source='sharepoint_password' />";

    /// <summary>
    /// Built from CoreInputsXml and CommonInputsXml at type initialization. C# runs static
    /// initializers in textual order, so both must stay declared above this field; moved below,
    /// they would still be null when this string is concatenated. The authscheme declaration names
    /// NTLM as its default, but WriteSettings itself treats an empty authscheme as none.
    /// </summary>
    public static string AllInputsXml = 
      CoreInputsXml + 
      "<input name=edition        desc='The edition of sharepoint being used. Enter either SharePoint Online or SharePoint OnPremise.' />" +
      "<input name=cookies        desc='The cookies to use for authenticating to the online SharePoint server.' />" + 
      "<input name=authscheme\t\t  desc='The scheme to use when authenticating to the SharePoint server.' values='BASIC,DIGEST,FORMS,NONE,NTLM,NEGOTIATE,PROPRIETARY' default='NTLM' />" +
      "<input name=kerberosspn    desc='The Service Principal Name for the Kerberos Domain Controller.' />" +
      "<input name=usesso         desc='Whether or not to use Single Sign-On to authenticate to SharePoint.' />" +
      "<input name='kerberoskdc'       desc='The KDC setting of Kerberos, available when authscheme is Negotiate. '/>" +
      "<input name='kerberosrealm'     desc='The Realm setting of Kerberos, available when authscheme is Negotiate. '/>" +
      "<input name='firewall_server'   desc='The IP address or host name of the firewall.' source='firewall_host' />" + 
      "<input name='firewall_port'     desc='The port number of the firewall.' source='firewall_port' />" + 
      "<input name='firewall_user'     desc='The user Id used to authenticate with the firewall.' source='firewall_user' />" + 
      "<input name='firewall_password' desc='The password used to authenticate with the firewall.' source='firewall_password' />" + 
      "<input name='firewall_type'     desc='The type of the firewall.' values='NONE,TUNNEL,SOCKS4,SOCKS5' source='firewall_type' default='NONE'/>" + 
      "<input name='proxy_server'      desc='The IP address or host name of the proxy server used for the request.' source='proxy_server' />" +
      "<input name='proxy_auto'        desc='Whether or not the proxy should be detected from Windows system settings. This takes precedence over other proxy settings and is not available in Java.' source='proxy_auto' value='TRUE,FALSE' default='FALSE' />" +
      "<input name='proxy_port'        desc='The port number of the proxy server.' source='proxy_port' />" +
      "<input name='proxy_user'        desc='The user Id used to authenticate with the proxy server.' source='proxy_user' />" +
      "<input name='proxy_password'    desc='The password used to authenticate with the proxy server.' source='proxy_password' />" +
      "<input name='proxy_authscheme'  desc='The authentication scheme of the proxy server.'  values='BASIC,DIGEST,PROPRIETARY,NONE,NTLM,NEGOTIATE' def='BASIC' />" +
      "<input name='proxy_authtoken'   desc='The proxy authentication token.' />" +
      "<input name='proxy_ssltype'     desc='The SSL type of the proxy server.'  values='AUTO, ALWAYS, NEVER, TUNNEL' def='AUTO'/>" +
      CommonInputsXml;
    
    public static string LibraryInputXml =
      "<input name=library      desc='The name of the library on the SharePoint server.' required=true source='sharepoint_library' />";
    
    /// <summary>
    /// ListInputXml and ListOrIdInputXml declare the same input name, list, with the same source.
    /// They differ only in the description, which here also allows an ID.
    /// </summary>
    public static string ListInputXml =
      "<input name=list             desc='The name of the list on the SharePoint server.' required=true source='sharepoint_list' />";
      
    public static string ListOrIdInputXml =
      "<input name=list      desc='The name or ID of the list on the SharePoint server.' required=true source='sharepoint_list' />";

    /// <summary>
    /// Evaluates to "spsops". It relies on ProviderCode being initialized first, which its earlier
    /// position guarantees.
    /// </summary>
    public static string OperationsCode = ProviderCode + "ops";

    /// <summary>
    /// Output pattern that DecodeValue passes along, with the T quoted as a literal.
    /// </summary>
    public static string IsoDateTimeFormat = "yyyy-MM-dd'T'HH:mm:ssZ";

    /// <summary>
    /// Pattern that NormalizeCompactDate passes together with the dashed value, so input is
    /// expected as year-month-day followed by a 24-hour time.
    /// </summary>
    public static string DateTimeFormat = "yyyy-MM-dd HH:mm:ss";

    /// <summary>
    /// Output pattern for NormalizeCompactDate: month and day without leading zeros, a 12-hour
    /// clock and an AM/PM designator.
    /// </summary>
    public static string UsDateTimeFormat = "M/d/yyyy h:mm:ss tt";

    /// <summary>
    /// The column name for item title property.
    /// </summary>
    public static string ItemTitleColumn = "_item_title_";

    /// <summary>
    /// The column name for item description property.
    /// </summary>
    public static string ItemDescColumn = "_item_desc_";

    /// <summary>
    /// The column name for sub sites.
    /// </summary>
    public static string SubsiteSuffix = "_subsite";
    
    /// <summary>
    /// List of built-in lists.
    /// </summary>
    public static string ListTemplateNames =
      "GenericList,DocumentLibrary,Survey,Links,Announcements,Contacts,Events,Tasks,DiscussionBoard,"
      + "PictureLibrary,DataSources,WebTemplateCatalog,UserInformation,WebPartCatalog,ListTemplateCatalog,XMLForm,"
      + "MasterPageCatalog,NoCodeWorkflows,WorkflowProcess,WebPageLibrary,CustomGrid,DataConnectionLibrary,WorkflowHistory,"
      + "GanttTasks,Meetings,Agenda,MeetingUser,Decision,MeetingObjective,TextBox,ThingsToBring,HomePageLibrary,Posts,"
      + "Comments,Categories,IssueTracking,AdminTasks";
    
    #endregion
		
    #region Logging Methods
    
    /// <summary>
    /// Applies the connection inputs to a SessionProxy. RequireInput throws before anything is set
    /// when siteurl is empty. An invalid SSLClientCertType throws only after most settings have
    /// already been applied. Optional inputs that are empty send nothing, except user and password,
    /// which are passed as read even when empty.
    /// </summary>
    public static void WriteSettings(RequestContext context, SessionProxy client) {
      
      RequireInput("siteurl", context);
      
      // The description is siteurl with the subsite input appended, for example a siteurl ending
      // in /s plus subsite team gives .../s/team. The cookie lookup further down uses the raw
      // siteurl without the subsite.
      client.SetDescription(AppendSubsite(context.GetInputValue("siteurl"), context.GetInputValue(SubsiteSuffix)));
      
      // The timeout falls back to the string 60 when empty, goes through BooleanConverter.ToLong
      // and is narrowed to int by an explicit cast. The firewall and proxy ports below take the
      // same path.
      client.SetTimeoutSeconds((int) BooleanConverter.ToLong(GetSettingOrDefault("timeout", context, "60")));

      // User and password go to SetHeader and SetText unchanged, with no emptiness check.
      client.SetHeader(context.GetInputValue("user"));
      client.SetText(context.GetInputValue("password"));

        string ssoDomain = context.GetInputValue("ssodomain");
        if (!StringHelper.IsNullOrEmpty(ssoDomain)) {
          // The SSO domain, and the internal security API flag below, are sent only when
          // non-empty, and the raw text is appended after the equals sign.
          client.Query("SSODomain=" + ssoDomain);
        }

        string internalSecurityApi = context.GetInputValue("UseInternalSecurityAPI");
        if (!StringHelper.IsNullOrEmpty(internalSecurityApi)) {
          client.Query("UseInternalSecurityAPI=" + internalSecurityApi);
        }

        // 0 is the fallback argument to ToInt for a missing verbosity. MapAuthSchemeIndex then
        // folds the number into 0 to 3: for example 0 or 1 give 0, 2 gives 1, 3 gives 2, and 4 or
        // more give 3.
        int verbosity = StringHelper.ToInt(context.GetInputValue("verbosity"), 0);
        try {
          // Any exception from sending LogLevel is caught and discarded, so the remaining settings
          // are still applied.
          client.Query("LogLevel=" + MapAuthSchemeIndex(verbosity));
        } catch (Exception) {
        }

        string recordToFile = context.GetInputValue("recordtofile");
        if (!StringHelper.IsNullOrEmpty(recordToFile)) {
          // The file path is sent wrapped in double quotes inside the value, as KerberosSPN is
          // further down.
          client.Query("RecordToFile=\"" + recordToFile + "\"");
        }
        // The user agent and SSLIncludeCertChain are sent on every call that gets past the siteurl
        // check, whatever the inputs.
        client.Query("UserAgent=EvdeFen Data Provider Engine - www.evdefen.com - Accepts: gzip");
        client.Query("SSLIncludeCertChain=True");

          // An empty authscheme counts as none, and the value is lower-cased, so the match is
          // case-insensitive. The numbers are basic 0, digest 1, proprietary 2, none 3, ntlm 4 and
          // negotiate 5. forms sets no number, only FormBasedAuth, and any other text calls no
          // setter at all.
          string authScheme = (!StringHelper.IsNullOrEmpty(context.GetInputValue("authscheme"))) ? ((context.GetInputValue("authscheme")).ToLower()) : "none";
          if (authScheme.Equals("basic")) {
            client.SetLevel(0);
          } else
            if (authScheme.Equals("digest")) {
            client.SetLevel(1);
          } else
              if (authScheme.Equals("proprietary")) {
            client.SetLevel(2);
          } else
                if (authScheme.Equals("none")) {
            client.SetLevel(3);
          } else
                  if (authScheme.Equals("ntlm")) {
            client.SetLevel(4);
          } else
                    if (authScheme.Equals("negotiate")) {
            client.SetLevel(5);
            // Only negotiate sends these three extra options: NTLM fallback, pre-authentication
            // and a RetryErrorCodes value of 415.
            client.Query("AllowNTLMFallback=True");
            client.Query("PreAuthenticate=True");
            client.Query("RetryErrorCodes=415");
          } else
                      if (authScheme.Equals("forms")) {
            client.Query("FormBasedAuth=True");
          }
          // usesystemsspi, and udssousentlmv2 below, are sent only when they parse as true, and
          // bool-to-string gives True. False or missing values send nothing.
          bool useSystemSspi = StringHelper.ToBoolean(context.GetInputValue("usesystemsspi"), false);
          if (useSystemSspi) {
            client.Query("UseSystemSSPI=" + useSystemSspi);
          }

          bool useNtlmV2 = StringHelper.ToBoolean(context.GetInputValue("udssousentlmv2"), false);
          if (useNtlmV2) {
            client.Query("UseNTLMV2=" + useNtlmV2);
          }

          if (!StringHelper.IsNullOrEmpty(context.GetInputValue("accesstoken"))) {
            // The access token is sent unchanged as the Authorization value, and the Kerberos
            // token below likewise.
            client.Query("Authorization=" + context.GetInputValue("accesstoken"));
          }

          if (!StringHelper.IsNullOrEmpty(context.GetInputValue("kerberostoken"))) {
            client.Query("KerberosToken=" + context.GetInputValue("kerberostoken"));
          }

          string kerberosSpn = context.GetInputValue("kerberosspn");
          if (!StringHelper.IsNullOrEmpty(kerberosSpn)) {
            client.Query("KerberosSPN=\"" + kerberosSpn + "\"");
          }

          string edition = context.GetInputValue("edition");
          bool useSso = StringHelper.ToBoolean(context.GetInputValue("usesso"), false);
          // The edition is compared case-sensitively, so only the exact lowercase sharepointonline
          // or online match. A match sets the number to 7, which replaces the one chosen from
          // authscheme because this call comes later. SSO adds SPOnlineSSO and FollowRedirects
          // only inside this online case.
          if (!StringHelper.IsNullOrEmpty(edition) && (edition.Equals("sharepointonline") || edition.Equals("online"))) {
            if (useSso) {
              client.Query("SPOnlineSSO=true");
              client.Query("FollowRedirects=1");
            }
            client.SetLevel(7);
          }
          string cookies = context.GetInputValue("cookies");
          if (!StringHelper.IsNullOrEmpty(cookies)) {
            // A cookies value of * is replaced by what GetCookies returns for the raw siteurl; any
            // other value is sent as given.
            if (cookies.Equals("*")) {
              cookies = GetCookies(context.GetInputValue("siteurl"));
            }
            // Only an on-premise edition, compared case-insensitively, combined with usesso true
            // sends the cookies as httpcookies. Every other combination, including no edition at
            // all, uses SPOnlineSecurityCookies.
            if (StringHelper.EqualsIgnoreCase(edition, "sharepointonpremise") && useSso) {
              client.Query("httpcookies=" + cookies);
            } else {
              client.Query("SPOnlineSecurityCookies=" + cookies);
            }
          }
        string firewallServer = context.GetInputValue("firewall_server");
        // Firewall settings apply only when firewall_server is non-empty. Reset is called first,
        // then host, port, user and password are set.
        if (!StringHelper.IsNullOrEmpty(firewallServer)) {
          client.Reset();
          client.SetTextSetting(context.GetInputValue("firewall_server"));
          client.SetCodeSetting((int) BooleanConverter.ToLong(context.GetInputValue("firewall_port")));
          client.SetValueSetting(context.GetInputValue("firewall_user"));
          client.SetNameSetting(context.GetInputValue("firewall_password"));
          // firewall_type defaults to NONE and is upper-cased, so matching ignores case. TUNNEL
          // gives 1, SOCKS4 gives 2 and SOCKS5 gives 3; NONE or any other value leaves
          // SetIntSetting uncalled.
          string firewallType = GetSettingOrDefault("firewall_type", context, "NONE").ToUpper();
          if (firewallType.Equals("TUNNEL")) {
            client.SetIntSetting(1);
          } else
              if (firewallType.Equals("SOCKS4")) {
            client.SetIntSetting(2);
          } else
                if (firewallType.Equals("SOCKS5")) {
            client.SetIntSetting(3);
          }
        }
        string proxyServer = context.GetInputValue("proxy_server");
        // With a proxy_server, Submit is called before the host, port, user, password and SSL type
        // are set. The proxy_auto input in the else branch is applied only when no proxy_server is
        // given.
        if (!StringHelper.IsNullOrEmpty(proxyServer)) {
          client.Submit();
          client.SetPropertyValue(context.GetInputValue("proxy_server"));
          client.SetPropertyCode((int) BooleanConverter.ToLong(context.GetInputValue("proxy_port")));
          client.SetPropertyTag(context.GetInputValue("proxy_user"));
          client.SetPropertyName(context.GetInputValue("proxy_password"));
          // GetProxySslType turns proxy_ssltype into 0 to 3, with 0 for auto and for anything
          // unrecognized.
          client.SetPropertyRank(GetProxySslType(context));
          if (!StringHelper.IsNullOrEmpty(context.GetInputValue("proxy_exceptions"))) {
            client.Query("ProxyExceptionsList=" + context.GetInputValue("proxy_exceptions"));
          }
          // The proxy scheme defaults to basic and uses the same 0 to 5 numbering as the main
          // scheme. There is no forms choice here, and unknown values call no setter.
          string proxyAuthScheme = "basic";
          if (!StringHelper.IsNullOrEmpty(context.GetInputValue("proxy_authscheme"))) {
            proxyAuthScheme = (context.GetInputValue("proxy_authscheme")).ToLower();
          }
          if (proxyAuthScheme.Equals("basic")) {
            client.SetPropertyInt(0);
          } else
              if (proxyAuthScheme.Equals("digest")) {
            client.SetPropertyInt(1);
          } else
                if (proxyAuthScheme.Equals("proprietary")) {
            client.SetPropertyInt(2);
          } else
                  if (proxyAuthScheme.Equals("none")) {
            client.SetPropertyInt(3);
          } else
                    if (proxyAuthScheme.Equals("ntlm")) {
            client.SetPropertyInt(4);
          } else
                      if (proxyAuthScheme.Equals("negotiate")) {
            client.SetPropertyInt(5);
          }
                      
        } else {
          if (!StringHelper.IsNullOrEmpty(context.GetInputValue("proxy_auto"))) {
            // proxy_auto is parsed only when present, with false passed as the ToBoolean fallback.
            bool proxyAuto = StringHelper.ToBoolean(context.GetInputValue("proxy_auto"), false);
            client.SetPropertyFlag(proxyAuto);
          }
        }

          // The client certificate is configured only when SSLClientCert is set. The password
          // defaults to an empty string and the subject to *.
          if (!StringHelper.IsNullOrEmpty(context.GetInputValue("SSLClientCert"))) {
            int certType = StringHelper.xd(context.GetInputValue("SSLClientCertType"));
            string certStore = context.GetInputValue("SSLClientCert");
            string certPassword = (!StringHelper.IsNullOrEmpty(context.GetInputValue("SSLClientCertPassword"))) ? (context.GetInputValue("SSLClientCertPassword")) : "";
            string certSubject = (!StringHelper.IsNullOrEmpty(context.GetInputValue("SSLClientCertSubject"))) ? (context.GetInputValue("SSLClientCertSubject")) : "*";
            // An xd result of -1 throws BatchException, quoting the raw type text, before AddEntry
            // runs and before the internalconfig entries are sent.
            if (certType == -1) {
              throw new BatchException("The SSLClientCertType value '" + context.GetInputValue("SSLClientCertType") + "' is invalid.");
            }
            client.AddEntry(certType, certStore, certPassword, certSubject);
          }
        // Each internalconfig entry is sent through Query, from index 0 up to the number mH gives
        // for that name. A result of zero skips the loop. These calls come after every built-in
        // setting.
        if (context.mH("internalconfig") > 0) {
          int configCount = context.mH("internalconfig");
          for (int i = 0; i < configCount; i++) {
            client.Query(context.aJ("internalconfig", i));
          }
        }
      
    }
    
    /// <summary>
    /// Applies the same inputs, in the same order and with the same defaults, to a ConnectionProxy.
    /// The only visible difference from the SessionProxy method is that the password goes to
    /// SetLabelText.
    /// </summary>
    public static void WriteSettingsToBuffer(RequestContext context, ConnectionProxy client) {
      
      RequireInput("siteurl", context);
      
      // Site URL plus subsite; siteurl cannot be empty here because RequireInput has just thrown
      // for that case.
      client.SetDescription(AppendSubsite(context.GetInputValue("siteurl"), context.GetInputValue(SubsiteSuffix)));
      
      client.SetTimeoutSeconds((int) BooleanConverter.ToLong(GetSettingOrDefault("timeout", context, "60")));
      
      client.SetHeader(context.GetInputValue("user"));
      client.SetLabelText(context.GetInputValue("password"));

        string ssoDomain = context.GetInputValue("ssodomain");
        if (!StringHelper.IsNullOrEmpty(ssoDomain)) {
          client.Query("SSODomain=" + ssoDomain);
        }

        string internalSecurityApi = context.GetInputValue("UseInternalSecurityAPI");
        if (!StringHelper.IsNullOrEmpty(internalSecurityApi)) {
          client.Query("UseInternalSecurityAPI=" + internalSecurityApi);
        }

        int verbosity = StringHelper.ToInt(context.GetInputValue("verbosity"), 0);
        try {
          // As in the SessionProxy method, a failure while sending LogLevel is swallowed and the
          // remaining steps continue.
          client.Query("LogLevel=" + MapAuthSchemeIndex(verbosity));
        } catch (Exception) {
        }

        string recordToFile = context.GetInputValue("recordtofile");
        if (!StringHelper.IsNullOrEmpty(recordToFile)) {
          client.Query("RecordToFile=\"" + recordToFile + "\"");
        }
        client.Query("UserAgent=EvdeFen Data Provider Engine - www.evdefen.com - Accepts: gzip");
        client.Query("SSLIncludeCertChain=True");

          // These numbers must stay equal to AuthSchemeNtlm and AuthSchemeNegotiate, because
          // LogConnectionDetailsToBuffer compares GetLevel against them.
          string authScheme = (!StringHelper.IsNullOrEmpty(context.GetInputValue("authscheme"))) ? ((context.GetInputValue("authscheme")).ToLower()) : "none";
          if (authScheme.Equals("basic")) {
            client.SetLevel(0);
          } else
            if (authScheme.Equals("digest")) {
            client.SetLevel(1);
          } else
              if (authScheme.Equals("proprietary")) {
            client.SetLevel(2);
          } else
                if (authScheme.Equals("none")) {
            client.SetLevel(3);
          } else
                  if (authScheme.Equals("ntlm")) {
            client.SetLevel(4);
          } else
                    if (authScheme.Equals("negotiate")) {
            client.SetLevel(5);
            client.Query("AllowNTLMFallback=True");
            client.Query("PreAuthenticate=True");
            client.Query("RetryErrorCodes=415");
          } else
                      if (authScheme.Equals("forms")) {
            client.Query("FormBasedAuth=True");
          }
          bool useSystemSspi = StringHelper.ToBoolean(context.GetInputValue("usesystemsspi"), false);
          if (useSystemSspi) {
            client.Query("UseSystemSSPI=" + useSystemSspi);
          }

          bool useNtlmV2 = StringHelper.ToBoolean(context.GetInputValue("udssousentlmv2"), false);
          if (useNtlmV2) {
            client.Query("UseNTLMV2=" + useNtlmV2);
          }

          if (!StringHelper.IsNullOrEmpty(context.GetInputValue("accesstoken"))) {
            client.Query("Authorization=" + context.GetInputValue("accesstoken"));
          }

          if (!StringHelper.IsNullOrEmpty(context.GetInputValue("kerberostoken"))) {
            client.Query("KerberosToken=" + context.GetInputValue("kerberostoken"));
          }

          string kerberosSpn = context.GetInputValue("kerberosspn");
          if (!StringHelper.IsNullOrEmpty(kerberosSpn)) {
            client.Query("KerberosSPN=\"" + kerberosSpn + "\"");
          }

          string edition = context.GetInputValue("edition");
          bool useSso = StringHelper.ToBoolean(context.GetInputValue("usesso"), false);
          if (!StringHelper.IsNullOrEmpty(edition) && (edition.Equals("sharepointonline") || edition.Equals("online"))) {
            if (useSso) {
              client.Query("SPOnlineSSO=true");
              client.Query("FollowRedirects=1");
            }
            // This overrides the number chosen from authscheme, so LogConnectionDetailsToBuffer
            // writes neither Kerberos nor NTLM details for online connections.
            client.SetLevel(7);
          }
          string cookies = context.GetInputValue("cookies");
          if (!StringHelper.IsNullOrEmpty(cookies)) {
            if (cookies.Equals("*")) {
              cookies = GetCookies(context.GetInputValue("siteurl"));
            }
            if (StringHelper.EqualsIgnoreCase(edition, "sharepointonpremise") && useSso) {
              client.Query("httpcookies=" + cookies);
            } else {
              client.Query("SPOnlineSecurityCookies=" + cookies);
            }
          }
        string firewallServer = context.GetInputValue("firewall_server");
        if (!StringHelper.IsNullOrEmpty(firewallServer)) {
          // Reset runs only when a firewall server is given; without one, none of the firewall
          // setters are touched.
          client.Reset();
          client.SetTextSetting(context.GetInputValue("firewall_server"));
          client.SetCodeSetting((int) BooleanConverter.ToLong(context.GetInputValue("firewall_port")));
          client.SetValueSetting(context.GetInputValue("firewall_user"));
          client.SetNameSetting(context.GetInputValue("firewall_password"));
          string firewallType = GetSettingOrDefault("firewall_type", context, "NONE").ToUpper();
          if (firewallType.Equals("TUNNEL")) {
            client.SetIntSetting(1);
          } else
              if (firewallType.Equals("SOCKS4")) {
            client.SetIntSetting(2);
          } else
                if (firewallType.Equals("SOCKS5")) {
            client.SetIntSetting(3);
          }
        }
        string proxyServer = context.GetInputValue("proxy_server");
        if (!StringHelper.IsNullOrEmpty(proxyServer)) {
          // Submit precedes the proxy values; proxy_auto is skipped entirely on this branch.
          client.Submit();
          client.SetPropertyValue(context.GetInputValue("proxy_server"));
          client.SetPropertyCode((int) BooleanConverter.ToLong(context.GetInputValue("proxy_port")));
          client.SetPropertyTag(context.GetInputValue("proxy_user"));
          client.SetPropertyName(context.GetInputValue("proxy_password"));
          client.SetPropertyRank(GetProxySslType(context));
          if (!StringHelper.IsNullOrEmpty(context.GetInputValue("proxy_exceptions"))) {
            client.Query("ProxyExceptionsList=" + context.GetInputValue("proxy_exceptions"));
          }
          string proxyAuthScheme = "basic";
          if (!StringHelper.IsNullOrEmpty(context.GetInputValue("proxy_authscheme"))) {
            proxyAuthScheme = (context.GetInputValue("proxy_authscheme")).ToLower();
          }
          if (proxyAuthScheme.Equals("basic")) {
            client.SetPropertyInt(0);
          } else
              if (proxyAuthScheme.Equals("digest")) {
            client.SetPropertyInt(1);
          } else
                if (proxyAuthScheme.Equals("proprietary")) {
            client.SetPropertyInt(2);
          } else
                  if (proxyAuthScheme.Equals("none")) {
            client.SetPropertyInt(3);
          } else
                    if (proxyAuthScheme.Equals("ntlm")) {
            client.SetPropertyInt(4);
          } else
                      if (proxyAuthScheme.Equals("negotiate")) {
            client.SetPropertyInt(5);
          }
                      
        } else {
          if (!StringHelper.IsNullOrEmpty(context.GetInputValue("proxy_auto"))) {
            bool proxyAuto = StringHelper.ToBoolean(context.GetInputValue("proxy_auto"), false);
            client.SetPropertyFlag(proxyAuto);
          }
        }

          if (!StringHelper.IsNullOrEmpty(context.GetInputValue("SSLClientCert"))) {
            int certType = StringHelper.xd(context.GetInputValue("SSLClientCertType"));
            string certStore = context.GetInputValue("SSLClientCert");
            string certPassword = (!StringHelper.IsNullOrEmpty(context.GetInputValue("SSLClientCertPassword"))) ? (context.GetInputValue("SSLClientCertPassword")) : "";
            string certSubject = (!StringHelper.IsNullOrEmpty(context.GetInputValue("SSLClientCertSubject"))) ? (context.GetInputValue("SSLClientCertSubject")) : "*";
            // The invalid type check happens after the password and subject defaults are computed,
            // but nothing reaches AddEntry.
            if (certType == -1) {
              throw new BatchException("The SSLClientCertType value '" + context.GetInputValue("SSLClientCertType") + "' is invalid.");
            }
            client.AddEntry(certType, certStore, certPassword, certSubject);
          }
        // internalconfig entries stay last, after every built-in option.
        if (context.mH("internalconfig") > 0) {
          int configCount = context.mH("internalconfig");
          for (int i = 0; i < configCount; i++) {
            client.Query(context.aJ("internalconfig", i));
          }
        }
      
    }
    
    /// <summary>
    /// Applies the same inputs to a StreamProxy, sending the password through SetHeaderText. It
    /// also sends one extra option, DateInUtc=TRUE, after the certificate step.
    /// </summary>
    public static void WriteSettingsWithUtcDate(RequestContext context, StreamProxy client) {
      
      RequireInput("siteurl", context);
      
      client.SetDescription(AppendSubsite(context.GetInputValue("siteurl"), context.GetInputValue(SubsiteSuffix)));
      
      // Timeout default of 60 and the ToLong conversion match the other client types.
      client.SetTimeoutSeconds((int) BooleanConverter.ToLong(GetSettingOrDefault("timeout", context, "60")));
      
      client.SetHeader(context.GetInputValue("user"));
      client.SetHeaderText(context.GetInputValue("password"));

        string ssoDomain = context.GetInputValue("ssodomain");
        if (!StringHelper.IsNullOrEmpty(ssoDomain)) {
          client.Query("SSODomain=" + ssoDomain);
        }

        string internalSecurityApi = context.GetInputValue("UseInternalSecurityAPI");
        if (!StringHelper.IsNullOrEmpty(internalSecurityApi)) {
          client.Query("UseInternalSecurityAPI=" + internalSecurityApi);
        }

        int verbosity = StringHelper.ToInt(context.GetInputValue("verbosity"), 0);
        try {
          client.Query("LogLevel=" + MapAuthSchemeIndex(verbosity));
        } catch (Exception) {
        }

        string recordToFile = context.GetInputValue("recordtofile");
        if (!StringHelper.IsNullOrEmpty(recordToFile)) {
          client.Query("RecordToFile=\"" + recordToFile + "\"");
        }
        client.Query("UserAgent=EvdeFen Data Provider Engine - www.evdefen.com - Accepts: gzip");
        client.Query("SSLIncludeCertChain=True");

          // Same scheme numbering; LogConnectionDetails reads it back through GetLevel.
          string authScheme = (!StringHelper.IsNullOrEmpty(context.GetInputValue("authscheme"))) ? ((context.GetInputValue("authscheme")).ToLower()) : "none";
          if (authScheme.Equals("basic")) {
            client.SetLevel(0);
          } else
            if (authScheme.Equals("digest")) {
            client.SetLevel(1);
          } else
              if (authScheme.Equals("proprietary")) {
            client.SetLevel(2);
          } else
                if (authScheme.Equals("none")) {
            client.SetLevel(3);
          } else
                  if (authScheme.Equals("ntlm")) {
            client.SetLevel(4);
          } else
                    if (authScheme.Equals("negotiate")) {
            client.SetLevel(5);
            client.Query("AllowNTLMFallback=True");
            client.Query("PreAuthenticate=True");
            client.Query("RetryErrorCodes=415");
          } else
                      if (authScheme.Equals("forms")) {
            client.Query("FormBasedAuth=True");
          }
          bool useSystemSspi = StringHelper.ToBoolean(context.GetInputValue("usesystemsspi"), false);
          if (useSystemSspi) {
            client.Query("UseSystemSSPI=" + useSystemSspi);
          }

          bool useNtlmV2 = StringHelper.ToBoolean(context.GetInputValue("udssousentlmv2"), false);
          if (useNtlmV2) {
            client.Query("UseNTLMV2=" + useNtlmV2);
          }

          if (!StringHelper.IsNullOrEmpty(context.GetInputValue("accesstoken"))) {
            client.Query("Authorization=" + context.GetInputValue("accesstoken"));
          }

          if (!StringHelper.IsNullOrEmpty(context.GetInputValue("kerberostoken"))) {
            client.Query("KerberosToken=" + context.GetInputValue("kerberostoken"));
          }

          string kerberosSpn = context.GetInputValue("kerberosspn");
          if (!StringHelper.IsNullOrEmpty(kerberosSpn)) {
            client.Query("KerberosSPN=\"" + kerberosSpn + "\"");
          }

          string edition = context.GetInputValue("edition");
          bool useSso = StringHelper.ToBoolean(context.GetInputValue("usesso"), false);
          // The online edition check is case-sensitive here as well, and 7 replaces the earlier
          // number.
          if (!StringHelper.IsNullOrEmpty(edition) && (edition.Equals("sharepointonline") || edition.Equals("online"))) {
            if (useSso) {
              client.Query("SPOnlineSSO=true");
              client.Query("FollowRedirects=1");
            }
            client.SetLevel(7);
          }
          string cookies = context.GetInputValue("cookies");
          if (!StringHelper.IsNullOrEmpty(cookies)) {
            if (cookies.Equals("*")) {
              cookies = GetCookies(context.GetInputValue("siteurl"));
            }
            if (StringHelper.EqualsIgnoreCase(edition, "sharepointonpremise") && useSso) {
              client.Query("httpcookies=" + cookies);
            } else {
              client.Query("SPOnlineSecurityCookies=" + cookies);
            }
          }
        string firewallServer = context.GetInputValue("firewall_server");
        if (!StringHelper.IsNullOrEmpty(firewallServer)) {
          // Firewall: Reset first, then host, port, user, password and type number.
          client.Reset();
          client.SetTextSetting(context.GetInputValue("firewall_server"));
          client.SetCodeSetting((int) BooleanConverter.ToLong(context.GetInputValue("firewall_port")));
          client.SetValueSetting(context.GetInputValue("firewall_user"));
          client.SetNameSetting(context.GetInputValue("firewall_password"));
          string firewallType = GetSettingOrDefault("firewall_type", context, "NONE").ToUpper();
          if (firewallType.Equals("TUNNEL")) {
            client.SetIntSetting(1);
          } else
              if (firewallType.Equals("SOCKS4")) {
            client.SetIntSetting(2);
          } else
                if (firewallType.Equals("SOCKS5")) {
            client.SetIntSetting(3);
          }
        }
        string proxyServer = context.GetInputValue("proxy_server");
        if (!StringHelper.IsNullOrEmpty(proxyServer)) {
          // Proxy: Submit first, then the values, exceptions list and scheme number.
          client.Submit();
          client.SetPropertyValue(context.GetInputValue("proxy_server"));
          client.SetPropertyCode((int) BooleanConverter.ToLong(context.GetInputValue("proxy_port")));
          client.SetPropertyTag(context.GetInputValue("proxy_user"));
          client.SetPropertyName(context.GetInputValue("proxy_password"));
          client.SetPropertyRank(GetProxySslType(context));
          if (!StringHelper.IsNullOrEmpty(context.GetInputValue("proxy_exceptions"))) {
            client.Query("ProxyExceptionsList=" + context.GetInputValue("proxy_exceptions"));
          }
          string proxyAuthScheme = "basic";
          if (!StringHelper.IsNullOrEmpty(context.GetInputValue("proxy_authscheme"))) {
            proxyAuthScheme = (context.GetInputValue("proxy_authscheme")).ToLower();
          }
          if (proxyAuthScheme.Equals("basic")) {
            client.SetPropertyInt(0);
          } else
              if (proxyAuthScheme.Equals("digest")) {
            client.SetPropertyInt(1);
          } else
                if (proxyAuthScheme.Equals("proprietary")) {
            client.SetPropertyInt(2);
          } else
                  if (proxyAuthScheme.Equals("none")) {
            client.SetPropertyInt(3);
          } else
                    if (proxyAuthScheme.Equals("ntlm")) {
            client.SetPropertyInt(4);
          } else
                      if (proxyAuthScheme.Equals("negotiate")) {
            client.SetPropertyInt(5);
          }
                      
        } else {
          if (!StringHelper.IsNullOrEmpty(context.GetInputValue("proxy_auto"))) {
            bool proxyAuto = StringHelper.ToBoolean(context.GetInputValue("proxy_auto"), false);
            client.SetPropertyFlag(proxyAuto);
          }
        }

          if (!StringHelper.IsNullOrEmpty(context.GetInputValue("SSLClientCert"))) {
            int certType = StringHelper.xd(context.GetInputValue("SSLClientCertType"));
            string certStore = context.GetInputValue("SSLClientCert");
            string certPassword = (!StringHelper.IsNullOrEmpty(context.GetInputValue("SSLClientCertPassword"))) ? (context.GetInputValue("SSLClientCertPassword")) : "";
            string certSubject = (!StringHelper.IsNullOrEmpty(context.GetInputValue("SSLClientCertSubject"))) ? (context.GetInputValue("SSLClientCertSubject")) : "*";
            // A -1 certificate type throws here, so DateInUtc and the internalconfig entries are
            // not sent for that call.
            if (certType == -1) {
              throw new BatchException("The SSLClientCertType value '" + context.GetInputValue("SSLClientCertType") + "' is invalid.");
            }
            client.AddEntry(certType, certStore, certPassword, certSubject);
          }
        // DateInUtc is sent on every call that gets this far, after the certificate step and
        // before the internalconfig entries, so those entries are issued after it.
        client.Query("DateInUtc=TRUE");
        if (context.mH("internalconfig") > 0) {
          int configCount = context.mH("internalconfig");
          for (int i = 0; i < configCount; i++) {
            client.Query(context.aJ("internalconfig", i));
          }
        }
      
    }
    
    /// <summary>
    /// Applies the same inputs to a ChannelProxy, with these differences in order and content:
    /// SSLIncludeCertChain is sent near the end rather than with the user agent,
    /// SynchronizeEvents=false is added, and UseManagedSecurityAPI is read as well.
    /// </summary>
    public static void WriteSettingsWithSync(RequestContext context, ChannelProxy client) {
      
      RequireInput("siteurl", context);
      
      client.SetDescription(AppendSubsite(context.GetInputValue("siteurl"), context.GetInputValue(SubsiteSuffix)));
      
      client.SetTimeoutSeconds((int) BooleanConverter.ToLong(GetSettingOrDefault("timeout", context, "60")));
      
      client.SetHeader(context.GetInputValue("user"));
      client.SetHeaderText(context.GetInputValue("password"));

        string ssoDomain = context.GetInputValue("ssodomain");
        if (!StringHelper.IsNullOrEmpty(ssoDomain)) {
          client.Query("SSODomain=" + ssoDomain);
        }

        string internalSecurityApi = context.GetInputValue("UseInternalSecurityAPI");
        if (!StringHelper.IsNullOrEmpty(internalSecurityApi)) {
          client.Query("UseInternalSecurityAPI=" + internalSecurityApi);
        }

        int verbosity = StringHelper.ToInt(context.GetInputValue("verbosity"), 0);
        try {
          client.Query("LogLevel=" + MapAuthSchemeIndex(verbosity));
        } catch (Exception) {
        }

        string recordToFile = context.GetInputValue("recordtofile");
        if (!StringHelper.IsNullOrEmpty(recordToFile)) {
          client.Query("RecordToFile=\"" + recordToFile + "\"");
        }
        // Unlike the other client types, no SSLIncludeCertChain is sent at this point; it follows
        // SynchronizeEvents near the end.
        client.Query("UserAgent=EvdeFen Data Provider Engine - www.evdefen.com - Accepts: gzip");

          // Numbering here must also match the constants that LogConnectionDetailsManaged compares
          // against.
          string authScheme = (!StringHelper.IsNullOrEmpty(context.GetInputValue("authscheme"))) ? ((context.GetInputValue("authscheme")).ToLower()) : "none";
          if (authScheme.Equals("basic")) {
            client.SetLevel(0);
          } else
            if (authScheme.Equals("digest")) {
            client.SetLevel(1);
          } else
              if (authScheme.Equals("proprietary")) {
            client.SetLevel(2);
          } else
                if (authScheme.Equals("none")) {
            client.SetLevel(3);
          } else
                  if (authScheme.Equals("ntlm")) {
            client.SetLevel(4);
          } else
                    if (authScheme.Equals("negotiate")) {
            client.SetLevel(5);
            client.Query("AllowNTLMFallback=True");
            client.Query("PreAuthenticate=True");
            client.Query("RetryErrorCodes=415");
          } else
                      if (authScheme.Equals("forms")) {
            client.Query("FormBasedAuth=True");
          }
          bool useSystemSspi = StringHelper.ToBoolean(context.GetInputValue("usesystemsspi"), false);
          if (useSystemSspi) {
            client.Query("UseSystemSSPI=" + useSystemSspi);
          }

          bool useNtlmV2 = StringHelper.ToBoolean(context.GetInputValue("udssousentlmv2"), false);
          if (useNtlmV2) {
            client.Query("UseNTLMV2=" + useNtlmV2);
          }

          if (!StringHelper.IsNullOrEmpty(context.GetInputValue("accesstoken"))) {
            client.Query("Authorization=" + context.GetInputValue("accesstoken"));
          }

          if (!StringHelper.IsNullOrEmpty(context.GetInputValue("kerberostoken"))) {
            client.Query("KerberosToken=" + context.GetInputValue("kerberostoken"));
          }

          string kerberosSpn = context.GetInputValue("kerberosspn");
          if (!StringHelper.IsNullOrEmpty(kerberosSpn)) {
            client.Query("KerberosSPN=\"" + kerberosSpn + "\"");
          }

          string edition = context.GetInputValue("edition");
          bool useSso = StringHelper.ToBoolean(context.GetInputValue("usesso"), false);
          if (!StringHelper.IsNullOrEmpty(edition) && (edition.Equals("sharepointonline") || edition.Equals("online"))) {
            if (useSso) {
              client.Query("SPOnlineSSO=true");
              client.Query("FollowRedirects=1");
            }
            // The online edition replaces the authscheme number with 7.
            client.SetLevel(7);
          }
          string cookies = context.GetInputValue("cookies");
          if (!StringHelper.IsNullOrEmpty(cookies)) {
            if (cookies.Equals("*")) {
              cookies = GetCookies(context.GetInputValue("siteurl"));
            }
            if (StringHelper.EqualsIgnoreCase(edition, "sharepointonpremise") && useSso) {
              client.Query("httpcookies=" + cookies);
            } else {
              client.Query("SPOnlineSecurityCookies=" + cookies);
            }
          }
        string firewallServer = context.GetInputValue("firewall_server");
        if (!StringHelper.IsNullOrEmpty(firewallServer)) {
          client.Reset();
          client.SetTextSetting(context.GetInputValue("firewall_server"));
          client.SetCodeSetting((int) BooleanConverter.ToLong(context.GetInputValue("firewall_port")));
          client.SetValueSetting(context.GetInputValue("firewall_user"));
          client.SetNameSetting(context.GetInputValue("firewall_password"));
          string firewallType = GetSettingOrDefault("firewall_type", context, "NONE").ToUpper();
          if (firewallType.Equals("TUNNEL")) {
            client.SetIntSetting(1);
          } else
              if (firewallType.Equals("SOCKS4")) {
            client.SetIntSetting(2);
          } else
                if (firewallType.Equals("SOCKS5")) {
            client.SetIntSetting(3);
          }
        }
        string proxyServer = context.GetInputValue("proxy_server");
        if (!StringHelper.IsNullOrEmpty(proxyServer)) {
          // Proxy branch: Submit, then host, port, user, password and SSL type.
          client.Submit();
          client.SetPropertyValue(context.GetInputValue("proxy_server"));
          client.SetPropertyCode((int) BooleanConverter.ToLong(context.GetInputValue("proxy_port")));
          client.SetPropertyTag(context.GetInputValue("proxy_user"));
          client.SetPropertyName(context.GetInputValue("proxy_password"));
          client.SetPropertyRank(GetProxySslType(context));
          if (!StringHelper.IsNullOrEmpty(context.GetInputValue("proxy_exceptions"))) {
            client.Query("ProxyExceptionsList=" + context.GetInputValue("proxy_exceptions"));
          }
          string proxyAuthScheme = "basic";
          if (!StringHelper.IsNullOrEmpty(context.GetInputValue("proxy_authscheme"))) {
            proxyAuthScheme = (context.GetInputValue("proxy_authscheme")).ToLower();
          }
          if (proxyAuthScheme.Equals("basic")) {
            client.SetPropertyInt(0);
          } else
              if (proxyAuthScheme.Equals("digest")) {
            client.SetPropertyInt(1);
          } else
                if (proxyAuthScheme.Equals("proprietary")) {
            client.SetPropertyInt(2);
          } else
                  if (proxyAuthScheme.Equals("none")) {
            client.SetPropertyInt(3);
          } else
                    if (proxyAuthScheme.Equals("ntlm")) {
            client.SetPropertyInt(4);
          } else
                      if (proxyAuthScheme.Equals("negotiate")) {
            client.SetPropertyInt(5);
          }
                      
        } else {
          if (!StringHelper.IsNullOrEmpty(context.GetInputValue("proxy_auto"))) {
            bool proxyAuto = StringHelper.ToBoolean(context.GetInputValue("proxy_auto"), false);
            client.SetPropertyFlag(proxyAuto);
          }
        }

          if (!StringHelper.IsNullOrEmpty(context.GetInputValue("SSLClientCert"))) {
            int certType = StringHelper.xd(context.GetInputValue("SSLClientCertType"));
            string certStore = context.GetInputValue("SSLClientCert");
            string certPassword = (!StringHelper.IsNullOrEmpty(context.GetInputValue("SSLClientCertPassword"))) ? (context.GetInputValue("SSLClientCertPassword")) : "";
            string certSubject = (!StringHelper.IsNullOrEmpty(context.GetInputValue("SSLClientCertSubject"))) ? (context.GetInputValue("SSLClientCertSubject")) : "*";
            if (certType == -1) {
              throw new BatchException("The SSLClientCertType value '" + context.GetInputValue("SSLClientCertType") + "' is invalid.");
            }
            client.AddEntry(certType, certStore, certPassword, certSubject);
          }
        // These two options are sent on every call that passes the certificate check, whatever the
        // inputs.
        client.Query("SynchronizeEvents=false");
        client.Query("SSLIncludeCertChain=True");
        string managedSecurityApi = context.GetInputValue("UseManagedSecurityAPI");
        if (!StringHelper.IsNullOrEmpty(managedSecurityApi)) {
          // UseManagedSecurityAPI goes through ToBoolean, so the client receives True or False;
          // UseInternalSecurityAPI above is sent verbatim.
          client.Query("UseManagedSecurityAPI=" + StringHelper.ToBoolean(managedSecurityApi, false));
        }
        // The internalconfig entries come after the managed security option, as the final step.
        if (context.mH("internalconfig") > 0) {
          int configCount = context.mH("internalconfig");
          for (int i = 0; i < configCount; i++) {
            client.Query(context.aJ("internalconfig", i));
          }
        }
      
    }
    
    /// <summary>
    /// Applies the same inputs to a ConnectionWrapper through differently named setters. SetCatalog
    /// gets the site URL and SetBatchSize the timeout. SetSchema and SetBaseUrl get the user and
    /// password, Translate carries the Key=Value options, and SetTimeout the authentication number.
    /// No UseInternalSecurityAPI option is sent for this client type.
    /// </summary>
    public static void WriteSettingsLegacy(RequestContext context, ConnectionWrapper client) {
      
      RequireInput("siteurl", context);
      
      client.SetCatalog(AppendSubsite(context.GetInputValue("siteurl"), context.GetInputValue(SubsiteSuffix)));
      
      // The value passed is the timeout input, default 60, not a batch size input.
      client.SetBatchSize((int) BooleanConverter.ToLong(GetSettingOrDefault("timeout", context, "60")));
      
      client.SetSchema(context.GetInputValue("user"));
      client.SetBaseUrl(context.GetInputValue("password"));

        string ssoDomain = context.GetInputValue("ssodomain");
        if (!StringHelper.IsNullOrEmpty(ssoDomain)) {
          client.Translate("SSODomain=" + ssoDomain);
        }

        // Verbosity is folded through MapAuthSchemeIndex exactly as for the other client types,
        // with failures swallowed.
        int verbosity = StringHelper.ToInt(context.GetInputValue("verbosity"), 0);
        try {
          client.Translate("LogLevel=" + MapAuthSchemeIndex(verbosity));
        } catch (Exception) {
        }

        string recordToFile = context.GetInputValue("recordtofile");
        if (!StringHelper.IsNullOrEmpty(recordToFile)) {
          client.Translate("RecordToFile=\"" + recordToFile + "\"");
        }
        client.Translate("UserAgent=EvdeFen Data Provider Engine - www.evdefen.com - Accepts: gzip");
        client.Translate("SSLIncludeCertChain=True");

          string authScheme = (!StringHelper.IsNullOrEmpty(context.GetInputValue("authscheme"))) ? ((context.GetInputValue("authscheme")).ToLower()) : "none";
          // SetTimeout receives the authentication number here. LogConnectionDetailsLegacy
          // compares GetStatus with AuthSchemeNtlm and AuthSchemeNegotiate, so 4 and 5 must stay
          // aligned with those constants.
          if (authScheme.Equals("basic")) {
            client.SetTimeout(0);
          } else
            if (authScheme.Equals("digest")) {
            client.SetTimeout(1);
          } else
              if (authScheme.Equals("proprietary")) {
            client.SetTimeout(2);
          } else
                if (authScheme.Equals("none")) {
            client.SetTimeout(3);
          } else
                  if (authScheme.Equals("ntlm")) {
            client.SetTimeout(4);
          } else
                    if (authScheme.Equals("negotiate")) {
            client.SetTimeout(5);
            client.Translate("AllowNTLMFallback=True");
            client.Translate("PreAuthenticate=True");
            client.Translate("RetryErrorCodes=415");
          } else
                      if (authScheme.Equals("forms")) {
            client.Translate("FormBasedAuth=True");
          }
          bool useSystemSspi = StringHelper.ToBoolean(context.GetInputValue("usesystemsspi"), false);
          if (useSystemSspi) {
            client.Translate("UseSystemSSPI=" + useSystemSspi);
          }

          bool useNtlmV2 = StringHelper.ToBoolean(context.GetInputValue("udssousentlmv2"), false);
          if (useNtlmV2) {
            client.Translate("UseNTLMV2=" + useNtlmV2);
          }

          if (!StringHelper.IsNullOrEmpty(context.GetInputValue("accesstoken"))) {
            client.Translate("Authorization=" + context.GetInputValue("accesstoken"));
          }

          if (!StringHelper.IsNullOrEmpty(context.GetInputValue("kerberostoken"))) {
            client.Translate("KerberosToken=" + context.GetInputValue("kerberostoken"));
          }

          string kerberosSpn = context.GetInputValue("kerberosspn");
          if (!StringHelper.IsNullOrEmpty(kerberosSpn)) {
            client.Translate("KerberosSPN=\"" + kerberosSpn + "\"");
          }

          string edition = context.GetInputValue("edition");
          bool useSso = StringHelper.ToBoolean(context.GetInputValue("usesso"), false);
          if (!StringHelper.IsNullOrEmpty(edition) && (edition.Equals("sharepointonline") || edition.Equals("online"))) {
            if (useSso) {
              client.Translate("SPOnlineSSO=true");
              client.Translate("FollowRedirects=1");
            }
            // 7 replaces the number chosen from authscheme when the edition is online.
            client.SetTimeout(7);
          }
          string cookies = context.GetInputValue("cookies");
          if (!StringHelper.IsNullOrEmpty(cookies)) {
            if (cookies.Equals("*")) {
              cookies = GetCookies(context.GetInputValue("siteurl"));
            }
            if (StringHelper.EqualsIgnoreCase(edition, "sharepointonpremise") && useSso) {
              client.Translate("httpcookies=" + cookies);
            } else {
              client.Translate("SPOnlineSecurityCookies=" + cookies);
            }
          }
        string firewallServer = context.GetInputValue("firewall_server");
        if (!StringHelper.IsNullOrEmpty(firewallServer)) {
          // Firewall values go, in order, to ResetState, SetFilter for the host, SetOffset for the
          // port, SetHeader for the user and SetSort for the password. SetPageSize takes the
          // firewall type number.
          client.ResetState();
          client.SetFilter(context.GetInputValue("firewall_server"));
          client.SetOffset((int) BooleanConverter.ToLong(context.GetInputValue("firewall_port")));
          client.SetHeader(context.GetInputValue("firewall_user"));
          client.SetSort(context.GetInputValue("firewall_password"));
          string firewallType = GetSettingOrDefault("firewall_type", context, "NONE").ToUpper();
          if (firewallType.Equals("TUNNEL")) {
            client.SetPageSize(1);
          } else
              if (firewallType.Equals("SOCKS4")) {
            client.SetPageSize(2);
          } else
                if (firewallType.Equals("SOCKS5")) {
            client.SetPageSize(3);
          }
        }
        string proxyServer = context.GetInputValue("proxy_server");
        if (!StringHelper.IsNullOrEmpty(proxyServer)) {
          // Proxy values go to ExecuteQuery first, then SetName for the host, SetIndex for the
          // port, SetAlias for the user, SetLabel for the password and SetCount for the SSL type.
          // SetMaxResults takes the proxy scheme number.
          client.ExecuteQuery();
          client.SetName(context.GetInputValue("proxy_server"));
          client.SetIndex((int) BooleanConverter.ToLong(context.GetInputValue("proxy_port")));
          client.SetAlias(context.GetInputValue("proxy_user"));
          client.SetLabel(context.GetInputValue("proxy_password"));
          client.SetCount(GetProxySslType(context));
          if (!StringHelper.IsNullOrEmpty(context.GetInputValue("proxy_exceptions"))) {
            client.Translate("ProxyExceptionsList=" + context.GetInputValue("proxy_exceptions"));
          }
          string proxyAuthScheme = "basic";
          if (!StringHelper.IsNullOrEmpty(context.GetInputValue("proxy_authscheme"))) {
            proxyAuthScheme = (context.GetInputValue("proxy_authscheme")).ToLower();
          }
          if (proxyAuthScheme.Equals("basic")) {
            client.SetMaxResults(0);
          } else
              if (proxyAuthScheme.Equals("digest")) {
            client.SetMaxResults(1);
          } else
                if (proxyAuthScheme.Equals("proprietary")) {
            client.SetMaxResults(2);
          } else
                  if (proxyAuthScheme.Equals("none")) {
            client.SetMaxResults(3);
          } else
                    if (proxyAuthScheme.Equals("ntlm")) {
            client.SetMaxResults(4);
          } else
                      if (proxyAuthScheme.Equals("negotiate")) {
            client.SetMaxResults(5);
          }
        } else {
          if (!StringHelper.IsNullOrEmpty(context.GetInputValue("proxy_auto"))) {
            bool proxyAuto = StringHelper.ToBoolean(context.GetInputValue("proxy_auto"), false);
            // With no proxy server, the parsed proxy_auto flag goes to SetIncludeNulls.
            client.SetIncludeNulls(proxyAuto);
          }
        }

          if (!StringHelper.IsNullOrEmpty(context.GetInputValue("SSLClientCert"))) {
            int certType = StringHelper.xd(context.GetInputValue("SSLClientCertType"));
            string certStore = context.GetInputValue("SSLClientCert");
            string certPassword = (!StringHelper.IsNullOrEmpty(context.GetInputValue("SSLClientCertPassword"))) ? (context.GetInputValue("SSLClientCertPassword")) : "";
            string certSubject = (!StringHelper.IsNullOrEmpty(context.GetInputValue("SSLClientCertSubject"))) ? (context.GetInputValue("SSLClientCertSubject")) : "*";
            if (certType == -1) {
              throw new BatchException("The SSLClientCertType value '" + context.GetInputValue("SSLClientCertType") + "' is invalid.");
            }
            // AddParameter receives the certificate type, store, password and subject in the same
            // order as AddEntry on the other clients.
            client.AddParameter(certType, certStore, certPassword, certSubject);
          }
        if (context.mH("internalconfig") > 0) {
          int configCount = context.mH("internalconfig");
          for (int i = 0; i < configCount; i++) {
            client.Translate(context.aJ("internalconfig", i));
          }
        }
      
    }
    
    /// <summary>
    /// Applies the same inputs to a DocumentClient, whose members have short names. The values
    /// passed match the other client types step for step. As with ConnectionWrapper, no
    /// UseInternalSecurityAPI option is sent.
    /// </summary>
    public static void WriteSettingsCompact(RequestContext context, DocumentClient client) {
      
      RequireInput("siteurl", context);
      
      // ox receives the site URL with the subsite appended, om the timeout, and oj and n the user
      // and password.
      client.ox(AppendSubsite(context.GetInputValue("siteurl"), context.GetInputValue(SubsiteSuffix)));
      
      client.om((int) BooleanConverter.ToLong(GetSettingOrDefault("timeout", context, "60")));
      
      client.oj(context.GetInputValue("user"));
      client.n(context.GetInputValue("password"));

        string ssoDomain = context.GetInputValue("ssodomain");
        if (!StringHelper.IsNullOrEmpty(ssoDomain)) {
          client.Yp("SSODomain=" + ssoDomain);
        }

        int verbosity = StringHelper.ToInt(context.GetInputValue("verbosity"), 0);
        try {
          client.Yp("LogLevel=" + MapAuthSchemeIndex(verbosity));
        } catch (Exception) {
        }

        string recordToFile = context.GetInputValue("recordtofile");
        if (!StringHelper.IsNullOrEmpty(recordToFile)) {
          client.Yp("RecordToFile=\"" + recordToFile + "\"");
        }
        client.Yp("UserAgent=EvdeFen Data Provider Engine - www.evdefen.com - Accepts: gzip");
        client.Yp("SSLIncludeCertChain=True");

          // a(int) receives the same 0 to 5 numbering, and later 7 for the online edition.
          // LogConnectionDetailsCompact compares U() against the constants.
          string authScheme = (!StringHelper.IsNullOrEmpty(context.GetInputValue("authscheme"))) ? ((context.GetInputValue("authscheme")).ToLower()) : "none";
          if (authScheme.Equals("basic")) {
            client.a(0);
          } else
            if (authScheme.Equals("digest")) {
            client.a(1);
          } else
              if (authScheme.Equals("proprietary")) {
            client.a(2);
          } else
                if (authScheme.Equals("none")) {
            client.a(3);
          } else
                  if (authScheme.Equals("ntlm")) {
            client.a(4);
          } else
                    if (authScheme.Equals("negotiate")) {
            client.a(5);
            client.Yp("AllowNTLMFallback=True");
            client.Yp("PreAuthenticate=True");
            client.Yp("RetryErrorCodes=415");
          } else
                      if (authScheme.Equals("forms")) {
            client.Yp("FormBasedAuth=True");
          }
          bool useSystemSspi = StringHelper.ToBoolean(context.GetInputValue("usesystemsspi"), false);
          if (useSystemSspi) {
            client.Yp("UseSystemSSPI=" + useSystemSspi);
          }

          bool useNtlmV2 = StringHelper.ToBoolean(context.GetInputValue("udssousentlmv2"), false);
          if (useNtlmV2) {
            client.Yp("UseNTLMV2=" + useNtlmV2);
          }

          if (!StringHelper.IsNullOrEmpty(context.GetInputValue("accesstoken"))) {
            client.Yp("Authorization=" + context.GetInputValue("accesstoken"));
          }

          if (!StringHelper.IsNullOrEmpty(context.GetInputValue("kerberostoken"))) {
            client.Yp("KerberosToken=" + context.GetInputValue("kerberostoken"));
          }

          string kerberosSpn = context.GetInputValue("kerberosspn");
          if (!StringHelper.IsNullOrEmpty(kerberosSpn)) {
            client.Yp("KerberosSPN=\"" + kerberosSpn + "\"");
          }

          string edition = context.GetInputValue("edition");
          bool useSso = StringHelper.ToBoolean(context.GetInputValue("usesso"), false);
          if (!StringHelper.IsNullOrEmpty(edition) && (edition.Equals("sharepointonline") || edition.Equals("online"))) {
            if (useSso) {
              client.Yp("SPOnlineSSO=true");
              client.Yp("FollowRedirects=1");
            }
            client.a(7);
          }
          string cookies = context.GetInputValue("cookies");
          if (!StringHelper.IsNullOrEmpty(cookies)) {
            if (cookies.Equals("*")) {
              cookies = GetCookies(context.GetInputValue("siteurl"));
            }
            if (StringHelper.EqualsIgnoreCase(edition, "sharepointonpremise") && useSso) {
              client.Yp("httpcookies=" + cookies);
            } else {
              client.Yp("SPOnlineSecurityCookies=" + cookies);
            }
          }
        string firewallServer = context.GetInputValue("firewall_server");
        if (!StringHelper.IsNullOrEmpty(firewallServer)) {
          // The no-argument Yi call precedes the firewall values, as Reset does for the other
          // clients. Yi(bool) further down receives proxy_auto.
          client.Yi();
          client.YW(context.GetInputValue("firewall_server"));
          client.YC((int) BooleanConverter.ToLong(context.GetInputValue("firewall_port")));
          client.YQ(context.GetInputValue("firewall_user"));
          client.Yj(context.GetInputValue("firewall_password"));
          string firewallType = GetSettingOrDefault("firewall_type", context, "NONE").ToUpper();
          if (firewallType.Equals("TUNNEL")) {
            client.YA(1);
          } else
              if (firewallType.Equals("SOCKS4")) {
            client.YA(2);
          } else
                if (firewallType.Equals("SOCKS5")) {
            client.YA(3);
          }
        }
        string proxyServer = context.GetInputValue("proxy_server");
        if (!StringHelper.IsNullOrEmpty(proxyServer)) {
          // The no-argument a call precedes the proxy values; a(int) above takes the
          // authentication number.
          client.a();
          client.oo(context.GetInputValue("proxy_server"));
          client.oU((int) BooleanConverter.ToLong(context.GetInputValue("proxy_port")));
          client.Ym(context.GetInputValue("proxy_user"));
          client.YN(context.GetInputValue("proxy_password"));
          client.Yf(GetProxySslType(context));
          if (!StringHelper.IsNullOrEmpty(context.GetInputValue("proxy_exceptions"))) {
            client.Yp("ProxyExceptionsList=" + context.GetInputValue("proxy_exceptions"));
          }
          string proxyAuthScheme = "basic";
          if (!StringHelper.IsNullOrEmpty(context.GetInputValue("proxy_authscheme"))) {
            proxyAuthScheme = (context.GetInputValue("proxy_authscheme")).ToLower();
          }
          if (proxyAuthScheme.Equals("basic")) {
            // z receives the proxy scheme number, with basic as 0 and negotiate as 5.
            client.z(0);
          } else
              if (proxyAuthScheme.Equals("digest")) {
            client.z(1);
          } else
                if (proxyAuthScheme.Equals("proprietary")) {
            client.z(2);
          } else
                  if (proxyAuthScheme.Equals("none")) {
            client.z(3);
          } else
                    if (proxyAuthScheme.Equals("ntlm")) {
            client.z(4);
          } else
                      if (proxyAuthScheme.Equals("negotiate")) {
            client.z(5);
          }
        } else {
          if (!StringHelper.IsNullOrEmpty(context.GetInputValue("proxy_auto"))) {
            bool proxyAuto = StringHelper.ToBoolean(context.GetInputValue("proxy_auto"), false);
            client.Yi(proxyAuto);
          }
        }

          if (!StringHelper.IsNullOrEmpty(context.GetInputValue("SSLClientCert"))) {
            int certType = StringHelper.xd(context.GetInputValue("SSLClientCertType"));
            string certStore = context.GetInputValue("SSLClientCert");
            string certPassword = (!StringHelper.IsNullOrEmpty(context.GetInputValue("SSLClientCertPassword"))) ? (context.GetInputValue("SSLClientCertPassword")) : "";
            string certSubject = (!StringHelper.IsNullOrEmpty(context.GetInputValue("SSLClientCertSubject"))) ? (context.GetInputValue("SSLClientCertSubject")) : "*";
            if (certType == -1) {
              throw new BatchException("The SSLClientCertType value '" + context.GetInputValue("SSLClientCertType") + "' is invalid.");
            }
            // xE receives the certificate type, store, password and subject after the -1 check.
            client.xE(certType, certStore, certPassword, certSubject);
          }
        if (context.mH("internalconfig") > 0) {
          int configCount = context.mH("internalconfig");
          for (int i = 0; i < configCount; i++) {
            // internalconfig entries go through Yp last, like every other Key=Value option.
            client.Yp(context.aJ("internalconfig", i));
          }
        }
      
    }

    /// <summary>
    /// Writes diagnostics for a StreamProxy only when logfile is non-empty. It writes the
    /// KerberosLog value when the level is 5. It writes the current NTLM user when the level is 4
    /// or 5 and that value is non-empty. It then writes RecordToString when non-empty. Every
    /// exception inside is caught and dropped, so this method returns normally.
    /// </summary>
    public static void LogConnectionDetails(RequestContext context, StreamProxy client) {
      
      try {
        string logFile = context.GetInputValue("logfile");
        if (!StringHelper.IsNullOrEmpty(logFile)) {
          // ConnectionId is read only to prefix each message; an empty value still produces the
          // prefix.
          string connectionId = context.GetInputValue("ConnectionId");
          if (client.GetLevel() == AuthSchemeNegotiate) {
            TraceLogger2.j(logFile).N(3, "[Connection: {0}]\t{1}", connectionId, "\r\nKerberosLog:" + client.Query("KerberosLog"));
          }
          if ((client.GetLevel() == AuthSchemeNtlm || client.GetLevel() == AuthSchemeNegotiate) && !StringHelper.IsNullOrEmpty(client.Query("CurrentNTLMUser"))) {
            // This method passes the NTLM user line to w, with level 3 and no connection prefix.
            // The other LogConnectionDetails methods use N with the connection format.
            TraceLogger2.j(logFile).w(3, "NTLM Current User:" + client.Query("CurrentNTLMUser"));
          }
          string record = client.Query("RecordToString");
          if (!StringHelper.IsNullOrEmpty(record)) {
            // \r\n is appended to the record before it passes through StringHelper.wC.
            TraceLogger2.j(logFile).N(2, "[Connection: {0}]\t{1}", connectionId, StringHelper.wC(record + "\r\n"));
          }
        }
      } catch (Exception) {
      }
      
    }
    
    /// <summary>
    /// Same logging steps for a ConnectionProxy, with the NTLM user line also written in the
    /// connection format. Exceptions are swallowed.
    /// </summary>
    public static void LogConnectionDetailsToBuffer(RequestContext context, ConnectionProxy client) {
      
      try {
        string logFile = context.GetInputValue("logfile");
        if (!StringHelper.IsNullOrEmpty(logFile)) {
          string connectionId = context.GetInputValue("ConnectionId");
          if (client.GetLevel() == AuthSchemeNegotiate) {
            TraceLogger2.j(logFile).N(3, "[Connection: {0}]\t{1}", connectionId, "\r\nKerberosLog:" + client.Query("KerberosLog"));
          }
          if ((client.GetLevel() == AuthSchemeNtlm || client.GetLevel() == AuthSchemeNegotiate) && !StringHelper.IsNullOrEmpty(client.Query("CurrentNTLMUser"))) {
            TraceLogger2.j(logFile).N(3, "[Connection: {0}]\t{1}", connectionId, "NTLM Current User:" + client.Query("CurrentNTLMUser"));
          }
          string record = client.Query("RecordToString");
          if (!StringHelper.IsNullOrEmpty(record)) {
            TraceLogger2.j(logFile).N(2, "[Connection: {0}]\t{1}", connectionId, StringHelper.wC(record + "\r\n"));
          }
        }
      } catch (Exception) {
      }
      
    }
    
    /// <summary>
    /// Same logging steps for a SessionProxy. Nothing is written unless logfile is set, and any
    /// exception is discarded.
    /// </summary>
    public static void LogConnectionDetailsBasic(RequestContext context, SessionProxy client) {
      
      try {
        string logFile = context.GetInputValue("logfile");
        if (!StringHelper.IsNullOrEmpty(logFile)) {
          string connectionId = context.GetInputValue("ConnectionId");
          if (client.GetLevel() == AuthSchemeNegotiate) {
            TraceLogger2.j(logFile).N(3, "[Connection: {0}]\t{1}", connectionId, "\r\nKerberosLog:" + client.Query("KerberosLog"));
          }
          if ((client.GetLevel() == AuthSchemeNtlm || client.GetLevel() == AuthSchemeNegotiate) && !StringHelper.IsNullOrEmpty(client.Query("CurrentNTLMUser"))) {
            TraceLogger2.j(logFile).N(3, "[Connection: {0}]\t{1}", connectionId, "NTLM Current User:" + client.Query("CurrentNTLMUser"));
          }
          string record = client.Query("RecordToString");
          if (!StringHelper.IsNullOrEmpty(record)) {
            TraceLogger2.j(logFile).N(2, "[Connection: {0}]\t{1}", connectionId, StringHelper.wC(record + "\r\n"));
          }
        }
      } catch (Exception) {
      }
      
    }

    /// <summary>
    /// Same logging steps for a ChannelProxy, keyed on GetLevel values 4 and 5.
    /// </summary>
    public static void LogConnectionDetailsManaged(RequestContext context, ChannelProxy client) {
      
      try {
        string logFile = context.GetInputValue("logfile");
        if (!StringHelper.IsNullOrEmpty(logFile)) {
          string connectionId = context.GetInputValue("ConnectionId");
          if (client.GetLevel() == AuthSchemeNegotiate) {
            TraceLogger2.j(logFile).N(3, "[Connection: {0}]\t{1}", connectionId, "\r\nKerberosLog:" + client.Query("KerberosLog"));
          }
          if ((client.GetLevel() == AuthSchemeNtlm || client.GetLevel() == AuthSchemeNegotiate) && !StringHelper.IsNullOrEmpty(client.Query("CurrentNTLMUser"))) {
            TraceLogger2.j(logFile).N(3, "[Connection: {0}]\t{1}", connectionId, "NTLM Current User:" + client.Query("CurrentNTLMUser"));
          }
          string record = client.Query("RecordToString");
          if (!StringHelper.IsNullOrEmpty(record)) {
            TraceLogger2.j(logFile).N(2, "[Connection: {0}]\t{1}", connectionId, StringHelper.wC(record + "\r\n"));
          }
        }
      } catch (Exception) {
      }
      
    }
    
    /// <summary>
    /// Same logging steps for a DocumentClient. U() is compared with the constants, and Yp is
    /// queried for KerberosLog, CurrentNTLMUser and RecordToString.
    /// </summary>
    public static void LogConnectionDetailsCompact(RequestContext context, DocumentClient client) {
      
      try {
        string logFile = context.GetInputValue("logfile");
        if (!StringHelper.IsNullOrEmpty(logFile)) {
          string connectionId = context.GetInputValue("ConnectionId");
          if (client.U() == AuthSchemeNegotiate) {
            TraceLogger2.j(logFile).N(3, "[Connection: {0}]\t{1}", connectionId, "\r\nKerberosLog:" + client.Yp("KerberosLog"));
          }
          if ((client.U() == AuthSchemeNtlm || client.U() == AuthSchemeNegotiate) && !StringHelper.IsNullOrEmpty(client.Yp("CurrentNTLMUser"))) {
            TraceLogger2.j(logFile).N(3, "[Connection: {0}]\t{1}", connectionId, "NTLM Current User:" + client.Yp("CurrentNTLMUser"));
          }
          string record = client.Yp("RecordToString");
          if (!StringHelper.IsNullOrEmpty(record)) {
            TraceLogger2.j(logFile).N(2, "[Connection: {0}]\t{1}", connectionId, StringHelper.wC(record + "\r\n"));
          }
        }
      } catch (Exception) {
      }
      
    }
    
    /// <summary>
    /// Writes the exception message with the connection prefix when logfile is set. A null
    /// exception makes the Message access throw inside the try, where it is swallowed like any
    /// other failure.
    /// </summary>
    public static void LogError(RequestContext context, Exception exception) {
      try {
        string logFile = context.GetInputValue("logfile");
        if (!StringHelper.IsNullOrEmpty(logFile)) {
          string connectionId = context.GetInputValue("ConnectionId");
          TraceLogger2.j(logFile).N(3, "[Connection: {0}]\t{1}", connectionId, "\r\nError returned:" + exception.Message);
        }
      } catch (Exception) {
      }
    }

    /// <summary>
    /// Same logging steps for a ConnectionWrapper, using GetStatus for the number and Translate for
    /// the queried values.
    /// </summary>
    public static void LogConnectionDetailsLegacy(RequestContext context, ConnectionWrapper client) {
      
      try {
        string logFile = context.GetInputValue("logfile");
        if (!StringHelper.IsNullOrEmpty(logFile)) {
          string connectionId = context.GetInputValue("ConnectionId");
          if (client.GetStatus() == AuthSchemeNegotiate) {
            TraceLogger2.j(logFile).N(3, "[Connection: {0}]\t{1}", connectionId, "\r\nKerberosLog:" + client.Translate("KerberosLog"));
          }
          if ((client.GetStatus() == AuthSchemeNtlm || client.GetStatus() == AuthSchemeNegotiate) && !StringHelper.IsNullOrEmpty(client.Translate("CurrentNTLMUser"))) {
            TraceLogger2.j(logFile).N(3, "[Connection: {0}]\t{1}", connectionId, "NTLM Current User:" + client.Translate("CurrentNTLMUser"));
          }
          string record = client.Translate("RecordToString");
          if (!StringHelper.IsNullOrEmpty(record)) {
            TraceLogger2.j(logFile).N(2, "[Connection: {0}]\t{1}", connectionId, StringHelper.wC(record + "\r\n"));
          }
        }
      } catch (Exception) {
      }
      
    }

    /// <summary>
    /// Connection details are written before the error line, so in the log the client diagnostics
    /// precede the message. Neither step lets an exception escape.
    /// </summary>
    public static void LogFailureWithDetails(RequestContext context, StreamProxy client, Exception exception) {
      LogConnectionDetails(context, client);
      LogError(context, exception);
    }

    /// <summary>
    /// Pairs LogConnectionDetailsToBuffer with LogError in the same order.
    /// </summary>
    public static void LogFailureBuffered(RequestContext context, ConnectionProxy client, Exception exception) {
      LogConnectionDetailsToBuffer(context, client);
      LogError(context, exception);
    }

    /// <summary>
    /// Pairs LogConnectionDetailsBasic with LogError.
    /// </summary>
    public static void LogFailureBasic(RequestContext context, SessionProxy client, Exception exception) {
      LogConnectionDetailsBasic(context, client);
      LogError(context, exception);
    }

    /// <summary>
    /// Pairs LogConnectionDetailsManaged with LogError.
    /// </summary>
    public static void LogFailureManaged(RequestContext context, ChannelProxy client, Exception exception) {
      LogConnectionDetailsManaged(context, client);
      LogError(context, exception);
    }

    /// <summary>
    /// Pairs LogConnectionDetailsLegacy with LogError.
    /// </summary>
    public static void LogFailureLegacy(RequestContext context, ConnectionWrapper client, Exception exception) {
      LogConnectionDetailsLegacy(context, client);
      LogError(context, exception);
    }

    /// <summary>
    /// Pairs LogConnectionDetailsCompact with LogError.
    /// </summary>
    public static void LogFailureCompact(RequestContext context, DocumentClient client, Exception exception) {
      LogConnectionDetailsCompact(context, client);
      LogError(context, exception);
    }
    #endregion
    
    #region Other methods

    /// <summary>
    /// Inserts date separators into a compact date value and formats it in the US date-time format.
    /// </summary>
    public static string NormalizeCompactDate(string value) {
      // Null or empty input is returned unchanged.
      if (StringHelper.IsNullOrEmpty(value)) {
        return value;
      }

      // Dashes are inserted only when the value has none and is longer than 8 characters, so a
      // bare 8-character yyyyMMdd stays as is. A value shaped yyyyMMdd followed by a time becomes
      // yyyy-MM-dd followed by the same remainder.
      if (value.IndexOf("-") < 0 && value.Length > 8) {
        value = StringSlicer.SubstringBetween(value, 0, 4) + "-" + StringSlicer.SubstringBetween(value, 4, 6) + "-" + StringSlicer.SubstringBetween(value, 6, 8) + StringSlicer.SubstringFrom(value, 8);
      }
			
			// On any exception the method returns the value with the dashes already inserted, not
			// the original input.
			try {
        return DateValue.u(value, DateTimeFormat).nb(UsDateTimeFormat);
      } catch (Exception) {
        return value;
      }
      
    }

    /// <summary>
    /// Formats a date value in the ISO date-time format.
    /// </summary>
    public static string DecodeValue(string value) {
      // There is no catch here, so anything the DateValue chain throws reaches the caller,
      // FormatFieldValue included.
      string text = DateValue.X(value, false, true).c().nb(IsoDateTimeFormat);
      return text;
    }
    
    /// <summary>
    /// Converts a property name to an XPath attribute selector, e.g. "OWSTEXT1" to "./@OWSTEXT1".
    /// </summary>
    /// <param name="propertyName">A sharepoint property name.</param>
    /// <returns>The attribute selector.</returns>
    public static string BuildXPathAttribute(string propertyName) {
      // A null name yields just ./@, because C# string concatenation treats null as empty.
      return "./@" + propertyName;
    }
    
    /// <summary>
		/// Load built-in list IDs.
		/// </summary>
    private static ListTemplateMap GetListTemplateIds()
    {
      // The map is filled once; later calls return the cached instance without rebuilding it.
      if (listTemplateIds == null) {
				listTemplateIds = new ListTemplateMap();
        
        // IDs are stored as strings and are not contiguous: 120 jumps to 130, and 212 jumps to
        // 301.
        listTemplateIds.h("GenericList", "100");
        listTemplateIds.h("DocumentLibrary", "101");
        listTemplateIds.h("Survey", "102");
        listTemplateIds.h("Links", "103");
        listTemplateIds.h("Announcements", "104");
        listTemplateIds.h("Contacts", "105");
        listTemplateIds.h("Events", "106");
        listTemplateIds.h("Tasks", "107");
        listTemplateIds.h("DiscussionBoard", "108");
        listTemplateIds.h("PictureLibrary", "109");
        listTemplateIds.h("DataSources", "110");
        listTemplateIds.h("WebTemplateCatalog", "111");
        listTemplateIds.h("UserInformation", "112");
        listTemplateIds.h("WebPartCatalog", "113");
        listTemplateIds.h("ListTemplateCatalog", "114");
        listTemplateIds.h("XMLForm", "115");
        listTemplateIds.h("MasterPageCatalog", "116");
        listTemplateIds.h("NoCodeWorkflows", "117");
        listTemplateIds.h("WorkflowProcess", "118");
        listTemplateIds.h("WebPageLibrary", "119");
        listTemplateIds.h("CustomGrid", "120");
        listTemplateIds.h("DataConnectionLibrary", "130");
        listTemplateIds.h("WorkflowHistory", "140");
        listTemplateIds.h("GanttTasks", "150");
        listTemplateIds.h("Meetings", "200");
        listTemplateIds.h("Agenda", "201");
        listTemplateIds.h("MeetingUser", "202");
        listTemplateIds.h("Decision", "204");
        listTemplateIds.h("MeetingObjective", "207");
        listTemplateIds.h("TextBox", "210");
        listTemplateIds.h("ThingsToBring", "211");
        listTemplateIds.h("HomePageLibrary", "212");
        listTemplateIds.h("Posts", "301");
        listTemplateIds.h("Comments", "302");
        listTemplateIds.h("Categories", "303");
        // ExternalList has an ID here but does not appear in ListTemplateNames.
        listTemplateIds.h("ExternalList", "600");
        listTemplateIds.h("IssueTracking", "1100");
        listTemplateIds.h("AdminTasks", "1200");
      }
      
      return listTemplateIds;
    }
    
    /// <summary>
    /// Retrieves built-in list ID.
    /// </summary>
    /// <param name="listName">Built-in list name.</param>
    /// <returns>The list ID, or <code>null</code> if the list is not built-in.</returns>
    public static string GetListTemplateId(string listName) {
      // Names not present in the map return null; present ones are read with X and cast to string.
      ListTemplateMap templates = GetListTemplateIds();
      if (templates.ContainsKey(listName)) {
        return (string) templates.X(listName);
      }

      return null;
    }

    /// <summary>
		/// Reverse-searches for built-in list name with specified ID in loaded list.
		/// </summary>
		/// <param name="templateId">The list ID to match.</param>
    /// <returns>Built-in list name, or <code>null</code> if the list is not built-in.</returns>
    public static string FindListTemplateName(string templateId) {
      // Null or empty IDs are returned as given, without scanning the map.
      if (StringHelper.IsNullOrEmpty(templateId)) {
        return templateId;
      }

      ListTemplateMap templates = GetListTemplateIds();

      // Linear scan over the map. Each value from Jn is used as a name and its stored ID is
      // compared after both sides are lower-cased. The first match is returned, and null is
      // returned once the scan ends without one.
      GroupEnumerator enumerator = templates.K();
      while (enumerator.JG()) {
        string name = (string) enumerator.Jn();

        if (((string) templates.X(name)).ToLower().Equals(templateId.ToLower())) {
          return name;
        }
      }

      return null;
    }

    public static ConnectionParameters ExecuteQuery(RequestContext context, string query) {
			// A new QueryExecutor is created for every call and the query text goes to d. A
			// non-null C() result is only written through LogError. R's result is returned either
			// way, so an error reported there does not stop the method.
			QueryExecutor executor = new QueryExecutor();
			executor.d(query);
			if (executor.C() != null) {
        LogError(context, executor.C());
			}

      ConnectionParameters parameters = executor.R();
      return parameters;
		}

    /// <summary>
    /// The following method breaks the URL into the separate paths.
    /// </summary>
    /// <param name="siteUrl">The source URL.</param>
    /// <param name="subUrl">The sub URL to break it at.</param>
    /// <param name="fileUrl">The file URL to break it at.</param>
    public static SiteLocation CreateSiteLocation(string siteUrl, string subUrl, string fileUrl) {
      // Starts from the three-argument location, which is returned as built when fileUrl is empty.
      SiteLocation location = new SiteLocation(siteUrl, subUrl, fileUrl);

      if (StringHelper.IsNullOrEmpty(fileUrl)) {
        return location;
      }

      // Absolute fileUrl: subUrl is searched for case-insensitively in the nq result S. w is the
      // part of S before subUrl, and y is what follows subUrl and one more character. For example,
      // if S contains /Lib/ and subUrl is Lib, w ends with the slash before Lib and y starts after
      // the slash that follows it. subUrl must be non-null, since ToUpper and Contains are called
      // on it.
      if (fileUrl.ToLower().StartsWith("http://") || fileUrl.ToLower().StartsWith("https://")) {
        string strippedUrl;
        string upperUrl;

          strippedUrl = StringHelper.nq(fileUrl);
          upperUrl = strippedUrl.ToUpper();
          location = new SiteLocation();
          location.y = StringSlicer.SubstringFrom(strippedUrl, (upperUrl.IndexOf(subUrl.ToUpper()) + subUrl.Length) + 1);
          location.w = StringSlicer.SubstringBetween(strippedUrl, 0, upperUrl.IndexOf(subUrl.ToUpper()));
          location.u = subUrl;
      } else {
        // Relative fileUrl with a slash in subUrl: siteUrl gets a trailing slash, every part from
        // nw except the last is appended with a slash, the last part becomes u and fileUrl becomes
        // y. For a siteUrl ending in /s and parts a, b, Lib, w ends in /s/a/b/ and u is Lib.
        // Without a slash, or with null or empty parts, the three-argument location is returned.
        if (subUrl.Contains("/")) {
          string[] parts = StringHelper.nw(subUrl, "/");
          if (parts != null && parts.Length > 0) {
            int count = parts.Length;
            location = new SiteLocation();
            location.w = siteUrl;
            if (!location.w.EndsWith("/")) {
              location.w += "/";
            }
            for (int i = 0; i < (count - 1); i++) {
              location.w = location.w + parts[i] + "/";
            }
            location.u = parts[count - 1];
            location.y = fileUrl;
          }
        }
      }
      return location;
    }

    /// <summary>
    /// Folds the verbosity number that the WriteSettings methods pass into 0 to 3. Values of 1 or
    /// less, negatives included, give 0; 2 gives 1; 3 gives 2; anything higher gives 3.
    /// </summary>
    public static int MapAuthSchemeIndex(int value) {
      if (value <= 1) {
        return 0;
      }
      if (value == 2) {
        return 1;
      }
      if (value == 3) {
        return 2;
      }
      return 3;
    }
    
    public static string FormatFieldValue(string value, string fieldType) {
      // A null or empty value becomes an empty string; otherwise it passes through ns first.
      string result = value;
      if (!StringHelper.IsNullOrEmpty(result)) {
        result = StringHelper.ns(result);
      } else {
        result = "";
      }
      // 16 is the fallback argument to ToInt. Type 6 sends non-empty values through DecodeValue,
      // which can throw. Type 3 turns the value into 1 or 0 via ToBoolean with a false fallback.
      // Any other number returns the ns result unchanged.
      int num = StringHelper.ToInt(fieldType, 16);
      if (num == 6 && !StringHelper.IsNullOrEmpty(result)) {
        result = DecodeValue(result);
      } else
          if (num == 3) {
        result = (StringHelper.ToBoolean(result, false) ? "1" : "0");
      }
      return result;
    }
    
    /// <summary>
		/// Converts SharePoint web exception with platform stack trace into one of SOAP faults.
		/// Wrap any unchecked exception or soap fault which can be thrown from soap platform.
		/// </summary>
    /// <param name="context">Native SharePoint provider info.</param>
    /// <param name="exception">The exception caught from querying the source</param>
    /// <exception cref="System.Exception">A web exception with platform stack trace</exception>
    public static void ThrowMappedException(RequestContext context, System.Exception exception) {

      // The trimmed message decides everything. If it is empty or contains any of these three
      // codes, the method returns without throwing and the caller carries on.
      string str = StringHelper.TrimOrEmpty(StringHelper.GetMessage(exception));
      if (StringHelper.IsNullOrEmpty(str) || str.Contains("0x82000006") || str.Contains("0x80070002") || str.Contains("0x80131600")) {
        return;
      }
      // PlatformErrors is passed through nd. If any resulting entry occurs as a substring of the
      // message, the first such entry produces a SharePointErrorException carrying the trimmed
      // message.
      string platformErrors = StringHelper.TrimOrEmpty(context.GetInputValue("PlatformErrors"));
      string[] errorCodes = null;
      if (!StringHelper.IsNullOrEmpty(platformErrors)) {
        errorCodes = StringHelper.nd(platformErrors, true);
      }
      System.Exception t = null;
      if (errorCodes != null) {
        for (int i = 0; i < errorCodes.Length; i++) {
          string errorCode = errorCodes[i];
          if (str.Contains(errorCode)) {
            t = new SharePointErrorException("SharePointException", str);
            break;
          }
        }
      }
      // With no PlatformErrors input or no matching entry, the original exception is wrapped in
      // BatchException. Past the early return the method always throws.
      if (t == null) {
        t = new BatchException(exception);
      }
      throw t;
    }

    /// <summary>
    /// Retrieves cookies string from the supplied URL.
    /// </summary>
    /// <param name="url">The URL string to use for retrieving cookies.</param>
    private static string GetCookies(string url) {
      // An empty URL yields an empty string. The WriteSettings callers have already required
      // siteurl, so they do not reach this branch.
      if (StringHelper.IsNullOrEmpty(url)) {
        return "";
      } else {
        return PathResolver.Q(url);
      }
    }
    
    /// <summary>
    /// Appends a sub site URL to the passed in URL.
    /// </summary>
    /// <param name="url">The original URL value to append to.</param>
    /// <param name="subsite">The sub site URL to append.</param>
    private static string AppendSubsite(string url, string subsite) {
      // A slash is inserted only when the URL lacks a trailing one, and a leading slash on the
      // subsite is not trimmed. A null url with a non-empty subsite throws on EndsWith.
      if (!StringHelper.IsNullOrEmpty(subsite)) {
      	url += (url.EndsWith("/")) ? subsite : "/" + subsite;
      }
      return url;
    }
    
    /// <summary>
    /// Converts the proxy SSL type setting into the integer needed to communicate with the client.
    /// </summary>
    /// <param name="context">The information object.</param>
    private static int GetProxySslType(RequestContext context) {
      // Read through aJ at index 0 rather than GetInputValue. Matching is case-insensitive: auto
      // 0, always 1, never 2, tunnel 3, and any other text also gives 0.
      string text = context.aJ("proxy_ssltype", 0);
      if (StringHelper.EqualsIgnoreCase(text, "auto")) {
        return 0;
      } else {
        if (StringHelper.EqualsIgnoreCase(text, "always")) {
          return 1;
        } else {
          if (StringHelper.EqualsIgnoreCase(text, "never")) {
            return 2;
          } else {
            if (StringHelper.EqualsIgnoreCase(text, "tunnel")) {
              return 3;
            }
          }
        }
      }
            
      //Default:
      return 0;
    }
    
    /// <summary>
    /// Converts the field types to a native SharePoint field type string/name.
    /// </summary>
    /// <param name="tmpType">The field type.</param>
    public static string MapFieldType(string tmpType) {
      // Matching is case-insensitive. string and varchar give Text; decimal, double and float give
      // Number; datetime gives DateTime; url gives URL.
      if (StringHelper.EqualsIgnoreCase("string", tmpType) || StringHelper.EqualsIgnoreCase("varchar", tmpType)) {
        return "Text";
      }
      
      if (StringHelper.EqualsIgnoreCase("decimal", tmpType) || StringHelper.EqualsIgnoreCase("double", tmpType) || StringHelper.EqualsIgnoreCase("float", tmpType)) {
        return "Number";
      }
      
      if (StringHelper.EqualsIgnoreCase("datetime", tmpType)) {
        return "DateTime";
      }
      
      if (StringHelper.EqualsIgnoreCase("url", tmpType)) {
        return "URL";
      }
      
      // Anything else falls through to CapitalizeFirst, so boolean becomes Boolean and Note stays
      // Note.
      return CapitalizeFirst(tmpType);
    }
    
    /// <summary>
    /// Capitalizes the first character of the string.
    /// </summary>
    /// <param name="value">The string to convert</param>
    public static string CapitalizeFirst(string value) {
      if (StringHelper.IsNullOrEmpty(value)) {
        return value;
      }
      
      // Only the first character is upper-cased; the rest is trimmed but keeps its case. For
      // example, "choice  " gives "Choice", and multiChoice becomes MultiChoice.
      string text = StringHelper.ToUpper(StringSlicer.SubstringBetween(value, 0, 1));
      
      string text2 = "";
      if (value.Length > 1) {
        text2 = StringHelper.TrimOrEmpty(StringSlicer.SubstringFrom(value, 1));
      }

      return text + text2;
    }

    /// <summary>
    /// Throws the exception built by ExceptionFactory when the input value is null or empty, naming
    /// the input in the message.
    /// </summary>
    public static void RequireInput(string name, RequestContext context) {
      if (StringHelper.IsNullOrEmpty(context.GetInputValue(name))) {
        throw ExceptionFactory.Create("SharePointException", "The input, '{0}' must be specified.", name);
      }
    }
    
    /// <summary>
    /// The check here is on mH for the name rather than on the string value, and a zero result
    /// throws the same message.
    /// </summary>
    public static void RequireIntInput(string name, RequestContext context) {
      if (context.mH(name) == 0) {
        throw ExceptionFactory.Create("SharePointException", "The input, '{0}' must be specified.", name);
      }
    }
    
    /// <summary>
    /// A null or empty input is replaced by the default. The WriteSettings methods use it for the
    /// timeout of 60 and the firewall_type of NONE.
    /// </summary>
    public static string GetSettingOrDefault(string name, RequestContext context, string defaultValue) {
      string text = context.GetInputValue(name);
      if (StringHelper.IsNullOrEmpty(text)) {
        text = defaultValue;
      }
      return text;
    }
    
    #endregion
  }
}
