using System.Collections.Generic;

namespace SalesforceConnector
{
    /// <summary>
    /// The settings of one HTTP call: address, method, content type, accepted type, headers and
    /// the inputs (proxy, timeout) the call runs with.
    /// </summary>
    internal class HttpRequest
    {
        public readonly DataRow2 Settings;
        public string Url;
        public string Method;
        public string ContentType;
        public string Accept;
        public string HttpVersion = "1.1";
        public readonly List<KeyValuePair<string, string>> Headers = new List<KeyValuePair<string, string>>();
        private readonly ItemList<string> maskedInputs = new ItemList<string>();
        private readonly ItemList<string> maskedOutputs = new ItemList<string>();

        public HttpRequest(DataRow2 settings)
        {
            Settings = settings ?? new DataRow2();
        }

        public void Nr(string url) { Url = url; }

        public void SetUrl(string url) { Url = url; }

        public void lS(string contentType) { ContentType = contentType; }

        public void SetContentType(string contentType) { ContentType = contentType; }

        /// <summary>The accepted reply type.</summary>
        public void k(string accept) { Accept = accept; }

        public void SetAccept(string accept) { Accept = accept; }

        public void lT(string version) { HttpVersion = version; }

        /// <summary>Adds a header.</summary>
        public void T(string name, string value) { Headers.Add(new KeyValuePair<string, string>(name, value)); }

        /// <summary>Sets the Authorization header.</summary>
        public void T(string authorization) { SetAuthorization(authorization); }

        public void SetAuthorization(string authorization) { Headers.Add(new KeyValuePair<string, string>("Authorization", authorization)); }

        public void SetMethod(string method) { Method = method; }

        /// <summary>Keeps the session across redirects.</summary>
        public void lx(bool value) { }

        /// <summary>Reads the reply even when the status is an error.</summary>
        public void ly(bool value) { }

        /// <summary>Inputs whose values are hidden in the log.</summary>
        public ItemList<string> fK() { return maskedInputs; }

        /// <summary>Outputs whose values are hidden in the log.</summary>
        public ItemList<string> fJ() { return maskedOutputs; }
    }
}
