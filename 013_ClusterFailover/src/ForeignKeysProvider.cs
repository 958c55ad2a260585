/*
 * Serves the sys_foreignkeys system table. It declares twelve text and integer columns, then
 * answers a query by reading foreign-key metadata from the connection and turning each result into
 * one row. ReadRows first reads the ForeignKeyType filter. That filter decides whether the
 * catalog, schema and table filters are read from the referenced side or from the foreign-key
 * side, and which side the wildcard checks compare against. A failed metadata read is either
 * rethrown or logged, depending on a connection property. A null result yields an empty list.
 */
using System;
using EvdeFen.Sql;
using Cluster.Failover;

namespace Cluster.Failover
{
	/// <summary>
	/// The system table that lists the foreign keys of tables.
	/// </summary>
	internal sealed class ForeignKeysProvider: SystemTableProvider
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ForeignKeysProvider"/> class.
		/// </summary>
		public ForeignKeysProvider() : base("sys_foreignkeys") {}

		/// <summary>
		/// Initializes sys foreign keys.
		/// </summary>
		public override void InitializeColumns()
		{
			// Twelve fixed columns, indices 0 to 11. CustomColumns is an empty array, so the
			// Columns array has exactly this length.
			this.FixedColumnCount = 12;
			CustomColumns = new ColumnDefinition[0];
			this.Columns = new EvdeFen.Sql.ColumnInfo[FixedColumnCount + CustomColumns.Length];
			this.Columns[CatalogNameIndex] = TextColumn(CatalogNameIndex, "CatalogName", 255);
			this.Columns[SchemaNameIndex] = TextColumn(SchemaNameIndex, "SchemaName", 255);
			this.Columns[TableNameIndex] = TextColumn(TableNameIndex, "TableName", 512);
			this.Columns[ColumnNameIndex] = TextColumn(ColumnNameIndex, "ColumnName", 512);
			this.Columns[PrimaryKeyNameIndex] = TextColumn(PrimaryKeyNameIndex, "PrimaryKeyName", 255);
			this.Columns[ForeignKeyNameIndex] = TextColumn(ForeignKeyNameIndex, "ForeignKeyName", 255);
			this.Columns[ReferencedCatalogNameIndex] = TextColumn(ReferencedCatalogNameIndex, "ReferencedCatalogName", 512);
			this.Columns[ReferencedSchemaNameIndex] = TextColumn(ReferencedSchemaNameIndex, "ReferencedSchemaName", 512);
			this.Columns[ReferencedTableNameIndex] = TextColumn(ReferencedTableNameIndex, "ReferencedTableName", 512);
			this.Columns[ReferencedColumnNameIndex] = TextColumn(ReferencedColumnNameIndex, "ReferencedColumnName", 512);
			this.Columns[ForeignKeyTypeIndex] = TextColumn(ForeignKeyTypeIndex, "ForeignKeyType", 20);
			this.Columns[KeySeqIndex] = IntColumn(KeySeqIndex, "KeySeq");
			base.InitializeColumns();
		}

		/// <summary>
		/// Queries the information of foreignkeys.
		/// </summary>
		/// <param name="dataAccess">The data access.</param>
		/// <param name="statement">The query statement.</param>
		/// <param name="parameters">The query parameters.</param>
		public override ChannelList<IRequestContext> ReadRows(IDataAccess dataAccess, SqlQueryStatement statement, QueryParameterCollection parameters)
		{
			// The casts assume dataAccess is a DataAccessAdapter whose connection is an
			// IDataSource; any other type throws InvalidCastException here.
			IDataSource connection = (IDataSource)((DataAccessAdapter)dataAccess).GetConnection();
			
			string fkType = GetFilterValue(statement, "ForeignKeyType", parameters);
			SegmentBuilder sb = new SegmentBuilder();
			StringHelper2.AppendUpper(fkType, sb);
			fkType = sb.ToString();

			SystemTableProvider.ColumnFilter catalogName;
			SystemTableProvider.ColumnFilter schemaName;
			SystemTableProvider.ColumnFilter tableName;
			int ent;

			// Any ForeignKeyType value other than FOREIGNKEY_TYPE_EXPORT falls to the else branch,
			// including a missing value.
			if (StringHelper2.EqualsIgnoreCase("FOREIGNKEY_TYPE_EXPORT", fkType))
			{
				// Export mode reads the filters from the Referenced* columns, so the caller names
				// the referenced table. It passes 2 as the last argument to ReadForeignKeys.
				ent = 2;
				catalogName = GetFilter(statement, "ReferencedCatalogName", parameters);
				schemaName = GetFilter(statement, "ReferencedSchemaName", parameters);
				tableName = GetFilter(statement, "ReferencedTableName", parameters);
			}
			else
			{
				// Import mode reads the filters from the foreign-key table's own columns and
				// passes 1 to ReadForeignKeys.
				ent = 1;
				catalogName = GetFilter(statement, "CatalogName", parameters);
				schemaName = GetFilter(statement, "SchemaName", parameters);
				tableName = GetFilter(statement, "TableName", parameters);
			}
						
			ForeignKeyInfo[] fkis = null;
			try
			{
				// Only the Value of each filter is passed to the reader; the catalog and schema
				// Patterns are applied afterwards in the loop.
				fkis = connection.ReadForeignKeys(catalogName.Value, schemaName.Value, tableName.Value, ent);
			}
			catch (Exception ex)
			{
				// There is no separate MetadataTimeoutException branch here, so every exception goes through the
				// ReportMetadataExceptions setting.
				if (connection.GetBoolProperty("ReportMetadataExceptions", false))
					throw;
				else
				{
					// When the property is false the error is only logged. fkis then stays null,
					// and the method returns an empty list below.
					connection.WriteLog(ExceptionMessageHelper.GetMessage(ex), 1, "SQL ", "Transc");
				}
			}
			
			if (null == fkis)
				return new ChannelList<IRequestContext>();

			ChannelList<IRequestContext> resultList = new ChannelList<IRequestContext>();

			for (int j = 0; j < fkis.Length; j++)
			{
				ForeignKeyInfo fki = fkis[j];

				//Wildcard check;
				if (catalogName.Pattern != null)
				{
					// In export mode the catalog pattern is tested against the primary-key side's
					// catalog, in import mode against the foreign-key side's. A null name is kept
					// rather than dropped.
					string ctgName = (ent == 2 ? fki.GetPkCatalogName() : fki.GetFkCatalogName());
					if(ctgName != null && StringHelper2.MatchesPattern(catalogName.Pattern, ctgName) == false)
						continue;
				}
				if (schemaName.Pattern != null)
				{
					string schName = (ent == 2 ? fki.GetPkSchemaName() : fki.GetFkSchemaName());
					if (schName != null && StringHelper2.MatchesPattern(schemaName.Pattern, schName) == false)
						continue;
				}

				global::ColumnFilter rowData = new global::ColumnFilter(Columns.Length);
				rowData.EnsureSize(Columns.Length);
				// Whichever mode is chosen, indices 0 to 5 describe the foreign-key side of the
				// relationship.
				rowData.Set(CatalogNameIndex, fki.GetFkCatalogName());
				rowData.Set(SchemaNameIndex, fki.GetFkSchemaName());
				rowData.Set(TableNameIndex, fki.GetFkTableName());
				rowData.Set(ColumnNameIndex, fki.GetFkColumnName());
				rowData.Set(PrimaryKeyNameIndex, fki.GetPkName());
				rowData.Set(ForeignKeyNameIndex, fki.GetFkName());
				string pkCatalogName = fki.GetPkCatalogName();
				// A null referenced catalog or schema falls back to the connection's current
				// catalog or schema.
				rowData.Set(ReferencedCatalogNameIndex, (pkCatalogName != null ? pkCatalogName : connection.GetCatalogName()));
				string pkSchemaName = fki.GetPkSchemaName();
				rowData.Set(ReferencedSchemaNameIndex, (pkSchemaName != null ? pkSchemaName : connection.GetSchemaName()));
				rowData.Set(ReferencedTableNameIndex, fki.GetPkTableName());
				rowData.Set(ReferencedColumnNameIndex, fki.GetPkColumnName());
				// This column reports the mode chosen above, not a value read from the metadata.
				rowData.Set(ForeignKeyTypeIndex, (ent == 2 ? "FOREIGNKEY_TYPE_EXPORT" : "FOREIGNKEY_TYPE_IMPORT"));
				// Concatenating with an empty string turns the integer key sequence into text,
				// e.g. 2 becomes "2".
				rowData.Set(KeySeqIndex, "" + fki.GetKeySeq());
				this.FillCustomColumns(rowData, fki);

				// Each row pairs the shared RowColumns definition with this row's data. Rows are
				// added in the reader's order, minus any filtered entries.
				IRequestContext row = new XeroRequestContext(new ResultEnvelope("",new ResultPayload(false, RowColumns, rowData, null)), true);
				resultList.Add(row);
			}
			return resultList;			
		}

		/// <summary>
		/// Column positions shared by InitializeColumns and ReadRows. Changing one moves the column
		/// in both the schema and every row.
		/// </summary>
		public static readonly int CatalogNameIndex = 0;
		public static readonly int SchemaNameIndex = 1;
		public static readonly int TableNameIndex = 2;
		public static readonly int ColumnNameIndex = 3;
		public static readonly int PrimaryKeyNameIndex = 4;
		public static readonly int ForeignKeyNameIndex = 5;
		public static readonly int ReferencedCatalogNameIndex = 6;
		public static readonly int ReferencedSchemaNameIndex = 7;
		public static readonly int ReferencedTableNameIndex = 8;
		public static readonly int ReferencedColumnNameIndex = 9;
		public static readonly int ForeignKeyTypeIndex = 10;
		public static readonly int KeySeqIndex = 11;
	}
}
