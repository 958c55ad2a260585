using System;
using Stubs.Access;

namespace dcp210L {
	/// <summary>
	/// Describes a column of a new table: name, type, length (p), precision (i), scale (Q) and
	/// whether it is an auto number (o).
	/// </summary>
	internal sealed class ColumnBuilder {
		internal readonly StoredColumn column = new StoredColumn();

		public ColumnBuilder(string name, AccessDataType type) {
			column.Name = name;
			column.Type = type.ToString();
			if (type == AccessDataType.P) {
				// The Access currency type: 19 digits, 4 of them after the decimal point.
				column.Precision = 19;
				column.Scale = 4;
			}
		}

		/// <summary>The scale (digits after the decimal point).</summary>
		public int Q() {
			return column.Scale;
		}

		public void i(int precision) {
			column.Precision = precision;
		}

		public void p(int length) {
			column.Size = length;
		}

		public void o(bool autoNumber) {
			column.AutoIncrement = autoNumber;
		}
	}
}
