using System.Collections.Generic;

namespace SharePointDataProvider
{
    /// <summary>
    /// A REST request to the site: its URL and headers. The settings item of the call (timeout,
    /// user, proxy...) comes with it.
    /// </summary>
    internal class HttpRequest
    {
        private readonly ConnectionParameters settings;
        private readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        private string url;
        private string contentType;
        private string accept;

        public HttpRequest(ConnectionParameters settings)
        {
            this.settings = settings;
        }

        /// <summary>Sets the Authorization header.</summary>
        public void y(string authorization)
        {
            headers["Authorization"] = authorization;
        }

        /// <summary>Sets the Accept header.</summary>
        public void qj(string value)
        {
            accept = value;
        }

        /// <summary>Sets the Content-Type of the body.</summary>
        public void O(string value)
        {
            contentType = value;
        }

        /// <summary>Sets the URL.</summary>
        public void wT(string value)
        {
            url = value;
        }

        internal string GetUrl()
        {
            return url;
        }

        internal string GetContentType()
        {
            return contentType;
        }

        internal string GetAccept()
        {
            return accept;
        }

        internal Dictionary<string, string> GetHeaders()
        {
            return headers;
        }

        internal ConnectionParameters GetSettings()
        {
            return settings;
        }
    }
}
