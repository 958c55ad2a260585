/*
 * Serves the sys_primarykeys system table, with six columns describing each primary-key column,
 * filled from the connection's ReadPrimaryKeys result. The catalog, schema and table filters go
 * straight to the reader as plain values. The ColumnName filter is applied afterwards, by pattern
 * or by exact match. A metadata timeout is rethrown. Other read failures are rethrown or logged
 * depending on ReportMetadataExceptions, and the logged case leaves an empty result.
 */
using System;
using EvdeFen.Sql;
using Cluster.Failover;

namespace Cluster.Failover
{
	/// <summary>
	/// The system table that lists the primary keys of tables.
	/// </summary>
	internal sealed class PrimaryKeysProvider: SystemTableProvider
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PrimaryKeysProvider"/> class.
		/// </summary>
		public PrimaryKeysProvider() : base("sys_primarykeys") {}

		/// <summary>
		/// Initializes sys primarykeys.
		/// </summary>
		public override void InitializeColumns()
		{
			// Six fixed columns, indices 0 to 5, with no custom columns.
			this.FixedColumnCount = 6;
			CustomColumns = new ColumnDefinition[0];
			base.Columns = new EvdeFen.Sql.ColumnInfo[FixedColumnCount + CustomColumns.Length];
			base.Columns[CatalogNameIndex] = TextColumn(CatalogNameIndex, "CatalogName", 255);
			base.Columns[SchemaNameIndex] = TextColumn(SchemaNameIndex, "SchemaName", 255);
			base.Columns[TableNameIndex] = TextColumn(TableNameIndex, "TableName", 512);
			base.Columns[ColumnNameIndex] = TextColumn(ColumnNameIndex, "ColumnName", 512);
			base.Columns[KeySeqIndex] = IntColumn(KeySeqIndex, "KeySeq");
			base.Columns[KeyNameIndex] = TextColumn(KeyNameIndex, "KeyName", 255);
			base.InitializeColumns();
		}

		/// <summary>
		/// Queries the information of primarykeys.
		/// </summary>
		/// <param name="dataAccess">The data access.</param>
		/// <param name="statement">The query statement.</param>
		/// <param name="parameters">The query parameters.</param>
		public override ChannelList<IRequestContext> ReadRows(IDataAccess dataAccess, SqlQueryStatement statement, QueryParameterCollection parameters)
		{
			IDataSource connection = (IDataSource)((DataAccessAdapter)dataAccess).GetConnection();

			string catalogName = GetFilterValue(statement, "CatalogName", parameters);
			string schemaName = GetFilterValue(statement, "SchemaName", parameters);
			string tableName = GetFilterValue(statement, "TableName", parameters);
			SystemTableProvider.ColumnFilter columnName = GetFilter(statement, "ColumnName", parameters);

			PrimaryKeyInfo[] pkis = null;
			try
			{
				// MetadataTimeoutException is rethrown. Other errors follow ReportMetadataExceptions and are logged
				// under "META"/"Schema" rather than the "SQL " category used elsewhere.
				pkis = connection.ReadPrimaryKeys(catalogName, schemaName, tableName, null);
			}
			catch (MetadataTimeoutException)
			{
				// This catch must stay ahead of catch (Exception): C# rejects a specific catch
				// clause placed after a more general one that already covers it.
				throw;
			}
			catch (Exception ex)
			{
				if (connection.GetBoolProperty("ReportMetadataExceptions", false))
					throw;
				else
				{
					connection.WriteLog(ExceptionMessageHelper.GetMessage(ex), 1, "META", "Schema");
				}
			}

			// A null array, whether from the reader or left after a logged error, gives an empty
			// list.
			if (null == pkis)
				return new ChannelList<IRequestContext>();

			ChannelList<IRequestContext> resultList = new ChannelList<IRequestContext>();

			for (int j = 0; j < pkis.Length; j++)
			{
				PrimaryKeyInfo pki = pkis[j];

				//Wildcard check;
				if (columnName.Pattern != null)
				{
					if (StringHelper2.MatchesPattern(columnName.Pattern, pki.GetColumnName()) == false)
						continue;
				}
				else if (columnName.Value != null)
				{
					if (StringHelper2.EqualsIgnoreCase(columnName.Value, pki.GetColumnName()) == false)
						continue;
				}
				global::ColumnFilter rowData = new global::ColumnFilter(base.Columns.Length);
				rowData.EnsureSize(base.Columns.Length);
				rowData.Set(CatalogNameIndex, pki.GetCatalogName());
				rowData.Set(SchemaNameIndex, pki.GetSchemaName());
				rowData.Set(TableNameIndex, pki.GetTableName());
				rowData.Set(ColumnNameIndex, pki.GetColumnName());
				// The key sequence is written as text, e.g. 1 becomes "1".
				rowData.Set(KeySeqIndex, "" + pki.GetKeySeq());
				rowData.Set(KeyNameIndex, pki.GetKeyName());
				this.FillCustomColumns(rowData, pki);

				IRequestContext row = new XeroRequestContext(new ResultEnvelope("",new ResultPayload(false, RowColumns, rowData, null)), true);
				resultList.Add(row);
			}
			return resultList;
		}
	    /// <summary>
	    /// Column positions shared by the schema and each row.
	    /// </summary>
	    public static readonly int CatalogNameIndex = 0;
		public static readonly int SchemaNameIndex = 1;
		public static readonly int TableNameIndex = 2;
		public static readonly int ColumnNameIndex = 3;
		public static readonly int KeySeqIndex = 4;
		public static readonly int KeyNameIndex = 5;
	}
}
