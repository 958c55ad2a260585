using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// The rows a request returned, read as the statement's columns: a wildcard gives every column
	/// of its table (from the views, else the rows' field names), a named column is resolved by the
	/// resolver (else it is text), and each value is the row's field of the column's name converted
	/// to the column's type. Without a statement it holds no columns, only the affected-row count.
	/// </summary>
	internal class ConstantResultSet : PageInfoSink {
		/// <summary>
		/// Null when the result comes from a request without a statement; BuildColumns then yields
		/// no columns.
		/// </summary>
		private readonly SqlStatement statement;
		private ItemList<DataRow2> rows;
		/// <summary>
		/// -1 is before the first row, so the first Next moves to row 0.
		/// </summary>
		private int position = -1;
		/// <summary>
		/// -1 means no count was set, and GetRowCount then counts the rows held.
		/// </summary>
		private int rowCount = -1;
		private bool fullColumnNameForJoins;
		private bool tableAliasAsPrefix = true;
		private bool joinQuery;

		public ConstantResultSet(DataConnection connection, SqlStatement statement, ItemList<DataRow2> rows) : base(connection, null) {
			this.statement = statement;
			this.rows = rows ?? new ItemList<DataRow2>();
		}

		public void SetFullColumnNameForJoins(bool value) { fullColumnNameForJoins = value; }
		public void SetTableAliasAsPrefix(bool value) { tableAliasAsPrefix = value; }
		public void SetJoinQuery(bool value) { joinQuery = value; }
		public void SetRowCount(int count) { rowCount = count; }
		public void SetTableColumns(CacheDictionary<string, ColumnGroup> tableColumns) { SetViews(tableColumns); }
		/// <summary>
		/// gU sets the views the same way SetTableColumns does.
		/// </summary>
		public void gU(CacheDictionary<string, ColumnGroup> tableColumns) { SetViews(tableColumns); }

		/// <summary>The rows of the next page in place of these.</summary>
		public void ReplaceRows(ItemList<DataRow2> page) {
			rows = page ?? new ItemList<DataRow2>();
			// The cursor goes back before the first row of the new page, so Next starts at its row
			// 0.
			position = -1;
		}

		public int GetRowCount() {
			// A count set by SetRowCount, including 0, takes precedence over the number of rows
			// held.
			return rowCount > -1 ? rowCount : rows.GetCount();
		}

		public override ColumnInfo[] GetMetadata() {
			// The columns are built on first use and then kept; ReplaceRows does not rebuild them.
			if (columnInfos == null) {
				columnInfos = BuildColumns();
			}
			return columnInfos;
		}

		private ColumnInfo[] BuildColumns() {
			List<ColumnInfo> result = new List<ColumnInfo>();
			SqlCollection<SqlColumn> selected = statement == null ? null : statement.GetColumns();
			SqlTable table = statement == null ? null : statement.GetTable();
			string tableName = table == null ? null : table.GetName();
			// The prefix falls back to the table name, so it is set whenever the statement has a
			// table.
			string tableAlias = table == null ? null : (table.HasAlias() ? table.GetAlias() : table.GetName());
			for (int i = 0; selected != null && i < selected.Size(); i++) {
				SqlColumn column = selected.Get(i);
				if (column is SqlWildcardColumn) {
					foreach (ColumnInfo source in TableColumns(tableName)) {
						// Ordinals follow the result list, so columns after a wildcard continue
						// the count: "SELECT *, x" over 3 table columns gives x ordinal 3.
						result.Add(ColumnInfo.CreateFrom(result.Count, tableName, tableAlias, source.GetColumnName(), source.GetColumnName(), source));
					}
					continue;
				}
				ColumnInfo resolved = resolver == null ? null : resolver.ResolveColumn(table, column);
				if (resolved == null) {
					// An unresolved column keeps its own name and gets type 16 with size 2000.
					resolved = new ColumnInfo(tableName, tableAlias, column.GetColumnName(), column.GetColumnName(), 16, 2000);
				}
				// The alias only labels the column; values are read by the resolved column name.
				string alias = column.HasAlias() ? column.GetAlias() : column.GetColumnName();
				result.Add(ColumnInfo.CreateFrom(result.Count, tableName, tableAlias, resolved.GetColumnName(), alias, resolved));
			}
			return result.ToArray();
		}

		private IEnumerable<ColumnInfo> TableColumns(string tableName) {
			// Views are keyed by lower-case table name. With no views or no table name, the
			// columns come from the rows' field names.
			ColumnGroup view = views == null || tableName == null ? null : views.Get(tableName.ToLower());
			if (view != null) {
				return view.ToArray();
			}
			return ColumnInfoFactory.CreateColumnInfos(connection, tableName, rows);
		}

		public override bool Next() {
			// Close stops only Next; Previous, Absolute and GetValue still reach the rows held.
			if (closed) {
				return false;
			}
			// Next stops one past the last row, so further calls at the end return false without
			// moving.
			if (position < rows.GetCount()) {
				position++;
			}
			return position < rows.GetCount();
		}

		public override bool Previous() {
			// Previous stops at -1, before the first row.
			if (position > -1) {
				position--;
			}
			return position > -1;
		}

		public override bool Absolute(int row) {
			// Any row number is accepted; an out-of-range position makes GetValue throw until a
			// valid row is chosen.
			position = row;
			return row > -1 && row < rows.GetCount();
		}

		public override object GetValue(int column) {
			ColumnInfo info = GetMetadata()[column];
			return GetValue(column, info.GetDataType());
		}

		public override object GetValue(int column, int dataType) {
			// Reading before the first Next or after the last row throws.
			if (position < 0 || position >= rows.GetCount()) {
				throw new DataAccessException("", "There is no current row.");
			}
			ColumnInfo info = GetMetadata()[column];
			string text = rows.ItemAt(position).Dz(info.GetColumnName());
			// A field the row lacks stays null and is not converted.
			return text == null ? null : ConnectionSettings3.bfo.q(text, dataType, info.GetScale());
		}

		public override void Close() {
			closed = true;
		}

		/// <summary>
		/// Watchers are not kept; the next page arrives through ReplaceRows.
		/// </summary>
		public override void AddNextPageWatcher(INextPageWatcher watcher) {
		}
	}
}
