using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// The connection's in-memory tables: the #TEMP tables a batch INSERT, UPDATE or DELETE stages
	/// its rows in, and LastResultInfo, where the per-row results of the last batch are kept. Tables
	/// are named without regard to case; a row is read by column name. OpenReader (q) reads a
	/// table's rows; GetDataAccess runs SELECT * on a table.
	/// </summary>
	internal class DataSource {
		/// <summary>
		/// This name is shared by CreateResultInfoTable and GetColumns.
		/// </summary>
		public const string LastResultInfoTable = "LastResultInfo";

		private sealed class Table {
			public readonly List<ColumnInfo> Columns = new List<ColumnInfo>();
			public readonly List<DataRow2> Rows = new List<DataRow2>();
			/// <summary>
			/// Values holds rows given by position (AppendValues), and Rows holds rows read by
			/// column name (AddRow). OpenReader yields all Values rows before Rows.
			/// </summary>
			public readonly List<ChangeList> Values = new List<ChangeList>();
		}

		private readonly DataConnection connection;
		/// <summary>
		/// Names compare ordinally and ignore case, so "#temp" and "#TEMP" are the same table.
		/// </summary>
		private readonly Dictionary<string, Table> tables = new Dictionary<string, Table>(StringComparer.OrdinalIgnoreCase);

		public DataSource(DataConnection connection) {
			this.connection = connection;
		}

		private static string NameOf(SqlTable table) {
			return table == null ? null : table.GetName();
		}

		private Table Find(string name, bool required) {
			Table table;
			// A null name never matches, so it counts as missing.
			if (name != null && tables.TryGetValue(name, out table)) {
				return table;
			}
			if (required) {
				// The message quotes the name as given, for example "Invalid object name '#T'."
				// with code 404.
				throw new DataAccessException("404", "Invalid object name '" + name + "'.");
			}
			return null;
		}

		public bool TableExists(SqlTable table) { return TableExists(NameOf(table)); }
		public bool TableExists(string name) { return Find(name, false) != null; }

		public void CreateTable(SqlTable table, ColumnInfo[] columns) {
			Table created = new Table();
			if (columns != null) {
				created.Columns.AddRange(columns);
			}
			// An existing table of that name is replaced together with its rows. A null table or
			// name throws ArgumentNullException from the dictionary.
			tables[NameOf(table)] = created;
		}

		/// <summary>Adds the columns to the table, creating it when it does not exist.</summary>
		public void AddTableColumns(SqlTable table, ColumnInfo[] columns) {
			Table target = Find(NameOf(table), false);
			if (target == null) {
				CreateTable(table, columns);
			} else if (columns != null) {
				// New columns are appended after the existing ones, and duplicates are not
				// checked.
				target.Columns.AddRange(columns);
			}
		}

		/// <summary>
		/// Creates LastResultInfo with its fixed columns: Success, SqlState, Message, Stacktrace,
		/// AffectedRows.
		/// </summary>
		public void CreateResultInfoTable() {
			string[] names = { "Success", "SqlState", "Message", "Stacktrace", "AffectedRows" };
			ColumnInfo[] columns = new ColumnInfo[names.Length];
			for (int i = 0; i < names.Length; i++) {
				// Each ordinal matches the column's place in names. AffectedRows is type 11,
				// Success is type 3 and the rest are 16.
				columns[i] = new ColumnInfo(i, null, null, LastResultInfoTable, names[i], names[i] == "AffectedRows" ? 11 : names[i] == "Success" ? 3 : 16, -1, 2000, 0, 0, false, false, false, true, false, false, false, null, null, new List<string>());
			}
			// Any earlier LastResultInfo is replaced, and its rows go with it.
			CreateTable(new SqlTable(LastResultInfoTable), columns);
		}

		/// <summary>The columns of LastResultInfo.</summary>
		public ItemList<ColumnInfo> GetColumns() {
			Table table = Find(LastResultInfoTable, false);
			// Empty until CreateResultInfoTable has run.
			return table == null ? new ItemList<ColumnInfo>() : new ItemList<ColumnInfo>(table.Columns);
		}

		public void AddRow(SqlTable table, DataRow2 row) {
			// Throws when the table has not been created.
			Find(NameOf(table), true).Rows.Add(row);
		}

		/// <summary>Adds a row given as its values in column order.</summary>
		public void AppendValues(string name, ChangeList values) {
			// Throws when the table has not been created.
			Find(name, true).Values.Add(values);
		}

		public void ClearTable(string name) {
			Table table = Find(name, true);
			table.Rows.Clear();
			// The rows go, but the columns stay, so the table can be filled again.
			table.Values.Clear();
		}

		/// <summary>
		/// Dropping a missing table does nothing; a null name throws ArgumentNullException.
		/// </summary>
		public void DropTable(SqlTable table) { tables.Remove(NameOf(table)); }
		public void RemoveTable(SqlTable table) { DropTable(table); }
		public void Clear() { tables.Clear(); }

		/// <summary>Staging is done; the tables stay until dropped.</summary>
		public void Release() {
		}

		/// <summary>The table's rows as text under its column names.</summary>
		public RecordReader OpenReader(string name) {
			Table table = Find(name, true);
			string[] names = new string[table.Columns.Count];
			for (int i = 0; i < names.Length; i++) {
				names[i] = table.Columns[i].GetColumnName();
			}
			List<string[]> rows = new List<string[]>();
			foreach (ChangeList values in table.Values) {
				string[] row = new string[names.Length];
				// Values past the column count are ignored, and columns without a value stay null.
				for (int i = 0; i < row.Length && i < values.Count(); i++) {
					object value = values.GetItem(i);
					// Invariant culture keeps the text the same on every locale, so 1.5 stays
					// "1.5" and never becomes "1,5".
					row[i] = value == null ? null : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
				}
				rows.Add(row);
			}
			foreach (DataRow2 dataRow in table.Rows) {
				string[] row = new string[names.Length];
				for (int i = 0; i < row.Length; i++) {
					// Each field is read by its column's name, in column order.
					row[i] = dataRow.Dz(names[i]);
				}
				rows.Add(row);
			}
			return new RecordReader(names, rows);
		}

		public RecordReader OpenReader(SqlTable table) { return OpenReader(NameOf(table)); }
		public RecordReader q(SqlTable table) { return OpenReader(table); }

		public IDataStatement CreateStatement(SqlTable table) {
			// The brackets keep a name such as #TEMP together as a single identifier when the SQL
			// is parsed.
			return new DataStatement2(connection, new SQLQuery(SqlParser.Parse("SELECT * FROM [" + NameOf(table) + "]")));
		}

		/// <summary>An access that answers SELECT * on the table with its rows.</summary>
		public IDataAccess GetDataAccess(SqlTable table) {
			// The name is looked up only when a query runs, so the table can be created or
			// refilled after this call. A missing table throws at that point.
			return new TableAccess(this, NameOf(table));
		}

		private sealed class TableAccess : IDataAccess {
			private readonly DataSource source;
			private readonly string name;

			public TableAccess(DataSource source, string name) {
				this.source = source;
				this.name = name;
			}

			public IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection commandParameters, int behavior) {
				// The statement and its parameters are ignored; every query returns all rows of
				// the table.
				Table table = source.Find(name, true);
				RecordReader reader = source.OpenReader(name);
				ValueList<ChangeList> rows = new ValueList<ChangeList>();
				while (reader.Read()) {
					ChangeList row = new ChangeList();
					for (int i = 0; i < table.Columns.Count; i++) {
						string text = reader.GetString(i);
						// OpenReader turned every value into text, so each value is converted back
						// using its column's type and scale.
						row.Add(text == null ? null : ConnectionSettings3.bfo.q(text, table.Columns[i].GetDataType(), table.Columns[i].GetScale()));
					}
					rows.Add(row);
				}
				return new ResultSetBuilder(source.connection, null).E(table.Columns.ToArray(), rows).n();
			}

			public IDataStatement CreateStatement(SQLQuery query) { return new DataStatement2(source.connection, query); }
			public IDataAccess GetNext() { return null; }
			public int GetIsolationLevel() { return 0; }
			public bool GetAutoCommit() { return true; }
			public CatalogInfo[] GetCatalogs() { return new CatalogInfo[0]; }
			public SchemaInfo[] GetSchemas(string catalog) { return new SchemaInfo[0]; }
			public TableInfo[] GetTables(string catalog, string schema, string table, string[] types) { return new TableInfo[0]; }
			/// <summary>
			/// The arguments are ignored; this always gives the staged table's columns.
			/// </summary>
			public ColumnInfo[] GetColumns(string catalog, string schema, string table) { return source.Find(name, true).Columns.ToArray(); }
			public PrimaryKeyInfo[] GetPrimaryKeys(string catalog, string schema, string table) { return new PrimaryKeyInfo[0]; }
			public ForeignKeyInfo[] GetForeignKeys(string catalog, string schema, string table, int keyType) { return new ForeignKeyInfo[0]; }
			public IndexInfo[] GetIndexes(string catalog, string schema, string table) { return new IndexInfo[0]; }
			public SpInfo[] GetProcedures(string catalog, string schema, string procedure) { return new SpInfo[0]; }
			public SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure) { return new SpParameterInfo[0]; }
			public PreparedResult PrepareQuery(IDataStatement statement) { return null; }
			public void TestConnection() { }
			public void Connect() { }
			public void Disconnect() { }
			public void Reset() { }
			public void SetAutoCommit(bool commitOption) { }
			public void BeginTransaction() { }
			public void CommitTransaction() { }
			public void RollbackTransaction() { }
			public void SetIsolationLevel(int level) { }
			public void CancelQuery(IDataStatement statement) { }
		}
	}
}
