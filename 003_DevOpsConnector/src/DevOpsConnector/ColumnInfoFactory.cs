using System;
using System.Collections.Generic;
using System.Text;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// Column metadata made from what a request returned: from the names its rows carry
	/// (CreateColumnInfos, all text), from leading schema rows (Create: info:name, info:type), and
	/// the SELECT that reads such columns (BuildSelect) or a view's columns (BuildSelectFromView).
	/// As a resolver it finds a column among the records it was made with.
	/// </summary>
	internal class ColumnInfoFactory : ColumnResolver2 {
		public ColumnInfoFactory(ColumnInfo[] columns) : base(columns) {
		}

		/// <summary>
		/// The table's own columns when it has them (a REST table or view: the rows also carry the
		/// reply's other values under their flattened names). Else one text column per field name
		/// the rows carry, in the order they first appear; names of markers (starting with '@')
		/// and of settings (holding ':') are left out.
		/// </summary>
		public static ColumnInfo[] CreateColumnInfos(DataConnection connection, string tableName, ItemList<DataRow2> rows) {
			ColumnInfo[] known = TableColumns(connection, tableName);
			if (known != null && known.Length > 0) {
				return known;
			}
			List<string> names = new List<string>();
			HashSet<string> seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
			for (int r = 0; rows != null && r < rows.GetCount(); r++) {
				foreach (string name in rows.ItemAt(r).GetNames()) {
					if (string.IsNullOrEmpty(name) || name.StartsWith("@") || name.IndexOf(':') >= 0 || !seen.Add(name)) {
						continue;
					}
					names.Add(name);
				}
			}
			ColumnInfo[] columns = new ColumnInfo[names.Count];
			for (int i = 0; i < columns.Length; i++) {
				columns[i] = new ColumnInfo(i, null, null, tableName, names[i], 16, -1, 2000, 0, 0, false, false, false, true, true, false, false, null, null, new List<string>());
			}
			return columns;
		}

		/// <summary>
		/// The columns the leading schema rows describe (info:name and info:type); the rows' field
		/// names when they describe none.
		/// </summary>
		public static ColumnInfo[] Create(DataConnection connection, string tableName, ItemList<DataRow2> schemaRows) {
			ColumnInfo[] described = TypeNameMapper.J(schemaRows, connection).ToArray();
			if (described.Length > 0) {
				ColumnInfo[] columns = new ColumnInfo[described.Length];
				for (int i = 0; i < columns.Length; i++) {
					columns[i] = ColumnInfo.CreateFrom(i, tableName, tableName, described[i].GetColumnName(), described[i].GetColumnName(), described[i]);
				}
				return columns;
			}
			return CreateColumnInfos(connection, tableName, schemaRows);
		}

		private static ColumnInfo[] TableColumns(DataConnection connection, string tableName) {
			DevOpsConnection devOps = connection as DevOpsConnection;
			if (devOps == null || StringUtil.QL(tableName) || StringUtil.yr(tableName, "DUMMY")) {
				return null;
			}
			try {
				return devOps.GetColumns(null, null, tableName);
			} catch (DataAccessException) {
				return null;
			}
		}

		/// <summary>
		/// SELECT [each column the statement names] FROM [table]: the statement's own columns (with
		/// their aliases) when it names plain columns of these, else every column.
		/// </summary>
		public static SqlQueryStatement BuildSelect(ColumnInfo[] columns, SqlTable table, bool distinct, SqlStatement statement) {
			List<string> names = new List<string>();
			SqlQueryStatement query = statement as SqlQueryStatement;
			if (query != null && query.GetColumns() != null) {
				foreach (SqlColumn column in query.GetColumns()) {
					if (column.GetType() != typeof(SqlGeneralColumn) || FindByName(columns, column.GetColumnName()) == null) {
						names.Clear();
						break;
					}
					names.Add(column.GetColumnName());
				}
			}
			bool own = names.Count > 0;
			if (names.Count == 0) {
				foreach (ColumnInfo column in columns) {
					names.Add(column.GetColumnName());
				}
			}
			SqlQueryStatement select = SelectOf(names, table == null ? "DUMMY" : table.GetName(), distinct).GetSelect();
			// The statement's own columns keep the aliases it gives them.
			for (int i = 0; own && i < names.Count; i++) {
				if (query.GetColumns().Get(i).HasAlias()) {
					select.GetColumns().Get(i).SetAlias(query.GetColumns().Get(i).GetAlias());
				}
			}
			return select;
		}

		/// <summary>SELECT [each column of the view] FROM [name].</summary>
		public static SqlParser BuildSelectFromView(ColumnGroup view, string name, bool distinct, SqlStatement statement) {
			List<string> names = new List<string>();
			for (int i = 0; view != null && i < view.Size(); i++) {
				names.Add(view.h(i).GetColumnName());
			}
			return SelectOf(names, name, distinct);
		}

		private static SqlParser SelectOf(List<string> names, string table, bool distinct) {
			StringBuilder text = new StringBuilder("SELECT ");
			if (distinct) {
				text.Append("DISTINCT ");
			}
			if (names.Count == 0) {
				text.Append("*");
			}
			for (int i = 0; i < names.Count; i++) {
				text.Append(i == 0 ? "" : ", ").Append('[').Append(names[i].Replace("]", "]]")).Append(']');
			}
			text.Append(" FROM [").Append(table.Replace("]", "]]")).Append(']');
			return SqlParser.Parse(text.ToString());
		}
	}
}
