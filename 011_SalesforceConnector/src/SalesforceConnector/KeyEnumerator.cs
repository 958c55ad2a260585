using System.Collections;

namespace SalesforceConnector
{
    /// <summary>
    /// Walks the keys of a dictionary: dB() moves to the next key, dN() returns it.
    /// </summary>
    internal class KeyEnumerator
    {
        private readonly IEnumerator keys;

        public KeyEnumerator(IEnumerable keys)
        {
            this.keys = new ArrayList(new ArrayList((ICollection)keys)).GetEnumerator();
        }

        public bool dB() { return keys.MoveNext(); }

        public object dN() { return keys.Current; }
    }
}
