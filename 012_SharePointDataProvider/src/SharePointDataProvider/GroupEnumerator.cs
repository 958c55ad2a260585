using System.Collections.Generic;

namespace SharePointDataProvider
{
    /// <summary>
    /// Walks the keys of a map: JG() moves to the next key, Jn() gives it.
    /// </summary>
    internal class GroupEnumerator
    {
        private readonly List<string> keys;
        private int position = -1;

        public GroupEnumerator(IEnumerable<string> keys)
        {
            this.keys = new List<string>(keys);
        }

        public bool JG()
        {
            position++;
            return position < keys.Count;
        }

        public string Jn()
        {
            return keys[position];
        }
    }
}
