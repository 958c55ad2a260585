namespace SalesforceConnector
{
    /// <summary>
    /// The names this part calls the shared ItemList's members by.
    /// </summary>
    internal static class ItemListExtensions
    {
        /// <summary>The number of items.</summary>
        public static int Ih<T>(this ItemList<T> list) { return list.GetCount(); }

        /// <summary>The item at the position.</summary>
        public static T Bh<T>(this ItemList<T> list, int index) { return list.ItemAt(index); }

        public static T Get<T>(this ItemList<T> list, int index) { return list.ItemAt(index); }

        public static GenericEnumerator<T> o<T>(this ItemList<T> list) { return new GenericEnumerator<T>(list); }

        public static GenericEnumerator<T> Iterate<T>(this ItemList<T> list) { return new GenericEnumerator<T>(list); }

        public static void p<T>(this ItemList<T> list, T item) { list.Add(item); }

        /// <summary>Replaces the item at the position.</summary>
        public static void p<T>(this ItemList<T> list, int index, T item) { list.ReplaceAt(index, item); }

        public static void x<T>(this ItemList<T> list, T item) { list.Add(item); }

        /// <summary>Adds every item of the other list.</summary>
        public static void x<T>(this ItemList<T> list, ItemList<T> items) { if (items != null) foreach (T item in items) list.Add(item); }

        public static T[] k<T>(this ItemList<T> list) { return list.ToArray(); }

        public static object i<T>(this ItemList<T> list, System.Type type) { return list.ToTypedArray(type); }
    }
}
