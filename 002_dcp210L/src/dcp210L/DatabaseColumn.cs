using System;
using Stubs.Access;

namespace dcp210L {
	/// <summary>
	/// A column of a table: its name, type, length, precision and scale, position, and whether it
	/// is an auto number.
	/// </summary>
	internal sealed class DatabaseColumn {
		private readonly StoredColumn column;
		private readonly int index;

		internal DatabaseColumn(StoredColumn column, int index) {
			this.column = column;
			this.index = index;
		}

		/// <summary>The name.</summary>
		public string GetName() {
			return column.Name;
		}

		/// <summary>The type.</summary>
		public AccessDataType GetDataType() {
			return AccessDataType.Named(column.Type);
		}

		/// <summary>Whether the value is a long value (memo or OLE), kept apart from the row.</summary>
		public bool IsLongValue() {
			return GetDataType() == AccessDataType.Memo || GetDataType() == AccessDataType.Ole;
		}

		/// <summary>The length in bytes.</summary>
		public int GetLength() {
			return column.Size;
		}

		public int GetPrecision() {
			return column.Precision;
		}

		public int GetScale() {
			return column.Scale;
		}

		/// <summary>Whether the database generates the value (auto number).</summary>
		public bool IsAutoNumber() {
			return column.AutoIncrement;
		}

		/// <summary>Whether the value is computed, so cannot be written.</summary>
		public bool IsCalculated() {
			return false;
		}

		/// <summary>The position in the row.</summary>
		public int GetColumnIndex() {
			return index;
		}
	}
}
