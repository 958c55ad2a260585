namespace SharePointDataProvider
{
    /// <summary>
    /// A list of rows, ids or column names.
    /// </summary>
    internal class RowList<T> : ItemList<T>
    {
        /// <summary>The number of entries.</summary>
        public int w()
        {
            return Count;
        }

        /// <summary>The entry at index.</summary>
        public T I(int index)
        {
            return this[index];
        }
    }
}
