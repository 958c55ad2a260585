using System;

namespace bj210Q {
    /// <summary>A URL or body parameter: name v, value S, operator.</summary>
    class RequestParameter {
        public string v; public string S; public string Op;
        public RequestParameter(string name, string value) : this(name, value, "=") { }
        public RequestParameter(string name, string value, string op) { v = name; S = value; Op = op; }
    }
}
