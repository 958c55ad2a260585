using DevOpsConnector;

namespace SharePointDataProvider
{
    /// <summary>
    /// The names this part's files give the members of the shared ItemList&lt;T&gt;: Hm the
    /// count, am the entry at an index, j an enumerator.
    /// </summary>
    internal static class ItemListMembers
    {
        public static int Hm<T>(this ItemList<T> list)
        {
            return list.Count;
        }

        public static T am<T>(this ItemList<T> list, int index)
        {
            return list[index];
        }

        public static ItemEnumerator<T> j<T>(this ItemList<T> list)
        {
            return list.GetIterator();
        }
    }
}
