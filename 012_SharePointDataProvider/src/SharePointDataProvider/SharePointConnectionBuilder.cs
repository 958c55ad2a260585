using System;
using System.Linq;

namespace SharePointDataProvider {
/// <summary>
/// Static utility methods for the SharePoint Provider.
/// </summary>
  internal sealed class SharePointConnectionBuilder {
		
		#region Static Fields

    private static ListTemplateMap listTemplateIds;

    private const int AuthSchemeNtlm = 4;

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
    
		public static string CoreInputsXml =
      "<input name=siteurl         desc='The URL to use for connecting to the SharePoint server.' required=true source='sharepoint_url' />" +
      "<input name=stsurl         desc='The STS URL to use for connecting to the SharePoint server.' source='sharepoint_stsurl' />" +
      "<input name=ssodomain      desc='Office 365 domain for OneLogin'/>" +
      "<input name=user           desc='The user to use for authenticating to the SharePoint server.' required=false source='sharepoint_user' />" +
      "<input name=password       desc='The password to use for authenticating to the SharePoint server.' required=false source='sharepoint_password' />";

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
    
    public static string ListInputXml =
      "<input name=list             desc='The name of the list on the SharePoint server.' required=true source='sharepoint_list' />";
      
    public static string ListOrIdInputXml =
      "<input name=list      desc='The name or ID of the list on the SharePoint server.' required=true source='sharepoint_list' />";

    public static string OperationsCode = ProviderCode + "ops";

    public static string IsoDateTimeFormat = "yyyy-MM-dd'T'HH:mm:ssZ";

    public static string DateTimeFormat = "yyyy-MM-dd HH:mm:ss";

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
    
    public static void WriteSettings(RequestContext context, uEE client) {
      
      RequireInput("siteurl", context);
      
      client.IT(AppendSubsite(context.mV("siteurl"), context.mV(SubsiteSuffix)));
      
      client.IW((int) BooleanConverter.t(GetSettingOrDefault("timeout", context, "60")));

      client.Ir(context.mV("user"));
      client.O(context.mV("password"));

        string ssoDomain = context.mV("ssodomain");
        if (!StringHelper.qu(ssoDomain)) {
          client.Ix("SSODomain=" + ssoDomain);
        }

        string internalSecurityApi = context.mV("UseInternalSecurityAPI");
        if (!StringHelper.qu(internalSecurityApi)) {
          client.Ix("UseInternalSecurityAPI=" + internalSecurityApi);
        }

        int verbosity = StringHelper.qq(context.mV("verbosity"), 0);
        try {
          client.Ix("LogLevel=" + MapAuthSchemeIndex(verbosity));
        } catch (Exception) {
        }

        string recordToFile = context.mV("recordtofile");
        if (!StringHelper.qu(recordToFile)) {
          client.Ix("RecordToFile=\"" + recordToFile + "\"");
        }
        client.Ix("UserAgent=EvdeFen Data Provider Engine - www.evdefen.com - Accepts: gzip");
        client.Ix("SSLIncludeCertChain=True");

          string authScheme = (!StringHelper.qu(context.mV("authscheme"))) ? ((context.mV("authscheme")).ToLower()) : "none";
          if (authScheme.Equals("basic")) {
            client.I(0);
          } else
            if (authScheme.Equals("digest")) {
            client.I(1);
          } else
              if (authScheme.Equals("proprietary")) {
            client.I(2);
          } else
                if (authScheme.Equals("none")) {
            client.I(3);
          } else
                  if (authScheme.Equals("ntlm")) {
            client.I(4);
          } else
                    if (authScheme.Equals("negotiate")) {
            client.I(5);
            client.Ix("AllowNTLMFallback=True");
            client.Ix("PreAuthenticate=True");
            client.Ix("RetryErrorCodes=415");
          } else
                      if (authScheme.Equals("forms")) {
            client.Ix("FormBasedAuth=True");
          }
          bool useSystemSspi = StringHelper.qx(context.mV("usesystemsspi"), false);
          if (useSystemSspi) {
            client.Ix("UseSystemSSPI=" + useSystemSspi);
          }

          bool useNtlmV2 = StringHelper.qx(context.mV("udssousentlmv2"), false);
          if (useNtlmV2) {
            client.Ix("UseNTLMV2=" + useNtlmV2);
          }

          if (!StringHelper.qu(context.mV("accesstoken"))) {
            client.Ix("Authorization=" + context.mV("accesstoken"));
          }

          if (!StringHelper.qu(context.mV("kerberostoken"))) {
            client.Ix("KerberosToken=" + context.mV("kerberostoken"));
          }

          string kerberosSpn = context.mV("kerberosspn");
          if (!StringHelper.qu(kerberosSpn)) {
            client.Ix("KerberosSPN=\"" + kerberosSpn + "\"");
          }

          string edition = context.mV("edition");
          bool useSso = StringHelper.qx(context.mV("usesso"), false);
          if (!StringHelper.qu(edition) && (edition.Equals("sharepointonline") || edition.Equals("online"))) {
            if (useSso) {
              client.Ix("SPOnlineSSO=true");
              client.Ix("FollowRedirects=1");
            }
            client.I(7);
          }
          string cookies = context.mV("cookies");
          if (!StringHelper.qu(cookies)) {
            if (cookies.Equals("*")) {
              cookies = GetCookies(context.mV("siteurl"));
            }
            if (StringHelper.qM(edition, "sharepointonpremise") && useSso) {
              client.Ix("httpcookies=" + cookies);
            } else {
              client.Ix("SPOnlineSecurityCookies=" + cookies);
            }
          }
        string firewallServer = context.mV("firewall_server");
        if (!StringHelper.qu(firewallServer)) {
          client.s();
          client.g(context.mV("firewall_server"));
          client.Q((int) BooleanConverter.t(context.mV("firewall_port")));
          client.u(context.mV("firewall_user"));
          client.F(context.mV("firewall_password"));
          string firewallType = GetSettingOrDefault("firewall_type", context, "NONE").ToUpper();
          if (firewallType.Equals("TUNNEL")) {
            client.y(1);
          } else
              if (firewallType.Equals("SOCKS4")) {
            client.y(2);
          } else
                if (firewallType.Equals("SOCKS5")) {
            client.y(3);
          }
        }
        string proxyServer = context.mV("proxy_server");
        if (!StringHelper.qu(proxyServer)) {
          client.d();
          client.II(context.mV("proxy_server"));
          client.In((int) BooleanConverter.t(context.mV("proxy_port")));
          client.IK(context.mV("proxy_user"));
          client.M(context.mV("proxy_password"));
          client.IJ(GetProxySslType(context));
          if (!StringHelper.qu(context.mV("proxy_exceptions"))) {
            client.Ix("ProxyExceptionsList=" + context.mV("proxy_exceptions"));
          }
          string proxyAuthScheme = "basic";
          if (!StringHelper.qu(context.mV("proxy_authscheme"))) {
            proxyAuthScheme = (context.mV("proxy_authscheme")).ToLower();
          }
          if (proxyAuthScheme.Equals("basic")) {
            client.p(0);
          } else
              if (proxyAuthScheme.Equals("digest")) {
            client.p(1);
          } else
                if (proxyAuthScheme.Equals("proprietary")) {
            client.p(2);
          } else
                  if (proxyAuthScheme.Equals("none")) {
            client.p(3);
          } else
                    if (proxyAuthScheme.Equals("ntlm")) {
            client.p(4);
          } else
                      if (proxyAuthScheme.Equals("negotiate")) {
            client.p(5);
          }
                      
        } else {
          if (!StringHelper.qu(context.mV("proxy_auto"))) {
            bool proxyAuto = StringHelper.qx(context.mV("proxy_auto"), false);
            client.v(proxyAuto);
          }
        }

          if (!StringHelper.qu(context.mV("SSLClientCert"))) {
            int certType = StringHelper.xd(context.mV("SSLClientCertType"));
            string certStore = context.mV("SSLClientCert");
            string certPassword = (!StringHelper.qu(context.mV("SSLClientCertPassword"))) ? (context.mV("SSLClientCertPassword")) : "";
            string certSubject = (!StringHelper.qu(context.mV("SSLClientCertSubject"))) ? (context.mV("SSLClientCertSubject")) : "*";
            if (certType == -1) {
              throw new BatchException("The SSLClientCertType value '" + context.mV("SSLClientCertType") + "' is invalid.");
            }
            client.K(certType, certStore, certPassword, certSubject);
          }
        if (context.mH("internalconfig") > 0) {
          int configCount = context.mH("internalconfig");
          for (int i = 0; i < configCount; i++) {
            client.Ix(context.aJ("internalconfig", i));
          }
        }
      
    }
    
    public static void WriteSettingsToBuffer(RequestContext context, uEi client) {
      
      RequireInput("siteurl", context);
      
      client.LO(AppendSubsite(context.mV("siteurl"), context.mV(SubsiteSuffix)));
      
      client.LE((int) BooleanConverter.t(GetSettingOrDefault("timeout", context, "60")));
      
      client.Gu(context.mV("user"));
      client.rB(context.mV("password"));

        string ssoDomain = context.mV("ssodomain");
        if (!StringHelper.qu(ssoDomain)) {
          client.GO("SSODomain=" + ssoDomain);
        }

        string internalSecurityApi = context.mV("UseInternalSecurityAPI");
        if (!StringHelper.qu(internalSecurityApi)) {
          client.GO("UseInternalSecurityAPI=" + internalSecurityApi);
        }

        int verbosity = StringHelper.qq(context.mV("verbosity"), 0);
        try {
          client.GO("LogLevel=" + MapAuthSchemeIndex(verbosity));
        } catch (Exception) {
        }

        string recordToFile = context.mV("recordtofile");
        if (!StringHelper.qu(recordToFile)) {
          client.GO("RecordToFile=\"" + recordToFile + "\"");
        }
        client.GO("UserAgent=EvdeFen Data Provider Engine - www.evdefen.com - Accepts: gzip");
        client.GO("SSLIncludeCertChain=True");

          string authScheme = (!StringHelper.qu(context.mV("authscheme"))) ? ((context.mV("authscheme")).ToLower()) : "none";
          if (authScheme.Equals("basic")) {
            client.u(0);
          } else
            if (authScheme.Equals("digest")) {
            client.u(1);
          } else
              if (authScheme.Equals("proprietary")) {
            client.u(2);
          } else
                if (authScheme.Equals("none")) {
            client.u(3);
          } else
                  if (authScheme.Equals("ntlm")) {
            client.u(4);
          } else
                    if (authScheme.Equals("negotiate")) {
            client.u(5);
            client.GO("AllowNTLMFallback=True");
            client.GO("PreAuthenticate=True");
            client.GO("RetryErrorCodes=415");
          } else
                      if (authScheme.Equals("forms")) {
            client.GO("FormBasedAuth=True");
          }
          bool useSystemSspi = StringHelper.qx(context.mV("usesystemsspi"), false);
          if (useSystemSspi) {
            client.GO("UseSystemSSPI=" + useSystemSspi);
          }

          bool useNtlmV2 = StringHelper.qx(context.mV("udssousentlmv2"), false);
          if (useNtlmV2) {
            client.GO("UseNTLMV2=" + useNtlmV2);
          }

          if (!StringHelper.qu(context.mV("accesstoken"))) {
            client.GO("Authorization=" + context.mV("accesstoken"));
          }

          if (!StringHelper.qu(context.mV("kerberostoken"))) {
            client.GO("KerberosToken=" + context.mV("kerberostoken"));
          }

          string kerberosSpn = context.mV("kerberosspn");
          if (!StringHelper.qu(kerberosSpn)) {
            client.GO("KerberosSPN=\"" + kerberosSpn + "\"");
          }

          string edition = context.mV("edition");
          bool useSso = StringHelper.qx(context.mV("usesso"), false);
          if (!StringHelper.qu(edition) && (edition.Equals("sharepointonline") || edition.Equals("online"))) {
            if (useSso) {
              client.GO("SPOnlineSSO=true");
              client.GO("FollowRedirects=1");
            }
            client.u(7);
          }
          string cookies = context.mV("cookies");
          if (!StringHelper.qu(cookies)) {
            if (cookies.Equals("*")) {
              cookies = GetCookies(context.mV("siteurl"));
            }
            if (StringHelper.qM(edition, "sharepointonpremise") && useSso) {
              client.GO("httpcookies=" + cookies);
            } else {
              client.GO("SPOnlineSecurityCookies=" + cookies);
            }
          }
        string firewallServer = context.mV("firewall_server");
        if (!StringHelper.qu(firewallServer)) {
          client.j();
          client.d(context.mV("firewall_server"));
          client.p((int) BooleanConverter.t(context.mV("firewall_port")));
          client.C(context.mV("firewall_user"));
          client.B(context.mV("firewall_password"));
          string firewallType = GetSettingOrDefault("firewall_type", context, "NONE").ToUpper();
          if (firewallType.Equals("TUNNEL")) {
            client.s(1);
          } else
              if (firewallType.Equals("SOCKS4")) {
            client.s(2);
          } else
                if (firewallType.Equals("SOCKS5")) {
            client.s(3);
          }
        }
        string proxyServer = context.mV("proxy_server");
        if (!StringHelper.qu(proxyServer)) {
          client.M();
          client.Lu(context.mV("proxy_server"));
          client.rO((int) BooleanConverter.t(context.mV("proxy_port")));
          client.Ld(context.mV("proxy_user"));
          client.rE(context.mV("proxy_password"));
          client.Ls(GetProxySslType(context));
          if (!StringHelper.qu(context.mV("proxy_exceptions"))) {
            client.GO("ProxyExceptionsList=" + context.mV("proxy_exceptions"));
          }
          string proxyAuthScheme = "basic";
          if (!StringHelper.qu(context.mV("proxy_authscheme"))) {
            proxyAuthScheme = (context.mV("proxy_authscheme")).ToLower();
          }
          if (proxyAuthScheme.Equals("basic")) {
            client.rp(0);
          } else
              if (proxyAuthScheme.Equals("digest")) {
            client.rp(1);
          } else
                if (proxyAuthScheme.Equals("proprietary")) {
            client.rp(2);
          } else
                  if (proxyAuthScheme.Equals("none")) {
            client.rp(3);
          } else
                    if (proxyAuthScheme.Equals("ntlm")) {
            client.rp(4);
          } else
                      if (proxyAuthScheme.Equals("negotiate")) {
            client.rp(5);
          }
                      
        } else {
          if (!StringHelper.qu(context.mV("proxy_auto"))) {
            bool proxyAuto = StringHelper.qx(context.mV("proxy_auto"), false);
            client.rC(proxyAuto);
          }
        }

          if (!StringHelper.qu(context.mV("SSLClientCert"))) {
            int certType = StringHelper.xd(context.mV("SSLClientCertType"));
            string certStore = context.mV("SSLClientCert");
            string certPassword = (!StringHelper.qu(context.mV("SSLClientCertPassword"))) ? (context.mV("SSLClientCertPassword")) : "";
            string certSubject = (!StringHelper.qu(context.mV("SSLClientCertSubject"))) ? (context.mV("SSLClientCertSubject")) : "*";
            if (certType == -1) {
              throw new BatchException("The SSLClientCertType value '" + context.mV("SSLClientCertType") + "' is invalid.");
            }
            client.w(certType, certStore, certPassword, certSubject);
          }
        if (context.mH("internalconfig") > 0) {
          int configCount = context.mH("internalconfig");
          for (int i = 0; i < configCount; i++) {
            client.GO(context.aJ("internalconfig", i));
          }
        }
      
    }
    
    public static void WriteSettingsWithUtcDate(RequestContext context, uEh client) {
      
      RequireInput("siteurl", context);
      
      client.YP(AppendSubsite(context.mV("siteurl"), context.mV(SubsiteSuffix)));
      
      client.Yb((int) BooleanConverter.t(GetSettingOrDefault("timeout", context, "60")));
      
      client.YT(context.mV("user"));
      client.Yr(context.mV("password"));

        string ssoDomain = context.mV("ssodomain");
        if (!StringHelper.qu(ssoDomain)) {
          client.YL("SSODomain=" + ssoDomain);
        }

        string internalSecurityApi = context.mV("UseInternalSecurityAPI");
        if (!StringHelper.qu(internalSecurityApi)) {
          client.YL("UseInternalSecurityAPI=" + internalSecurityApi);
        }

        int verbosity = StringHelper.qq(context.mV("verbosity"), 0);
        try {
          client.YL("LogLevel=" + MapAuthSchemeIndex(verbosity));
        } catch (Exception) {
        }

        string recordToFile = context.mV("recordtofile");
        if (!StringHelper.qu(recordToFile)) {
          client.YL("RecordToFile=\"" + recordToFile + "\"");
        }
        client.YL("UserAgent=EvdeFen Data Provider Engine - www.evdefen.com - Accepts: gzip");
        client.YL("SSLIncludeCertChain=True");

          string authScheme = (!StringHelper.qu(context.mV("authscheme"))) ? ((context.mV("authscheme")).ToLower()) : "none";
          if (authScheme.Equals("basic")) {
            client.ic(0);
          } else
            if (authScheme.Equals("digest")) {
            client.ic(1);
          } else
              if (authScheme.Equals("proprietary")) {
            client.ic(2);
          } else
                if (authScheme.Equals("none")) {
            client.ic(3);
          } else
                  if (authScheme.Equals("ntlm")) {
            client.ic(4);
          } else
                    if (authScheme.Equals("negotiate")) {
            client.ic(5);
            client.YL("AllowNTLMFallback=True");
            client.YL("PreAuthenticate=True");
            client.YL("RetryErrorCodes=415");
          } else
                      if (authScheme.Equals("forms")) {
            client.YL("FormBasedAuth=True");
          }
          bool useSystemSspi = StringHelper.qx(context.mV("usesystemsspi"), false);
          if (useSystemSspi) {
            client.YL("UseSystemSSPI=" + useSystemSspi);
          }

          bool useNtlmV2 = StringHelper.qx(context.mV("udssousentlmv2"), false);
          if (useNtlmV2) {
            client.YL("UseNTLMV2=" + useNtlmV2);
          }

          if (!StringHelper.qu(context.mV("accesstoken"))) {
            client.YL("Authorization=" + context.mV("accesstoken"));
          }

          if (!StringHelper.qu(context.mV("kerberostoken"))) {
            client.YL("KerberosToken=" + context.mV("kerberostoken"));
          }

          string kerberosSpn = context.mV("kerberosspn");
          if (!StringHelper.qu(kerberosSpn)) {
            client.YL("KerberosSPN=\"" + kerberosSpn + "\"");
          }

          string edition = context.mV("edition");
          bool useSso = StringHelper.qx(context.mV("usesso"), false);
          if (!StringHelper.qu(edition) && (edition.Equals("sharepointonline") || edition.Equals("online"))) {
            if (useSso) {
              client.YL("SPOnlineSSO=true");
              client.YL("FollowRedirects=1");
            }
            client.ic(7);
          }
          string cookies = context.mV("cookies");
          if (!StringHelper.qu(cookies)) {
            if (cookies.Equals("*")) {
              cookies = GetCookies(context.mV("siteurl"));
            }
            if (StringHelper.qM(edition, "sharepointonpremise") && useSso) {
              client.YL("httpcookies=" + cookies);
            } else {
              client.YL("SPOnlineSecurityCookies=" + cookies);
            }
          }
        string firewallServer = context.mV("firewall_server");
        if (!StringHelper.qu(firewallServer)) {
          client.j();
          client.iY(context.mV("firewall_server"));
          client.iD((int) BooleanConverter.t(context.mV("firewall_port")));
          client.io(context.mV("firewall_user"));
          client.iq(context.mV("firewall_password"));
          string firewallType = GetSettingOrDefault("firewall_type", context, "NONE").ToUpper();
          if (firewallType.Equals("TUNNEL")) {
            client.ii(1);
          } else
              if (firewallType.Equals("SOCKS4")) {
            client.ii(2);
          } else
                if (firewallType.Equals("SOCKS5")) {
            client.ii(3);
          }
        }
        string proxyServer = context.mV("proxy_server");
        if (!StringHelper.qu(proxyServer)) {
          client.M();
          client.YS(context.mV("proxy_server"));
          client.Yk((int) BooleanConverter.t(context.mV("proxy_port")));
          client.Ym(context.mV("proxy_user"));
          client.YV(context.mV("proxy_password"));
          client.YU(GetProxySslType(context));
          if (!StringHelper.qu(context.mV("proxy_exceptions"))) {
            client.YL("ProxyExceptionsList=" + context.mV("proxy_exceptions"));
          }
          string proxyAuthScheme = "basic";
          if (!StringHelper.qu(context.mV("proxy_authscheme"))) {
            proxyAuthScheme = (context.mV("proxy_authscheme")).ToLower();
          }
          if (proxyAuthScheme.Equals("basic")) {
            client.Ya(0);
          } else
              if (proxyAuthScheme.Equals("digest")) {
            client.Ya(1);
          } else
                if (proxyAuthScheme.Equals("proprietary")) {
            client.Ya(2);
          } else
                  if (proxyAuthScheme.Equals("none")) {
            client.Ya(3);
          } else
                    if (proxyAuthScheme.Equals("ntlm")) {
            client.Ya(4);
          } else
                      if (proxyAuthScheme.Equals("negotiate")) {
            client.Ya(5);
          }
                      
        } else {
          if (!StringHelper.qu(context.mV("proxy_auto"))) {
            bool proxyAuto = StringHelper.qx(context.mV("proxy_auto"), false);
            client.YH(proxyAuto);
          }
        }

          if (!StringHelper.qu(context.mV("SSLClientCert"))) {
            int certType = StringHelper.xd(context.mV("SSLClientCertType"));
            string certStore = context.mV("SSLClientCert");
            string certPassword = (!StringHelper.qu(context.mV("SSLClientCertPassword"))) ? (context.mV("SSLClientCertPassword")) : "";
            string certSubject = (!StringHelper.qu(context.mV("SSLClientCertSubject"))) ? (context.mV("SSLClientCertSubject")) : "*";
            if (certType == -1) {
              throw new BatchException("The SSLClientCertType value '" + context.mV("SSLClientCertType") + "' is invalid.");
            }
            client.t(certType, certStore, certPassword, certSubject);
          }
        client.YL("DateInUtc=TRUE");
        if (context.mH("internalconfig") > 0) {
          int configCount = context.mH("internalconfig");
          for (int i = 0; i < configCount; i++) {
            client.YL(context.aJ("internalconfig", i));
          }
        }
      
    }
    
    public static void WriteSettingsWithSync(RequestContext context, uEm client) {
      
      RequireInput("siteurl", context);
      
      client.qh(AppendSubsite(context.mV("siteurl"), context.mV(SubsiteSuffix)));
      
      client.qe((int) BooleanConverter.t(GetSettingOrDefault("timeout", context, "60")));
      
      client.qM(context.mV("user"));
      client.u(context.mV("password"));

        string ssoDomain = context.mV("ssodomain");
        if (!StringHelper.qu(ssoDomain)) {
          client.qs("SSODomain=" + ssoDomain);
        }

        string internalSecurityApi = context.mV("UseInternalSecurityAPI");
        if (!StringHelper.qu(internalSecurityApi)) {
          client.qs("UseInternalSecurityAPI=" + internalSecurityApi);
        }

        int verbosity = StringHelper.qq(context.mV("verbosity"), 0);
        try {
          client.qs("LogLevel=" + MapAuthSchemeIndex(verbosity));
        } catch (Exception) {
        }

        string recordToFile = context.mV("recordtofile");
        if (!StringHelper.qu(recordToFile)) {
          client.qs("RecordToFile=\"" + recordToFile + "\"");
        }
        client.qs("UserAgent=EvdeFen Data Provider Engine - www.evdefen.com - Accepts: gzip");

          string authScheme = (!StringHelper.qu(context.mV("authscheme"))) ? ((context.mV("authscheme")).ToLower()) : "none";
          if (authScheme.Equals("basic")) {
            client.w(0);
          } else
            if (authScheme.Equals("digest")) {
            client.w(1);
          } else
              if (authScheme.Equals("proprietary")) {
            client.w(2);
          } else
                if (authScheme.Equals("none")) {
            client.w(3);
          } else
                  if (authScheme.Equals("ntlm")) {
            client.w(4);
          } else
                    if (authScheme.Equals("negotiate")) {
            client.w(5);
            client.qs("AllowNTLMFallback=True");
            client.qs("PreAuthenticate=True");
            client.qs("RetryErrorCodes=415");
          } else
                      if (authScheme.Equals("forms")) {
            client.qs("FormBasedAuth=True");
          }
          bool useSystemSspi = StringHelper.qx(context.mV("usesystemsspi"), false);
          if (useSystemSspi) {
            client.qs("UseSystemSSPI=" + useSystemSspi);
          }

          bool useNtlmV2 = StringHelper.qx(context.mV("udssousentlmv2"), false);
          if (useNtlmV2) {
            client.qs("UseNTLMV2=" + useNtlmV2);
          }

          if (!StringHelper.qu(context.mV("accesstoken"))) {
            client.qs("Authorization=" + context.mV("accesstoken"));
          }

          if (!StringHelper.qu(context.mV("kerberostoken"))) {
            client.qs("KerberosToken=" + context.mV("kerberostoken"));
          }

          string kerberosSpn = context.mV("kerberosspn");
          if (!StringHelper.qu(kerberosSpn)) {
            client.qs("KerberosSPN=\"" + kerberosSpn + "\"");
          }

          string edition = context.mV("edition");
          bool useSso = StringHelper.qx(context.mV("usesso"), false);
          if (!StringHelper.qu(edition) && (edition.Equals("sharepointonline") || edition.Equals("online"))) {
            if (useSso) {
              client.qs("SPOnlineSSO=true");
              client.qs("FollowRedirects=1");
            }
            client.w(7);
          }
          string cookies = context.mV("cookies");
          if (!StringHelper.qu(cookies)) {
            if (cookies.Equals("*")) {
              cookies = GetCookies(context.mV("siteurl"));
            }
            if (StringHelper.qM(edition, "sharepointonpremise") && useSso) {
              client.qs("httpcookies=" + cookies);
            } else {
              client.qs("SPOnlineSecurityCookies=" + cookies);
            }
          }
        string firewallServer = context.mV("firewall_server");
        if (!StringHelper.qu(firewallServer)) {
          client.K();
          client.l(context.mV("firewall_server"));
          client.v((int) BooleanConverter.t(context.mV("firewall_port")));
          client.y(context.mV("firewall_user"));
          client.C(context.mV("firewall_password"));
          string firewallType = GetSettingOrDefault("firewall_type", context, "NONE").ToUpper();
          if (firewallType.Equals("TUNNEL")) {
            client.O(1);
          } else
              if (firewallType.Equals("SOCKS4")) {
            client.O(2);
          } else
                if (firewallType.Equals("SOCKS5")) {
            client.O(3);
          }
        }
        string proxyServer = context.mV("proxy_server");
        if (!StringHelper.qu(proxyServer)) {
          client.p();
          client.qx(context.mV("proxy_server"));
          client.qw((int) BooleanConverter.t(context.mV("proxy_port")));
          client.qd(context.mV("proxy_user"));
          client.qn(context.mV("proxy_password"));
          client.qj(GetProxySslType(context));
          if (!StringHelper.qu(context.mV("proxy_exceptions"))) {
            client.qs("ProxyExceptionsList=" + context.mV("proxy_exceptions"));
          }
          string proxyAuthScheme = "basic";
          if (!StringHelper.qu(context.mV("proxy_authscheme"))) {
            proxyAuthScheme = (context.mV("proxy_authscheme")).ToLower();
          }
          if (proxyAuthScheme.Equals("basic")) {
            client.qb(0);
          } else
              if (proxyAuthScheme.Equals("digest")) {
            client.qb(1);
          } else
                if (proxyAuthScheme.Equals("proprietary")) {
            client.qb(2);
          } else
                  if (proxyAuthScheme.Equals("none")) {
            client.qb(3);
          } else
                    if (proxyAuthScheme.Equals("ntlm")) {
            client.qb(4);
          } else
                      if (proxyAuthScheme.Equals("negotiate")) {
            client.qb(5);
          }
                      
        } else {
          if (!StringHelper.qu(context.mV("proxy_auto"))) {
            bool proxyAuto = StringHelper.qx(context.mV("proxy_auto"), false);
            client.qq(proxyAuto);
          }
        }

          if (!StringHelper.qu(context.mV("SSLClientCert"))) {
            int certType = StringHelper.xd(context.mV("SSLClientCertType"));
            string certStore = context.mV("SSLClientCert");
            string certPassword = (!StringHelper.qu(context.mV("SSLClientCertPassword"))) ? (context.mV("SSLClientCertPassword")) : "";
            string certSubject = (!StringHelper.qu(context.mV("SSLClientCertSubject"))) ? (context.mV("SSLClientCertSubject")) : "*";
            if (certType == -1) {
              throw new BatchException("The SSLClientCertType value '" + context.mV("SSLClientCertType") + "' is invalid.");
            }
            client.w(certType, certStore, certPassword, certSubject);
          }
        client.qs("SynchronizeEvents=false");
        client.qs("SSLIncludeCertChain=True");
        string managedSecurityApi = context.mV("UseManagedSecurityAPI");
        if (!StringHelper.qu(managedSecurityApi)) {
          client.qs("UseManagedSecurityAPI=" + StringHelper.qx(managedSecurityApi, false));
        }
        if (context.mH("internalconfig") > 0) {
          int configCount = context.mH("internalconfig");
          for (int i = 0; i < configCount; i++) {
            client.qs(context.aJ("internalconfig", i));
          }
        }
      
    }
    
    public static void WriteSettingsLegacy(RequestContext context, uEc client) {
      
      RequireInput("siteurl", context);
      
      client.kX(AppendSubsite(context.mV("siteurl"), context.mV(SubsiteSuffix)));
      
      client.z((int) BooleanConverter.t(GetSettingOrDefault("timeout", context, "60")));
      
      client.kR(context.mV("user"));
      client.s(context.mV("password"));

        string ssoDomain = context.mV("ssodomain");
        if (!StringHelper.qu(ssoDomain)) {
          client.kN("SSODomain=" + ssoDomain);
        }

        int verbosity = StringHelper.qq(context.mV("verbosity"), 0);
        try {
          client.kN("LogLevel=" + MapAuthSchemeIndex(verbosity));
        } catch (Exception) {
        }

        string recordToFile = context.mV("recordtofile");
        if (!StringHelper.qu(recordToFile)) {
          client.kN("RecordToFile=\"" + recordToFile + "\"");
        }
        client.kN("UserAgent=EvdeFen Data Provider Engine - www.evdefen.com - Accepts: gzip");
        client.kN("SSLIncludeCertChain=True");

          string authScheme = (!StringHelper.qu(context.mV("authscheme"))) ? ((context.mV("authscheme")).ToLower()) : "none";
          if (authScheme.Equals("basic")) {
            client.X(0);
          } else
            if (authScheme.Equals("digest")) {
            client.X(1);
          } else
              if (authScheme.Equals("proprietary")) {
            client.X(2);
          } else
                if (authScheme.Equals("none")) {
            client.X(3);
          } else
                  if (authScheme.Equals("ntlm")) {
            client.X(4);
          } else
                    if (authScheme.Equals("negotiate")) {
            client.X(5);
            client.kN("AllowNTLMFallback=True");
            client.kN("PreAuthenticate=True");
            client.kN("RetryErrorCodes=415");
          } else
                      if (authScheme.Equals("forms")) {
            client.kN("FormBasedAuth=True");
          }
          bool useSystemSspi = StringHelper.qx(context.mV("usesystemsspi"), false);
          if (useSystemSspi) {
            client.kN("UseSystemSSPI=" + useSystemSspi);
          }

          bool useNtlmV2 = StringHelper.qx(context.mV("udssousentlmv2"), false);
          if (useNtlmV2) {
            client.kN("UseNTLMV2=" + useNtlmV2);
          }

          if (!StringHelper.qu(context.mV("accesstoken"))) {
            client.kN("Authorization=" + context.mV("accesstoken"));
          }

          if (!StringHelper.qu(context.mV("kerberostoken"))) {
            client.kN("KerberosToken=" + context.mV("kerberostoken"));
          }

          string kerberosSpn = context.mV("kerberosspn");
          if (!StringHelper.qu(kerberosSpn)) {
            client.kN("KerberosSPN=\"" + kerberosSpn + "\"");
          }

          string edition = context.mV("edition");
          bool useSso = StringHelper.qx(context.mV("usesso"), false);
          if (!StringHelper.qu(edition) && (edition.Equals("sharepointonline") || edition.Equals("online"))) {
            if (useSso) {
              client.kN("SPOnlineSSO=true");
              client.kN("FollowRedirects=1");
            }
            client.X(7);
          }
          string cookies = context.mV("cookies");
          if (!StringHelper.qu(cookies)) {
            if (cookies.Equals("*")) {
              cookies = GetCookies(context.mV("siteurl"));
            }
            if (StringHelper.qM(edition, "sharepointonpremise") && useSso) {
              client.kN("httpcookies=" + cookies);
            } else {
              client.kN("SPOnlineSecurityCookies=" + cookies);
            }
          }
        string firewallServer = context.mV("firewall_server");
        if (!StringHelper.qu(firewallServer)) {
          client.g();
          client.Q(context.mV("firewall_server"));
          client.F((int) BooleanConverter.t(context.mV("firewall_port")));
          client.A(context.mV("firewall_user"));
          client.d(context.mV("firewall_password"));
          string firewallType = GetSettingOrDefault("firewall_type", context, "NONE").ToUpper();
          if (firewallType.Equals("TUNNEL")) {
            client.R(1);
          } else
              if (firewallType.Equals("SOCKS4")) {
            client.R(2);
          } else
                if (firewallType.Equals("SOCKS5")) {
            client.R(3);
          }
        }
        string proxyServer = context.mV("proxy_server");
        if (!StringHelper.qu(proxyServer)) {
          client.M();
          client.v(context.mV("proxy_server"));
          client.l((int) BooleanConverter.t(context.mV("proxy_port")));
          client.M(context.mV("proxy_user"));
          client.C(context.mV("proxy_password"));
          client.E(GetProxySslType(context));
          if (!StringHelper.qu(context.mV("proxy_exceptions"))) {
            client.kN("ProxyExceptionsList=" + context.mV("proxy_exceptions"));
          }
          string proxyAuthScheme = "basic";
          if (!StringHelper.qu(context.mV("proxy_authscheme"))) {
            proxyAuthScheme = (context.mV("proxy_authscheme")).ToLower();
          }
          if (proxyAuthScheme.Equals("basic")) {
            client.N(0);
          } else
              if (proxyAuthScheme.Equals("digest")) {
            client.N(1);
          } else
                if (proxyAuthScheme.Equals("proprietary")) {
            client.N(2);
          } else
                  if (proxyAuthScheme.Equals("none")) {
            client.N(3);
          } else
                    if (proxyAuthScheme.Equals("ntlm")) {
            client.N(4);
          } else
                      if (proxyAuthScheme.Equals("negotiate")) {
            client.N(5);
          }
        } else {
          if (!StringHelper.qu(context.mV("proxy_auto"))) {
            bool proxyAuto = StringHelper.qx(context.mV("proxy_auto"), false);
            client.y(proxyAuto);
          }
        }

          if (!StringHelper.qu(context.mV("SSLClientCert"))) {
            int certType = StringHelper.xd(context.mV("SSLClientCertType"));
            string certStore = context.mV("SSLClientCert");
            string certPassword = (!StringHelper.qu(context.mV("SSLClientCertPassword"))) ? (context.mV("SSLClientCertPassword")) : "";
            string certSubject = (!StringHelper.qu(context.mV("SSLClientCertSubject"))) ? (context.mV("SSLClientCertSubject")) : "*";
            if (certType == -1) {
              throw new BatchException("The SSLClientCertType value '" + context.mV("SSLClientCertType") + "' is invalid.");
            }
            client.E(certType, certStore, certPassword, certSubject);
          }
        if (context.mH("internalconfig") > 0) {
          int configCount = context.mH("internalconfig");
          for (int i = 0; i < configCount; i++) {
            client.kN(context.aJ("internalconfig", i));
          }
        }
      
    }
    
    public static void WriteSettingsCompact(RequestContext context, uEr client) {
      
      RequireInput("siteurl", context);
      
      client.gk(AppendSubsite(context.mV("siteurl"), context.mV(SubsiteSuffix)));
      
      client.gj((int) BooleanConverter.t(GetSettingOrDefault("timeout", context, "60")));
      
      client.gw(context.mV("user"));
      client.A(context.mV("password"));

        string ssoDomain = context.mV("ssodomain");
        if (!StringHelper.qu(ssoDomain)) {
          client.gr("SSODomain=" + ssoDomain);
        }

        int verbosity = StringHelper.qq(context.mV("verbosity"), 0);
        try {
          client.gr("LogLevel=" + MapAuthSchemeIndex(verbosity));
        } catch (Exception) {
        }

        string recordToFile = context.mV("recordtofile");
        if (!StringHelper.qu(recordToFile)) {
          client.gr("RecordToFile=\"" + recordToFile + "\"");
        }
        client.gr("UserAgent=EvdeFen Data Provider Engine - www.evdefen.com - Accepts: gzip");
        client.gr("SSLIncludeCertChain=True");

          string authScheme = (!StringHelper.qu(context.mV("authscheme"))) ? ((context.mV("authscheme")).ToLower()) : "none";
          if (authScheme.Equals("basic")) {
            client.g(0);
          } else
            if (authScheme.Equals("digest")) {
            client.g(1);
          } else
              if (authScheme.Equals("proprietary")) {
            client.g(2);
          } else
                if (authScheme.Equals("none")) {
            client.g(3);
          } else
                  if (authScheme.Equals("ntlm")) {
            client.g(4);
          } else
                    if (authScheme.Equals("negotiate")) {
            client.g(5);
            client.gr("AllowNTLMFallback=True");
            client.gr("PreAuthenticate=True");
            client.gr("RetryErrorCodes=415");
          } else
                      if (authScheme.Equals("forms")) {
            client.gr("FormBasedAuth=True");
          }
          bool useSystemSspi = StringHelper.qx(context.mV("usesystemsspi"), false);
          if (useSystemSspi) {
            client.gr("UseSystemSSPI=" + useSystemSspi);
          }

          bool useNtlmV2 = StringHelper.qx(context.mV("udssousentlmv2"), false);
          if (useNtlmV2) {
            client.gr("UseNTLMV2=" + useNtlmV2);
          }

          if (!StringHelper.qu(context.mV("accesstoken"))) {
            client.gr("Authorization=" + context.mV("accesstoken"));
          }

          if (!StringHelper.qu(context.mV("kerberostoken"))) {
            client.gr("KerberosToken=" + context.mV("kerberostoken"));
          }

          string kerberosSpn = context.mV("kerberosspn");
          if (!StringHelper.qu(kerberosSpn)) {
            client.gr("KerberosSPN=\"" + kerberosSpn + "\"");
          }

          string edition = context.mV("edition");
          bool useSso = StringHelper.qx(context.mV("usesso"), false);
          if (!StringHelper.qu(edition) && (edition.Equals("sharepointonline") || edition.Equals("online"))) {
            if (useSso) {
              client.gr("SPOnlineSSO=true");
              client.gr("FollowRedirects=1");
            }
            client.g(7);
          }
          string cookies = context.mV("cookies");
          if (!StringHelper.qu(cookies)) {
            if (cookies.Equals("*")) {
              cookies = GetCookies(context.mV("siteurl"));
            }
            if (StringHelper.qM(edition, "sharepointonpremise") && useSso) {
              client.gr("httpcookies=" + cookies);
            } else {
              client.gr("SPOnlineSecurityCookies=" + cookies);
            }
          }
        string firewallServer = context.mV("firewall_server");
        if (!StringHelper.qu(firewallServer)) {
          client.F();
          client.w(context.mV("firewall_server"));
          client.X((int) BooleanConverter.t(context.mV("firewall_port")));
          client.E(context.mV("firewall_user"));
          client.s(context.mV("firewall_password"));
          string firewallType = GetSettingOrDefault("firewall_type", context, "NONE").ToUpper();
          if (firewallType.Equals("TUNNEL")) {
            client.j(1);
          } else
              if (firewallType.Equals("SOCKS4")) {
            client.j(2);
          } else
                if (firewallType.Equals("SOCKS5")) {
            client.j(3);
          }
        }
        string proxyServer = context.mV("proxy_server");
        if (!StringHelper.qu(proxyServer)) {
          client.d();
          client.N(context.mV("proxy_server"));
          client.F((int) BooleanConverter.t(context.mV("proxy_port")));
          client.gg(context.mV("proxy_user"));
          client.O(context.mV("proxy_password"));
          client.gV(GetProxySslType(context));
          if (!StringHelper.qu(context.mV("proxy_exceptions"))) {
            client.gr("ProxyExceptionsList=" + context.mV("proxy_exceptions"));
          }
          string proxyAuthScheme = "basic";
          if (!StringHelper.qu(context.mV("proxy_authscheme"))) {
            proxyAuthScheme = (context.mV("proxy_authscheme")).ToLower();
          }
          if (proxyAuthScheme.Equals("basic")) {
            client.B(0);
          } else
              if (proxyAuthScheme.Equals("digest")) {
            client.B(1);
          } else
                if (proxyAuthScheme.Equals("proprietary")) {
            client.B(2);
          } else
                  if (proxyAuthScheme.Equals("none")) {
            client.B(3);
          } else
                    if (proxyAuthScheme.Equals("ntlm")) {
            client.B(4);
          } else
                      if (proxyAuthScheme.Equals("negotiate")) {
            client.B(5);
          }
        } else {
          if (!StringHelper.qu(context.mV("proxy_auto"))) {
            bool proxyAuto = StringHelper.qx(context.mV("proxy_auto"), false);
            client.t(proxyAuto);
          }
        }

          if (!StringHelper.qu(context.mV("SSLClientCert"))) {
            int certType = StringHelper.xd(context.mV("SSLClientCertType"));
            string certStore = context.mV("SSLClientCert");
            string certPassword = (!StringHelper.qu(context.mV("SSLClientCertPassword"))) ? (context.mV("SSLClientCertPassword")) : "";
            string certSubject = (!StringHelper.qu(context.mV("SSLClientCertSubject"))) ? (context.mV("SSLClientCertSubject")) : "*";
            if (certType == -1) {
              throw new BatchException("The SSLClientCertType value '" + context.mV("SSLClientCertType") + "' is invalid.");
            }
            client.X(certType, certStore, certPassword, certSubject);
          }
        if (context.mH("internalconfig") > 0) {
          int configCount = context.mH("internalconfig");
          for (int i = 0; i < configCount; i++) {
            client.gr(context.aJ("internalconfig", i));
          }
        }
      
    }

    public static void LogConnectionDetails(RequestContext context, uEh client) {
      
      try {
        string logFile = context.mV("logfile");
        if (!StringHelper.qu(logFile)) {
          string connectionId = context.mV("ConnectionId");
          if (client.w() == AuthSchemeNegotiate) {
            TraceLogger2.j(logFile).N(3, "[Connection: {0}]\t{1}", connectionId, "\r\nKerberosLog:" + client.YL("KerberosLog"));
          }
          if ((client.w() == AuthSchemeNtlm || client.w() == AuthSchemeNegotiate) && !StringHelper.qu(client.YL("CurrentNTLMUser"))) {
            TraceLogger2.j(logFile).w(3, "NTLM Current User:" + client.YL("CurrentNTLMUser"));
          }
          string record = client.YL("RecordToString");
          if (!StringHelper.qu(record)) {
            TraceLogger2.j(logFile).N(2, "[Connection: {0}]\t{1}", connectionId, StringHelper.wC(record + "\r\n"));
          }
        }
      } catch (Exception) {
      }
      
    }
    
    public static void LogConnectionDetailsToBuffer(RequestContext context, uEi client) {
      
      try {
        string logFile = context.mV("logfile");
        if (!StringHelper.qu(logFile)) {
          string connectionId = context.mV("ConnectionId");
          if (client.w() == AuthSchemeNegotiate) {
            TraceLogger2.j(logFile).N(3, "[Connection: {0}]\t{1}", connectionId, "\r\nKerberosLog:" + client.GO("KerberosLog"));
          }
          if ((client.w() == AuthSchemeNtlm || client.w() == AuthSchemeNegotiate) && !StringHelper.qu(client.GO("CurrentNTLMUser"))) {
            TraceLogger2.j(logFile).N(3, "[Connection: {0}]\t{1}", connectionId, "NTLM Current User:" + client.GO("CurrentNTLMUser"));
          }
          string record = client.GO("RecordToString");
          if (!StringHelper.qu(record)) {
            TraceLogger2.j(logFile).N(2, "[Connection: {0}]\t{1}", connectionId, StringHelper.wC(record + "\r\n"));
          }
        }
      } catch (Exception) {
      }
      
    }
    
    public static void LogConnectionDetailsBasic(RequestContext context, uEE client) {
      
      try {
        string logFile = context.mV("logfile");
        if (!StringHelper.qu(logFile)) {
          string connectionId = context.mV("ConnectionId");
          if (client.u() == AuthSchemeNegotiate) {
            TraceLogger2.j(logFile).N(3, "[Connection: {0}]\t{1}", connectionId, "\r\nKerberosLog:" + client.Ix("KerberosLog"));
          }
          if ((client.u() == AuthSchemeNtlm || client.u() == AuthSchemeNegotiate) && !StringHelper.qu(client.Ix("CurrentNTLMUser"))) {
            TraceLogger2.j(logFile).N(3, "[Connection: {0}]\t{1}", connectionId, "NTLM Current User:" + client.Ix("CurrentNTLMUser"));
          }
          string record = client.Ix("RecordToString");
          if (!StringHelper.qu(record)) {
            TraceLogger2.j(logFile).N(2, "[Connection: {0}]\t{1}", connectionId, StringHelper.wC(record + "\r\n"));
          }
        }
      } catch (Exception) {
      }
      
    }

    public static void LogConnectionDetailsManaged(RequestContext context, uEm client) {
      
      try {
        string logFile = context.mV("logfile");
        if (!StringHelper.qu(logFile)) {
          string connectionId = context.mV("ConnectionId");
          if (client.t() == AuthSchemeNegotiate) {
            TraceLogger2.j(logFile).N(3, "[Connection: {0}]\t{1}", connectionId, "\r\nKerberosLog:" + client.qs("KerberosLog"));
          }
          if ((client.t() == AuthSchemeNtlm || client.t() == AuthSchemeNegotiate) && !StringHelper.qu(client.qs("CurrentNTLMUser"))) {
            TraceLogger2.j(logFile).N(3, "[Connection: {0}]\t{1}", connectionId, "NTLM Current User:" + client.qs("CurrentNTLMUser"));
          }
          string record = client.qs("RecordToString");
          if (!StringHelper.qu(record)) {
            TraceLogger2.j(logFile).N(2, "[Connection: {0}]\t{1}", connectionId, StringHelper.wC(record + "\r\n"));
          }
        }
      } catch (Exception) {
      }
      
    }
    
    public static void LogConnectionDetailsCompact(RequestContext context, uEr client) {
      
      try {
        string logFile = context.mV("logfile");
        if (!StringHelper.qu(logFile)) {
          string connectionId = context.mV("ConnectionId");
          if (client.h() == AuthSchemeNegotiate) {
            TraceLogger2.j(logFile).N(3, "[Connection: {0}]\t{1}", connectionId, "\r\nKerberosLog:" + client.gr("KerberosLog"));
          }
          if ((client.h() == AuthSchemeNtlm || client.h() == AuthSchemeNegotiate) && !StringHelper.qu(client.gr("CurrentNTLMUser"))) {
            TraceLogger2.j(logFile).N(3, "[Connection: {0}]\t{1}", connectionId, "NTLM Current User:" + client.gr("CurrentNTLMUser"));
          }
          string record = client.gr("RecordToString");
          if (!StringHelper.qu(record)) {
            TraceLogger2.j(logFile).N(2, "[Connection: {0}]\t{1}", connectionId, StringHelper.wC(record + "\r\n"));
          }
        }
      } catch (Exception) {
      }
      
    }
    
    public static void LogError(RequestContext context, Exception exception) {
      try {
        string logFile = context.mV("logfile");
        if (!StringHelper.qu(logFile)) {
          string connectionId = context.mV("ConnectionId");
          TraceLogger2.j(logFile).N(3, "[Connection: {0}]\t{1}", connectionId, "\r\nError returned:" + exception.Message);
        }
      } catch (Exception) {
      }
    }

    public static void LogConnectionDetailsLegacy(RequestContext context, uEc client) {
      
      try {
        string logFile = context.mV("logfile");
        if (!StringHelper.qu(logFile)) {
          string connectionId = context.mV("ConnectionId");
          if (client.A() == AuthSchemeNegotiate) {
            TraceLogger2.j(logFile).N(3, "[Connection: {0}]\t{1}", connectionId, "\r\nKerberosLog:" + client.kN("KerberosLog"));
          }
          if ((client.A() == AuthSchemeNtlm || client.A() == AuthSchemeNegotiate) && !StringHelper.qu(client.kN("CurrentNTLMUser"))) {
            TraceLogger2.j(logFile).N(3, "[Connection: {0}]\t{1}", connectionId, "NTLM Current User:" + client.kN("CurrentNTLMUser"));
          }
          string record = client.kN("RecordToString");
          if (!StringHelper.qu(record)) {
            TraceLogger2.j(logFile).N(2, "[Connection: {0}]\t{1}", connectionId, StringHelper.wC(record + "\r\n"));
          }
        }
      } catch (Exception) {
      }
      
    }

    public static void LogFailureWithDetails(RequestContext context, uEh client, Exception exception) {
      LogConnectionDetails(context, client);
      LogError(context, exception);
    }

    public static void LogFailureBuffered(RequestContext context, uEi client, Exception exception) {
      LogConnectionDetailsToBuffer(context, client);
      LogError(context, exception);
    }

    public static void LogFailureBasic(RequestContext context, uEE client, Exception exception) {
      LogConnectionDetailsBasic(context, client);
      LogError(context, exception);
    }

    public static void LogFailureManaged(RequestContext context, uEm client, Exception exception) {
      LogConnectionDetailsManaged(context, client);
      LogError(context, exception);
    }

    public static void LogFailureLegacy(RequestContext context, uEc client, Exception exception) {
      LogConnectionDetailsLegacy(context, client);
      LogError(context, exception);
    }

    public static void LogFailureCompact(RequestContext context, uEr client, Exception exception) {
      LogConnectionDetailsCompact(context, client);
      LogError(context, exception);
    }
    #endregion
    
    #region Other methods

    /// <summary>
    /// Inserts date separators into a compact date value and formats it in the US date-time format.
    /// </summary>
    public static string NormalizeCompactDate(string value) {
      if (StringHelper.qu(value)) {
        return value;
      }

      if (value.IndexOf("-") < 0 && value.Length > 8) {
        value = StringSlicer.p(value, 0, 4) + "-" + StringSlicer.p(value, 4, 6) + "-" + StringSlicer.p(value, 6, 8) + StringSlicer.u(value, 8);
      }
			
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
      string text = DateValue.X(value, false, true).c().nb(IsoDateTimeFormat);
      return text;
    }
    
    /// <summary>
    /// Converts a property name to an XPath attribute selector, e.g. "OWSTEXT1" to "./@OWSTEXT1".
    /// </summary>
    /// <param name="propertyName">A sharepoint property name.</param>
    /// <returns>The attribute selector.</returns>
    public static string BuildXPathAttribute(string propertyName) {
      return "./@" + propertyName;
    }
    
    /// <summary>
		/// Load built-in list IDs.
		/// </summary>
    private static ListTemplateMap GetListTemplateIds()
    {
      if (listTemplateIds == null) {
				listTemplateIds = new ListTemplateMap();
        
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
      if (StringHelper.qu(templateId)) {
        return templateId;
      }

      ListTemplateMap templates = GetListTemplateIds();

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
      SiteLocation location = new SiteLocation(siteUrl, subUrl, fileUrl);

      if (StringHelper.qu(fileUrl)) {
        return location;
      }

      if (fileUrl.ToLower().StartsWith("http://") || fileUrl.ToLower().StartsWith("https://")) {
        string strippedUrl;
        string upperUrl;

          strippedUrl = StringHelper.nq(fileUrl);
          upperUrl = strippedUrl.ToUpper();
          location = new SiteLocation();
          location.y = StringSlicer.u(strippedUrl, (upperUrl.IndexOf(subUrl.ToUpper()) + subUrl.Length) + 1);
          location.w = StringSlicer.p(strippedUrl, 0, upperUrl.IndexOf(subUrl.ToUpper()));
          location.u = subUrl;
      } else {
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
      string result = value;
      if (!StringHelper.qu(result)) {
        result = StringHelper.ns(result);
      } else {
        result = "";
      }
      int num = StringHelper.qq(fieldType, 16);
      if (num == 6 && !StringHelper.qu(result)) {
        result = DecodeValue(result);
      } else
          if (num == 3) {
        result = (StringHelper.qx(result, false) ? "1" : "0");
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

      string str = StringHelper.qR(StringHelper.wv(exception));
      if (StringHelper.qu(str) || str.Contains("0x82000006") || str.Contains("0x80070002") || str.Contains("0x80131600")) {
        return;
      }
      string platformErrors = StringHelper.qR(context.mV("PlatformErrors"));
      string[] errorCodes = null;
      if (!StringHelper.qu(platformErrors)) {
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
      if (StringHelper.qu(url)) {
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
      if (!StringHelper.qu(subsite)) {
      	url += (url.EndsWith("/")) ? subsite : "/" + subsite;
      }
      return url;
    }
    
    /// <summary>
    /// Converts the proxy SSL type setting into the integer needed to communicate with the client.
    /// </summary>
    /// <param name="context">The information object.</param>
    private static int GetProxySslType(RequestContext context) {
      string text = context.aJ("proxy_ssltype", 0);
      if (StringHelper.qM(text, "auto")) {
        return 0;
      } else {
        if (StringHelper.qM(text, "always")) {
          return 1;
        } else {
          if (StringHelper.qM(text, "never")) {
            return 2;
          } else {
            if (StringHelper.qM(text, "tunnel")) {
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
      if (StringHelper.qM("string", tmpType) || StringHelper.qM("varchar", tmpType)) {
        return "Text";
      }
      
      if (StringHelper.qM("decimal", tmpType) || StringHelper.qM("double", tmpType) || StringHelper.qM("float", tmpType)) {
        return "Number";
      }
      
      if (StringHelper.qM("datetime", tmpType)) {
        return "DateTime";
      }
      
      if (StringHelper.qM("url", tmpType)) {
        return "URL";
      }
      
      return CapitalizeFirst(tmpType);
    }
    
    /// <summary>
    /// Capitalizes the first character of the string.
    /// </summary>
    /// <param name="value">The string to convert</param>
    public static string CapitalizeFirst(string value) {
      if (StringHelper.qu(value)) {
        return value;
      }
      
      string text = StringHelper.qf(StringSlicer.p(value, 0, 1));
      
      string text2 = "";
      if (value.Length > 1) {
        text2 = StringHelper.qR(StringSlicer.u(value, 1));
      }

      return text + text2;
    }

    public static void RequireInput(string name, RequestContext context) {
      if (StringHelper.qu(context.mV(name))) {
        throw ExceptionFactory.R("SharePointException", "The input, '{0}' must be specified.", name);
      }
    }
    
    public static void RequireIntInput(string name, RequestContext context) {
      if (context.mH(name) == 0) {
        throw ExceptionFactory.R("SharePointException", "The input, '{0}' must be specified.", name);
      }
    }
    
    public static string GetSettingOrDefault(string name, RequestContext context, string defaultValue) {
      string text = context.mV(name);
      if (StringHelper.qu(text)) {
        text = defaultValue;
      }
      return text;
    }
    
    #endregion
  }
}
