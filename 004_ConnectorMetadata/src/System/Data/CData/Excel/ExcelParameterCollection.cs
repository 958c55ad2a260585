using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;
using System.Collections;
using System.Data.Common;

namespace System.Data.CData.Excel
{
    /// <summary>
    /// The parameters of an Excel command, by position and by name (with or without "@").
    /// </summary>
    public sealed class ExcelParameterCollection : DbParameterCollection
    {
        private readonly List<ExcelParameter> items = new List<ExcelParameter>();
        private readonly object sync = new object();

        public override int Count { get { return items.Count; } }

        public override object SyncRoot { get { return sync; } }

        /// <summary>
        /// Anything other than an ExcelParameter throws InvalidCastException; the index returned is
        /// the new last position.
        /// </summary>
        public override int Add(object value)
        {
            items.Add((ExcelParameter)value);
            return items.Count - 1;
        }

        /// <summary>
        /// No check for an existing name, so a duplicate is added and name lookups find the first.
        /// </summary>
        public ExcelParameter AddWithValue(string name, object value)
        {
            ExcelParameter parameter = new ExcelParameter(name, value);
            items.Add(parameter);
            return parameter;
        }

        public override void AddRange(Array values)
        {
            foreach (object value in values) Add(value);
        }

        public override void Clear() { items.Clear(); }

        public override bool Contains(object value) { return items.Contains(value as ExcelParameter); }

        public override bool Contains(string value) { return IndexOf(value) >= 0; }

        public override void CopyTo(Array array, int index) { ((ICollection)items).CopyTo(array, index); }

        public override IEnumerator GetEnumerator() { return items.GetEnumerator(); }

        public override int IndexOf(object value) { return items.IndexOf(value as ExcelParameter); }

        public override int IndexOf(string parameterName)
        {
            string name = (parameterName ?? "").TrimStart('@');
            return items.FindIndex(p => string.Equals((p.ParameterName ?? "").TrimStart('@'), name, StringComparison.OrdinalIgnoreCase));
        }

        public override void Insert(int index, object value) { items.Insert(index, (ExcelParameter)value); }

        public override void Remove(object value) { items.Remove(value as ExcelParameter); }

        public override void RemoveAt(int index) { items.RemoveAt(index); }

        /// <summary>
        /// An unknown name gives index -1, and -1 makes List throw ArgumentOutOfRangeException; the
        /// by-name getter and setter below behave the same.
        /// </summary>
        public override void RemoveAt(string parameterName) { RemoveAt(IndexOf(parameterName)); }

        protected override DbParameter GetParameter(int index) { return items[index]; }

        protected override DbParameter GetParameter(string parameterName) { return items[IndexOf(parameterName)]; }

        protected override void SetParameter(int index, DbParameter value) { items[index] = (ExcelParameter)value; }

        protected override void SetParameter(string parameterName, DbParameter value) { items[IndexOf(parameterName)] = (ExcelParameter)value; }
    }
}
