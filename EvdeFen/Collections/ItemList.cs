/*
 * Wraps a List<T> behind the generic and non-generic list interfaces, with extra index-based
 * accessors and cloning. Most members forward directly to the inner list. The implicit conversions
 * share that inner list instead of copying it, so an ItemList and the List<T> it came from or was
 * converted to see the same changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace DevOpsConnector
{
    public class ItemList<T> : IList<T>, System.Collections.IList, ICloneable
    {
        List<T> items;
        public ItemList()
        {
            this.items = new List<T>();
        }

        public ItemList(int a)
        {
            this.items = new List<T>(a);
        }

        public ItemList(IEnumerable<T> a)
        {
            this.items = new List<T>(a);
        }

        /// <summary>
        /// A null list converts to null. Otherwise the new ItemList stores the given list itself,
        /// so later changes through either reference appear in both.
        /// </summary>
        public static implicit operator ItemList<T>(List<T> a)
        {
            ItemList<T> result;
            if (a != null)
            {
                var b = new ItemList<T>();
                b.SetList(a);
                result = b;
            }
            else
            {
                result = null;
            }

            return result;
        }

        /// <summary>
        /// Returns the inner list itself, not a copy.
        /// </summary>
        public static implicit operator List<T>(ItemList<T> a)
        {
            return a.ToList();
        }

        public virtual void Add(T a)
        {
            this.items.Add(a);
        }

        public void InsertAt(int a, T e)
        {
            this.items.Insert(a, e);
        }

        public void AddRange(ICollection<T> a)
        {
            this.items.AddRange(a);
        }

        public T ItemAt(int a)
        {
            return this[a];
        }

        public void ReplaceAt(int a, T e)
        {
            this[a] = e;
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetIterator();
        }

        System.Collections.Generic.IEnumerator<T> System.Collections.Generic.IEnumerable<T>.GetEnumerator()
        {
            return this.GetIterator();
        }

        public ItemEnumerator<T> GetIterator()
        {
            return new ItemEnumerator<T>(this);
        }

        /// <summary>
        /// Replaces the inner list by reference; the previous contents are no longer reachable
        /// through this ItemList.
        /// </summary>
        public void SetList(List<T> a)
        {
            this.items = a;
        }

        public List<T> ToList()
        {
            return this.items;
        }

        public T this[int a]
        {
            get
            {
                return this.items[a];
            }
            set
            {
                this.items[a] = value;
            }
        }

        public int GetCount()
        {
            return this.items.Count;
        }

        /// <summary>
        /// Hm, am and j are aliases for GetCount, ItemAt and GetIterator.
        /// </summary>
        public int Hm()
        {
            return this.GetCount();
        }

        public T am(int a)
        {
            return this.ItemAt(a);
        }

        public ItemEnumerator<T> j()
        {
            return this.GetIterator();
        }

        public T[] ToArray()
        {
            return this.ToTypedArray(typeof(T));
        }

        /// <summary>
        /// The type argument is not used. The result is a new T[] sized to the current count, so
        /// changing the array does not change the list.
        /// </summary>
        public T[] ToTypedArray(System.Type a)
        {
            T[] b = new T[GetCount()];
            for(int i = 0; i < GetCount(); ++i)
            {
                b[i] = this.ItemAt(i);
            }
            return b;
        }

        public bool Contains(T a)
        {
            return this.items.Contains(a);
        }

        public virtual void Clear()
        {
            this.items.Clear();
        }

        public int IndexOf(T a)
        {
            return this.items.IndexOf(a);
        }

        public int Count
        {
            get
            {
                return GetCount();
            }
        }

        public void RemoveAt(int a)
        {
            this.items.RemoveAt(a);
        }

        public void CopyTo(T[] a, int e)
        {
            this.items.CopyTo(a, e);
        }

        bool System.Collections.IList.IsReadOnly
        {
            get
            {
                return ((System.Collections.IList)this.items).IsReadOnly;
            }
        }

        bool System.Collections.IList.IsFixedSize
        {
            get
            {
                return ((System.Collections.IList)this.items).IsFixedSize;
            }
        }
        /// <summary>
        /// The non-generic members forward to List&lt;T&gt;'s own IList implementation, which
        /// rejects values that are not T.
        /// </summary>
        object System.Collections.IList.this[int a]
        {
            get { return ((System.Collections.IList)this.items)[a]; }
            set { ((System.Collections.IList)this.items)[a] = value; }
        }
        void System.Collections.IList.Remove(object a)
        {
            ((System.Collections.IList)this.items).Remove(a);
        }

        void System.Collections.IList.Insert(int a, object e)
        {
            ((System.Collections.IList)this.items).Insert(a, e);
        }

        int System.Collections.IList.IndexOf(object a)
        {
            return ((System.Collections.IList)this.items).IndexOf(a);
        }

        bool System.Collections.IList.Contains(object a)
        {
            return ((System.Collections.IList)this.items).Contains(a);
        }

        int System.Collections.IList.Add(object a)
        {
            return ((System.Collections.IList)this.items).Add(a);
        }

        void System.Collections.ICollection.CopyTo(System.Array a, int e)
        {
            ((System.Collections.ICollection)this.items).CopyTo(a, e);
        }

        bool System.Collections.ICollection.IsSynchronized
        {
            get
            {
                return ((System.Collections.ICollection)this.items).IsSynchronized;
            }
        }

        object System.Collections.ICollection.SyncRoot
        {
            get
            {
                return ((System.Collections.ICollection)this.items).SyncRoot;
            }
        }

        bool System.Collections.Generic.ICollection<T>.IsReadOnly
        {
            get
            {
                return ((System.Collections.Generic.ICollection<T>)this.items).IsReadOnly;
            }
        }

        public void Insert(int a, T e)
        {
            this.items.Insert(a, e);
        }

        public bool Remove(T a)
        {
            return this.items.Remove(a);
        }

        /// <summary>
        /// Unlike the lookup of the same name in StatementAnalyzer's lists, this removes the
        /// element at a and shifts later ones down.
        /// </summary>
        public void RemoveAtPosition(int a)
        {
            this.items.RemoveAt(a);
        }

        public void Sort(Comparison<T> a)
        {
            this.items.Sort(a);
        }

        /// <summary>
        /// Elements implementing ICloneable are cloned, and others are copied by reference. The
        /// result keeps the same order and count, and its capacity is preset to that count.
        /// </summary>
        public object Clone()
        {
            ItemList<T> b = new ItemList<T>(this.GetCount());
            for (int i = 0; i < this.GetCount(); ++i)
            {
                T a = this.ItemAt(i);
                if (a is ICloneable)
                {
                    b.Add((T) ((System.ICloneable) a).Clone());
                }
                else
                {
                    b.Add(a);
                }
            }
            return b;
        }
    }
}
