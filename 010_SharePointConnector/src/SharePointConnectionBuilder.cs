/*
 * Converts the string inputs of an RSSBus context into settings for six connection types and
 * supplies small conversion helpers used around those connections. Each ConfigureConnection
 * overload runs the same sequence. It checks siteurl, sets the URL, timeout and credentials, then
 * sends optional "Name=value" strings, maps the auth, firewall and proxy choices to integer codes,
 * adds an optional client certificate, and finally sends any raw internalconfig entries. The
 * LogConnectionDetails and LogConnectionFailure overloads read diagnostic values back from a
 * configured connection and write them to the log file named by the logfile input. The remaining
 * static helpers reshape dates, field types, list template ids, resource locations and errors.
 * Their only shared mutable state is the lazily built listTemplates map.
 */
using System;
using System.Data.SqlTypes;
using System.Xml.XPath;

using RSSBus;

namespace SharePointConnector {
  /// <summary>
  /// Has no instance state: every member is static, and the overloads differ only in which
  /// connection type's methods receive the values.
  /// </summary>
  internal sealed class SharePointConnectionBuilder {
    /// <summary>
    /// Stays null until the first GetListTemplates call builds it; later calls reuse the same
    /// instance.
    /// </summary>
    private static HeaderMap listTemplates;

    /// <summary>
    /// Reads every connection input from context and pushes it into connection, using only the
    /// DocumentClient's short-named methods. Optional inputs are sent only when non-empty, so a
    /// missing input leaves that setting untouched. Because internalconfig entries are sent last,
    /// they follow every built-in setting.
    /// </summary>
    public static void ConfigureConnection(RSSBus.RSBContext context, DocumentClient connection) {
      // Runs before connection is touched, so a missing or empty siteurl throws with the
      // connection still unconfigured.
      RequireInput("siteurl", context);
      connection.ox(AppendSubsite(context.GetInput("siteurl"), context.GetInput(SubsiteSuffix)));
      // When the timeout input is empty, "60" is used. The long from GetAsLong is narrowed to int.
      connection.om((int) global::RSSBus.RSBUtils.GetAsLong(GetInputOrDefault("timeout", context, "60")));
      connection.oj(context.GetInput("user"));
      connection.n(context.GetInput("password"));

      // The SSO domain is passed on only when present. An empty value sends nothing rather than
      // "SSODomain=".
      string ssoDomain = context.GetInput("ssodomain");
      bool skip = StringUtil.IsNullOrEmpty(ssoDomain);
      if (!skip) {
        connection.Yp("SSODomain=" + ssoDomain);
      }

      string internalSecurityApi = context.GetInput("UseInternalSecurityAPI");
      skip = StringUtil.IsNullOrEmpty(internalSecurityApi);
      if (!skip) {
        connection.Yp("UseInternalSecurityAPI=" + internalSecurityApi);
      }

      // A missing or non-numeric verbosity becomes 0 through ParseInt's fallback argument.
      // MapLogLevel turns 0 into LogLevel=0.
      int verbosity = StringUtil.ParseInt(context.GetInput("verbosity"), 0);
      // MapLogLevel itself never throws. The catch therefore only absorbs a failure of the call
      // that receives the LogLevel string, and configuration carries on without it.
      try {
        connection.Yp("LogLevel=" + MapLogLevel(verbosity));
      }
      catch (Exception) {
      }

      // The file name is wrapped in double quotes before it is sent, as KerberosSPN is later.
      string recordToFile = context.GetInput("recordtofile");
      skip = StringUtil.IsNullOrEmpty(recordToFile);
      if (!skip) {
        connection.Yp("RecordToFile=\"" + recordToFile + "\"");
      }

      // Sent on every call regardless of input, before the auth settings.
      connection.Yp("UserAgent=EvdeFen Data Provider Engine - www.evdefen.com - Accepts: gzip");
      connection.Yp("SSLIncludeCertChain=True");

      // The scheme is lower-cased, so "NTLM" and "ntlm" both match. An empty input falls back to
      // "none", which maps to 3. The mapping is basic 0, digest 1, proprietary 2, none 3, ntlm 4,
      // negotiate 5. "forms" sends a flag instead of a number, and an unrecognised scheme such as
      // "kerberos" makes no call at all.
      string authScheme = !StringUtil.IsNullOrEmpty(context.GetInput("authscheme")) ? context.GetInput("authscheme").ToLower() : "none";
      skip = !authScheme.Equals("basic");
      if (!skip) {
        connection.a(0);
      }
      else {
        skip = !authScheme.Equals("digest");
        if (!skip) {
          connection.a(1);
        }
        else {
          skip = !authScheme.Equals("proprietary");
          if (!skip) {
            connection.a(2);
          }
          else {
            skip = !authScheme.Equals("none");
            if (!skip) {
              connection.a(3);
            }
            else {
              skip = !authScheme.Equals("ntlm");
              if (!skip) {
                connection.a(4);
              }
              else {
                skip = !authScheme.Equals("negotiate");
                if (!skip) {
                  // Negotiate is the only scheme that also sends three extra settings alongside
                  // its code.
                  connection.a(5);
                  connection.Yp("AllowNTLMFallback=True");
                  connection.Yp("PreAuthenticate=True");
                  connection.Yp("RetryErrorCodes=415");
                }
                else {
                  skip = !authScheme.Equals("forms");
                  if (!skip) {
                    // Forms authentication makes no a(...) call, so whatever code the connection
                    // already holds stays in place unless the online-edition step below sets 7.
                    connection.Yp("FormBasedAuth=True");
                  }
                }
              }
            }
          }
        }
      }

      // Sent only when the input parses as true. The bool is concatenated directly, giving
      // "UseSystemSSPI=True".
      bool useSystemSspi = StringUtil.ToBool(context.GetInput("usesystemsspi"), false);
      skip = !useSystemSspi;
      if (!skip) {
        connection.Yp("UseSystemSSPI=" + useSystemSspi);
      }

      bool useNtlmV2 = StringUtil.ToBool(context.GetInput("usentlmv2"), false);
      skip = !useNtlmV2;
      if (!skip) {
        connection.Yp("UseNTLMV2=" + useNtlmV2);
      }

      // The access token is appended as-is after "Authorization=", with no prefix added here.
      skip = StringUtil.IsNullOrEmpty(context.GetInput("accesstoken"));
      if (!skip) {
        connection.Yp("Authorization=" + context.GetInput("accesstoken"));
      }
      skip = StringUtil.IsNullOrEmpty(context.GetInput("kerberostoken"));
      if (!skip) {
        connection.Yp("KerberosToken=" + context.GetInput("kerberostoken"));
      }
      string kerberosSpn = context.GetInput("kerberosspn");
      skip = StringUtil.IsNullOrEmpty(kerberosSpn);
      if (!skip) {
        // Quoted like RecordToFile, so the SPN is sent as one quoted value.
        connection.Yp("KerberosSPN=\"" + kerberosSpn + "\"");
      }

      // The edition is compared case-sensitively against "sharepointonline" and "online".
      // "SharePointOnline" therefore does not count as online here, while the cookie check further
      // down ignores case.
      string edition = context.GetInput("edition");
      bool useSso = StringUtil.ToBool(context.GetInput("usesso"), false);
      skip = StringUtil.IsNullOrEmpty(edition) || !edition.Equals("sharepointonline") && !edition.Equals("online");
      if (!skip) {
        // SSO and redirect settings are added only when usesso is true. The code 7 below is passed
        // for the online edition either way.
        skip = !useSso;
        if (!skip) {
          connection.Yp("SPOnlineSSO=true");
          connection.Yp("FollowRedirects=1");
        }
        // This comes after the authscheme chain. For an online edition, 7 is the last value passed
        // to a(...), following whatever code the scheme produced.
        connection.a(7);
      }

      // A cookie value of "*" is replaced by the cookies GetSiteCookies reads for siteurl. Any
      // other non-empty value is sent verbatim.
      string cookies = context.GetInput("cookies");
      skip = StringUtil.IsNullOrEmpty(cookies);
      if (!skip) {
        skip = !cookies.Equals("*");
        if (!skip) {
          cookies = GetSiteCookies(context.GetInput("siteurl"));
        }
        // Only an on-premise edition (case-insensitive) with usesso true sends httpcookies. Every
        // other combination, including on-premise without SSO, sends SPOnlineSecurityCookies.
        skip = !StringUtil.EqualsIgnoreCase(edition, "sharepointonpremise") || !useSso;
        if (!skip) {
          connection.Yp("httpcookies=" + cookies);
        }
        else {
          connection.Yp("SPOnlineSecurityCookies=" + cookies);
        }
      }

      // The firewall block runs only when firewall_server is set. Port, user and password are then
      // read even if empty.
      string firewallServer = context.GetInput("firewall_server");
      skip = StringUtil.IsNullOrEmpty(firewallServer);
      if (!skip) {
        connection.Yi();
        connection.YW(context.GetInput("firewall_server"));
        connection.YC((int) global::RSSBus.RSBUtils.GetAsLong(context.GetInput("firewall_port")));
        connection.YQ(context.GetInput("firewall_user"));
        connection.Yj(context.GetInput("firewall_password"));
        // The type defaults to "NONE" and is upper-cased. TUNNEL maps to 1, SOCKS4 to 2 and SOCKS5
        // to 3. NONE or any other value makes no YA call.
        string firewallType = GetInputOrDefault("firewall_type", context, "NONE").ToUpper();
        skip = !firewallType.Equals("TUNNEL");
        if (!skip) {
          connection.YA(1);
        }
        else {
          skip = !firewallType.Equals("SOCKS4");
          if (!skip) {
            connection.YA(2);
          }
          else {
            skip = !firewallType.Equals("SOCKS5");
            if (!skip) {
              connection.YA(3);
            }
          }
        }
      }

      // An explicit proxy_server takes the first branch. proxy_auto is consulted only when no
      // proxy server is given, so it is ignored whenever a server is set.
      string proxyServer = context.GetInput("proxy_server");
      skip = StringUtil.IsNullOrEmpty(proxyServer);
      if (!skip) {
        connection.a();
        connection.oo(context.GetInput("proxy_server"));
        connection.oU((int) global::RSSBus.RSBUtils.GetAsLong(context.GetInput("proxy_port")));
        connection.Ym(context.GetInput("proxy_user"));
        connection.YN(context.GetInput("proxy_password"));
        // The SSL mode comes from GetProxySslType, which defaults to 0 for empty or unknown
        // values.
        connection.Yf(GetProxySslType(context));
        skip = StringUtil.IsNullOrEmpty(context.GetInput("proxy_exceptions"));
        if (!skip) {
          connection.Yp("ProxyExceptionsList=" + context.GetInput("proxy_exceptions"));
        }

        // The proxy scheme defaults to "basic" (0) and uses the same codes as the site scheme.
        // There is no "forms" case, and an unknown name makes no z call.
        string proxyAuthScheme = "basic";
        skip = StringUtil.IsNullOrEmpty(context.GetInput("proxy_authscheme"));
        if (!skip) {
          proxyAuthScheme = context.GetInput("proxy_authscheme").ToLower();
        }
        skip = !proxyAuthScheme.Equals("basic");
        if (!skip) {
          connection.z(0);
        }
        else {
          skip = !proxyAuthScheme.Equals("digest");
          if (!skip) {
            connection.z(1);
          }
          else {
            skip = !proxyAuthScheme.Equals("proprietary");
            if (!skip) {
              connection.z(2);
            }
            else {
              skip = !proxyAuthScheme.Equals("none");
              if (!skip) {
                connection.z(3);
              }
              else {
                skip = !proxyAuthScheme.Equals("ntlm");
                if (!skip) {
                  connection.z(4);
                }
                else {
                  skip = !proxyAuthScheme.Equals("negotiate");
                  if (!skip) {
                    connection.z(5);
                  }
                }
              }
            }
          }
        }
      }
      else {
        // proxy_auto is passed only when non-empty. Its text goes through ToBool with false as the
        // fallback.
        skip = StringUtil.IsNullOrEmpty(context.GetInput("proxy_auto"));
        if (!skip) {
          bool proxyAuto = StringUtil.ToBool(context.GetInput("proxy_auto"), false);
          connection.Yi(proxyAuto);
        }
      }

      // The client certificate block is entered only when SSLClientCert is non-empty. The password
      // defaults to "" and the subject to "*".
      skip = StringUtil.IsNullOrEmpty(context.GetInput("SSLClientCert"));
      if (!skip) {
        int certType = StringUtil.Tk(context.GetInput("SSLClientCertType"));
        string cert = context.GetInput("SSLClientCert");
        string certPassword =  StringUtil.IsNullOrEmpty(context.GetInput("SSLClientCertPassword")) ? "" : context.GetInput("SSLClientCertPassword");
        string certSubject =  StringUtil.IsNullOrEmpty(context.GetInput("SSLClientCertSubject")) ? "*" : context.GetInput("SSLClientCertSubject");
        // Tk returns -1 for a type it does not accept. This throws with the raw input text in the
        // message before the certificate is handed to the connection.
        skip = !(certType == -1);
        if (!skip) {
          throw new AzureConfigException("The SSLClientCertType value '" + context.GetInput("SSLClientCertType") + "' is invalid.");
        }
        connection.xE(certType, cert, certPassword, certSubject);
      }

      // The internalconfig values are sent one by one in index order, after every other setting. A
      // name repeated here is therefore passed after the built-in value for that name.
      skip = context.GetInputCount("internalconfig") <= 0;
      if (!skip) {
        int configCount = context.GetInputCount("internalconfig");
        for (int i = 0; i < configCount; i++) {
          connection.Yp(context.GetInput("internalconfig", i));
        }
      }
    }

    /// <summary>
    /// Applies the same input sequence and defaults as the DocumentClient overload, but through
    /// SessionProxy's named methods. SetLevel receives the auth code, SetIntSetting the firewall
    /// type, SetPropertyInt the proxy scheme and AddEntry the client certificate.
    /// </summary>
    public static void ConfigureConnection(RSSBus.RSBContext context, SessionProxy connection) {
      RequireInput("siteurl", context);
      connection.SetDescription(AppendSubsite(context.GetInput("siteurl"), context.GetInput(SubsiteSuffix)));
      connection.SetTimeoutSeconds((int) global::RSSBus.RSBUtils.GetAsLong(GetInputOrDefault("timeout", context, "60")));
      connection.SetHeader(context.GetInput("user"));
      connection.SetText(context.GetInput("password"));

      string ssoDomain = context.GetInput("ssodomain");
      bool skip = StringUtil.IsNullOrEmpty(ssoDomain);
      if (!skip) {
        connection.Query("SSODomain=" + ssoDomain);
      }

      string internalSecurityApi = context.GetInput("UseInternalSecurityAPI");
      skip = StringUtil.IsNullOrEmpty(internalSecurityApi);
      if (!skip) {
        connection.Query("UseInternalSecurityAPI=" + internalSecurityApi);
      }

      int verbosity = StringUtil.ParseInt(context.GetInput("verbosity"), 0);
      try {
        connection.Query("LogLevel=" + MapLogLevel(verbosity));
      }
      catch (Exception) {
      }

      string recordToFile = context.GetInput("recordtofile");
      skip = StringUtil.IsNullOrEmpty(recordToFile);
      if (!skip) {
        connection.Query("RecordToFile=\"" + recordToFile + "\"");
      }

      connection.Query("UserAgent=EvdeFen Data Provider Engine - www.evdefen.com - Accepts: gzip");
      connection.Query("SSLIncludeCertChain=True");

      // Same scheme mapping as above, with the default "none" mapping to SetLevel(3). Forms and
      // unknown schemes leave SetLevel uncalled.
      string authScheme = !StringUtil.IsNullOrEmpty(context.GetInput("authscheme")) ? context.GetInput("authscheme").ToLower() : "none";
      skip = !authScheme.Equals("basic");
      if (!skip) {
        connection.SetLevel(0);
      }
      else {
        skip = !authScheme.Equals("digest");
        if (!skip) {
          connection.SetLevel(1);
        }
        else {
          skip = !authScheme.Equals("proprietary");
          if (!skip) {
            connection.SetLevel(2);
          }
          else {
            skip = !authScheme.Equals("none");
            if (!skip) {
              connection.SetLevel(3);
            }
            else {
              skip = !authScheme.Equals("ntlm");
              if (!skip) {
                connection.SetLevel(4);
              }
              else {
                skip = !authScheme.Equals("negotiate");
                if (!skip) {
                  connection.SetLevel(5);
                  connection.Query("AllowNTLMFallback=True");
                  connection.Query("PreAuthenticate=True");
                  connection.Query("RetryErrorCodes=415");
                }
                else {
                  skip = !authScheme.Equals("forms");
                  if (!skip) {
                    connection.Query("FormBasedAuth=True");
                  }
                }
              }
            }
          }
        }
      }

      bool useSystemSspi = StringUtil.ToBool(context.GetInput("usesystemsspi"), false);
      skip = !useSystemSspi;
      if (!skip) {
        connection.Query("UseSystemSSPI=" + useSystemSspi);
      }

      bool useNtlmV2 = StringUtil.ToBool(context.GetInput("usentlmv2"), false);
      skip = !useNtlmV2;
      if (!skip) {
        connection.Query("UseNTLMV2=" + useNtlmV2);
      }

      skip = StringUtil.IsNullOrEmpty(context.GetInput("accesstoken"));
      if (!skip) {
        connection.Query("Authorization=" + context.GetInput("accesstoken"));
      }
      skip = StringUtil.IsNullOrEmpty(context.GetInput("kerberostoken"));
      if (!skip) {
        connection.Query("KerberosToken=" + context.GetInput("kerberostoken"));
      }
      string kerberosSpn = context.GetInput("kerberosspn");
      skip = StringUtil.IsNullOrEmpty(kerberosSpn);
      if (!skip) {
        connection.Query("KerberosSPN=\"" + kerberosSpn + "\"");
      }

      string edition = context.GetInput("edition");
      bool useSso = StringUtil.ToBool(context.GetInput("usesso"), false);
      // The edition match is case-sensitive here as well. SetLevel(7) follows the scheme chain, so
      // online editions end with 7.
      skip = StringUtil.IsNullOrEmpty(edition) || !edition.Equals("sharepointonline") && !edition.Equals("online");
      if (!skip) {
        skip = !useSso;
        if (!skip) {
          connection.Query("SPOnlineSSO=true");
          connection.Query("FollowRedirects=1");
        }
        connection.SetLevel(7);
      }

      string cookies = context.GetInput("cookies");
      skip = StringUtil.IsNullOrEmpty(cookies);
      if (!skip) {
        skip = !cookies.Equals("*");
        if (!skip) {
          cookies = GetSiteCookies(context.GetInput("siteurl"));
        }
        // httpcookies is sent only for on-premise editions with usesso true; all other editions
        // send SPOnlineSecurityCookies.
        skip = !StringUtil.EqualsIgnoreCase(edition, "sharepointonpremise") || !useSso;
        if (!skip) {
          connection.Query("httpcookies=" + cookies);
        }
        else {
          connection.Query("SPOnlineSecurityCookies=" + cookies);
        }
      }

      string firewallServer = context.GetInput("firewall_server");
      skip = StringUtil.IsNullOrEmpty(firewallServer);
      if (!skip) {
        connection.Reset();
        connection.SetTextSetting(context.GetInput("firewall_server"));
        connection.SetCodeSetting((int) global::RSSBus.RSBUtils.GetAsLong(context.GetInput("firewall_port")));
        connection.SetValueSetting(context.GetInput("firewall_user"));
        connection.SetNameSetting(context.GetInput("firewall_password"));
        // The firewall type is upper-cased with "NONE" as its default. Only TUNNEL, SOCKS4 and
        // SOCKS5 reach SetIntSetting, as 1, 2 and 3.
        string firewallType = GetInputOrDefault("firewall_type", context, "NONE").ToUpper();
        skip = !firewallType.Equals("TUNNEL");
        if (!skip) {
          connection.SetIntSetting(1);
        }
        else {
          skip = !firewallType.Equals("SOCKS4");
          if (!skip) {
            connection.SetIntSetting(2);
          }
          else {
            skip = !firewallType.Equals("SOCKS5");
            if (!skip) {
              connection.SetIntSetting(3);
            }
          }
        }
      }

      // The proxy server branch excludes proxy_auto, which is read only in the else branch.
      string proxyServer = context.GetInput("proxy_server");
      skip = StringUtil.IsNullOrEmpty(proxyServer);
      if (!skip) {
        connection.Submit();
        connection.SetPropertyValue(context.GetInput("proxy_server"));
        connection.SetPropertyCode((int) global::RSSBus.RSBUtils.GetAsLong(context.GetInput("proxy_port")));
        connection.SetPropertyTag(context.GetInput("proxy_user"));
        connection.SetPropertyName(context.GetInput("proxy_password"));
        connection.SetPropertyRank(GetProxySslType(context));
        skip = StringUtil.IsNullOrEmpty(context.GetInput("proxy_exceptions"));
        if (!skip) {
          connection.Query("ProxyExceptionsList=" + context.GetInput("proxy_exceptions"));
        }

        string proxyAuthScheme = "basic";
        skip = StringUtil.IsNullOrEmpty(context.GetInput("proxy_authscheme"));
        if (!skip) {
          proxyAuthScheme = context.GetInput("proxy_authscheme").ToLower();
        }
        skip = !proxyAuthScheme.Equals("basic");
        if (!skip) {
          connection.SetPropertyInt(0);
        }
        else {
          skip = !proxyAuthScheme.Equals("digest");
          if (!skip) {
            connection.SetPropertyInt(1);
          }
          else {
            skip = !proxyAuthScheme.Equals("proprietary");
            if (!skip) {
              connection.SetPropertyInt(2);
            }
            else {
              skip = !proxyAuthScheme.Equals("none");
              if (!skip) {
                connection.SetPropertyInt(3);
              }
              else {
                skip = !proxyAuthScheme.Equals("ntlm");
                if (!skip) {
                  connection.SetPropertyInt(4);
                }
                else {
                  skip = !proxyAuthScheme.Equals("negotiate");
                  if (!skip) {
                    connection.SetPropertyInt(5);
                  }
                }
              }
            }
          }
        }
      }
      else {
        skip = StringUtil.IsNullOrEmpty(context.GetInput("proxy_auto"));
        if (!skip) {
          bool proxyAuto = StringUtil.ToBool(context.GetInput("proxy_auto"), false);
          connection.SetPropertyFlag(proxyAuto);
        }
      }

      skip = StringUtil.IsNullOrEmpty(context.GetInput("SSLClientCert"));
      if (!skip) {
        int certType = StringUtil.Tk(context.GetInput("SSLClientCertType"));
        string cert = context.GetInput("SSLClientCert");
        string certPassword =  StringUtil.IsNullOrEmpty(context.GetInput("SSLClientCertPassword")) ? "" : context.GetInput("SSLClientCertPassword");
        string certSubject =  StringUtil.IsNullOrEmpty(context.GetInput("SSLClientCertSubject")) ? "*" : context.GetInput("SSLClientCertSubject");
        // An unrecognised SSLClientCertType (-1 from Tk) throws AzureConfigException and stops
        // configuration at this point.
        skip = !(certType == -1);
        if (!skip) {
          throw new AzureConfigException("The SSLClientCertType value '" + context.GetInput("SSLClientCertType") + "' is invalid.");
        }
        connection.AddEntry(certType, cert, certPassword, certSubject);
      }

      skip = context.GetInputCount("internalconfig") <= 0;
      if (!skip) {
        int configCount = context.GetInputCount("internalconfig");
        for (int i = 0; i < configCount; i++) {
          connection.Query(context.GetInput("internalconfig", i));
        }
      }
    }

    /// <summary>
    /// Follows the same sequence as the other overloads for ConnectionProxy. Its one addition is
    /// the fixed DateInUtc setting sent just before internalconfig, which lets an internalconfig
    /// entry come after it.
    /// </summary>
    public static void ConfigureConnection(RSSBus.RSBContext context, ConnectionProxy connection) {
      RequireInput("siteurl", context);
      connection.SetDescription(AppendSubsite(context.GetInput("siteurl"), context.GetInput(SubsiteSuffix)));
      connection.SetTimeoutSeconds((int) global::RSSBus.RSBUtils.GetAsLong(GetInputOrDefault("timeout", context, "60")));
      connection.SetHeader(context.GetInput("user"));
      connection.SetLabelText(context.GetInput("password"));

      string ssoDomain = context.GetInput("ssodomain");
      bool skip = StringUtil.IsNullOrEmpty(ssoDomain);
      if (!skip) {
        connection.Query("SSODomain=" + ssoDomain);
      }

      string internalSecurityApi = context.GetInput("UseInternalSecurityAPI");
      skip = StringUtil.IsNullOrEmpty(internalSecurityApi);
      if (!skip) {
        connection.Query("UseInternalSecurityAPI=" + internalSecurityApi);
      }

      int verbosity = StringUtil.ParseInt(context.GetInput("verbosity"), 0);
      try {
        connection.Query("LogLevel=" + MapLogLevel(verbosity));
      }
      catch (Exception) {
      }

      string recordToFile = context.GetInput("recordtofile");
      skip = StringUtil.IsNullOrEmpty(recordToFile);
      if (!skip) {
        connection.Query("RecordToFile=\"" + recordToFile + "\"");
      }

      connection.Query("UserAgent=EvdeFen Data Provider Engine - www.evdefen.com - Accepts: gzip");
      connection.Query("SSLIncludeCertChain=True");

      // Same lower-cased scheme mapping, with "none" (code 3) when the input is empty.
      string authScheme = !StringUtil.IsNullOrEmpty(context.GetInput("authscheme")) ? context.GetInput("authscheme").ToLower() : "none";
      skip = !authScheme.Equals("basic");
      if (!skip) {
        connection.SetLevel(0);
      }
      else {
        skip = !authScheme.Equals("digest");
        if (!skip) {
          connection.SetLevel(1);
        }
        else {
          skip = !authScheme.Equals("proprietary");
          if (!skip) {
            connection.SetLevel(2);
          }
          else {
            skip = !authScheme.Equals("none");
            if (!skip) {
              connection.SetLevel(3);
            }
            else {
              skip = !authScheme.Equals("ntlm");
              if (!skip) {
                connection.SetLevel(4);
              }
              else {
                skip = !authScheme.Equals("negotiate");
                if (!skip) {
                  connection.SetLevel(5);
                  connection.Query("AllowNTLMFallback=True");
                  connection.Query("PreAuthenticate=True");
                  connection.Query("RetryErrorCodes=415");
                }
                else {
                  skip = !authScheme.Equals("forms");
                  if (!skip) {
                    connection.Query("FormBasedAuth=True");
                  }
                }
              }
            }
          }
        }
      }

      bool useSystemSspi = StringUtil.ToBool(context.GetInput("usesystemsspi"), false);
      skip = !useSystemSspi;
      if (!skip) {
        connection.Query("UseSystemSSPI=" + useSystemSspi);
      }

      bool useNtlmV2 = StringUtil.ToBool(context.GetInput("usentlmv2"), false);
      skip = !useNtlmV2;
      if (!skip) {
        connection.Query("UseNTLMV2=" + useNtlmV2);
      }

      skip = StringUtil.IsNullOrEmpty(context.GetInput("accesstoken"));
      if (!skip) {
        connection.Query("Authorization=" + context.GetInput("accesstoken"));
      }
      skip = StringUtil.IsNullOrEmpty(context.GetInput("kerberostoken"));
      if (!skip) {
        connection.Query("KerberosToken=" + context.GetInput("kerberostoken"));
      }
      string kerberosSpn = context.GetInput("kerberosspn");
      skip = StringUtil.IsNullOrEmpty(kerberosSpn);
      if (!skip) {
        connection.Query("KerberosSPN=\"" + kerberosSpn + "\"");
      }

      string edition = context.GetInput("edition");
      bool useSso = StringUtil.ToBool(context.GetInput("usesso"), false);
      // Case-sensitive edition check. SetLevel(7) is applied after the scheme chain.
      skip = StringUtil.IsNullOrEmpty(edition) || !edition.Equals("sharepointonline") && !edition.Equals("online");
      if (!skip) {
        skip = !useSso;
        if (!skip) {
          connection.Query("SPOnlineSSO=true");
          connection.Query("FollowRedirects=1");
        }
        connection.SetLevel(7);
      }

      string cookies = context.GetInput("cookies");
      skip = StringUtil.IsNullOrEmpty(cookies);
      if (!skip) {
        skip = !cookies.Equals("*");
        if (!skip) {
          cookies = GetSiteCookies(context.GetInput("siteurl"));
        }
        // Cookie routing follows the other overloads: on-premise plus SSO sends httpcookies,
        // everything else sends SPOnlineSecurityCookies.
        skip = !StringUtil.EqualsIgnoreCase(edition, "sharepointonpremise") || !useSso;
        if (!skip) {
          connection.Query("httpcookies=" + cookies);
        }
        else {
          connection.Query("SPOnlineSecurityCookies=" + cookies);
        }
      }

      string firewallServer = context.GetInput("firewall_server");
      skip = StringUtil.IsNullOrEmpty(firewallServer);
      if (!skip) {
        connection.Reset();
        connection.SetTextSetting(context.GetInput("firewall_server"));
        connection.SetCodeSetting((int) global::RSSBus.RSBUtils.GetAsLong(context.GetInput("firewall_port")));
        connection.SetValueSetting(context.GetInput("firewall_user"));
        connection.SetNameSetting(context.GetInput("firewall_password"));
        string firewallType = GetInputOrDefault("firewall_type", context, "NONE").ToUpper();
        skip = !firewallType.Equals("TUNNEL");
        if (!skip) {
          connection.SetIntSetting(1);
        }
        else {
          skip = !firewallType.Equals("SOCKS4");
          if (!skip) {
            connection.SetIntSetting(2);
          }
          else {
            skip = !firewallType.Equals("SOCKS5");
            if (!skip) {
              connection.SetIntSetting(3);
            }
          }
        }
      }

      string proxyServer = context.GetInput("proxy_server");
      skip = StringUtil.IsNullOrEmpty(proxyServer);
      if (!skip) {
        connection.Submit();
        connection.SetPropertyValue(context.GetInput("proxy_server"));
        connection.SetPropertyCode((int) global::RSSBus.RSBUtils.GetAsLong(context.GetInput("proxy_port")));
        connection.SetPropertyTag(context.GetInput("proxy_user"));
        connection.SetPropertyName(context.GetInput("proxy_password"));
        connection.SetPropertyRank(GetProxySslType(context));
        skip = StringUtil.IsNullOrEmpty(context.GetInput("proxy_exceptions"));
        if (!skip) {
          connection.Query("ProxyExceptionsList=" + context.GetInput("proxy_exceptions"));
        }

        string proxyAuthScheme = "basic";
        skip = StringUtil.IsNullOrEmpty(context.GetInput("proxy_authscheme"));
        if (!skip) {
          proxyAuthScheme = context.GetInput("proxy_authscheme").ToLower();
        }
        skip = !proxyAuthScheme.Equals("basic");
        if (!skip) {
          connection.SetPropertyInt(0);
        }
        else {
          skip = !proxyAuthScheme.Equals("digest");
          if (!skip) {
            connection.SetPropertyInt(1);
          }
          else {
            skip = !proxyAuthScheme.Equals("proprietary");
            if (!skip) {
              connection.SetPropertyInt(2);
            }
            else {
              skip = !proxyAuthScheme.Equals("none");
              if (!skip) {
                connection.SetPropertyInt(3);
              }
              else {
                skip = !proxyAuthScheme.Equals("ntlm");
                if (!skip) {
                  connection.SetPropertyInt(4);
                }
                else {
                  skip = !proxyAuthScheme.Equals("negotiate");
                  if (!skip) {
                    connection.SetPropertyInt(5);
                  }
                }
              }
            }
          }
        }
      }
      else {
        skip = StringUtil.IsNullOrEmpty(context.GetInput("proxy_auto"));
        if (!skip) {
          bool proxyAuto = StringUtil.ToBool(context.GetInput("proxy_auto"), false);
          connection.SetPropertyFlag(proxyAuto);
        }
      }

      skip = StringUtil.IsNullOrEmpty(context.GetInput("SSLClientCert"));
      if (!skip) {
        int certType = StringUtil.Tk(context.GetInput("SSLClientCertType"));
        string cert = context.GetInput("SSLClientCert");
        string certPassword =  StringUtil.IsNullOrEmpty(context.GetInput("SSLClientCertPassword")) ? "" : context.GetInput("SSLClientCertPassword");
        string certSubject =  StringUtil.IsNullOrEmpty(context.GetInput("SSLClientCertSubject")) ? "*" : context.GetInput("SSLClientCertSubject");
        skip = !(certType == -1);
        if (!skip) {
          throw new AzureConfigException("The SSLClientCertType value '" + context.GetInput("SSLClientCertType") + "' is invalid.");
        }
        connection.AddEntry(certType, cert, certPassword, certSubject);
      }
      
      // Added only for this connection type. Sending it before the internalconfig loop keeps
      // user-supplied entries last.
      connection.Query("DateInUtc=TRUE");
      skip = context.GetInputCount("internalconfig") <= 0;
      if (!skip) {
        int configCount = context.GetInputCount("internalconfig");
        for (int i = 0; i < configCount; i++) {
          connection.Query(context.GetInput("internalconfig", i));
        }
      }
    }

    /// <summary>
    /// Follows the shared sequence for StreamProxy, with three differences in order and content.
    /// SSLIncludeCertChain is sent after the client certificate step rather than after the user
    /// agent. SynchronizeEvents=false is always added. UseManagedSecurityAPI is forwarded as a
    /// parsed bool.
    /// </summary>
    public static void ConfigureConnection(RSSBus.RSBContext context, StreamProxy connection) {
      RequireInput("siteurl", context);
      connection.SetDescription(AppendSubsite(context.GetInput("siteurl"), context.GetInput(SubsiteSuffix)));
      connection.SetTimeoutSeconds((int) global::RSSBus.RSBUtils.GetAsLong(GetInputOrDefault("timeout", context, "60")));
      connection.SetHeader(context.GetInput("user"));
      connection.SetHeaderText(context.GetInput("password"));

      string ssoDomain = context.GetInput("ssodomain");
      bool skip = StringUtil.IsNullOrEmpty(ssoDomain);
      if (!skip) {
        connection.Query("SSODomain=" + ssoDomain);
      }

      string internalSecurityApi = context.GetInput("UseInternalSecurityAPI");
      skip = StringUtil.IsNullOrEmpty(internalSecurityApi);
      if (!skip) {
        connection.Query("UseInternalSecurityAPI=" + internalSecurityApi);
      }

      int verbosity = StringUtil.ParseInt(context.GetInput("verbosity"), 0);
      try {
        connection.Query("LogLevel=" + MapLogLevel(verbosity));
      }
      catch (Exception) {
      }

      string recordToFile = context.GetInput("recordtofile");
      skip = StringUtil.IsNullOrEmpty(recordToFile);
      if (!skip) {
        connection.Query("RecordToFile=\"" + recordToFile + "\"");
      }

      connection.Query("UserAgent=EvdeFen Data Provider Engine - www.evdefen.com - Accepts: gzip");

      // Empty authscheme falls back to "none". Only negotiate sends the three extra settings.
      string authScheme = !StringUtil.IsNullOrEmpty(context.GetInput("authscheme")) ? context.GetInput("authscheme").ToLower() : "none";
      skip = !authScheme.Equals("basic");
      if (!skip) {
        connection.SetLevel(0);
      }
      else {
        skip = !authScheme.Equals("digest");
        if (!skip) {
          connection.SetLevel(1);
        }
        else {
          skip = !authScheme.Equals("proprietary");
          if (!skip) {
            connection.SetLevel(2);
          }
          else {
            skip = !authScheme.Equals("none");
            if (!skip) {
              connection.SetLevel(3);
            }
            else {
              skip = !authScheme.Equals("ntlm");
              if (!skip) {
                connection.SetLevel(4);
              }
              else {
                skip = !authScheme.Equals("negotiate");
                if (!skip) {
                  connection.SetLevel(5);
                  connection.Query("AllowNTLMFallback=True");
                  connection.Query("PreAuthenticate=True");
                  connection.Query("RetryErrorCodes=415");
                }
                else {
                  skip = !authScheme.Equals("forms");
                  if (!skip) {
                    connection.Query("FormBasedAuth=True");
                  }
                }
              }
            }
          }
        }
      }

      bool useSystemSspi = StringUtil.ToBool(context.GetInput("usesystemsspi"), false);
      skip = !useSystemSspi;
      if (!skip) {
        connection.Query("UseSystemSSPI=" + useSystemSspi);
      }

      bool useNtlmV2 = StringUtil.ToBool(context.GetInput("usentlmv2"), false);
      skip = !useNtlmV2;
      if (!skip) {
        connection.Query("UseNTLMV2=" + useNtlmV2);
      }

      skip = StringUtil.IsNullOrEmpty(context.GetInput("accesstoken"));
      if (!skip) {
        connection.Query("Authorization=" + context.GetInput("accesstoken"));
      }
      skip = StringUtil.IsNullOrEmpty(context.GetInput("kerberostoken"));
      if (!skip) {
        connection.Query("KerberosToken=" + context.GetInput("kerberostoken"));
      }
      string kerberosSpn = context.GetInput("kerberosspn");
      skip = StringUtil.IsNullOrEmpty(kerberosSpn);
      if (!skip) {
        connection.Query("KerberosSPN=\"" + kerberosSpn + "\"");
      }

      string edition = context.GetInput("edition");
      bool useSso = StringUtil.ToBool(context.GetInput("usesso"), false);
      // Online editions are matched case-sensitively and end with SetLevel(7).
      skip = StringUtil.IsNullOrEmpty(edition) || !edition.Equals("sharepointonline") && !edition.Equals("online");
      if (!skip) {
        skip = !useSso;
        if (!skip) {
          connection.Query("SPOnlineSSO=true");
          connection.Query("FollowRedirects=1");
        }
        connection.SetLevel(7);
      }

      string cookies = context.GetInput("cookies");
      skip = StringUtil.IsNullOrEmpty(cookies);
      if (!skip) {
        skip = !cookies.Equals("*");
        if (!skip) {
          cookies = GetSiteCookies(context.GetInput("siteurl"));
        }
        skip = !StringUtil.EqualsIgnoreCase(edition, "sharepointonpremise") || !useSso;
        if (!skip) {
          connection.Query("httpcookies=" + cookies);
        }
        else {
          connection.Query("SPOnlineSecurityCookies=" + cookies);
        }
      }

      string firewallServer = context.GetInput("firewall_server");
      skip = StringUtil.IsNullOrEmpty(firewallServer);
      if (!skip) {
        connection.Reset();
        connection.SetTextSetting(context.GetInput("firewall_server"));
        connection.SetCodeSetting((int) global::RSSBus.RSBUtils.GetAsLong(context.GetInput("firewall_port")));
        connection.SetValueSetting(context.GetInput("firewall_user"));
        connection.SetNameSetting(context.GetInput("firewall_password"));
        string firewallType = GetInputOrDefault("firewall_type", context, "NONE").ToUpper();
        skip = !firewallType.Equals("TUNNEL");
        if (!skip) {
          connection.SetIntSetting(1);
        }
        else {
          skip = !firewallType.Equals("SOCKS4");
          if (!skip) {
            connection.SetIntSetting(2);
          }
          else {
            skip = !firewallType.Equals("SOCKS5");
            if (!skip) {
              connection.SetIntSetting(3);
            }
          }
        }
      }

      string proxyServer = context.GetInput("proxy_server");
      skip = StringUtil.IsNullOrEmpty(proxyServer);
      if (!skip) {
        connection.Submit();
        connection.SetPropertyValue(context.GetInput("proxy_server"));
        connection.SetPropertyCode((int) global::RSSBus.RSBUtils.GetAsLong(context.GetInput("proxy_port")));
        connection.SetPropertyTag(context.GetInput("proxy_user"));
        connection.SetPropertyName(context.GetInput("proxy_password"));
        connection.SetPropertyRank(GetProxySslType(context));
        skip = StringUtil.IsNullOrEmpty(context.GetInput("proxy_exceptions"));
        if (!skip) {
          connection.Query("ProxyExceptionsList=" + context.GetInput("proxy_exceptions"));
        }

        string proxyAuthScheme = "basic";
        skip = StringUtil.IsNullOrEmpty(context.GetInput("proxy_authscheme"));
        if (!skip) {
          proxyAuthScheme = context.GetInput("proxy_authscheme").ToLower();
        }
        skip = !proxyAuthScheme.Equals("basic");
        if (!skip) {
          connection.SetPropertyInt(0);
        }
        else {
          skip = !proxyAuthScheme.Equals("digest");
          if (!skip) {
            connection.SetPropertyInt(1);
          }
          else {
            skip = !proxyAuthScheme.Equals("proprietary");
            if (!skip) {
              connection.SetPropertyInt(2);
            }
            else {
              skip = !proxyAuthScheme.Equals("none");
              if (!skip) {
                connection.SetPropertyInt(3);
              }
              else {
                skip = !proxyAuthScheme.Equals("ntlm");
                if (!skip) {
                  connection.SetPropertyInt(4);
                }
                else {
                  skip = !proxyAuthScheme.Equals("negotiate");
                  if (!skip) {
                    connection.SetPropertyInt(5);
                  }
                }
              }
            }
          }
        }
      }
      else {
        skip = StringUtil.IsNullOrEmpty(context.GetInput("proxy_auto"));
        if (!skip) {
          bool proxyAuto = StringUtil.ToBool(context.GetInput("proxy_auto"), false);
          connection.SetPropertyFlag(proxyAuto);
        }
      }

      skip = StringUtil.IsNullOrEmpty(context.GetInput("SSLClientCert"));
      if (!skip) {
        int certType = StringUtil.Tk(context.GetInput("SSLClientCertType"));
        string cert = context.GetInput("SSLClientCert");
        string certPassword =  StringUtil.IsNullOrEmpty(context.GetInput("SSLClientCertPassword")) ? "" : context.GetInput("SSLClientCertPassword");
        string certSubject =  StringUtil.IsNullOrEmpty(context.GetInput("SSLClientCertSubject")) ? "*" : context.GetInput("SSLClientCertSubject");
        skip = !(certType == -1);
        if (!skip) {
          throw new AzureConfigException("The SSLClientCertType value '" + context.GetInput("SSLClientCertType") + "' is invalid.");
        }
        connection.AddEntry(certType, cert, certPassword, certSubject);
      }
      
      // Both lines run on every call, after the certificate step and before the optional
      // managed-API flag and internalconfig.
      connection.Query("SynchronizeEvents=false");
      connection.Query("SSLIncludeCertChain=True");
      
      string managedSecurityApi = context.GetInput("UseManagedSecurityAPI");
      skip = StringUtil.IsNullOrEmpty(managedSecurityApi);
      if (!skip) {
        // Any non-empty value is normalised through ToBool with false as its fallback, so the
        // setting is sent as "True" or "False" rather than as the raw text.
        connection.Query("UseManagedSecurityAPI=" + StringUtil.ToBool(managedSecurityApi, false));
      }

      skip = context.GetInputCount("internalconfig") <= 0;
      if (!skip) {
        int configCount = context.GetInputCount("internalconfig");
        for (int i = 0; i < configCount; i++) {
          connection.Query(context.GetInput("internalconfig", i));
        }
      }
    }

    /// <summary>
    /// Follows the same input sequence for ConnectionWrapper, whose method names do not match the
    /// values they receive. siteurl goes to SetCatalog, timeout to SetBatchSize, user to SetSchema
    /// and password to SetBaseUrl. The auth code goes to SetTimeout, firewall values to SetFilter,
    /// SetOffset, SetHeader, SetSort and SetPageSize, and proxy values to SetName through
    /// SetMaxResults. Unlike the first four overloads, this one does not forward
    /// UseInternalSecurityAPI.
    /// </summary>
    public static void ConfigureConnection(RSSBus.RSBContext context, ConnectionWrapper connection) {
      RequireInput("siteurl", context);
      connection.SetCatalog(AppendSubsite(context.GetInput("siteurl"), context.GetInput(SubsiteSuffix)));
      connection.SetBatchSize((int) global::RSSBus.RSBUtils.GetAsLong(GetInputOrDefault("timeout", context, "60")));
      connection.SetSchema(context.GetInput("user"));
      connection.SetBaseUrl(context.GetInput("password"));

      string ssoDomain = context.GetInput("ssodomain");
      bool skip = StringUtil.IsNullOrEmpty(ssoDomain);
      if (!skip) {
        connection.Translate("SSODomain=" + ssoDomain);
      }

      int verbosity = StringUtil.ParseInt(context.GetInput("verbosity"), 0);
      try {
        connection.Translate("LogLevel=" + MapLogLevel(verbosity));
      }
      catch (Exception) {
      }

      string recordToFile = context.GetInput("recordtofile");
      skip = StringUtil.IsNullOrEmpty(recordToFile);
      if (!skip) {
        connection.Translate("RecordToFile=\"" + recordToFile + "\"");
      }

      connection.Translate("UserAgent=EvdeFen Data Provider Engine - www.evdefen.com - Accepts: gzip");
      connection.Translate("SSLIncludeCertChain=True");

      // The scheme codes 0 to 5 and the online-edition 7 are passed to SetTimeout here.
      string authScheme = !StringUtil.IsNullOrEmpty(context.GetInput("authscheme")) ? context.GetInput("authscheme").ToLower() : "none";
      skip = !authScheme.Equals("basic");
      if (!skip) {
        connection.SetTimeout(0);
      }
      else {
        skip = !authScheme.Equals("digest");
        if (!skip) {
          connection.SetTimeout(1);
        }
        else {
          skip = !authScheme.Equals("proprietary");
          if (!skip) {
            connection.SetTimeout(2);
          }
          else {
            skip = !authScheme.Equals("none");
            if (!skip) {
              connection.SetTimeout(3);
            }
            else {
              skip = !authScheme.Equals("ntlm");
              if (!skip) {
                connection.SetTimeout(4);
              }
              else {
                skip = !authScheme.Equals("negotiate");
                if (!skip) {
                  connection.SetTimeout(5);
                  connection.Translate("AllowNTLMFallback=True");
                  connection.Translate("PreAuthenticate=True");
                  connection.Translate("RetryErrorCodes=415");
                }
                else {
                  skip = !authScheme.Equals("forms");
                  if (!skip) {
                    connection.Translate("FormBasedAuth=True");
                  }
                }
              }
            }
          }
        }
      }

      bool useSystemSspi = StringUtil.ToBool(context.GetInput("usesystemsspi"), false);
      skip = !useSystemSspi;
      if (!skip) {
        connection.Translate("UseSystemSSPI=" + useSystemSspi);
      }

      bool useNtlmV2 = StringUtil.ToBool(context.GetInput("usentlmv2"), false);
      skip = !useNtlmV2;
      if (!skip) {
        connection.Translate("UseNTLMV2=" + useNtlmV2);
      }

      skip = StringUtil.IsNullOrEmpty(context.GetInput("accesstoken"));
      if (!skip) {
        connection.Translate("Authorization=" + context.GetInput("accesstoken"));
      }
      skip = StringUtil.IsNullOrEmpty(context.GetInput("kerberostoken"));
      if (!skip) {
        connection.Translate("KerberosToken=" + context.GetInput("kerberostoken"));
      }
      string kerberosSpn = context.GetInput("kerberosspn");
      skip = StringUtil.IsNullOrEmpty(kerberosSpn);
      if (!skip) {
        connection.Translate("KerberosSPN=\"" + kerberosSpn + "\"");
      }

      string edition = context.GetInput("edition");
      bool useSso = StringUtil.ToBool(context.GetInput("usesso"), false);
      skip = StringUtil.IsNullOrEmpty(edition) || !edition.Equals("sharepointonline") && !edition.Equals("online");
      if (!skip) {
        skip = !useSso;
        if (!skip) {
          connection.Translate("SPOnlineSSO=true");
          connection.Translate("FollowRedirects=1");
        }
        connection.SetTimeout(7);
      }

      string cookies = context.GetInput("cookies");
      skip = StringUtil.IsNullOrEmpty(cookies);
      if (!skip) {
        skip = !cookies.Equals("*");
        if (!skip) {
          cookies = GetSiteCookies(context.GetInput("siteurl"));
        }
        // On-premise with SSO sends httpcookies; all other editions send SPOnlineSecurityCookies,
        // through Translate.
        skip = !StringUtil.EqualsIgnoreCase(edition, "sharepointonpremise") || !useSso;
        if (!skip) {
          connection.Translate("httpcookies=" + cookies);
        }
        else {
          connection.Translate("SPOnlineSecurityCookies=" + cookies);
        }
      }

      string firewallServer = context.GetInput("firewall_server");
      skip = StringUtil.IsNullOrEmpty(firewallServer);
      if (!skip) {
        connection.ResetState();
        connection.SetFilter(context.GetInput("firewall_server"));
        connection.SetOffset((int) global::RSSBus.RSBUtils.GetAsLong(context.GetInput("firewall_port")));
        connection.SetHeader(context.GetInput("firewall_user"));
        connection.SetSort(context.GetInput("firewall_password"));
        // The firewall type reaches SetPageSize as 1, 2 or 3. NONE and unknown values make no
        // call.
        string firewallType = GetInputOrDefault("firewall_type", context, "NONE").ToUpper();
        skip = !firewallType.Equals("TUNNEL");
        if (!skip) {
          connection.SetPageSize(1);
        }
        else {
          skip = !firewallType.Equals("SOCKS4");
          if (!skip) {
            connection.SetPageSize(2);
          }
          else {
            skip = !firewallType.Equals("SOCKS5");
            if (!skip) {
              connection.SetPageSize(3);
            }
          }
        }
      }

      string proxyServer = context.GetInput("proxy_server");
      skip = StringUtil.IsNullOrEmpty(proxyServer);
      if (!skip) {
        connection.ExecuteQuery();
        connection.SetName(context.GetInput("proxy_server"));
        connection.SetIndex((int) global::RSSBus.RSBUtils.GetAsLong(context.GetInput("proxy_port")));
        connection.SetAlias(context.GetInput("proxy_user"));
        connection.SetLabel(context.GetInput("proxy_password"));
        connection.SetCount(GetProxySslType(context));
        skip = StringUtil.IsNullOrEmpty(context.GetInput("proxy_exceptions"));
        if (!skip) {
          connection.Translate("ProxyExceptionsList=" + context.GetInput("proxy_exceptions"));
        }

        string proxyAuthScheme = "basic";
        skip = StringUtil.IsNullOrEmpty(context.GetInput("proxy_authscheme"));
        if (!skip) {
          proxyAuthScheme = context.GetInput("proxy_authscheme").ToLower();
        }
        // The proxy scheme codes reach SetMaxResults. The default "basic" gives 0.
        skip = !proxyAuthScheme.Equals("basic");
        if (!skip) {
          connection.SetMaxResults(0);
        }
        else {
          skip = !proxyAuthScheme.Equals("digest");
          if (!skip) {
            connection.SetMaxResults(1);
          }
          else {
            skip = !proxyAuthScheme.Equals("proprietary");
            if (!skip) {
              connection.SetMaxResults(2);
            }
            else {
              skip = !proxyAuthScheme.Equals("none");
              if (!skip) {
                connection.SetMaxResults(3);
              }
              else {
                skip = !proxyAuthScheme.Equals("ntlm");
                if (!skip) {
                  connection.SetMaxResults(4);
                }
                else {
                  skip = !proxyAuthScheme.Equals("negotiate");
                  if (!skip) {
                    connection.SetMaxResults(5);
                  }
                }
              }
            }
          }
        }
      }
      else {
        // Without a proxy server, a non-empty proxy_auto is parsed and passed to SetIncludeNulls.
        skip = StringUtil.IsNullOrEmpty(context.GetInput("proxy_auto"));
        if (!skip) {
          bool proxyAuto = StringUtil.ToBool(context.GetInput("proxy_auto"), false);
          connection.SetIncludeNulls(proxyAuto);
        }
      }

      skip = StringUtil.IsNullOrEmpty(context.GetInput("SSLClientCert"));
      if (!skip) {
        int certType = StringUtil.Tk(context.GetInput("SSLClientCertType"));
        string cert = context.GetInput("SSLClientCert");
        string certPassword =  StringUtil.IsNullOrEmpty(context.GetInput("SSLClientCertPassword")) ? "" : context.GetInput("SSLClientCertPassword");
        string certSubject =  StringUtil.IsNullOrEmpty(context.GetInput("SSLClientCertSubject")) ? "*" : context.GetInput("SSLClientCertSubject");
        skip = !(certType == -1);
        if (!skip) {
          throw new AzureConfigException("The SSLClientCertType value '" + context.GetInput("SSLClientCertType") + "' is invalid.");
        }
        connection.AddParameter(certType, cert, certPassword, certSubject);
      }

      skip = context.GetInputCount("internalconfig") <= 0;
      if (!skip) {
        int configCount = context.GetInputCount("internalconfig");
        for (int i = 0; i < configCount; i++) {
          connection.Translate(context.GetInput("internalconfig", i));
        }
      }
    }

    /// <summary>
    /// Matches the ConnectionProxy and StreamProxy method names but, like the ConnectionWrapper
    /// overload, skips UseInternalSecurityAPI. It adds nothing beyond the shared sequence.
    /// </summary>
    public static void ConfigureConnection(RSSBus.RSBContext context, ChannelProxy connection) {
      RequireInput("siteurl", context);
      connection.SetDescription(AppendSubsite(context.GetInput("siteurl"), context.GetInput(SubsiteSuffix)));
      connection.SetTimeoutSeconds((int) global::RSSBus.RSBUtils.GetAsLong(GetInputOrDefault("timeout", context, "60")));
      connection.SetHeader(context.GetInput("user"));
      connection.SetHeaderText(context.GetInput("password"));

      string ssoDomain = context.GetInput("ssodomain");
      bool skip = StringUtil.IsNullOrEmpty(ssoDomain);
      if (!skip) {
        connection.Query("SSODomain=" + ssoDomain);
      }

      int verbosity = StringUtil.ParseInt(context.GetInput("verbosity"), 0);
      try {
        connection.Query("LogLevel=" + MapLogLevel(verbosity));
      }
      catch (Exception) {
      }

      string recordToFile = context.GetInput("recordtofile");
      skip = StringUtil.IsNullOrEmpty(recordToFile);
      if (!skip) {
        connection.Query("RecordToFile=\"" + recordToFile + "\"");
      }

      connection.Query("UserAgent=EvdeFen Data Provider Engine - www.evdefen.com - Accepts: gzip");
      connection.Query("SSLIncludeCertChain=True");

      string authScheme = !StringUtil.IsNullOrEmpty(context.GetInput("authscheme")) ? context.GetInput("authscheme").ToLower() : "none";
      skip = !authScheme.Equals("basic");
      if (!skip) {
        connection.SetLevel(0);
      }
      else {
        skip = !authScheme.Equals("digest");
        if (!skip) {
          connection.SetLevel(1);
        }
        else {
          skip = !authScheme.Equals("proprietary");
          if (!skip) {
            connection.SetLevel(2);
          }
          else {
            skip = !authScheme.Equals("none");
            if (!skip) {
              connection.SetLevel(3);
            }
            else {
              skip = !authScheme.Equals("ntlm");
              if (!skip) {
                connection.SetLevel(4);
              }
              else {
                skip = !authScheme.Equals("negotiate");
                if (!skip) {
                  connection.SetLevel(5);
                  connection.Query("AllowNTLMFallback=True");
                  connection.Query("PreAuthenticate=True");
                  connection.Query("RetryErrorCodes=415");
                }
                else {
                  skip = !authScheme.Equals("forms");
                  if (!skip) {
                    connection.Query("FormBasedAuth=True");
                  }
                }
              }
            }
          }
        }
      }

      bool useSystemSspi = StringUtil.ToBool(context.GetInput("usesystemsspi"), false);
      skip = !useSystemSspi;
      if (!skip) {
        connection.Query("UseSystemSSPI=" + useSystemSspi);
      }

      bool useNtlmV2 = StringUtil.ToBool(context.GetInput("usentlmv2"), false);
      skip = !useNtlmV2;
      if (!skip) {
        connection.Query("UseNTLMV2=" + useNtlmV2);
      }

      skip = StringUtil.IsNullOrEmpty(context.GetInput("accesstoken"));
      if (!skip) {
        connection.Query("Authorization=" + context.GetInput("accesstoken"));
      }
      skip = StringUtil.IsNullOrEmpty(context.GetInput("kerberostoken"));
      if (!skip) {
        connection.Query("KerberosToken=" + context.GetInput("kerberostoken"));
      }
      string kerberosSpn = context.GetInput("kerberosspn");
      skip = StringUtil.IsNullOrEmpty(kerberosSpn);
      if (!skip) {
        connection.Query("KerberosSPN=\"" + kerberosSpn + "\"");
      }

      string edition = context.GetInput("edition");
      bool useSso = StringUtil.ToBool(context.GetInput("usesso"), false);
      // Case-sensitive online check, followed by SetLevel(7) after the scheme chain.
      skip = StringUtil.IsNullOrEmpty(edition) || !edition.Equals("sharepointonline") && !edition.Equals("online");
      if (!skip) {
        skip = !useSso;
        if (!skip) {
          connection.Query("SPOnlineSSO=true");
          connection.Query("FollowRedirects=1");
        }
        connection.SetLevel(7);
      }

      string cookies = context.GetInput("cookies");
      skip = StringUtil.IsNullOrEmpty(cookies);
      if (!skip) {
        skip = !cookies.Equals("*");
        if (!skip) {
          cookies = GetSiteCookies(context.GetInput("siteurl"));
        }
        // On-premise plus SSO sends httpcookies; otherwise SPOnlineSecurityCookies.
        skip = !StringUtil.EqualsIgnoreCase(edition, "sharepointonpremise") || !useSso;
        if (!skip) {
          connection.Query("httpcookies=" + cookies);
        }
        else {
          connection.Query("SPOnlineSecurityCookies=" + cookies);
        }
      }

      string firewallServer = context.GetInput("firewall_server");
      skip = StringUtil.IsNullOrEmpty(firewallServer);
      if (!skip) {
        connection.Reset();
        connection.SetTextSetting(context.GetInput("firewall_server"));
        connection.SetCodeSetting((int) global::RSSBus.RSBUtils.GetAsLong(context.GetInput("firewall_port")));
        connection.SetValueSetting(context.GetInput("firewall_user"));
        connection.SetNameSetting(context.GetInput("firewall_password"));
        string firewallType = GetInputOrDefault("firewall_type", context, "NONE").ToUpper();
        skip = !firewallType.Equals("TUNNEL");
        if (!skip) {
          connection.SetIntSetting(1);
        }
        else {
          skip = !firewallType.Equals("SOCKS4");
          if (!skip) {
            connection.SetIntSetting(2);
          }
          else {
            skip = !firewallType.Equals("SOCKS5");
            if (!skip) {
              connection.SetIntSetting(3);
            }
          }
        }
      }

      string proxyServer = context.GetInput("proxy_server");
      skip = StringUtil.IsNullOrEmpty(proxyServer);
      if (!skip) {
        connection.Submit();
        connection.SetPropertyValue(context.GetInput("proxy_server"));
        connection.SetPropertyCode((int) global::RSSBus.RSBUtils.GetAsLong(context.GetInput("proxy_port")));
        connection.SetPropertyTag(context.GetInput("proxy_user"));
        connection.SetPropertyName(context.GetInput("proxy_password"));
        connection.SetPropertyRank(GetProxySslType(context));
        skip = StringUtil.IsNullOrEmpty(context.GetInput("proxy_exceptions"));
        if (!skip) {
          connection.Query("ProxyExceptionsList=" + context.GetInput("proxy_exceptions"));
        }

        string proxyAuthScheme = "basic";
        skip = StringUtil.IsNullOrEmpty(context.GetInput("proxy_authscheme"));
        if (!skip) {
          proxyAuthScheme = context.GetInput("proxy_authscheme").ToLower();
        }
        skip = !proxyAuthScheme.Equals("basic");
        if (!skip) {
          connection.SetPropertyInt(0);
        }
        else {
          skip = !proxyAuthScheme.Equals("digest");
          if (!skip) {
            connection.SetPropertyInt(1);
          }
          else {
            skip = !proxyAuthScheme.Equals("proprietary");
            if (!skip) {
              connection.SetPropertyInt(2);
            }
            else {
              skip = !proxyAuthScheme.Equals("none");
              if (!skip) {
                connection.SetPropertyInt(3);
              }
              else {
                skip = !proxyAuthScheme.Equals("ntlm");
                if (!skip) {
                  connection.SetPropertyInt(4);
                }
                else {
                  skip = !proxyAuthScheme.Equals("negotiate");
                  if (!skip) {
                    connection.SetPropertyInt(5);
                  }
                }
              }
            }
          }
        }
      }
      else {
        skip = StringUtil.IsNullOrEmpty(context.GetInput("proxy_auto"));
        if (!skip) {
          bool proxyAuto = StringUtil.ToBool(context.GetInput("proxy_auto"), false);
          connection.SetPropertyFlag(proxyAuto);
        }
      }

      skip = StringUtil.IsNullOrEmpty(context.GetInput("SSLClientCert"));
      if (!skip) {
        int certType = StringUtil.Tk(context.GetInput("SSLClientCertType"));
        string cert = context.GetInput("SSLClientCert");
        string certPassword =  StringUtil.IsNullOrEmpty(context.GetInput("SSLClientCertPassword")) ? "" : context.GetInput("SSLClientCertPassword");
        string certSubject =  StringUtil.IsNullOrEmpty(context.GetInput("SSLClientCertSubject")) ? "*" : context.GetInput("SSLClientCertSubject");
        skip = !(certType == -1);
        if (!skip) {
          throw new AzureConfigException("The SSLClientCertType value '" + context.GetInput("SSLClientCertType") + "' is invalid.");
        }
        connection.AddEntry(certType, cert, certPassword, certSubject);
      }

      skip = context.GetInputCount("internalconfig") <= 0;
      if (!skip) {
        int configCount = context.GetInputCount("internalconfig");
        for (int i = 0; i < configCount; i++) {
          connection.Query(context.GetInput("internalconfig", i));
        }
      }
    }

    /// <summary>
    /// Writes diagnostics for a ConnectionProxy only when the logfile input is set; all errors are
    /// swallowed so logging cannot fail the caller. Level 5 is the code ConfigureConnection passes
    /// for negotiate, so the Kerberos log is read only in that case. The NTLM user line needs level
    /// 4 or 5 and a non-empty CurrentNTLMUser. The recorded traffic is logged whenever
    /// RecordToString is non-empty.
    /// </summary>
    public static void LogConnectionDetails(RSSBus.RSBContext context, ConnectionProxy connection) {
      try {
        string logFile = context.GetInput("logfile");
        bool skip = StringUtil.IsNullOrEmpty(logFile);
        if (!skip) {
          string connectionId = context.GetInput("ConnectionId");
          // Compares against 5, the code SetLevel receives for negotiate; an online edition leaves
          // 7 and skips this line.
          skip = !(connection.GetLevel() == 5);
          if (!skip) {
            LogManager.h(logFile).D(3, "[Connection: {0}]\t{1}", connectionId, "\r\nKerberosLog:" + connection.Query("KerberosLog"));
          }
          // Codes 4 (ntlm) and 5 (negotiate) qualify. An empty CurrentNTLMUser skips the line even
          // for those codes.
          skip = connection.GetLevel() != 4 && connection.GetLevel() != 5 || StringUtil.IsNullOrEmpty(connection.Query("CurrentNTLMUser"));
          if (!skip) {
            LogManager.h(logFile).O(3, "NTLM Current User:" + connection.Query("CurrentNTLMUser"));
          }
          // Read for every scheme; only a non-empty result produces a log line.
          string record = connection.Query("RecordToString");
          skip = StringUtil.IsNullOrEmpty(record);
          if (!skip) {
            LogManager.h(logFile).D(2, "[Connection: {0}]\t{1}", connectionId, StringUtil.Tw(record + "\r\n"));
          }
        }
      }
      catch (Exception) {
      }
    }

    /// <summary>
    /// Same three diagnostics for SessionProxy, gated on the same logfile input, level codes and
    /// non-empty values, with every failure absorbed.
    /// </summary>
    public static void LogConnectionDetails(RSSBus.RSBContext context, SessionProxy connection) {
      try {
        string logFile = context.GetInput("logfile");
        bool skip = StringUtil.IsNullOrEmpty(logFile);
        if (!skip) {
          string connectionId = context.GetInput("ConnectionId");
          skip = !(connection.GetLevel() == 5);
          if (!skip) {
            LogManager.h(logFile).D(3, "[Connection: {0}]\t{1}", connectionId, "\r\nKerberosLog:" + connection.Query("KerberosLog"));
          }
          skip = connection.GetLevel() != 4 && connection.GetLevel() != 5 || StringUtil.IsNullOrEmpty(connection.Query("CurrentNTLMUser"));
          if (!skip) {
            LogManager.h(logFile).D(3, "[Connection: {0}]\t{1}", "NTLM Current User:" + connection.Query("CurrentNTLMUser"));
          }
          string record = connection.Query("RecordToString");
          skip = StringUtil.IsNullOrEmpty(record);
          if (!skip) {
            LogManager.h(logFile).D(2, "[Connection: {0}]\t{1}", connectionId, StringUtil.Tw(record + "\r\n"));
          }
        }
      }
      catch (Exception) {
      }
    }

    /// <summary>
    /// Same diagnostics for DocumentClient, where U() supplies the code compared with 4 and 5 and
    /// Yp supplies the queried values.
    /// </summary>
    public static void LogConnectionDetails(RSSBus.RSBContext context, DocumentClient connection) {
      try {
        string logFile = context.GetInput("logfile");
        bool skip = StringUtil.IsNullOrEmpty(logFile);
        if (!skip) {
          string connectionId = context.GetInput("ConnectionId");
          skip = !(connection.U() == 5);
          if (!skip) {
            LogManager.h(logFile).D(3, "[Connection: {0}]\t{1}", connectionId, "\r\nKerberosLog:" + connection.Yp("KerberosLog"));
          }
          skip = connection.U() != 4 && connection.U() != 5 || StringUtil.IsNullOrEmpty(connection.Yp("CurrentNTLMUser"));
          if (!skip) {
            LogManager.h(logFile).D(3, "[Connection: {0}]\t{1}", "NTLM Current User:" + connection.Yp("CurrentNTLMUser"));
          }
          string record = connection.Yp("RecordToString");
          skip = StringUtil.IsNullOrEmpty(record);
          if (!skip) {
            LogManager.h(logFile).D(2, "[Connection: {0}]\t{1}", connectionId, StringUtil.Tw(record + "\r\n"));
          }
        }
      }
      catch (Exception) {
      }
    }

    /// <summary>
    /// Same diagnostics for StreamProxy; the level checks use the codes its ConfigureConnection
    /// overload passes to SetLevel.
    /// </summary>
    public static void LogConnectionDetails(RSSBus.RSBContext context, StreamProxy connection) {
      try {
        string logFile = context.GetInput("logfile");
        bool skip = StringUtil.IsNullOrEmpty(logFile);
        if (!skip) {
          string connectionId = context.GetInput("ConnectionId");
          skip = !(connection.GetLevel() == 5);
          if (!skip) {
            LogManager.h(logFile).D(3, "[Connection: {0}]\t{1}", connectionId, "\r\nKerberosLog:" + connection.Query("KerberosLog"));
          }
          skip = connection.GetLevel() != 4 && connection.GetLevel() != 5 || StringUtil.IsNullOrEmpty(connection.Query("CurrentNTLMUser"));
          if (!skip) {
            LogManager.h(logFile).D(3, "[Connection: {0}]\t{1}", "NTLM Current User:" + connection.Query("CurrentNTLMUser"));
          }
          string record = connection.Query("RecordToString");
          skip = StringUtil.IsNullOrEmpty(record);
          if (!skip) {
            LogManager.h(logFile).D(2, "[Connection: {0}]\t{1}", connectionId, StringUtil.Tw(record + "\r\n"));
          }
        }
      }
      catch (Exception) {
      }
    }

    /// <summary>
    /// Same diagnostics for ChannelProxy, with the same level gates and a swallowed catch.
    /// </summary>
    public static void LogConnectionDetails(RSSBus.RSBContext context, ChannelProxy connection) {
      try {
        string logFile = context.GetInput("logfile");
        bool skip = StringUtil.IsNullOrEmpty(logFile);
        if (!skip) {
          string connectionId = context.GetInput("ConnectionId");
          skip = !(connection.GetLevel() == 5);
          if (!skip) {
            LogManager.h(logFile).D(3, "[Connection: {0}]\t{1}", connectionId, "\r\nKerberosLog:" + connection.Query("KerberosLog"));
          }
          skip = connection.GetLevel() != 4 && connection.GetLevel() != 5 || StringUtil.IsNullOrEmpty(connection.Query("CurrentNTLMUser"));
          if (!skip) {
            LogManager.h(logFile).D(3, "[Connection: {0}]\t{1}", "NTLM Current User:" + connection.Query("CurrentNTLMUser"));
          }
          string record = connection.Query("RecordToString");
          skip = StringUtil.IsNullOrEmpty(record);
          if (!skip) {
            LogManager.h(logFile).D(2, "[Connection: {0}]\t{1}", connectionId, StringUtil.Tw(record + "\r\n"));
          }
        }
      }
      catch (Exception) {
      }
    }

    /// <summary>
    /// Logs only the exception's Message, tagged with the ConnectionId input. Nothing is written
    /// when logfile is empty, and a failure while logging is ignored.
    /// </summary>
    public static void LogException(RSSBus.RSBContext context, Exception error) {
      try {
        string logFile = context.GetInput("logfile");
        bool skip = StringUtil.IsNullOrEmpty(logFile);
        if (!skip) {
          string connectionId = context.GetInput("ConnectionId");
          LogManager.h(logFile).D(3, "[Connection: {0}]\t{1}", connectionId, "\r\nError returned:" + error.Message);
        }
      }
      catch (Exception) {
      }
    }

    /// <summary>
    /// Same diagnostics for ConnectionWrapper, where GetStatus supplies the code checked against 4
    /// and 5 and Translate supplies the queried values.
    /// </summary>
    public static void LogConnectionDetails(RSSBus.RSBContext context, ConnectionWrapper connection) {
      try {
        string logFile = context.GetInput("logfile");
        bool skip = StringUtil.IsNullOrEmpty(logFile);
        if (!skip) {
          string connectionId = context.GetInput("ConnectionId");
          skip = !(connection.GetStatus() == 5);
          if (!skip) {
            LogManager.h(logFile).D(3, "[Connection: {0}]\t{1}", connectionId, "\r\nKerberosLog:" + connection.Translate("KerberosLog"));
          }
          skip = connection.GetStatus() != 4 && connection.GetStatus() != 5 || StringUtil.IsNullOrEmpty(connection.Translate("CurrentNTLMUser"));
          if (!skip) {
            LogManager.h(logFile).D(3, "[Connection: {0}]\t{1}", "NTLM Current User:" + connection.Translate("CurrentNTLMUser"));
          }
          string record = connection.Translate("RecordToString");
          skip = StringUtil.IsNullOrEmpty(record);
          if (!skip) {
            LogManager.h(logFile).D(2, "[Connection: {0}]\t{1}", connectionId, StringUtil.Tw(record + "\r\n"));
          }
        }
      }
      catch (Exception) {
      }
    }

    /// <summary>
    /// Writes the connection diagnostics first and the error line second, so in the log file the
    /// recorded traffic comes before the error message. Neither call throws.
    /// </summary>
    public static void LogConnectionFailure(RSSBus.RSBContext context, ConnectionProxy connection, Exception error) {
      LogConnectionDetails(context, connection);
      LogException(context, error);
    }

    /// <summary>
    /// Same two-step logging for SessionProxy.
    /// </summary>
    public static void LogConnectionFailure(RSSBus.RSBContext context, SessionProxy connection, Exception error) {
      LogConnectionDetails(context, connection);
      LogException(context, error);
    }

    /// <summary>
    /// Same two-step logging for DocumentClient.
    /// </summary>
    public static void LogConnectionFailure(RSSBus.RSBContext context, DocumentClient connection, Exception error) {
      LogConnectionDetails(context, connection);
      LogException(context, error);
    }

    /// <summary>
    /// Same two-step logging for StreamProxy.
    /// </summary>
    public static void LogConnectionFailure(RSSBus.RSBContext context, StreamProxy connection, Exception error) {
      LogConnectionDetails(context, connection);
      LogException(context, error);
    }

    /// <summary>
    /// Same two-step logging for ConnectionWrapper.
    /// </summary>
    public static void LogConnectionFailure(RSSBus.RSBContext context, ConnectionWrapper connection, Exception error) {
      LogConnectionDetails(context, connection);
      LogException(context, error);
    }

    /// <summary>
    /// Same two-step logging for ChannelProxy.
    /// </summary>
    public static void LogConnectionFailure(RSSBus.RSBContext context, ChannelProxy connection, Exception error) {
      LogConnectionDetails(context, connection);
      LogException(context, error);
    }

    /// <summary>
    /// Null or empty text is returned unchanged. Otherwise a compact value is first rebuilt with
    /// dashes, then converted from DateTimeFormat to UsDateTimeFormat. If that conversion throws,
    /// the text is returned as it stands at that point, so a reshaped value comes back with its
    /// dashes.
    /// </summary>
    public static string NormalizeDateText(string text) {
      string result;
      bool hasValue = !StringUtil.IsNullOrEmpty(text);
      if (!hasValue) {
        result = text;
      }
      else {
        // Reshaping happens only when the text has no '-' and is longer than 8 characters. The
        // result joins F over offsets 0–4, 4–6 and 6–8 with dashes, then appends P from offset 8.
        // An 8-character text is left as is.
        hasValue = text.IndexOf("-") >= 0 || !(text.Length > 8);
        if (!hasValue) {
          text = StringSlicer.F(text, 0, 4) + "-" + StringSlicer.F(text, 4, 6) + "-" + StringSlicer.F(text, 6, 8) + StringSlicer.P(text, 8);
        }
        try {
          result = DateTimeValue.s(text, DateTimeFormat).xR(UsDateTimeFormat);
        }
        catch (Exception) {
          result = text;
        }
      }
      return result;
    }

    /// <summary>
    /// Converts text through DateTimeValue's w, u and xR calls, ending in IsoDateFormat. There is
    /// no catch, so a failure propagates to callers such as FormatFieldValue.
    /// </summary>
    public static string ToIsoDateTime(string text) {
      return DateTimeValue.w(text, false, true).u().xR(IsoDateFormat);
    }

    public static string AttributeXPath(string name) {
      return "./@" + name;
    }

    /// <summary>
    /// Builds the template map on first use and stores it in listTemplates, so every later call
    /// returns the same instance without rebuilding it. Each entry pairs a template name with its
    /// numeric id as a string.
    /// </summary>
    private static HeaderMap GetListTemplates() {
      HeaderMap result;
      bool created = !(listTemplates == null);
      if (!created) {
        listTemplates = new HeaderMap();
        listTemplates.D("GenericList", "100");
        listTemplates.D("DocumentLibrary", "101");
        listTemplates.D("Survey", "102");
        listTemplates.D("Links", "103");
        listTemplates.D("Announcements", "104");
        listTemplates.D("Contacts", "105");
        listTemplates.D("Events", "106");
        listTemplates.D("Tasks", "107");
        listTemplates.D("DiscussionBoard", "108");
        listTemplates.D("PictureLibrary", "109");
        listTemplates.D("DataSources", "110");
        listTemplates.D("WebTemplateCatalog", "111");
        listTemplates.D("UserInformation", "112");
        listTemplates.D("WebPartCatalog", "113");
        listTemplates.D("ListTemplateCatalog", "114");
        listTemplates.D("XMLForm", "115");
        listTemplates.D("MasterPageCatalog", "116");
        listTemplates.D("NoCodeWorkflows", "117");
        listTemplates.D("WorkflowProcess", "118");
        listTemplates.D("WebPageLibrary", "119");
        listTemplates.D("CustomGrid", "120");
        listTemplates.D("DataConnectionLibrary", "130");
        listTemplates.D("WorkflowHistory", "140");
        listTemplates.D("GanttTasks", "150");
        listTemplates.D("Meetings", "200");
        listTemplates.D("Agenda", "201");
        listTemplates.D("MeetingUser", "202");
        listTemplates.D("Decision", "204");
        listTemplates.D("MeetingObjective", "207");
        listTemplates.D("TextBox", "210");
        listTemplates.D("ThingsToBring", "211");
        listTemplates.D("HomePageLibrary", "212");
        listTemplates.D("Posts", "301");
        listTemplates.D("Comments", "302");
        listTemplates.D("Categories", "303");
        listTemplates.D("ExternalList", "600");
        listTemplates.D("IssueTracking", "1100");
        listTemplates.D("AdminTasks", "1200");
      }
      result = listTemplates;
      return result;
    }

    /// <summary>
    /// Returns the id string stored under templateName. When ContainsKey reports no such key, null
    /// is returned, so callers must handle null for unknown names.
    /// </summary>
    public static string GetListTemplateId(string templateName) {
      HeaderMap templates = GetListTemplates();
      string result;
      bool missing = !templates.ContainsKey(templateName);
      if (!missing) {
        result = (string) templates.w(templateName);
      }
      else {
        result = null;
      }
      return result;
    }

    /// <summary>
    /// Reverse lookup by linear scan: it walks the keys from the map's KeyEnumerator and returns
    /// the first key whose stored id equals templateId, ignoring case. For "101" this gives the
    /// name registered with 101. An empty or null id is returned unchanged, and an unmatched id
    /// yields null.
    /// </summary>
    public static string GetListTemplateName(string templateId) {
      HeaderMap templates;
      KeyEnumerator keys;
      string key, result;
      bool hasValue = !StringUtil.IsNullOrEmpty(templateId);
      if (!hasValue) {
        result = templateId;
      }
      else {
        templates = GetListTemplates();
        keys = templates.s();
        result = null;
        while (keys.mi()) {
          key = (string) keys.mB();
          // Both sides are lower-cased before comparing, so the match ignores case for ids that
          // contain letters.
          if (((string) templates.w(key)).ToLower().Equals(templateId.ToLower())) {
            result = key;
            break;
          }
        }
      }
      return result;
    }

    /// <summary>
    /// Runs a MetaInfoReader over source and returns its item. A reader error is only logged
    /// through LogException and does not stop the method, so the caller still gets whatever GetItem
    /// holds.
    /// </summary>
    public static global::RSSBus.RSBItem FetchItem(RSSBus.RSBContext context, string source) {
      MetaInfoReader reader = new MetaInfoReader();
      reader.Start(source);
      RSSBus.RSBItem item;
      bool noError = reader.GetError() == null;
      if (!noError) {
        LogException(context, reader.GetError());
      }
      item = reader.GetItem();
      return item;
    }

    /// <summary>
    /// Splits a resource reference into site URL, library and path. An empty path keeps the
    /// location built from the three arguments. An absolute http or https path is cut at the
    /// library name. A relative path with a multi-segment library moves the leading segments into
    /// the site URL. Every other case returns the constructor-built location unchanged.
    /// </summary>
    public static DocumentLocation ResolveResourceLocation(string siteUrl, string library, string path) {
      DocumentLocation location = new DocumentLocation(siteUrl, library, path);
      string fullUrl, upperUrl;
      string[] parts;
      int count, i;
      DocumentLocation result;
      bool flag = !StringUtil.IsNullOrEmpty(path);
      if (!flag) {
        result = location;
      }
      else {
        flag = !path.ToLower().StartsWith("http://") && !path.ToLower().StartsWith("https://");
        if (!flag) {
          fullUrl = StringUtil.xs(path);
          // Upper-cases both the URL and the library so the library is found regardless of case,
          // while the slices are taken from fullUrl and keep its original case.
          upperUrl = fullUrl.ToUpper();
          location = new DocumentLocation();
          // The path starts one character past the end of the library match, skipping the
          // separator. If "Docs" is found at index 12, the path begins at index 17, and SiteUrl
          // below covers offsets 0 to 12.
          location.Path = StringSlicer.P(fullUrl, upperUrl.IndexOf(library.ToUpper()) + library.Length + 1);
          location.SiteUrl = StringSlicer.F(fullUrl, 0, upperUrl.IndexOf(library.ToUpper()));
          location.Library = library;
        }
        else {
          // Only a library containing '/' is restructured; a plain library name keeps the
          // constructor-built location.
          flag = !library.Contains("/");
          if (!flag) {
            parts = StringUtil.Split(library, "/");
            flag = parts == null || !(parts.Length > 0);
            if (!flag) {
              count = parts.Length;
              location = new DocumentLocation();
              location.SiteUrl = siteUrl;
              // A slash is appended to the site URL when it lacks one, so the segments below join
              // cleanly.
              flag = location.SiteUrl.EndsWith("/");
              if (!flag) {
                location.SiteUrl += "/";
              }
              for (i = 0; i < count - 1; i++) {
                location.SiteUrl = location.SiteUrl + parts[i] + "/";
              }
              location.Library = parts[count - 1];
              location.Path = path;
            }
          }
        }
        result = location;
      }
      return result;
    }

    /// <summary>
    /// Compresses verbosity into levels 0–3. Any value of 1 or less (including 0 and negatives)
    /// gives 0, 2 gives 1, 3 gives 2, and anything above 3 gives 3; for example, 5 maps to 3.
    /// </summary>
    public static int MapLogLevel(int verbosity) {
      int level;
      bool flag = verbosity > 1;
      if (!flag) {
        level = 0;
      }
      else {
        flag = !(verbosity == 2);
        if (!flag) {
          level = 1;
        }
        else {
          flag = !(verbosity == 3);
          if (!flag) {
            level = 2;
          }
          else {
            level = 3;
          }
        }
      }
      return level;
    }

    /// <summary>
    /// Prepares a field value for sending according to a numeric type code. A non-empty value is
    /// first passed through Bo, and null or empty becomes "". Type code 6 with a non-empty value is
    /// converted by ToIsoDateTime, and code 3 becomes "1" or "0". Other codes return the text
    /// unchanged.
    /// </summary>
    public static string FormatFieldValue(string value, string type) {
      string text = value;
      text = !StringUtil.IsNullOrEmpty(text) ? StringUtil.Bo(text) : "";
      // ParseInt falls back to 16 for an empty or non-numeric type, which matches neither branch
      // below, so the text is returned unchanged.
      int typeCode = StringUtil.ParseInt(type, 16);
      string result;
      // An empty value with code 6 is skipped here but still reaches the code-3 test, which fails,
      // so "" is returned.
      bool flag = typeCode != 6 || StringUtil.IsNullOrEmpty(text);
      if (!flag) {
        text = ToIsoDateTime(text);
      }
      else {
        flag = !(typeCode == 3);
        if (!flag) {
          // ToBool falls back to false, so an unparseable value for type 3 becomes "0".
          text = StringUtil.ToBool(text, false) ? "1" : "0";
        }
      }
      result = text;
      return result;
    }

    /// <summary>
    /// Converts a failure into an exception to throw, unless the message text is empty or contains
    /// one of three listed codes. In those cases the method returns normally and the caller
    /// continues. Otherwise it always throws, either a RetryRule when the message contains a code
    /// from the PlatformErrors input or an AzureConfigException wrapping the original error.
    /// </summary>
    public static void ThrowMappedError(RSSBus.RSBContext context, Exception error) {
      string message = StringUtil.YQ(StringUtil.Td(error));
      // The message is tested with ordinal Contains, so only an exact, case-sensitive occurrence
      // of a listed code suppresses the throw.
      bool flag = !StringUtil.IsNullOrEmpty(message) && !message.Contains("0x82000006") && !message.Contains("0x80070002") && !message.Contains("0x80131600");
      if (!flag) {
      }
      else {
        string platformErrors = StringUtil.YQ(context.GetInput("PlatformErrors"));
        string[] errorCodes = null;
        flag = StringUtil.IsNullOrEmpty(platformErrors);
        if (!flag) {
          // The PlatformErrors input is split by JU only when non-empty. With no input, errorCodes
          // stays null and the wrapped exception is thrown.
          errorCodes = StringUtil.JU(platformErrors, true);
        }
        global::RSSBus.RSBException mapped = null;
        flag = errorCodes == null;
        if (!flag) {
          string[] codes = errorCodes;
          int i = 0;
          for (;;) {
            if (i >= codes.Length) {
              break;
            }
            string code = codes[i];
            // The first PlatformErrors code found inside the message wins; the loop stops there
            // and keeps the message text for the retry exception.
            flag = !message.Contains(code);
            if (!flag) {
              mapped = new RetryRule("SharePointException", message);
              break;
            }
            i++;
          }
        }
        // When no code matched, the original exception is wrapped rather than replaced, so its
        // details travel with the thrown error.
        flag = mapped != null;
        if (!flag) {
          mapped = new AzureConfigException(error);
        }
        throw mapped;
      }
    }

    /// <summary>
    /// A null or empty site URL yields "" without calling CookieReader. That empty string is then
    /// sent as the cookie value by the caller.
    /// </summary>
    private static string GetSiteCookies(string siteUrl) {
      string cookies;
      bool hasUrl = !StringUtil.IsNullOrEmpty(siteUrl);
      if (!hasUrl) {
        cookies = "";
      }
      else {
        cookies = CookieReader.GetCookies(siteUrl);
      }
      return cookies;
    }

    /// <summary>
    /// Appends the subsite with exactly one separating slash: "…/site" + "team" gives
    /// "…/site/team", and "…/site/" + "team" gives "…/site/team". An empty subsite leaves the URL
    /// as it is.
    /// </summary>
    private static string AppendSubsite(string siteUrl, string subsite) {
      string result;
      bool empty = StringUtil.IsNullOrEmpty(subsite);
      if (!empty) {
        siteUrl += siteUrl.EndsWith("/") ? subsite : "/" + subsite;
      }
      result = siteUrl;
      return result;
    }

    /// <summary>
    /// Reads the first proxy_ssltype value and maps it case-insensitively: auto 0, always 1, never
    /// 2, tunnel 3. Empty or unknown values fall back to 0, the same code as auto.
    /// </summary>
    private static int GetProxySslType(RSSBus.RSBContext context) {
      string sslType = context.GetInput("proxy_ssltype", 0);
      int result;
      bool flag = !StringUtil.EqualsIgnoreCase(sslType, "auto");
      if (!flag) {
        result = 0;
      }
      else {
        flag = !StringUtil.EqualsIgnoreCase(sslType, "always");
        if (!flag) {
          result = 1;
        }
        else {
          flag = !StringUtil.EqualsIgnoreCase(sslType, "never");
          if (!flag) {
            result = 2;
          }
          else {
            flag = !StringUtil.EqualsIgnoreCase(sslType, "tunnel");
            if (!flag) {
              result = 3;
            }
            else {
              result = 0;
            }
          }
        }
      }
      return result;
    }

    /// <summary>
    /// Maps a loose type name, ignoring case, to a SharePoint field type name. "string" and
    /// "varchar" become Text, "decimal", "double" and "float" become Number, "datetime" becomes
    /// DateTime, and "url" becomes URL. Anything else goes through CapitalizeFirstLetter, so
    /// "boolean" comes back reshaped rather than rejected.
    /// </summary>
    public static string MapFieldType(string type) {
      string result;
      bool flag = !StringUtil.EqualsIgnoreCase("string", type) && !StringUtil.EqualsIgnoreCase("varchar", type);
      if (!flag) {
        result = "Text";
      }
      else {
        flag = !StringUtil.EqualsIgnoreCase("decimal", type) && !StringUtil.EqualsIgnoreCase("double", type) && !StringUtil.EqualsIgnoreCase("float", type);
        if (!flag) {
          result = "Number";
        }
        else {
          flag = !StringUtil.EqualsIgnoreCase("datetime", type);
          if (!flag) {
            result = "DateTime";
          }
          else {
            flag = !StringUtil.EqualsIgnoreCase("url", type);
            if (!flag) {
              result = "URL";
            }
            else {
              result = CapitalizeFirstLetter(type);
            }
          }
        }
      }
      return result;
    }

    /// <summary>
    /// Null or empty text is returned unchanged. Otherwise the first character goes through YJ and
    /// the remainder, if any, through YQ, and the two are joined. A one-character input yields only
    /// the first part.
    /// </summary>
    public static string CapitalizeFirstLetter(string text) {
      string first, rest, result;
      bool hasValue = !StringUtil.IsNullOrEmpty(text);
      if (!hasValue) {
        result = text;
      }
      else {
        first = StringUtil.YJ(StringSlicer.F(text, 0, 1));
        rest = "";
        hasValue = text.Length <= 1;
        if (!hasValue) {
          rest = StringUtil.YQ(StringSlicer.P(text, 1));
        }
        result = first + rest;
      }
      return result;
    }

    /// <summary>
    /// Throws a SharePointException-named error when the input is missing or present but empty. For
    /// siteurl the message reads "The input, 'siteurl' must be specified."
    /// </summary>
    public static void RequireInput(string name, RSSBus.RSBContext context) {
      bool present = !StringUtil.IsNullOrEmpty(context.GetInput(name));
      if (!present) {
        throw MessageCatalog.CreateException("SharePointException", "The input, '{0}' must be specified.", name);
      }
    }

    /// <summary>
    /// Checks only that the input occurs at least once, so an input given with an empty value
    /// passes here, unlike RequireInput.
    /// </summary>
    public static void RequireInputPresent(string name, RSSBus.RSBContext context) {
      bool present = !(context.GetInputCount(name) == 0);
      if (!present) {
        throw MessageCatalog.CreateException("SharePointException", "The input, '{0}' must be specified.", name);
      }
    }

    /// <summary>
    /// Returns defaultValue when the input is null or empty; for example, an empty timeout gives
    /// "60" in ConfigureConnection.
    /// </summary>
    public static string GetInputOrDefault(string name, RSSBus.RSBContext context, string defaultValue) {
      string value = context.GetInput(name);
      string result;
      bool present = !StringUtil.IsNullOrEmpty(value);
      if (!present) {
        value = defaultValue;
      }
      result = value;
      return result;
    }

    public static string ProviderPrefix = "sps";
    /// <summary>
    /// Input declaration markup for logfile and verbosity. It is appended at the end of
    /// AllInputDefinitions.
    /// </summary>
    public static string LogInputDefinitions = "<input name=logfile      desc='Specifies a file where the request and response XML is logged.'/><input name=verbosity    desc='An integer describing the level of logging detail to use.'/>";
    /// <summary>
    /// Declares the site and credential inputs. siteurl is marked required, which matches the
    /// RequireInput("siteurl") check at the start of every ConfigureConnection overload.
    /// </summary>
    public static string ConnectionInputDefinitions = "<input name=siteurl         desc='The URL to use for connecting to the SharePoint server.' required=true source='sharepoint_url' /><input name=stsurl         desc='The STS URL to use for connecting to the SharePoint server.' source='sharepoint_stsurl' /><input name=ssodomain      desc='Office 365 domain for OneLogin'/><input name=user           desc='The user to use for authenticating to the SharePoint server.' required=false source='sharepoint_user' /><input name=password       desc='The password to use for authenticating to the SharePoint server.' required=false source='sharepoint_password' />";
    /// <summary>
    /// Combines the connection inputs, the edition, auth, firewall and proxy inputs read by
    /// ConfigureConnection, and the log inputs, in that order, into one markup string built once
    /// when the class initialises.
    /// </summary>
    public static string AllInputDefinitions = ConnectionInputDefinitions + "<input name=edition        desc='The edition of sharepoint being used. Enter either SharePoint Online or SharePoint OnPremise.' /><input name=cookies        desc='The cookies to use for authenticating to the online SharePoint server.' /><input name=authscheme\t\t  desc='The scheme to use when authenticating to the SharePoint server.' values='BASIC,DIGEST,FORMS,NONE,NTLM,NEGOTIATE,PROPRIETARY' default='NTLM' /><input name=kerberosspn    desc='The Service Principal Name for the Kerberos Domain Controller.' /><input name=usesso         desc='Whether or not to use Single Sign-On to authenticate to SharePoint.' /><input name='kerberoskdc'       desc='The KDC setting of Kerberos, available when authscheme is Negotiate. '/><input name='kerberosrealm'     desc='The Realm setting of Kerberos, available when authscheme is Negotiate. '/><input name='firewall_server'   desc='The IP address or host name of the firewall.' source='firewall_host' /><input name='firewall_port'     desc='The port number of the firewall.' source='firewall_port' /><input name='firewall_user'     desc='The user Id used to authenticate with the firewall.' source='firewall_user' /><input name='firewall_password' desc='The password used to authenticate with the firewall.' source='firewall_password' /><input name='firewall_type'     desc='The type of the firewall.' values='NONE,TUNNEL,SOCKS4,SOCKS5' source='firewall_type' default='NONE'/><input name='proxy_server'      desc='The IP address or host name of the proxy server used for the request.' source='proxy_server' /><input name='proxy_auto'        desc='Whether or not the proxy should be detected from Windows system settings. This takes precedence over other proxy settings and is not available in Java.' source='proxy_auto' value='TRUE,FALSE' default='FALSE' /><input name='proxy_port'        desc='The port number of the proxy server.' source='proxy_port' /><input name='proxy_user'        desc='The user Id used to authenticate with the proxy server.' source='proxy_user' /><input name='proxy_password'    desc='The password used to authenticate with the proxy server.' source='proxy_password' /><input name='proxy_authscheme'  desc='The authentication scheme of the proxy server.'  values='BASIC,DIGEST,PROPRIETARY,NONE,NTLM,NEGOTIATE' def='BASIC' /><input name='proxy_authtoken'   desc='The proxy authentication token.' /><input name='proxy_ssltype'     desc='The SSL type of the proxy server.'  values='AUTO, ALWAYS, NEVER, TUNNEL' def='AUTO'/>" + LogInputDefinitions;
    public static string LibraryInputDefinition = "<input name=library      desc='The name of the library on the SharePoint server.' required=true source='sharepoint_library' />";
    public static string ListInputDefinition = "<input name=list             desc='The name of the list on the SharePoint server.' required=true source='sharepoint_list' />";
    public static string ListOrIdInputDefinition = "<input name=list      desc='The name or ID of the list on the SharePoint server.' required=true source='sharepoint_list' />";
    public static string OperationsPrefix = "spsops";
    /// <summary>
    /// Output format used by ToIsoDateTime.
    /// </summary>
    public static string IsoDateFormat = "yyyy-MM-dd'T'HH:mm:ssZ";
    /// <summary>
    /// Input format NormalizeDateText expects after inserting dashes into compact values.
    /// </summary>
    public static string DateTimeFormat = "yyyy-MM-dd HH:mm:ss";
    /// <summary>
    /// Output format NormalizeDateText produces when conversion succeeds.
    /// </summary>
    public static string UsDateTimeFormat = "M/d/yyyy h:mm:ss tt";
    public static string ItemTitleField = "_item_title_";
    public static string ItemDescriptionField = "_item_desc_";
    /// <summary>
    /// Used as an input name, not a literal suffix. ConfigureConnection reads the "_subsite" input
    /// and passes its value to AppendSubsite.
    /// </summary>
    public static string SubsiteSuffix = "_subsite";
    /// <summary>
    /// A comma-separated list of template names kept as a separate string; the lookup methods do
    /// not read it and use the map built in GetListTemplates instead.
    /// </summary>
    public static string ListTemplateNames = "GenericList,DocumentLibrary,Survey,Links,Announcements,Contacts,Events,Tasks,DiscussionBoard,PictureLibrary,DataSources,WebTemplateCatalog,UserInformation,WebPartCatalog,ListTemplateCatalog,XMLForm,MasterPageCatalog,NoCodeWorkflows,WorkflowProcess,WebPageLibrary,CustomGrid,DataConnectionLibrary,WorkflowHistory,GanttTasks,Meetings,Agenda,MeetingUser,Decision,MeetingObjective,TextBox,ThingsToBring,HomePageLibrary,Posts,Comments,Categories,IssueTracking,AdminTasks";
  }
}
