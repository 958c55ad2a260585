using System.Collections.Generic;

namespace ProviderMetadata
{
    /// <summary>
    /// The values of one row by column position: SetColumnCount sizes it (empty slots are
    /// null), Add(index, value) fills a slot.
    /// </summary>
    internal class ColumnItem : System.Collections.IEnumerable
    {
        private readonly List<object> values;

        public ColumnItem()
        {
            values = new List<object>();
        }

        public ColumnItem(int capacity)
        {
            values = new List<object>(capacity);
        }

        public void SetColumnCount(int count)
        {
            while (values.Count < count)
                values.Add(null);
            if (values.Count > count)
                values.RemoveRange(count, values.Count - count);
        }

        public void Add(int index, string value)
        {
            SetColumnCount(System.Math.Max(values.Count, index + 1));
            values[index] = value;
        }

        /// <summary>The value at the position, or null.</summary>
        public object Get(int index)
        {
            return index < values.Count ? values[index] : null;
        }

        public int Count()
        {
            return values.Count;
        }

        /// <summary>Appends a value (the list role: type records, rows of a result).</summary>
        public void Add(object value)
        {
            values.Add(value);
        }

        /// <summary>The value at the position, or null.</summary>
        public object Y(int index)
        {
            return Get(index);
        }

        /// <summary>The count of values.</summary>
        public int J()
        {
            return values.Count;
        }

        public System.Collections.IEnumerator GetEnumerator()
        {
            return values.GetEnumerator();
        }
    }
}
