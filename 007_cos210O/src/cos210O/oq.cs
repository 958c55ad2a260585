using System.Collections.Generic;
using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using EvdeFen.Sql;

namespace cos210O {
	/// <summary>
	/// Base of MicrosoftProjectConnection: holds the raw connection string (avr), the data
	/// connection (avq), the properties set on the connection (avs) and the log and sync events;
	/// opens, closes, tests the data connection and answers GetSchema.
	/// </summary>
	public abstract partial class oq : DbConnection {
		/// <summary>Receives the data connection's log lines.</summary>
		public delegate void HW(object sender, string message);

		internal string avr;
		internal ProjectDataConnectionBase avq;
		internal gcY<string, object> avs = new gcY<string, object>();
		internal HW w;
		internal Delegate I;
		internal Delegate avp;

		internal abstract DbConnectionStringBuilder ConnString { get; }

		internal abstract ProjectDataConnectionBase DataConnection { get; }

		internal abstract void Initialize();

		internal ProjectDataConnectionBase G() {
			return avq;
		}

		/// <summary>Drops the data connection so that a new connection string takes effect.</summary>
		internal void p() {
			// Cleared after closing, so G and m no longer hand out or read the dropped connection.
			if (avq != null) {
				avq.Close();
				avq = null;
			}
		}

		public override void Open() {
			ProjectDataConnectionBase connection = DataConnection;
			// Attached before Open, so log lines written while opening reach the handler.
			if (w != null) {
				connection.c(new hW(w));
			}
			connection.Open();
		}

		/// <summary>
		/// Unlike p, Close leaves avq set.
		/// </summary>
		public override void Close() {
			if (avq != null) {
				avq.Close();
			}
		}

		/// <summary>Test connection: opens the data access chain and asks it to test itself.</summary>
		internal void J() {
			ProjectDataConnectionBase connection = DataConnection;
			// The test closes the connection only if it opened it. The finally block closes it
			// even when the test throws.
			bool wasOpen = connection.b();
			if (!wasOpen) {
				connection.Open();
			}
			try {
				connection.Bq().TestConnection();
			} finally {
				if (!wasOpen) {
					connection.Close();
				}
			}
		}

		/// <summary>The information of the last executed query.</summary>
		internal Hashtable m() {
			// Never null: returns an empty table when there is no data connection.
			return avq == null ? new Hashtable() : avq.m();
		}

		/// <summary>Config: "name=value" sets a connection setting; either form returns its value.</summary>
		internal string E(ConfigOperation request) {
			// A null value only reads. Any other value is set first, then read back.
			if (request.v != null) {
				DataConnection.SetConnectionProperty(request.q, request.v);
			}
			return DataConnection.GetConnectionProperty(request.q);
		}

		/// <summary>GetSchema: one table per collection, restricted by the values given.</summary>
		internal DataTable H(string collection, string[] restrictions) {
			// Opens first because the schema calls below go through avq.
			if (State != ConnectionState.Open) {
				Open();
			}
			string catalog = Restriction(restrictions, 0);
			string schema = Restriction(restrictions, 1);
			string name = Restriction(restrictions, 2);
			IDataAccess access = avq.Bq();
			DataTable table = new DataTable(collection);
			// A null collection is treated as Kh.B, and matching ignores case.
			switch ((collection ?? Kh.B).ToLowerInvariant()) {
				case "metadatacollections":
					table.Columns.Add("CollectionName");
					table.Columns.Add("NumberOfRestrictions", typeof(int));
					foreach (string c in new[] { Kh.B, "Tables", "Views", "Columns", "ForeignKeys", "Procedures", Kh.H }) {
						// Kh.B takes no restrictions. Every other listed collection takes three:
						// catalog, schema and name.
						table.Rows.Add(c, c == Kh.B ? 0 : 3);
					}
					return table;
				case "tables":
				case "views":
					table.Columns.Add("TABLE_CATALOG");
					table.Columns.Add("TABLE_SCHEMA");
					table.Columns.Add("TABLE_NAME");
					table.Columns.Add("TABLE_TYPE");
					table.Columns.Add("DESCRIPTION");
					// Views and tables share the same columns and differ only in the type asked
					// for.
					TableInfo[] tables = collection.Equals("views", StringComparison.OrdinalIgnoreCase) ? access.GetTables(catalog, schema, name, new string[] { "VIEW" }) : access.GetTables(catalog, schema, name, new string[] { "TABLE" });
					foreach (TableInfo t in tables ?? new TableInfo[0]) {
						// Rows are checked against the name again, ignoring case, so only exact
						// name matches are kept.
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
					table.Columns.Add("COLUMN_SIZE", typeof(int));
					table.Columns.Add("IS_NULLABLE", typeof(bool));
					table.Columns.Add("IS_KEY", typeof(bool));
					table.Columns.Add("IS_READONLY", typeof(bool));
					table.Columns.Add("ORDINAL_POSITION", typeof(int));
					// A named table's columns are fetched without checking that it exists.
					// Otherwise every table GetTables returns with no name or type filter is used.
					TableInfo[] owners = name != null ? new TableInfo[] { new TableInfo(catalog, schema, name) } : access.GetTables(catalog, schema, null, null);
					foreach (TableInfo owner in owners ?? new TableInfo[0]) {
						// The ordinal restarts for each table. Example: two tables of three
						// columns give 1, 2, 3, then 1, 2, 3.
						int ordinal = 0;
						foreach (ColumnInfo c in access.GetColumns(catalog, schema, owner.GetTableName()) ?? new ColumnInfo[0]) {
							table.Rows.Add(c.GetCatalogName(), c.GetSchemaName(), c.GetTableName(), c.GetColumnName(), c.GetDataType(), c.GetColumnSize(), c.GetIsNullable(), c.GetIsKey(), c.GetIsReadOnly(), ++ordinal);
						}
					}
					return table;
				case "foreignkeys":
					table.Columns.Add("FK_NAME");
					table.Columns.Add("TABLE_NAME");
					table.Columns.Add("COLUMN_NAME");
					table.Columns.Add("REFERENCED_TABLE_NAME");
					table.Columns.Add("REFERENCED_COLUMN_NAME");
					// With no table named, the keys of every table and view.
					TableInfo[] keyOwners = name != null ? new TableInfo[] { new TableInfo(catalog, schema, name) } : access.GetTables(catalog, schema, null, null);
					foreach (TableInfo owner in keyOwners ?? new TableInfo[0]) {
						foreach (ForeignKeyInfo k in access.GetForeignKeys(catalog, schema, owner.GetTableName(), 0) ?? new ForeignKeyInfo[0]) {
							table.Rows.Add(k.GetFkName(), k.GetFkTableName(), k.GetFkColumnName(), k.GetPkTableName(), k.GetPkColumnName());
						}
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
					// A lone restriction is taken as the procedure name, otherwise the third one.
					// Example: {"P"} and {null, null, "P"} both name P.
					string procedure = restrictions != null && restrictions.Length == 1 ? restrictions[0] : name;
					foreach (SpParameterInfo sp in access.GetProcedureParameters(catalog, schema, procedure) ?? new SpParameterInfo[0]) {
						// Parameter type 1 maps to OUT, 2 to INOUT, and any other value to IN.
						table.Rows.Add(sp.GetProcedureName(), sp.GetParameterName(), sp.GetParamType() == 1 ? "OUT" : sp.GetParamType() == 2 ? "INOUT" : "IN", oc.FieldType(sp.GetDataType()));
					}
					return table;
			}
			throw new ArgumentException("The requested collection is not defined: " + collection);
		}

		static string Restriction(string[] restrictions, int index) {
			// Missing or short restrictions give null, which the cases above treat as no filter.
			return restrictions != null && restrictions.Length > index ? restrictions[index] : null;
		}
		/// <summary>Commits the transaction.</summary>
		internal void Q() {
			// Uses avq directly, so a data connection must already exist.
			avq.Bq().CommitTransaction();
		}

		/// <summary>Rolls the transaction back.</summary>
		internal void E() {
			// Uses avq directly, so a data connection must already exist.
			avq.Bq().RollbackTransaction();
		}

		/// <summary>A statement of the data connection for the command text.</summary>
		internal mc X(int commandType, string commandText) {
			return y().gV(DataConnection, commandType, commandText);
		}

		/// <summary>The statement factory of the data connection.</summary>
		internal CommandStatementFactory y() {
			return DataConnection.BZ();
		}
	}
}
