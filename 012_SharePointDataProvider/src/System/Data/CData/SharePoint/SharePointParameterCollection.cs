using System.Collections;
using System.Collections.Generic;
using System.Data.Common;

namespace System.Data.CData.SharePoint {
	/// <summary>
	/// The parameters of a SharePointCommand.
	/// </summary>
	public class SharePointParameterCollection : DbParameterCollection {
		readonly List<DbParameter> items = new List<DbParameter>();

		public override int Count { get { return items.Count; } }
		public override object SyncRoot { get { return ((ICollection)items).SyncRoot; } }

		public override int Add(object value) {
			items.Add((DbParameter)value);
			return items.Count - 1;
		}

		public override void AddRange(Array values) {
			foreach (object value in values) {
				Add(value);
			}
		}

		public override void Clear() { items.Clear(); }
		public override bool Contains(object value) { return items.Contains((DbParameter)value); }
		public override bool Contains(string value) { return IndexOf(value) >= 0; }
		public override void CopyTo(Array array, int index) { ((ICollection)items).CopyTo(array, index); }
		public override IEnumerator GetEnumerator() { return items.GetEnumerator(); }
		public override int IndexOf(object value) { return items.IndexOf((DbParameter)value); }

		public override int IndexOf(string parameterName) {
			for (int i = 0; i < items.Count; i++) {
				if (string.Equals(items[i].ParameterName, parameterName, StringComparison.OrdinalIgnoreCase)) {
					return i;
				}
			}
			return -1;
		}

		public override void Insert(int index, object value) { items.Insert(index, (DbParameter)value); }
		public override void Remove(object value) { items.Remove((DbParameter)value); }
		public override void RemoveAt(int index) { items.RemoveAt(index); }
		public override void RemoveAt(string parameterName) { RemoveAt(IndexOf(parameterName)); }
		protected override DbParameter GetParameter(int index) { return items[index]; }
		protected override DbParameter GetParameter(string parameterName) { return items[IndexOf(parameterName)]; }
		protected override void SetParameter(int index, DbParameter value) { items[index] = value; }
		protected override void SetParameter(string parameterName, DbParameter value) { items[IndexOf(parameterName)] = value; }
	}
}
