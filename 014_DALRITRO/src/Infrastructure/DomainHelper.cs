using System;

namespace DALRITRO.Infrastructure
{
    public static class DomainHelper
    {
        /// <summary>
        /// The domain that cookies for the address are set on: its last two host labels with a
        /// leading dot ("app.example.com" gives ".example.com"). An IP address or a single-label
        /// host gives "", leaving the cookie on its host.
        /// </summary>
        public static string GetCookieDomain(Uri uri)
        {
            if (uri.HostNameType != UriHostNameType.Dns)
            {
                return string.Empty;
            }
            var labels = uri.Host.Split('.');
            if (labels.Length < 2)
            {
                return string.Empty;
            }
            return "." + labels[labels.Length - 2] + "." + labels[labels.Length - 1];
        }
    }
}
