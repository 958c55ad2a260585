using System;
using System.Net;

namespace DALRITRO.Api
{
    /// <summary>
    /// Custom web client to allow the overriding of the http timeout
    /// </summary>
    public class SCWebClient : WebClient
    {
        /// <summary>
        /// The value is in seconds. 100 matches WebRequest's default of 100000 ms.
        /// </summary>
        public int Timeout { get; set; } = 100; // timeout in seconds

        /// <summary>
        /// constructor with option to specify custom proxy settings
        /// </summary>
        /// <param name="proxyURL">the IP Address / url of the proxy to use</param>
        /// <param name="sendDefaultProxyCredentials">true/false if the default credentials are to be sent to the proxy.</param>
        /// <param name="proxyUsername">username of the proxy command to be used</param>
        /// <param name="proxyPassword">password of the proxy</param>
        public SCWebClient(string proxyURL, bool sendDefaultProxyCredentials = false, string proxyUsername = null, string proxyPassword = null)
        {
            //explicitly set Network Security Protocol to use TLS12 because it is supposed to default to the correct protocol but instead seems to revert
            //to an older protocol which TLS12 deprecates
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

            // The TLS setting above is process-wide and applies to every request in the AppDomain,
            // not just this client. With no proxy URL, WebClient's default proxy stays in place.
            if (!string.IsNullOrEmpty(proxyURL))
            {
                var proxy = new WebProxy(proxyURL);

                // Both username and password are needed for explicit credentials. Otherwise
                // default credentials are used only when the flag is set, and if neither holds the
                // proxy gets no credentials.
                if (!string.IsNullOrEmpty(proxyUsername) && !string.IsNullOrEmpty(proxyPassword))
                {
                    //send basic auth credentials if we have them in our proxy settings from config
                    proxy.Credentials = new NetworkCredential(proxyUsername, proxyPassword);
                }
                else if (sendDefaultProxyCredentials)
                {
                    //attempt to mimic windows sspi for the proxy authentication, this seems to work best with squid and similar proxies that use ntlm, kerberos or similar
                    proxy.UseDefaultCredentials = true;
                }

                this.Proxy = proxy;
            }
        }

        protected override WebRequest GetWebRequest(Uri uri)
        {
            var w = base.GetWebRequest(uri);
            // For example, 100 s becomes 100000 ms. Values above 2147483 s overflow the int
            // multiplication.
            w.Timeout = Timeout * 1000; // convert to mill seconds
            return w;
        }
    }
}
