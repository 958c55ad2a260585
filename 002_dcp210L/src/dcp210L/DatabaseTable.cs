using System;
using System.Collections.Generic;
using System.Globalization;
using Stubs.Access;

namespace dcp210L {
	/// <summary>
	/// A table of the database: its name, columns, indexes and rows. Rows added, changed or
	/// deleted are written to the database file at once. The catalogue table MSysObjects lists
	/// the tables (Name, Type 1); deleting one of its rows drops that table.
	/// </summary>
	internal class DatabaseTable {
		private readonly AccessFile database;
		private readonly StoredTable table;
		private readonly bool catalog;

		internal DatabaseTable(AccessFile database, StoredTable table, bool catalog) {
			this.database = database;
			this.table = table;
			this.catalog = catalog;
		}

		/// <summary>The name.</summary>
		public string GetName() {
			return table.Name;
		}

		/// <summary>The indexes.</summary>
		public RtR<AccessIndex> GetIndexes() {
			RtR<AccessIndex> indexes = new RtR<AccessIndex>();
			foreach (StoredIndex index in table.Indexes) {
				indexes.Add(new AccessIndex(index));
			}
			return indexes;
		}

		/// <summary>A cursor over the rows; NewCursor() on it gives a new cursor before the first row.</summary>
		public TableCursor GetCursor() {
			return new TableCursor(this);
		}

		/// <summary>The columns, in row order.</summary>
		public RtR<DatabaseColumn> GetColumns() {
			RtR<DatabaseColumn> columns = new RtR<DatabaseColumn>();
			for (int i = 0; i < table.Columns.Count; i++) {
				columns.Add(new DatabaseColumn(table.Columns[i], i));
			}
			return columns;
		}

		/// <summary>The column of that name, matched in any case unless exact is set; null when none.</summary>
		public DatabaseColumn FindColumn(string name, bool exact) {
			for (int i = 0; i < table.Columns.Count; i++) {
				if (string.Equals(table.Columns[i].Name, name, exact ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase)) {
					return new DatabaseColumn(table.Columns[i], i);
				}
			}
			return null;
		}

		/// <summary>The column of that name; an error when none.</summary>
		public DatabaseColumn GetColumn(string name) {
			DatabaseColumn column = FindColumn(name, false);
			if (column == null) {
				throw new ArgumentException("Unknown column: " + name);
			}
			return column;
		}

		/// <summary>The number of rows.</summary>
		public int GetRowCount() {
			return table.Rows.Count;
		}

		internal TableRow Row(int position) {
			if (position < 0 || position >= table.Rows.Count) {
				return null;
			}
			object[] stored = table.Rows[position];
			TableRow row = new TableRow(stored);
			for (int i = 0; i < table.Columns.Count; i++) {
				row[table.Columns[i].Name] = stored[i];
			}
			return row;
		}

		/// <summary>
		/// Adds rows (one value per column, in column order). Auto numbers left null get the next
		/// number; values are stored in their column's type. Returns the rows as stored.
		/// </summary>
		public RtR<object[]> AddRows(RtR<object[]> rows) {
			Writable();
			RtR<object[]> added = new RtR<object[]>();
			foreach (object[] values in rows) {
				object[] stored = new object[table.Columns.Count];
				for (int i = 0; i < stored.Length; i++) {
					StoredColumn column = table.Columns[i];
					object value = i < values.Length ? values[i] : null;
					stored[i] = value == null && column.AutoIncrement ? NextNumber(i) : Convert(column, value);
				}
				table.Rows.Add(stored);
				added.Add(stored);
			}
			database.Save(table);
			return added;
		}

		/// <summary>Writes a changed row back.</summary>
		public void UpdateRow(TableRow row) {
			Writable();
			for (int i = 0; i < table.Columns.Count; i++) {
				object value;
				if (row.TryGetValue(table.Columns[i].Name, out value)) {
					row.stored[i] = Convert(table.Columns[i], value);
				}
			}
			database.Save(table);
		}

		/// <summary>Deletes a row (in MSysObjects: drops the table it names).</summary>
		public void DeleteRow(TableRow row) {
			Writable();
			table.Rows.Remove(row.stored);
			if (catalog) {
				database.Drop((string)row.GetValue("Name"));
			} else {
				database.Save(table);
			}
		}

		/// <summary>A cursor over the rows.</summary>
		public TableCursor NewCursor() {
			return new TableCursor(this);
		}

		private void Writable() {
			if (database.mx()) {
				throw new InvalidOperationException("The database is open read-only.");
			}
		}

		private object NextNumber(int column) {
			int max = 0;
			foreach (object[] row in table.Rows) {
				if (row[column] != null) {
					max = Math.Max(max, System.Convert.ToInt32(row[column], CultureInfo.InvariantCulture));
				}
			}
			return Convert(table.Columns[column], max + 1);
		}

		/// <summary>A value in the type of its column.</summary>
		private static object Convert(StoredColumn column, object value) {
			if (value == null || value is DBNull) {
				return null;
			}
			if (value is StatementDateTime) {
				value = ((StatementDateTime)value).wv();
			}
			CultureInfo c = CultureInfo.InvariantCulture;
			switch (column.Type) {
				case "BYTE": return System.Convert.ToByte(value, c);
				case "BOOLEAN": return value is string ? tZ.sh((string)value, false) : System.Convert.ToBoolean(value, c);
				case "INT": return System.Convert.ToInt16(value, c);
				case "LONG": case "COMPLEX_TYPE": return System.Convert.ToInt32(value, c);
				case "FLOAT": return System.Convert.ToSingle(value, c);
				case "DOUBLE": return System.Convert.ToDouble(value, c);
				case "MONEY": case "NUMERIC": return System.Convert.ToDecimal(value, c);
				case "SHORT_DATE_TIME": return System.Convert.ToDateTime(value, c);
				case "GUID": return value is Guid ? value : new Guid(System.Convert.ToString(value, c).Trim('{', '}'));
				case "BINARY": case "OLE": return value is byte[] ? value : System.Text.Encoding.UTF8.GetBytes(System.Convert.ToString(value, c));
			}
			string text = System.Convert.ToString(value, c);
			if (column.Type == "TEXT" && column.Size > 0 && text.Length > column.Size) {
				throw new ArgumentException("The value is too long for column " + column.Name + " (" + column.Size + " characters).");
			}
			return text;
		}
	}
}
