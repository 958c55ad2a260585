using System;

namespace bj210Q {
    /// <summary>The OAuth 1.0 signing settings of a request (iq signature method, pk/pz/Hq/Hf the certificate, t the token).</summary>
    class OAuth1SigningSettings {
        internal int Method; internal string Store; internal string StoreType; internal string Password; internal string Subject; internal string Token;
        internal OperationContext Context;
        public static OAuth1SigningSettings pt(OperationContext context) { return new OAuth1SigningSettings { Context = context }; }
        public void iq(int method) { Method = method; }
        public void pk(string value) { Store = value; }
        public void pz(string value) { StoreType = value; }
        public void Hq(string value) { Password = value; }
        public void Hf(string value) { Subject = value; }
        public void t(string value) { Token = value; }
    }
}
