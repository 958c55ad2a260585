using EvdeFen.Sql;

namespace DevOpsConnector
{
    /// <summary>
    /// The short names this part calls on ItemList: n gives the items as an array, Get the item at
    /// an index.
    /// </summary>
    internal static class ItemListExtensions
    {
        public static T[] n<T>(this ItemList<T> list) { return list.ToArray(); }
        public static T Get<T>(this ItemList<T> list, int index) { return list.ItemAt(index); }
    }
}
