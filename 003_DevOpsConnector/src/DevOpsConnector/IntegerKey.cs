using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// A row used as a hash key: its values compared in order.
	/// </summary>
	internal class IntegerKey : ReaderRequest {
		internal IntegerKey(int size) { }

		/// <summary>
		/// Keys are equal only when both have the same count and equal values position by position.
		/// RowValue wrappers are unwrapped first, so equal values held in different row objects
		/// match. Two nulls are equal.
		/// </summary>
		public override bool Equals(object obj) {
			IntegerKey other = obj as IntegerKey;
			if (other == null || other.Count != Count) return false;
			for (int i = 0; i < Count; i++) {
				if (!Equals(ValueOf(ItemAt(i)), ValueOf(other.ItemAt(i)))) return false;
			}
			return true;
		}

		/// <summary>
		/// Uses the same unwrapped values as Equals, which keeps equal keys at equal hashes.
		/// Example: hashes 1 then 2 give (17*31+1)*31+2 = 16370. Overflow wraps in the default
		/// unchecked context.
		/// </summary>
		public override int GetHashCode() {
			int hash = 17;
			for (int i = 0; i < Count; i++) {
				object v = ValueOf(ItemAt(i));
				hash = hash * 31 + (v == null ? 0 : v.GetHashCode());
			}
			return hash;
		}

		/// <summary>
		/// A value that is not a RowValue is compared as itself, through its own Equals.
		/// </summary>
		private static object ValueOf(ResultValue value) {
			RowValue row = value as RowValue;
			return row != null ? row.GetValue() : value;
		}
	}
}
