using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// The columns of a table, view or result, in order and by name (ignoring case). Filters test
	/// CatalogName, SchemaName, TableName and ColumnName.
	/// </summary>
	internal class ColumnGroup : ColumnInfoMap<ColumnInfo> {
		public ColumnGroup() : base(new ColumnInfo[0]) {
		}

		public ColumnGroup(ColumnInfo[] columns) : base(columns) {
		}

		public int Size() { return y(); }
		public int Count() { return y(); }
		public int GetColumnCount() { return y(); }

		public void Add(ColumnInfo column) { h(column); }

		public ColumnInfo h(int index) { return R(index); }
		/// <summary>The table of the column at the index.</summary>
		public string X(int index) { return R(index).GetTableName(); }
		public ColumnInfo GetColumn(int index) { return R(index); }
		public ColumnInfo ColumnAt(int index) { return R(index); }

		/// <summary>
		/// The column of that name; a missing name is an invalid column name.
		/// </summary>
		public ColumnInfo GetColumn(string name) {
			return b(name);
		}

		public string S(int index) { return R(index).GetColumnName(); }
		public string GetColumnName(int index) { return R(index).GetColumnName(); }

		public bool Pj(int index) { return R(index).GetIsKey(); }
		public bool IsKey(int index) { return R(index).GetIsKey(); }
		public bool IsKeyAt(int index) { return R(index).GetIsKey(); }

		/// <summary>
		/// Whether the named column is read only.
		/// </summary>
		public bool Pr(string name) { return b(name).GetIsReadOnly(); }

		public int IndexOf(ColumnInfo column) { return x.IndexOf(column); }
		public int IndexOf(string name, string alias) { ColumnInfo column = w(name, alias); return column == null ? -1 : x.IndexOf(column); }

		/// <summary>
		/// The index of the named column, or -1.
		/// </summary>
		public int a(string name) { return IndexOfName(name); }

		/// <summary>
		/// Whether a column has the name or, when given, the alias (ignoring case).
		/// </summary>
		public bool b(string name, string alias) { return w(name, alias) != null; }

		public ColumnInfo w(string name, string alias) {
			for (int i = 0; i < x.GetCount(); i++) {
				ColumnInfo column = x.ItemAt(i);
				if (string.Equals(column.GetColumnName(), name, StringComparison.OrdinalIgnoreCase)) return column;
				if (alias != null && string.Equals(column.GetColumnAlias(), alias, StringComparison.OrdinalIgnoreCase)) return column;
			}
			return null;
		}

		public ColumnInfo[] ToArray() { return x.ToArray(); }
		public ColumnInfo[] ToColumnArray() { return x.ToArray(); }

		public void Set(int index, ColumnInfo column) { x.ReplaceAt(index, column); }
		public bool Remove(ColumnInfo column) { return x.Remove(column); }

		public string GetExtraInfo(string name, string key) { return ExtraInfoByName(name, key); }
		public int GetDataType(string name) { return b(name).GetDataType(); }

		protected internal override string pz(ColumnInfo a) {
			return a.GetColumnName();
		}

		protected internal override string xl(ColumnInfo a, string e) {
			if (StringUtil.yr("CatalogName", e)) return a.GetCatalogName();
			if (StringUtil.yr("SchemaName", e)) return a.GetSchemaName();
			if (StringUtil.yr("TableName", e)) return a.GetTableName();
			return a.GetColumnName();
		}

		public override int xU(ColumnInfo a, ColumnInfo e) {
			return a.GetOrdinal().CompareTo(e.GetOrdinal());
		}

		protected internal override void pf(int a) {
			throw new DataAccessException("SqlException", MessageFormatter.F("Invalid column index [{0}].", a));
		}

		protected internal override void pm(string a) {
			throw new DataAccessException("SqlException", MessageFormatter.F("Invalid column name '{0}'", a));
		}
		internal dynamic IsSchemaOnly(params object[] args) { throw new NotImplementedException("ColumnGroup.IsSchemaOnly"); }
		/// <summary>
		/// The table's columns with the connection's PseudoColumns setting applied; without the
		/// setting, the columns as they are.
		/// </summary>
		internal ColumnGroup P(string tableName, bool caseSensitive, string pseudoColumns) {
			if (StringUtil.QL(pseudoColumns)) return this;
			throw new NotImplementedException("ColumnGroup.P with PseudoColumns");
		}
	}
}
