namespace SharePointConnector
{
	/// <summary>
	/// The metadata of a connection (its tables, views and columns), as RowAccessProxy hands it on.
	/// </summary>
	internal class ConnectionMetadata : EvdeFen.Sql.IDataMetadata
	{
		private readonly ConnectionInfo connection;

		public ConnectionMetadata(SharePointConnector.ConnectionInfo arg0)
		{
			connection = arg0;
		}

		public EvdeFen.Sql.ColumnInfo[] GetColumnMetadata(string catalog, string schema, string table)
		{
			return connection.GetColumns(catalog, schema, table);
		}

		public EvdeFen.Sql.TableInfo[] GetTableMetadata(string catalog, string schema, string table)
		{
			return connection.GetTables(catalog, schema, table);
		}

		public EvdeFen.Sql.TableInfo[] GetViewMetadata(string catalog, string schema, string table)
		{
			return connection.GetViews(catalog, schema, table);
		}
	}
}
