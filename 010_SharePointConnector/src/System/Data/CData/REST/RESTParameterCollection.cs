using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using EvdeFen.Sql;

namespace System.Data.CData.REST {
    /// <summary>
    /// The parameters of a RESTCommand, found by name with or without the leading "@".
    /// </summary>
    public class RESTParameterCollection : DbParameterCollection {
        private readonly List<RESTParameter> items = new List<RESTParameter>();

        public override int Count { get { return items.Count; } }
        public override object SyncRoot { get { return ((ICollection)items).SyncRoot; } }

        public RESTParameter Add(string name, object value) {
            RESTParameter parameter = new RESTParameter(name, value);
            items.Add(parameter);
            return parameter;
        }

        /// <summary>
        /// Anything other than a RESTParameter throws InvalidCastException. Returns the new item's
        /// index.
        /// </summary>
        public override int Add(object value) {
            items.Add((RESTParameter)value);
            return items.Count - 1;
        }

        /// <summary>
        /// Items added before a failing cast stay in the collection.
        /// </summary>
        public override void AddRange(Array values) {
            foreach (object value in values) {
                Add(value);
            }
        }

        public override void Clear() { items.Clear(); }
        /// <summary>
        /// A null value casts cleanly and is looked up like any other item.
        /// </summary>
        public override bool Contains(object value) { return items.Contains((RESTParameter)value); }
        public override bool Contains(string value) { return IndexOf(value) >= 0; }
        public override void CopyTo(Array array, int index) { ((ICollection)items).CopyTo(array, index); }
        public override IEnumerator GetEnumerator() { return items.GetEnumerator(); }
        public override int IndexOf(object value) { return items.IndexOf((RESTParameter)value); }

        public override int IndexOf(string parameterName) {
            // A null lookup name is treated as "".
            string name = (parameterName ?? "").TrimStart('@');
            // Compares ordinally, ignoring case, after TrimStart strips every leading "@". So
            // "@Id", "id" and "@@ID" all match, and a null name matches a null or "@" name. With
            // duplicates, the first match wins.
            return items.FindIndex(p => string.Equals((p.ParameterName ?? "").TrimStart('@'), name, StringComparison.OrdinalIgnoreCase));
        }

        public override void Insert(int index, object value) { items.Insert(index, (RESTParameter)value); }
        public override void Remove(object value) { items.Remove((RESTParameter)value); }
        public override void RemoveAt(int index) { items.RemoveAt(index); }
        /// <summary>
        /// A missing name gives -1, which makes RemoveAt throw ArgumentOutOfRangeException.
        /// </summary>
        public override void RemoveAt(string parameterName) { items.RemoveAt(IndexOf(parameterName)); }
        protected override DbParameter GetParameter(int index) { return items[index]; }
        /// <summary>
        /// Unlike the by-index overload, a missing name yields null rather than a throw.
        /// </summary>
        protected override DbParameter GetParameter(string parameterName) { int i = IndexOf(parameterName); return i < 0 ? null : items[i]; }
        protected override void SetParameter(int index, DbParameter value) { items[index] = (RESTParameter)value; }
        /// <summary>
        /// As with RemoveAt, a missing name means index -1 and a throw.
        /// </summary>
        protected override void SetParameter(string parameterName, DbParameter value) { items[IndexOf(parameterName)] = (RESTParameter)value; }

        /// <summary>
        /// The parameters as the SQL parser binds them; null when there are none.
        /// </summary>
        internal QueryParameterCollection ToQueryParameters() {
            // Returns null rather than an empty collection, so callers must check for null.
            if (items.Count == 0) {
                return null;
            }
            QueryParameterCollection result = new QueryParameterCollection();
            foreach (RESTParameter parameter in items) {
                // Names pass through as stored, with or without "@". Insertion order is kept.
                result.Add(new QueryParameter(parameter.ParameterName, parameter.Value));
            }
            return result;
        }
    }
}
