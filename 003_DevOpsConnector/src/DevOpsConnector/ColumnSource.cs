using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// Columns of a SELECT looked up in the columns of its tables (the views, keyed by the table
	/// name in lower case): the named table's, else every table of the query's. With a flexible
	/// schema a column no table lists is text.
	/// </summary>
	internal class ColumnSource : ColumnResolver2 {
		private readonly DataConnection connection;
		private readonly SqlQueryStatement select;
		private readonly CacheDictionary<string, ColumnGroup> views;
		private readonly bool flexible;

		public ColumnSource(DataConnection connection, SqlQueryStatement select, CacheDictionary<string, ColumnGroup> views, bool flexible) : base(null) {
			this.connection = connection;
			this.select = select;
			this.views = views ?? new CacheDictionary<string, ColumnGroup>(StringComparer.OrdinalIgnoreCase);
			this.flexible = flexible;
		}

		public override ColumnInfo ResolveColumn(SqlTable table, SqlColumn column) {
			string name = column == null ? null : column.GetColumnName();
			ColumnInfo found = null;
			if (table != null && table.GetName() != null) {
				found = Find(table.GetName(), name);
			}
			if (found == null && select != null && select.GetTables() != null) {
				for (int i = 0; found == null && i < select.GetTables().Size(); i++) {
					found = Find(select.GetTables().Get(i).GetName(), name);
				}
			}
			if (found == null && flexible && name != null) {
				string tableName = table != null ? table.GetName() : select != null ? select.GetTableName() : null;
				found = new ColumnInfo(tableName, tableName, name, name, 16, 2000);
			}
			return found;
		}

		private ColumnInfo Find(string tableName, string columnName) {
			ColumnGroup view = tableName == null ? null : views.Get(tableName.ToLower());
			return view == null ? null : FindByName(view.ToArray(), columnName);
		}
	}
}
