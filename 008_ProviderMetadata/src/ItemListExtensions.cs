using System.Collections.Generic;

namespace ProviderMetadata
{
    /// <summary>
    /// F, the enumerator of a list under the name this part's files call, for the engine's lists
    /// (ItemList, which ExpressionList derives from).
    /// </summary>
    internal static class ItemListExtensions
    {
        internal static IEnumerator<T> F<T>(this DevOpsConnector.ItemList<T> list)
        {
            return ((IEnumerable<T>)list).GetEnumerator();
        }
    }
}
