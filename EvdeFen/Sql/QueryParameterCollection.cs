using System.Collections;
using System.Collections.Generic;

namespace EvdeFen.Sql
{
    /// <summary>
    /// The parameters given with a statement, in order; Get by name ignores case and a
    /// leading @ or :.
    /// </summary>
    public class QueryParameterCollection : IEnumerable<QueryParameter>
    {
        /// <summary>
        /// Can hold null slots after SetSize, and Get by name skips them.
        /// </summary>
        private readonly List<QueryParameter> items = new List<QueryParameter>();

        public QueryParameterCollection()
        {
        }

        public QueryParameterCollection(IEnumerable<QueryParameter> parameters)
        {
            items.AddRange(parameters);
        }

        public void Add(QueryParameter parameter)
        {
            items.Add(parameter);
        }

        public void AddAll(IEnumerable<QueryParameter> parameters)
        {
            items.AddRange(parameters);
        }

        public QueryParameter Get(int index)
        {
            return items[index];
        }

        /// <summary>
        /// When several parameters answer to the name, the first in order wins. If none answers,
        /// the result is null.
        /// </summary>
        public QueryParameter Get(string name)
        {
            foreach (QueryParameter parameter in items)
            {
                if (parameter != null && parameter.NameIs(name))
                {
                    return parameter;
                }
            }
            return null;
        }

        public void Set(int index, QueryParameter parameter)
        {
            items[index] = parameter;
        }

        /// <summary>
        /// Grows the collection with empty slots, or cuts it, to the given size.
        /// </summary>
        public void SetSize(int size)
        {
            // Worked example: with 2 items, SetSize(4) appends two nulls, and SetSize(1) drops
            // everything from index 1 onward. A negative size throws from RemoveRange.
            while (items.Count < size)
            {
                items.Add(null);
            }
            if (items.Count > size)
            {
                items.RemoveRange(size, items.Count - size);
            }
        }

        public bool Remove(QueryParameter parameter)
        {
            return items.Remove(parameter);
        }

        public void Clear()
        {
            items.Clear();
        }

        public int Size()
        {
            return items.Count;
        }

        public int Count
        {
            get { return items.Count; }
        }

        public QueryParameter this[int index]
        {
            get { return items[index]; }
        }

        /// <summary>
        /// foreach over a QueryParameterCollection variable uses this enumerator. Through an
        /// IEnumerable reference, the list's own enumerator is used.
        /// </summary>
        public SqlCollectionEnum<QueryParameter> GetEnumerator()
        {
            return new SqlCollectionEnum<QueryParameter>(items);
        }

        IEnumerator<QueryParameter> IEnumerable<QueryParameter>.GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return items.GetEnumerator();
        }
    }
}
