using System;
using System.Collections.Generic;

namespace bj210Q {
    /// <summary>
    /// A REST request: Iq the address, b the method, t the repeat paths, l a bearer token, K a header.
    /// </summary>
    class RestRequest {
        private string uri; private string method = "get"; private string token;
        internal readonly List<string> XPaths = new List<string>();
        internal readonly Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public void Iq(string value) { uri = value; }
        public void b(string value) { method = value; }
        public void t(string xpath) { XPaths.Add(xpath); }
        public string O() { return method; }
        public string uV() { return uri; }
        public void l(string value) { token = value; Headers["Authorization"] = value; }
        public void K(string name, string value) { Headers[name] = value; }
    }
}
