using System;
using System.Collections;
using System.Collections.Generic;

namespace EvdeFen.Sql
{
    /// <summary>
    /// Ordered list of tree elements. Clone copies the list and clones each element that can be
    /// cloned, so a cloned statement can be changed on its own.
    /// </summary>
    public class SqlCollection<T> : IList<T>, ISqlCloneable
    {
        private readonly List<T> items;

        public SqlCollection()
        {
            items = new List<T>();
        }

        public SqlCollection(int capacity)
        {
            items = new List<T>(capacity);
        }

        public SqlCollection(IEnumerable<T> source)
        {
            items = new List<T>(source);
        }

        public T this[int index]
        {
            get { return items[index]; }
            set { items[index] = value; }
        }

        public int Count
        {
            get { return items.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public int Size()
        {
            return items.Count;
        }

        public bool IsEmpty()
        {
            return items.Count == 0;
        }

        public T Get(int index)
        {
            return items[index];
        }

        public void Set(int index, T item)
        {
            items[index] = item;
        }

        public void Add(T item)
        {
            items.Add(item);
        }

        /// <summary>
        /// Same as Insert: shifts later items up by one.
        /// </summary>
        public void Add(int index, T item)
        {
            items.Insert(index, item);
        }

        public void AddAll(IEnumerable<T> source)
        {
            items.AddRange(source);
        }

        public void Insert(int index, T item)
        {
            items.Insert(index, item);
        }

        public bool Remove(T item)
        {
            return items.Remove(item);
        }

        public void RemoveAt(int index)
        {
            items.RemoveAt(index);
        }

        public void Clear()
        {
            items.Clear();
        }

        public bool Contains(T item)
        {
            return items.Contains(item);
        }

        public int IndexOf(T item)
        {
            return items.IndexOf(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            items.CopyTo(array, arrayIndex);
        }

        public T[] ToArray()
        {
            return items.ToArray();
        }

        /// <summary>
        /// foreach on a SqlCollection uses this cursor. It rereads Count on each step, so changing
        /// the list mid-loop does not throw. The non-generic path uses List's own enumerator, which
        /// does throw.
        /// </summary>
        public SqlCollectionEnum<T> GetEnumerator()
        {
            return new SqlCollectionEnum<T>(items);
        }

        IEnumerator<T> IEnumerable<T>.GetEnumerator()
        {
            return GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return items.GetEnumerator();
        }

        /// <summary>
        /// Adding or removing in the copy leaves the source list unchanged. Elements that are not
        /// ISqlCloneable, and nulls, are shared between both lists.
        /// </summary>
        public object Clone()
        {
            SqlCollection<T> copy = new SqlCollection<T>();
            foreach (T item in items)
            {
                ISqlCloneable cloneable = item as ISqlCloneable;
                copy.items.Add(cloneable != null ? (T)cloneable.Clone() : item);
            }
            return copy;
        }
    }
}
