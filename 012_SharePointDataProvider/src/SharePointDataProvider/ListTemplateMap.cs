using System.Linq;

namespace SharePointDataProvider
{
    /// <summary>
    /// Values by name, ignoring case: list template ids, the column positions of result rows,
    /// the column names of a list.
    /// </summary>
    internal class ListTemplateMap : CacheDictionary<string, object>
    {
        public ListTemplateMap() : base(System.StringComparer.OrdinalIgnoreCase)
        {
        }

        /// <summary>Puts the value under the key.</summary>
        public void h(string key, object value)
        {
            Put(key, value);
        }

        /// <summary>The value under the key, or null.</summary>
        public object X(string key)
        {
            return Get(key);
        }

        /// <summary>The number of entries.</summary>
        public int w()
        {
            return Count;
        }

        /// <summary>Walks the keys.</summary>
        public GroupEnumerator K()
        {
            return new GroupEnumerator(Keys);
        }
    }
}
