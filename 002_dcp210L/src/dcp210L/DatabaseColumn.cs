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
		public string Yu() {
			return column.Name;
		}

		/// <summary>The type.</summary>
		public AccessDataType Yr() {
			return AccessDataType.Named(column.Type);
		}

		/// <summary>Whether the value is a long value (memo or OLE), kept apart from the row.</summary>
		public bool YI() {
			return Yr() == AccessDataType.cim || Yr() == AccessDataType.a;
		}

		/// <summary>The length in bytes.</summary>
		public int Yk() {
			return column.Size;
		}

		public int Yg() {
			return column.Precision;
		}

		public int YY() {
			return column.Scale;
		}

		/// <summary>Whether the database generates the value (auto number).</summary>
		public bool YT() {
			return column.AutoIncrement;
		}

		/// <summary>Whether the value is computed, so cannot be written.</summary>
		public bool YW() {
			return false;
		}

		/// <summary>The position in the row.</summary>
		public int YL() {
			return index;
		}
	}
}
