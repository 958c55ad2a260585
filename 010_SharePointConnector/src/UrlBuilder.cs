/*
 * Builds Microsoft sign-in URLs from a cloud name, an optional tenant and an endpoint version. The
 * host is chosen by cloud, the tenant segment is added only when given, and v2.0 is inserted only
 * when the endpoint number is 2.
 */
using System;

namespace SharePointConnector
{
  internal class UrlBuilder {
    /// <summary>
    /// Only the exact uppercase names listed pick another host; any other value falls back to the
    /// first, default host. USGOVT and USGOVTDOD share a host.
    /// </summary>
    private static String GetLoginHost(String sHost)
    {
      String str = "https://login.microsoftonline.com/";
      if (sHost.Equals("CHINA")) { str = "https://login.chinacloudapi.cn/"; }
      else if (sHost.Equals("GERMANY")) { str = "https://login.microsoftonline.de/"; }
      else if (sHost.Equals("USGOVT")) { str = "https://login.microsoftonline.us/"; }
      else if (sHost.Equals("USGOVTDOD")) { str = "https://login.microsoftonline.us/"; }
      return str;
    }

    public static String BuildAuthorizeUrl(String sHost, String sTenant, int nEndpoint)
    {
      return UrlBuilder.BuildOAuthBase(sHost, sTenant, nEndpoint) + "authorize";
    }

    public static String BuildTokenUrl(String sHost, String sTenant, int nEndpoint)
    {
      return UrlBuilder.BuildOAuthBase(sHost, sTenant, nEndpoint) + "token";
    }

    /// <summary>
    /// For example, tenant "tenantA" with endpoint 2 gives host + "tenantA/oauth2/v2.0/", which
    /// BuildTokenUrl ends with "token". With no tenant and endpoint 1 the result is host +
    /// "oauth2/".
    /// </summary>
    private static String BuildOAuthBase(String sHost, String sTenant, int nEndpoint)
    {
      String str = UrlBuilder.GetLoginHost(sHost);
      if (!StringUtil.IsNullOrEmpty(sTenant))
      {
        str += sTenant;
        str += "/";

      }
      str += "oauth2/";
      if (nEndpoint == 2)
      {
        str += "v2.0/";
      }
      return str;
    }

    /// <summary>
    /// Unlike the OAuth base, this path has no oauth2 segment; with tenant "tenantA" and endpoint 2
    /// it ends in "tenantA/v2.0/adminconsent".
    /// </summary>
    public static String BuildAdminConsentUrl(String sHost, String sTenant, int nEndpoint)
    {
      String str = UrlBuilder.GetLoginHost(sHost);
      if (!StringUtil.IsNullOrEmpty(sTenant))
      {
        str += sTenant;
        str += "/";
      }
      if (nEndpoint == 2)
      {
        str += "v2.0/";
      }
      str += "adminconsent";
      return str;
    }
  }
}
