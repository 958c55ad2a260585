using System.Collections;

namespace ProviderMetadata
{
    /// <summary>
    /// Walks the keys of a dictionary: sd moves to the next key and says whether there is one,
    /// sX is the key reached.
    /// </summary>
    internal class JsonEnumerator
    {
        private readonly IEnumerator keys;

        public JsonEnumerator(IEnumerator keys)
        {
            this.keys = keys;
        }

        public bool sd()
        {
            return keys.MoveNext();
        }

        public object sX()
        {
            return keys.Current;
        }
    }
}
