using System;

namespace DevOpsConnector
{
    /// <summary>
    /// Named property bag handed to a connection pool; names compare without case.
    /// </summary>
    public class ObjectDictionary : CacheDictionary<string, object>
    {
        public ObjectDictionary() : base(StringComparer.OrdinalIgnoreCase)
        {
        }
    }
}
