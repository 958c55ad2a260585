using System;
using System.Net;

namespace SharePointDataProvider
{
    /// <summary>
    /// The cookies the process holds for an address (the SSO and forms sign-in cookies the
    /// operations keep in Cookies), as a Cookie header value.
    /// </summary>
    internal static class PathResolver
    {
        public static readonly CookieContainer Cookies = new CookieContainer();

        public static string Q(string url)
        {
            return Cookies.GetCookieHeader(new Uri(url));
        }
    }
}
