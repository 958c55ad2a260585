/*
 * Lowercases keys in Wu and Lookup, so SSO property names match regardless of case.
 */
using System;

namespace SharePointConnector
{
    internal class SsoProperties : StringMap<string, string>
    {
        public override string Wu(string key, string value)
        {
            return base.Wu(key.ToLower(), value);
        }

        public string Lookup(string key)
        {
            return X(key.ToLower());
        }
    }
}
