using System;
using Stubs.Access;

namespace dcp210L {
	/// <summary>
	/// Describes a column of a new table: name, type, length (SetLength), precision (SetPrecision), scale (GetScale) and
	/// whether it is an auto number (SetAutoNumber).
	/// </summary>
	internal sealed class ColumnBuilder {
		internal readonly StoredColumn column = new StoredColumn();

		public ColumnBuilder(string name, AccessDataType type) {
			column.Name = name;
			column.Type = type.ToString();
			if (type == AccessDataType.Money) {
				// The Access currency type: 19 digits, 4 of them after the decimal point.
				column.Precision = 19;
				column.Scale = 4;
			}
		}

		/// <summary>The scale (digits after the decimal point).</summary>
		public int GetScale() {
			return column.Scale;
		}

		public void SetPrecision(int precision) {
			column.Precision = precision;
		}

		public void SetLength(int length) {
			column.Size = length;
		}

		public void SetAutoNumber(bool autoNumber) {
			column.AutoIncrement = autoNumber;
		}
	}
}
