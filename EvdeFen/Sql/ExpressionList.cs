using System;
using System.Collections.Generic;
using DevOpsConnector;

namespace EvdeFen.Sql
{
    /// <summary>
    /// A list of expressions or records: the engine's ItemList under the names the parts call.
    /// </summary>
    public class ExpressionList<T> : ItemList<T>
    {
        public ExpressionList()
        {
        }

        public ExpressionList(int capacity) : base(capacity)
        {
        }

        /// <summary>The count of items.</summary>
        public int LJ()
        {
            return Count;
        }

        /// <summary>The item at the index.</summary>
        public T KR(int index)
        {
            return this[index];
        }
    }
}
