using System.Collections;
using System.Collections.Generic;

namespace EvdeFen.Sql
{
    /// <summary>
    /// Cursor over a SqlCollection, as its GetEnumerator hands it out.
    /// </summary>
    public sealed class SqlCollectionEnum<T> : IEnumerator<T>
    {
        /// <summary>
        /// Holds the live list, not a copy, so changes made during iteration are seen.
        /// </summary>
        private readonly IList<T> items;
        private int index = -1;

        public SqlCollectionEnum(IList<T> items)
        {
            this.items = items;
        }

        public T Current
        {
            // Before the first MoveNext the index is -1 and the indexer throws. After the end it
            // stays on the last element.
            get { return items[index]; }
        }

        object IEnumerator.Current
        {
            get { return Current; }
        }

        public bool MoveNext()
        {
            // Returns false without advancing past the last element.
            if (index + 1 >= items.Count)
            {
                return false;
            }
            index++;
            return true;
        }

        public void Reset()
        {
            index = -1;
        }

        public void Dispose()
        {
        }
    }
}
