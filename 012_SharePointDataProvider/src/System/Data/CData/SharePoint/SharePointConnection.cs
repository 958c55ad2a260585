using System.ComponentModel;
using System.Data.Common;
using EvdeFen.Sql;
using SharePointDataProvider;

namespace System.Data.CData.SharePoint {
	/// <summary>
	/// A connection to a SharePoint site. Open checks the licence (the runtime key, RTK);
	/// behind the check it creates the data connection with the connection string's settings and
	/// the data-access chain of SharePointProviderRegistry.
	/// </summary>
	public class SharePointConnection : ConnectionBase {
		string connectionString = "";
		ConnectionState state = ConnectionState.Closed;
		ConnectionInfo dataConnection;
		IDataAccess dataAccess;

		public SharePointConnection() {
		}

		public SharePointConnection(string connectionString) {
			ConnectionString = connectionString;
		}

		public override string ConnectionString {
			get { return connectionString; }
			set { connectionString = value ?? ""; }
		}

		public override string Database {
			get { return "CData"; }
		}

		public override string DataSource {
			get { return Builder().URL; }
		}

		public override string ServerVersion {
			get { return ""; }
		}

		public override ConnectionState State {
			get { return state; }
		}

		SharePointConnectionStringBuilder Builder() {
			return new SharePointConnectionStringBuilder(connectionString);
		}

		/// <summary>
		/// Opens the connection once the licence check has passed.
		/// </summary>
		public override void Open() {
			if (state == ConnectionState.Open) {
				return;
			}
			SharePointConnectionStringBuilder builder = Builder();
			if (LicenseValidator.Validate(builder.RTK) != 0) {
				throw new LicenseException(typeof(SharePointConnection), this, "No valid license was found for SharePointConnection.");
			}
			dataConnection = CreateDataConnection();
			dataAccess = SharePointProviderRegistry.CreateDataAccess(dataConnection, DataAccessOptions.Default);
			state = ConnectionState.Open;
		}

		/// <summary>
		/// The data connection with the connection string's settings, under their names without
		/// spaces ("SharePoint Edition" is "SharePointEdition"): what Open runs behind the licence
		/// check.
		/// </summary>
		internal ConnectionInfo CreateDataConnection() {
			ConnectionInfo connection = new ConnectionInfo();
			SharePointConnectionStringBuilder builder = Builder();
			foreach (string key in builder.Keys) {
				object value = builder[key];
				connection.SetConnectionProperty(key.Replace(" ", ""), value == null ? null : Convert.ToString(value, Globalization.CultureInfo.InvariantCulture));
			}
			return connection;
		}

		internal ConnectionInfo GetDataConnection() {
			return dataConnection;
		}

		internal IDataAccess GetDataAccess() {
			if (state != ConnectionState.Open) {
				throw new InvalidOperationException("The connection is not open.");
			}
			return dataAccess;
		}

		/// <summary>The collections GetSchema serves (MetaDataCollections).</summary>
		public override DataTable GetSchema() {
			return GetSchema("MetaDataCollections");
		}

		public override DataTable GetSchema(string collection) {
			return GetSchema(collection, null);
		}

		/// <summary>
		/// The collection from the open connection's data connection: the lists as Tables (and
		/// Views), their fields as Columns; restrictions are catalog, schema and table name.
		/// </summary>
		public override DataTable GetSchema(string collection, string[] restrictions) {
			if (state != ConnectionState.Open) {
				throw new InvalidOperationException("The connection is not open.");
			}
			return BuildSchema(dataConnection, collection, restrictions);
		}

		static string Restriction(string[] restrictions, int index) {
			return restrictions != null && restrictions.Length > index && !string.IsNullOrEmpty(restrictions[index]) ? restrictions[index] : null;
		}

		/// <summary>One GetSchema collection, built from the data connection's tables and columns.</summary>
		internal static DataTable BuildSchema(ConnectionInfo connection, string collection, string[] restrictions) {
			string catalog = Restriction(restrictions, 0);
			string schema = Restriction(restrictions, 1);
			string name = Restriction(restrictions, 2);
			DataTable table = new DataTable(collection);
			switch ((collection ?? "MetaDataCollections").ToLowerInvariant()) {
				case "metadatacollections":
					table.Columns.Add("CollectionName");
					table.Columns.Add("NumberOfRestrictions", typeof(int));
					foreach (string c in new[] { "MetaDataCollections", "Tables", "Views", "Columns" }) {
						table.Rows.Add(c, c == "MetaDataCollections" ? 0 : 3);
					}
					return table;
				case "tables":
				case "views":
					table.Columns.Add("TABLE_CATALOG");
					table.Columns.Add("TABLE_SCHEMA");
					table.Columns.Add("TABLE_NAME");
					table.Columns.Add("TABLE_TYPE");
					table.Columns.Add("DESCRIPTION");
					TableInfo[] tables = collection.Equals("views", StringComparison.OrdinalIgnoreCase) ? connection.GetViews(catalog, schema, name) : connection.GetTables(catalog, schema, name);
					foreach (TableInfo t in tables ?? new TableInfo[0]) {
						table.Rows.Add(t.GetCatalogName(), t.GetSchemaName(), t.GetTableName(), t.GetTableType(), t.GetDescription());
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
					table.Columns.Add("IS_READONLY", typeof(bool));
					table.Columns.Add("ORDINAL_POSITION", typeof(int));
					table.Columns.Add("DESCRIPTION");
					// Without a table name, the columns of every list.
					string[] owners = name != null ? new[] { name } : Array.ConvertAll(connection.GetTables(catalog, schema, null) ?? new TableInfo[0], t => t.GetTableName());
					foreach (string owner in owners) {
						int ordinal = 0;
						foreach (ColumnInfo c in connection.GetColumns(catalog, schema, owner) ?? new ColumnInfo[0]) {
							table.Rows.Add(c.GetCatalogName(), c.GetSchemaName(), c.GetTableName(), c.GetColumnName(), c.GetDataType(), c.GetDataTypeName(), c.GetColumnSize(), c.GetIsNullable(), c.GetIsKey(), c.GetIsReadonly(), ++ordinal, c.GetDescription());
						}
					}
					return table;
				default:
					throw new ArgumentException("The collection " + collection + " is not one that GetSchema serves.");
			}
		}

		public override void Close() {
			state = ConnectionState.Closed;
			dataAccess = null;
			dataConnection = null;
		}

		public override void ChangeDatabase(string databaseName) {
		}

		/// <summary>Commits the pending transaction: the source takes each change at once.</summary>
		internal void j() {
		}

		/// <summary>Rolls the pending transaction back: the source takes each change at once.</summary>
		internal void Q() {
		}

		protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) {
			return new SharePointTransaction(this, isolationLevel);
		}

		protected override DbCommand CreateDbCommand() {
			return new SharePointCommand(null, this);
		}
	}
}
