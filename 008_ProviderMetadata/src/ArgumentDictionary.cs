using System;
using System.Collections;

namespace ProviderMetadata
{
    /// <summary>
    /// A property bag whose names are compared ignoring case.
    /// </summary>
    internal class ArgumentDictionary : Hashtable
    {
        public ArgumentDictionary() : base(StringComparer.OrdinalIgnoreCase)
        {
        }

        /// <summary>
        /// Sets the value of the name, replacing any earlier one.
        /// </summary>
        public void S(string name, object value)
        {
            this[name] = value;
        }

        public void S(object name, object value)
        {
            this[name] = value;
        }

        /// <summary>The value of the name, or null.</summary>
        public object D(object name)
        {
            return this[name];
        }
    }
}
