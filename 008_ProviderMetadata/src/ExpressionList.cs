using System;
using System.Collections.Generic;

namespace ProviderMetadata
{
    /// <summary>
    /// The list of this part: the engine's ItemList under the names the part calls.
    /// </summary>
    internal class ExpressionList<T> : DevOpsConnector.ItemList<T>
    {
        public ExpressionList()
        {
        }

        public ExpressionList(int capacity) : base(capacity)
        {
        }

        public ExpressionList(IEnumerable<T> items) : base(items)
        {
        }

        /// <summary>The count of items.</summary>
        public int Tr()
        {
            return Count;
        }

        /// <summary>Adds the items of the other list at the end.</summary>
        public void m(IEnumerable<T> items)
        {
            if (items != null)
                foreach (T item in items)
                    Add(item);
        }

        /// <summary>The item at the index.</summary>
        public T jC(int index)
        {
            return this[index];
        }

        /// <summary>The items as an array.</summary>
        public T[] t()
        {
            return ToArray();
        }

        /// <summary>The items as an array (of the element type given, which is T).</summary>
        public T[] W(Type elementType)
        {
            return ToArray();
        }
    }
}
