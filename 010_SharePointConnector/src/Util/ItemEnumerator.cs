using System.Collections.Generic;

namespace SharePointConnector
{
    /// <summary>
    /// The part's name for the shared item enumerator (MoveNext, Current).
    /// </summary>
    public class ItemEnumerator<T> : DevOpsConnector.ItemEnumerator<T>
    {
        public ItemEnumerator(IList<T> items) : base(items)
        {
        }
    }
}
