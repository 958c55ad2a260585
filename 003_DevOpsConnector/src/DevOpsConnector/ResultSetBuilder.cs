using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// Makes the result set a statement returns: a count of affected rows (S, SetRowsAffected), rows
	/// of values under columns (E), rows read by column name from data rows (Build with a column
	/// group), or the result set it was given (with the page reader that feeds it, WithReader).
	/// n and Build finish it.
	/// </summary>
	internal class ResultSetBuilder {
		private readonly object connection;
		private readonly IResultSet source;
		private int rowsAffected = -1;
		private ColumnInfo[] columns = new ColumnInfo[0];
		private readonly List<object[]> rows = new List<object[]>();
		private IPageReader reader;
		private int pageCount = -1;

		public ResultSetBuilder(object connection, object source) {
			this.connection = connection;
			this.source = source as IResultSet;
		}

		public ResultSetBuilder S(int count) {
			rowsAffected = count;
			return this;
		}

		public ResultSetBuilder SetRowsAffected(int count) {
			return S(count);
		}

		public ResultSetBuilder E(ColumnInfo[] columns, ValueList<ChangeList> values) {
			this.columns = columns ?? new ColumnInfo[0];
			if (values != null) {
				foreach (ChangeList value in values) {
					object[] row = new object[this.columns.Length];
					for (int i = 0; i < row.Length && i < value.Count(); i++) {
						row[i] = value.GetItem(i);
					}
					rows.Add(row);
				}
			}
			return this;
		}

		/// <summary>
		/// The formulas of a statement are evaluated by the result set they run in; the builder
		/// keeps the one it was given.
		/// </summary>
		public ResultSetBuilder R(object formulas, SqlStatement statement, bool evaluate) {
			return this;
		}

		public ResultSetBuilder WithReader(IPageReader reader, int pageCount) {
			this.reader = reader;
			this.pageCount = pageCount;
			return this;
		}

		public IResultSet n() {
			return Build();
		}

		public IResultSet Build() {
			if (source != null) {
				return reader == null ? source : new PageResultSet(connection as DataConnection, source, reader, pageCount);
			}
			return new RowsResultSet(columns, rows, rowsAffected);
		}

		/// <summary>
		/// The data rows under the columns of the group: each value read by column name and
		/// converted to the column's type.
		/// </summary>
		public IResultSet Build(ColumnGroup group, ItemList<DataRow2> dataRows, SqlTable table) {
			columns = group == null ? new ColumnInfo[0] : group.ToArray();
			if (dataRows != null) {
				for (int r = 0; r < dataRows.GetCount(); r++) {
					DataRow2 dataRow = dataRows.ItemAt(r);
					object[] row = new object[columns.Length];
					for (int i = 0; i < columns.Length; i++) {
						string text = dataRow.Dz(columns[i].GetColumnName());
						row[i] = text == null ? null : ConnectionSettings3.bfo.q(text, columns[i].GetDataType(), columns[i].GetScale());
					}
					rows.Add(row);
				}
			}
			return Build();
		}

		public IResultSet BuildFromStatement(SqlParser parser, ColumnGroup group, ItemList<DataRow2> dataRows, SqlTable table) {
			return Build(group, dataRows, table);
		}

		/// <summary>
		/// An empty result under the columns of the group.
		/// </summary>
		public IResultSet G(ColumnGroup group, object values, SqlTable table) {
			return Build(group, null, table);
		}

		public IResultSet F(SqlParser parser, object formulas, object values, SqlTable table) {
			return Build();
		}

		/// <summary>
		/// Rows held in memory.
		/// </summary>
		private sealed class RowsResultSet : IResultSet {
			private readonly ColumnInfo[] columns;
			private readonly List<object[]> rows;
			private readonly int rowsAffected;
			private int position = -1;

			public RowsResultSet(ColumnInfo[] columns, List<object[]> rows, int rowsAffected) {
				this.columns = columns;
				this.rows = rows;
				this.rowsAffected = rowsAffected;
			}

			public bool Previous() {
				if (position > -1) position--;
				return position > -1;
			}

			public bool Next() {
				if (position < rows.Count) position++;
				return position < rows.Count;
			}

			public bool Absolute(int row) {
				position = row;
				return row > -1 && row < rows.Count;
			}

			public void Close() {
			}

			public ColumnInfo[] GetMetadata() { return columns; }

			public object GetValue(int colIndex) {
				if (position < 0 || position >= rows.Count) {
					throw new DataAccessException("", "There is no current row.");
				}
				return rows[position][colIndex];
			}

			public object GetValue(int colIndex, int dataType) {
				object value = GetValue(colIndex);
				return value == null || dataType == columns[colIndex].GetDataType() ? value : ConnectionSettings3.bfo.ConvertTo(value, dataType, 0);
			}

			public int GetColumnCount() { return columns.Length; }
			public int GetRowsAffected() { return rowsAffected; }

			public void AddNextPageWatcher(INextPageWatcher watcher) {
			}
		}
	}
}
