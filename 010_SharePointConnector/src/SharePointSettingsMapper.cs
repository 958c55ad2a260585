/*
 * Copies SharePoint connection settings onto a request item before each operation. Values already
 * on the item win for stsurl, user and password; the rest come from the connection or fixed
 * defaults. The authentication scheme is normalized, and for online editions (and on-premise with
 * ADFS or SSO) credentials are required. In that case a cookie is reused from the persisted
 * connection properties while at least 30 minutes remain, or fetched again through CookieFetcher.
 */
using System;
using System.Net;
using System.Xml.XPath;
using System.Security.Cryptography;
using System.Security.Authentication;
using System.Security.Policy;
using System.Management;
using EvdeFen.Sql;
using System.Windows;
using RSSBus;

namespace SharePointConnector {
    internal class SharePointSettingsMapper {
      public static void ApplySettings(RSBContext c, RSBItem ri, ConnectionInfo con) {
        Boolean useSSO = false;
        Boolean usepassword = false;
        Boolean usestsurl = false;
        Boolean userdomain = false;

        // The site URL is the one setting that is always required.
        if (String.IsNullOrEmpty(con.GetConnectionProperty("url"))) {
          throw MessageCatalog.CreateException("SharePoint Exception", "The site URL cannot be empty.");
        }
        ri.SetAttr("siteurl", con.GetConnectionProperty("url"));

        if (string.IsNullOrEmpty(ri.GetAttr("stsurl")) && !string.IsNullOrEmpty(con.GetConnectionProperty("stsurl"))) {
          ri.SetAttr("stsurl", con.GetConnectionProperty("stsurl"));
        }

        if (string.IsNullOrEmpty(ri.GetAttr("user")) && !string.IsNullOrEmpty(con.GetConnectionProperty("user"))) {
          ri.SetAttr("user", con.GetConnectionProperty("user"));
        }
        
        if (!String.IsNullOrEmpty(con.GetConnectionProperty("ssodomain"))) {
          ri.SetAttr("ssodomain", con.GetConnectionProperty("ssodomain"));
        }

        useSSO = SharePointSettingsMapper.UsesFederatedAuth(con);
        ri.SetAttr("UseSSO", StringUtil.Yz(useSSO));

        if (!String.IsNullOrEmpty(con.GetConnectionProperty("authscheme"))) {
          // The scheme is uppercased before use. OAuth is rejected, KerberosDelegation becomes
          // PROPRIETARY, and any other value passes through; for example, "ntlm" becomes "NTLM".
          string authscheme = con.GetConnectionProperty("authscheme").ToUpper();
          if (authscheme.Equals("OAUTH")) { throw MessageCatalog.CreateException("SharePoint Exception", "AuthScheme=OAuth is only supported on Sharepoint Online and when Schema=REST."); }
          if (authscheme.Equals("KERBEROSDELEGATION")) { authscheme = "PROPRIETARY"; }
          ri.SetAttr("authscheme", authscheme);
        }
        // A password already on the request item is kept; the connection password fills in only
        // when the item has none. Either way usepassword becomes true.
        if (!String.IsNullOrEmpty(ri.GetAttr("password"))) {
          usepassword = true;
        } else if (!String.IsNullOrEmpty(con.GetConnectionProperty("password"))) {
          ri.SetAttr("password", con.GetConnectionProperty("password"));
          usepassword = true;
        }
        // A scheme that came from the connection is already uppercase. This recases only a "none"
        // written in another case, for example one already on the request item.
        if (StringUtil.EqualsIgnoreCase(ri.GetAttr("authscheme"), "NONE")) {
          ri.SetAttr("authscheme", "NONE");
          usestsurl = true;
        }

        if (!String.IsNullOrEmpty(con.GetConnectionProperty("kerberosspn"))) {
          ri.SetAttr("kerberosspn", con.GetConnectionProperty("kerberosspn"));
        }
        if (!String.IsNullOrEmpty(con.GetConnectionProperty("accesstoken"))) {
          ri.SetAttr("accesstoken", con.GetConnectionProperty("accesstoken"));
        }

        if (!String.IsNullOrEmpty(con.GetConnectionProperty("oauthclientid"))) {
          ri.SetAttr("client_id", con.GetConnectionProperty("oauthclientid"));
        }
        if (!String.IsNullOrEmpty(con.GetConnectionProperty("oauthclientsecret"))) {
          ri.SetAttr("client_secret", con.GetConnectionProperty("oauthclientsecret"));
        }
        if (!String.IsNullOrEmpty(con.GetConnectionProperty("CallbackUrl"))) {
          ri.SetAttr("CallbackUrl", con.GetConnectionProperty("CallbackUrl"));
        }

        // Without a folderoption setting, RecursiveAll is the default.
        if (String.IsNullOrEmpty(con.GetConnectionProperty("folderoption"))) {
          ri.SetAttr("folderoption", "RecursiveAll");
        } else {
          ri.SetAttr("folderoption", con.GetConnectionProperty("folderoption"));
        }

        // The NTLMv1 flag is stored inverted as usentlmv2. When the property is absent, no
        // usentlmv2 attribute is written at all.
        if (!String.IsNullOrEmpty(con.GetConnectionProperty("usentlmv1"))) {
          Boolean bUseNTLMv1 = StringUtil.ToBool(con.GetConnectionProperty("usentlmv1"), false);
          if (bUseNTLMv1) {
            ri.SetAttr("usentlmv2", "false");
          } else {
            ri.SetAttr("usentlmv2", "true");
          }
        }

        if (!String.IsNullOrEmpty(con.GetConnectionProperty("usedisplaynames"))) {
          ri.SetAttr("usedisplaynames", con.GetConnectionProperty("usedisplaynames"));
        }
        
        if (!String.IsNullOrEmpty(con.GetConnectionProperty("_subsite"))) {
          ri.SetAttr("_subsite", con.GetConnectionProperty("_subsite"));
        }

        TableLookup.b(ri, con);
        string strConnectionId = con.GetConnectionProperty("_userconnection");
        if (!String.IsNullOrEmpty(strConnectionId)) {
          ri.SetAttr("ConnectionId", strConnectionId);
        }
        
        if (!String.IsNullOrEmpty(con.GetConnectionProperty("sharepointedition"))) {
          string edition = con.GetConnectionProperty("sharepointedition").ToLower();

          // Lowercasing and removing spaces lets "SharePoint Online" match "sharepointonline".
          edition = edition.Replace(" ", "");
          ri.SetAttr("edition", edition);

          // "SharePoint OnPremise" with ADFS should be processed under SharePointOnline
          Boolean bIsSharePointOnPreimseWithADFS = edition.Equals("sharepointonpremise") && 
                   (StringUtil.EqualsIgnoreCase(con.GetConnectionProperty("authscheme"), "ADFS") || StringUtil.ToBool(con.GetConnectionProperty("usesso"), false));
          if (edition.Equals("sharepointonline") || edition.Equals("online") || bIsSharePointOnPreimseWithADFS) {
            // Compares the raw connection value and is case-sensitive, so only an empty scheme or
            // exactly "NTLM" is forced to BASIC here.
            if (String.IsNullOrEmpty(con.GetConnectionProperty("authscheme")) || con.GetConnectionProperty("authscheme").Equals("NTLM")) {
              ri.SetAttr("authscheme", "BASIC");
            }

            // A configured auth cookie skips the credential check and the cookie fetch. Without
            // one, SSO must be on, or both a connection user and a password must be present.
            if (String.IsNullOrEmpty(con.GetConnectionProperty("authcookie"))) {
              /*
               * We need to force the user to use the auth cookie, or the SSOLoginUrl method with valid username and password     
               */
              if (!(useSSO || (!String.IsNullOrEmpty(con.GetConnectionProperty("user")) && usepassword))) {
                throw MessageCatalog.CreateException("SharePoint Exception", "You must either set an auth cookie or specify a username and password to connect to SharePoint Online.");
              }

              ri.SetAttr("SSOLoginUrl", con.GetConnectionProperty("SSOLoginUrl"));
              ri.SetAttr("SSOProperties", con.GetConnectionProperty("SSOProperties"));

              SharePointSettingsMapper.ApplyPersistedCookies(c, ri, con);
            }
          }
        }
      }

      /// <summary>
      /// An "old" state fetches a new cookie, puts the cookie and expiry on the item, and persists
      /// both as _persist_ connection properties for later calls. A "new" state only copies the
      /// stored cookie onto the item.
      /// </summary>
      public static void ApplyPersistedCookies(RSBContext c, RSBItem ri, ConnectionInfo con) {
        if (SharePointSettingsMapper.GetPersistedCookieState(c).Equals("old")) {
          CookieFetcher sax = new CookieFetcher();
          sax.LoadCookies(c, ri);

          try {
            ri.SetAttr("cookies", sax.Cookie);
            con.SetConnectionProperty("_persist_authcookie", sax.Cookie);
          } catch (System.Exception e) {
            throw MessageCatalog.CreateException("SharePoint Exception", "Connection set property error, Property: {0} , Value: {1}", "_persist_authcookie", sax.Cookie);
          }

          try {
            ri.SetAttr("expires", sax.Expires);
            con.SetConnectionProperty("_persist_expires", sax.Expires);
          } catch (Exception e) {
            throw MessageCatalog.CreateException("SharePoint Exception", "Connection set property error, Property: {0} , Value: {1}", "_persist_expires", sax.Expires);
          }
        }
        else {
          ri.SetAttr("cookies", con.GetConnectionProperty("_persist_authcookie"));
        }
      }

      /// <summary>
      /// Expiry is kept as whole minutes since the Unix epoch. The state is "new" only when more
      /// than 30 minutes remain: a stored 1000 against a current 960 leaves 40 and gives "new",
      /// while a current 975 leaves 25 and gives "old". With no stored expiry the state is "old",
      /// and a non-numeric value makes long.Parse throw.
      /// </summary>
      public static String GetPersistedCookieState(RSBContext c) {
        ConnectionInfo con = (ConnectionInfo)c.GetObject("connection");
        String version = "old";
        if (!String.IsNullOrEmpty(con.GetConnectionProperty("_persist_expires"))) {
          long expire = long.Parse(con.GetConnectionProperty("_persist_expires"));
          long now = (long) System.TimeSpan.FromTicks(System.DateTime.UtcNow.Ticks - new System.DateTime(1970, 1, 1).Ticks).TotalMinutes;
          if (expire - now > 30) {
            version = "new";
          } else {
            version = "old";
          }
        }
        return version;

      }
      /// <summary>
      /// True for the ADFS, OneLogin, OKTA or PingFederate schemes, in any case, or when usesso
      /// parses as true.
      /// </summary>
      public static Boolean UsesFederatedAuth(IDataConnection connection) {
        String Authscheme = connection.GetConnectionProperty("authscheme");
        Boolean useSSO = ((StringUtil.EqualsIgnoreCase(Authscheme, "ADFS")) || 
                        (StringUtil.EqualsIgnoreCase(Authscheme, "OneLogin")) ||  
                        (StringUtil.EqualsIgnoreCase(Authscheme, "OKTA")) || 
                        (StringUtil.EqualsIgnoreCase(Authscheme, "PingFederate")) || 
                        (StringUtil.ToBool(connection.GetConnectionProperty("usesso"),false)));
        return useSSO;
      }
    }
}
