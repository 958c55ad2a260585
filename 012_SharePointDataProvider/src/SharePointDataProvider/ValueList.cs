namespace SharePointDataProvider
{
    /// <summary>
    /// A list of values: the rows an operation collected, or the values of one result row by
    /// column position.
    /// </summary>
    internal class ValueList : ItemList<object>
    {
        /// <summary>The number of values.</summary>
        public int d()
        {
            return Count;
        }

        /// <summary>The value at index.</summary>
        public object M(int index)
        {
            return this[index];
        }

        public object F(int index)
        {
            return this[index];
        }

        /// <summary>Makes the list size values long, padding with nulls.</summary>
        public void X(int size)
        {
            while (Count < size)
            {
                Add(null);
            }
        }

        /// <summary>Adds the item; index counts back from the end (0 appends).</summary>
        public void X(object item, int index)
        {
            Insert(Count - index, item);
        }

        /// <summary>Sets the value at index, growing the list when needed.</summary>
        public void Q(int index, object value)
        {
            X(index + 1);
            this[index] = value;
        }

        public void R(int index, object value)
        {
            Q(index, value);
        }
    }
}
