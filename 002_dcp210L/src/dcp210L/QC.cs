using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using EvdeFen.Sql;

namespace dcp210L {
	/// <summary>
	/// Base of AccessConnection: holds the raw connection string (H), the data connection (L), the
	/// properties set on the connection (v) and the log and sync events; opens, closes, tests the
	/// data connection and answers GetSchema.
	/// </summary>
	public abstract partial class QC : ConnectionBase {
		/// <summary>Receives the data connection's log lines.</summary>
		public delegate void Sp(object sender, string message);

		internal string H;
		internal Xv L;
		internal Rki<string, object> v = new Rki<string, object>();
		internal Sp T;
		internal System.Data.CData.Access.SyncTransformEventHandler r;
		internal System.Data.CData.Access.SyncTransformEventHandler asl;

		internal abstract DbConnectionStringBuilder ConnString { get; }

		internal abstract Xv DataConnection { get; }

		internal abstract void Initialize();

		internal Xv X() {
			return L;
		}

		/// <summary>The statement factory of the data connection.</summary>
		internal CommandStatementFactory n() {
			return DataConnection.Bz();
		}

		internal Yf R(int commandType, string commandText) {
			return n().OL(DataConnection, commandType, commandText);
		}

		/// <summary>Drops the data connection so that a new connection string takes effect.</summary>
		internal void s() {
			if (L != null) {
				L.Close();
				L = null;
			}
		}

		public override void Open() {
			Xv connection = DataConnection;
			if (T != null) {
				connection.d(T);
			}
			connection.Open();
		}

		public override void Close() {
			// Unlike s, L is kept after closing.
			if (L != null) {
				L.Close();
			}
		}

		/// <summary>Test connection: opens the data access chain and asks it to test itself.</summary>
		internal void p() {
			Xv connection = DataConnection;
			// Only a connection this test opened is closed again, even when TestConnection throws;
			// an open one stays open.
			bool wasOpen = connection.F();
			if (!wasOpen) {
				connection.Open();
			}
			try {
				connection.BD().TestConnection();
			} finally {
				if (!wasOpen) {
					connection.Close();
				}
			}
		}

		internal void CommitTransaction() {
			L.BD().CommitTransaction();
		}

		internal void RollbackTransaction() {
			L.BD().RollbackTransaction();
		}

		/// <summary>The information of the last executed query.</summary>
		internal Hashtable h() {
			// Before any data connection exists, an empty table is returned rather than null.
			return L == null ? new Hashtable() : L.h();
		}

		/// <summary>Config: "name=value" sets a connection setting; either form returns its value.</summary>
		internal string V(ConfigRequest request) {
			// Without a value the request only reads the property.
			if (request.n != null) {
				DataConnection.SetConnectionProperty(request.l, request.n);
			}
			return DataConnection.GetConnectionProperty(request.l);
		}

		/// <summary>GetSchema: one table per collection, restricted by the values given.</summary>
		internal DataTable h(string collection, string[] restrictions) {
			// The connection is opened when needed and left open afterwards.
			if (State != ConnectionState.Open) {
				Open();
			}
			string catalog = Restriction(restrictions, 0);
			string schema = Restriction(restrictions, 1);
			string name = Restriction(restrictions, 2);
			IDataAccess access = L.BD();
			DataTable table = new DataTable(collection);
			// A null collection means MetaDataCollections; names match regardless of case.
			switch ((collection ?? SchemaCollectionNames.MetaDataCollections).ToLowerInvariant()) {
				case "metadatacollections":
					table.Columns.Add("CollectionName");
					table.Columns.Add("NumberOfRestrictions", typeof(int));
					foreach (string c in new[] { SchemaCollectionNames.MetaDataCollections, "Tables", "Views", "Columns", "PrimaryKeys", "ForeignKeys", "Indexes", "Procedures", SchemaCollectionNames.ProcedureParameters }) {
						// MetaDataCollections takes no restrictions; every other collection takes
						// catalog, schema and name, hence 3.
						table.Rows.Add(c, c == SchemaCollectionNames.MetaDataCollections ? 0 : 3);
					}
					return table;
				case "tables":
				case "views":
					table.Columns.Add("TABLE_CATALOG");
					table.Columns.Add("TABLE_SCHEMA");
					table.Columns.Add("TABLE_NAME");
					table.Columns.Add("TABLE_TYPE");
					table.Columns.Add("DESCRIPTION");
					TableInfo[] tables = collection.Equals("views", StringComparison.OrdinalIgnoreCase) ? L.GetViews(catalog, schema, name) : L.GetTables(catalog, schema, name);
					foreach (TableInfo t in tables ?? new TableInfo[0]) {
						// Rows are filtered again by exact name, ignoring case, so only tables
						// whose name equals the restriction are kept.
						if (name != null && !string.Equals(name, t.GetTableName(), StringComparison.OrdinalIgnoreCase)) {
							continue;
						}
						table.Rows.Add(t.GetCatalogName(), t.GetSchemaName(), t.GetTableName(), t.GetTableType(), t.GetRemark());
					}
					return table;
				case "columns":
					table.Columns.Add("TABLE_CATALOG");
					table.Columns.Add("TABLE_SCHEMA");
					table.Columns.Add("TABLE_NAME");
					table.Columns.Add("COLUMN_NAME");
					table.Columns.Add("DATA_TYPE", typeof(int));
					table.Columns.Add("TYPE_NAME");
					table.Columns.Add("COLUMN_SIZE", typeof(int));
					table.Columns.Add("IS_NULLABLE", typeof(bool));
					table.Columns.Add("IS_KEY", typeof(bool));
					table.Columns.Add("IS_AUTOINCREMENT", typeof(bool));
					table.Columns.Add("ORDINAL_POSITION", typeof(int));
					// Without a table name, the columns of every table.
					TableInfo[] owners = name != null ? new TableInfo[] { new TableInfo(catalog, schema, name) } : L.GetTables(catalog, schema, null);
					foreach (TableInfo owner in owners ?? new TableInfo[0]) {
						// Ordinals restart at 1 for each table, in the order GetColumns returns
						// the columns.
						int ordinal = 0;
						foreach (ColumnInfo c in L.GetColumns(catalog, schema, owner.GetTableName()) ?? new ColumnInfo[0]) {
							table.Rows.Add(c.GetCatalogName(), c.GetSchemaName(), c.GetTableName(), c.GetColumnName(), c.GetDataType(), TypeConversions.p(c.GetDataType()).Name, c.GetColumnSize(), c.GetIsNullable(), c.GetIsKey(), c.GetIsAutoIncrement(), ++ordinal);
						}
					}
					return table;
				case "primarykeys":
					table.Columns.Add("TABLE_CATALOG");
					table.Columns.Add("TABLE_SCHEMA");
					table.Columns.Add("TABLE_NAME");
					table.Columns.Add("COLUMN_NAME");
					table.Columns.Add("KEY_SEQ", typeof(int));
					table.Columns.Add("PK_NAME");
					foreach (PrimaryKeyInfo k in access.GetPrimaryKeys(catalog, schema, name) ?? new PrimaryKeyInfo[0]) {
						table.Rows.Add(k.GetCatalogName(), k.GetSchemaName(), k.GetTableName(), k.GetColumnName(), k.GetKeySeq(), k.GetKeyName());
					}
					return table;
				case "foreignkeys":
					table.Columns.Add("FK_NAME");
					table.Columns.Add("TABLE_NAME");
					table.Columns.Add("COLUMN_NAME");
					table.Columns.Add("REFERENCED_TABLE_NAME");
					table.Columns.Add("REFERENCED_COLUMN_NAME");
					table.Columns.Add("KEY_SEQ", typeof(int));
					foreach (ForeignKeyInfo k in access.GetForeignKeys(catalog, schema, name, 0) ?? new ForeignKeyInfo[0]) {
						table.Rows.Add(k.GetFkName(), k.GetFkTableName(), k.GetFkColumnName(), k.GetPkTableName(), k.GetPkColumnName(), k.GetKeySeq());
					}
					return table;
				case "indexes":
					table.Columns.Add("TABLE_NAME");
					table.Columns.Add("INDEX_NAME");
					table.Columns.Add("COLUMN_NAME");
					table.Columns.Add("ORDINAL_POSITION", typeof(int));
					table.Columns.Add("NON_UNIQUE", typeof(bool));
					table.Columns.Add("PRIMARY_KEY", typeof(bool));
					foreach (IndexInfo i in access.GetIndexes(catalog, schema, name) ?? new IndexInfo[0]) {
						// NON_UNIQUE is the negation of IsUnique.
						table.Rows.Add(i.GetTableName(), i.GetIndexName(), i.GetColumnName(), i.GetOrdinal(), !i.GetIsUnique(), i.GetIsprimary());
					}
					return table;
				case "procedures":
					table.Columns.Add("SPECIFIC_NAME");
					foreach (SpInfo sp in access.GetProcedures(catalog, schema, name) ?? new SpInfo[0]) {
						table.Rows.Add(sp.GetProcedureName());
					}
					return table;
				case "procedureparameters":
					table.Columns.Add("SPECIFIC_NAME");
					table.Columns.Add("PARAMETER_NAME");
					table.Columns.Add("PARAMETER_MODE");
					table.Columns.Add("PROVIDER_TYPE", typeof(Type));
					// AccessCommand asks with the procedure name alone.
					string procedure = restrictions != null && restrictions.Length == 1 ? restrictions[0] : name;
					foreach (SpParameterInfo sp in access.GetProcedureParameters(catalog, schema, procedure) ?? new SpParameterInfo[0]) {
						// Parameter type 1 maps to OUT, 2 to INOUT, any other value to IN.
						table.Rows.Add(sp.GetProcedureName(), sp.GetParameterName(), sp.GetParamType() == 1 ? "OUT" : sp.GetParamType() == 2 ? "INOUT" : "IN", TypeConversions.p(sp.GetDataType()));
					}
					return table;
			}
			// An unknown collection throws, with the name as given in the message.
			throw new ArgumentException("The requested collection is not defined: " + collection);
		}

		static string Restriction(string[] restrictions, int index) {
			// A null or short array gives null for the missing positions, e.g. {"db"} gives
			// catalog "db" and null schema and name.
			return restrictions != null && restrictions.Length > index ? restrictions[index] : null;
		}
	}
}
