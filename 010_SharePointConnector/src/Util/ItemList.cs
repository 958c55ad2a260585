using System.Collections;

namespace SharePointConnector
{
    /// <summary>
    /// An untyped list (the positional values of a vector item, generated rows), with the part's
    /// own member names.
    /// </summary>
    public class ItemList : ArrayList
    {
        public ItemList()
        {
        }

        public ItemList(ICollection items) : base(items)
        {
        }

        public ItemList(int capacity) : base(capacity)
        {
        }

        /// <summary>Inserts the value at index (value first, as ListViewsOperation passes them).</summary>
        public void Insert(object value, int index)
        {
            base.Insert(index, value);
        }

        /// <summary>The number of items.</summary>
        public int mB() { return Count; }
        public int QG() { return Count; }
        public int Size() { return Count; }

        /// <summary>The item at index.</summary>
        public object F(int index) { return this[index]; }
        public object Cf(int index) { return this[index]; }
        public object Get(int index) { return this[index]; }
        public object ItemAt(int index) { return this[index]; }

        /// <summary>Replaces the item at index.</summary>
        public void P(int index, object value) { this[index] = value; }

        /// <summary>Sets the item at index, filling the positions before it with nulls.</summary>
        public void O(object value, int index)
        {
            b(index + 1);
            this[index] = value;
        }

        /// <summary>Grows the list with nulls to at least size items.</summary>
        public void b(int size)
        {
            while (Count < size)
            {
                Add(null);
            }
        }
    }
}
