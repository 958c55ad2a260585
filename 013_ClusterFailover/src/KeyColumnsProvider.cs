/*
 * Serves the sys_keycolumns system table, which merges two kinds of rows. Key columns come from
 * ReadColumns and foreign-key columns from ReadForeignKeys. ReadRows returns an empty list at once
 * for a temporary table. Otherwise the IsKey and IsForeignKey filters choose which of the two
 * passes run, and key rows come before foreign-key rows. Each pass has its own try block, so a
 * failure in one is logged and the other still runs. Key rows leave the foreign-key and referenced
 * slots null, while foreign-key rows carry both sides.
 */
using System;
using EvdeFen.Sql;
using Cluster.Failover;

namespace Cluster.Failover
{
	/// <summary>
	/// The system table that lists the key columns of tables.
	/// </summary>
	internal sealed class KeyColumnsProvider: SystemTableProvider
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="KeyColumnsProvider"/> class.
		/// </summary>
		public KeyColumnsProvider() : base("sys_keycolumns") {}

		/// <summary>
		/// Initializes sys keycolumns.
		/// </summary>
		public override void InitializeColumns()
		{
			// Twelve fixed columns, indices 0 to 11, with no custom columns.
			this.FixedColumnCount = 12;
			CustomColumns = new ColumnDefinition[0];
			this.Columns = new EvdeFen.Sql.ColumnInfo[FixedColumnCount + CustomColumns.Length];
			this.Columns[CatalogNameIndex] = TextColumn(CatalogNameIndex, "CatalogName", 255);
			this.Columns[SchemaNameIndex] = TextColumn(SchemaNameIndex, "SchemaName", 255);
			this.Columns[TableNameIndex] = TextColumn(TableNameIndex, "TableName", 512);
			this.Columns[ColumnNameIndex] = TextColumn(ColumnNameIndex, "ColumnName", 512);
			this.Columns[IsKeyIndex] = BoolColumn(IsKeyIndex, "IsKey");
			this.Columns[IsForeignKeyIndex] = BoolColumn(IsForeignKeyIndex, "IsForeignKey");
			this.Columns[PrimaryKeyNameIndex] = TextColumn(PrimaryKeyNameIndex, "PrimaryKeyName", 255);
			this.Columns[ForeignKeyNameIndex] = TextColumn(ForeignKeyNameIndex, "ForeignKeyName", 255);
			this.Columns[ReferencedCatalogNameIndex] = TextColumn(ReferencedCatalogNameIndex, "ReferencedCatalogName", 512);
			this.Columns[ReferencedSchemaNameIndex] = TextColumn(ReferencedSchemaNameIndex, "ReferencedSchemaName", 512);
			this.Columns[ReferencedTableNameIndex] = TextColumn(ReferencedTableNameIndex, "ReferencedTableName", 512);
			this.Columns[ReferencedColumnNameIndex] = TextColumn(ReferencedColumnNameIndex, "ReferencedColumnName", 512);
			base.InitializeColumns();
		}
		
		/// <summary>
		/// Queries the information of keycolumns.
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
			
			ChannelList<IRequestContext> resultList = new ChannelList<IRequestContext>();
			// A temp-table name returns before any metadata read. A null or empty table name skips
			// this check.
			if (StringHelper2.IsNullOrEmpty(tableName) == false && EvdeFen.Sql.SqlUtilities.IsTempTable(tableName) == true)
				return resultList;

			// ColumnName is read as a full filter so its pattern can be matched; it narrows only
			// the key pass below.
			SystemTableProvider.ColumnFilter columnName = GetFilter(statement, "ColumnName", parameters);
			string isForeignKeyS = GetFilterValue(statement, "IsForeignKey", parameters);
			string isKeyS = GetFilterValue(statement, "IsKey", parameters);

			bool isForeignKey;
			bool isKey;
			
			// Chooses the passes. With both filters given, each is parsed with false as the second
			// argument. With only IsForeignKey, the key pass is off. With only IsKey, the
			// foreign-key pass is off and IsKey is parsed with true as the second argument. With
			// neither filter, both passes run.
			if (isForeignKeyS != null && isKeyS != null)
			{
				isForeignKey = StringHelper2.ParseBool(isForeignKeyS, false);
				isKey = StringHelper2.ParseBool(isKeyS, false);
			}
			else if (isForeignKeyS != null && isKeyS == null)
			{
				isForeignKey = StringHelper2.ParseBool(isForeignKeyS, false);
				isKey = false;
			}
			else if (isForeignKeyS == null && isKeyS != null)
			{
				isForeignKey = false;
				isKey = StringHelper2.ParseBool(isKeyS, true);
			}
			else
			{
				isForeignKey = true;
				isKey = true;
			}

			if (isKey == true)
			{
				try
				{
					ColumnQueryOptions options = new ColumnQueryOptions();
					options.U = true;
					options.E = false;
					options.k = true;
					options.Q = true;
					ColumnInfo[] columns = connection.ReadColumns(catalogName, schemaName, tableName, options);
					// Checking for null in the loop condition makes a null result produce no rows
					// instead of throwing.
					for (int i = 0; columns != null && i < columns.Length; i++)
					{
						ColumnInfo column = columns[i];
						// Non-key columns are dropped, so this pass yields only key columns.
						if (column.GetIsKey() == false)
							continue;
						
						//Wildcard check;
						if (columnName.Pattern != null)
						{
							if (StringHelper2.MatchesPattern(columnName.Pattern, column.GetColumnName()) == false)
								continue;
						}
						else if (columnName.Value != null)
						{
							if (StringHelper2.EqualsIgnoreCase(columnName.Value, column.GetColumnName()) == false)
								continue;
						}
						
						global::ColumnFilter rowData = new global::ColumnFilter(Columns.Length);
						rowData.EnsureSize(Columns.Length);
						rowData.Set(CatalogNameIndex, column.GetCatalogName());
						rowData.Set(SchemaNameIndex, column.GetSchemaName());
						rowData.Set(TableNameIndex, column.GetTableName());
						rowData.Set(ColumnNameIndex, column.GetColumnName());
						rowData.Set(IsKeyIndex, "true");
						rowData.Set(IsForeignKeyIndex, "false");

						// The primary-key name comes from the column's extra info; when it is null
						// or empty, the slot is left unset.
						string pkName = column.GetExtraInfo("PrimaryKeyName");
						if (!StringHelper2.IsNullOrEmpty(pkName))
						{
							rowData.Set(PrimaryKeyNameIndex, pkName);
						}
						
						// Key rows set the foreign-key and referenced slots to null explicitly.
						rowData.Set(ForeignKeyNameIndex, null);
						rowData.Set(ReferencedCatalogNameIndex, null);
						rowData.Set(ReferencedSchemaNameIndex, null);
						rowData.Set(ReferencedTableNameIndex, null);
						rowData.Set(ReferencedColumnNameIndex, null);
						this.FillCustomColumns(rowData, column);

						IRequestContext row = new XeroRequestContext(new ResultEnvelope("",new ResultPayload(false, RowColumns, rowData, null)), true);
						resultList.Add(row);
					}
				}
				catch (Exception e)
				{
					// The error is logged and swallowed, so the foreign-key pass can still run and
					// any rows already added stay in the result.
					connection.WriteLog(ExceptionMessageHelper.GetMessage(e), 1, "SQL ", "Transc");
				}
			}

			if (isForeignKey == true)
			{
				try
				{
					// The argument 1 is the same value sys_foreignkeys passes in its import mode.
					// Rows in this pass are not filtered by ColumnName.
					ForeignKeyInfo[] fkis = connection.ReadForeignKeys(catalogName, schemaName, tableName, 1);
					for (int i = 0; fkis != null && i < fkis.Length; i++)
					{
						ForeignKeyInfo fki = fkis[i];

						global::ColumnFilter rowData = new global::ColumnFilter(Columns.Length);
						rowData.EnsureSize(Columns.Length);
						rowData.Set(CatalogNameIndex, fki.GetFkCatalogName());
						rowData.Set(SchemaNameIndex, fki.GetFkSchemaName());
						rowData.Set(TableNameIndex, fki.GetFkTableName());
						rowData.Set(ColumnNameIndex, fki.GetFkColumnName());
						rowData.Set(IsKeyIndex, "false");
						rowData.Set(IsForeignKeyIndex, "true");
						rowData.Set(PrimaryKeyNameIndex, fki.GetPkName());
						rowData.Set(ForeignKeyNameIndex, fki.GetFkName());
						string pkCatalogName = fki.GetPkCatalogName();
						// As in sys_foreignkeys, a null referenced catalog or schema falls back to
						// the connection's current one.
						rowData.Set(ReferencedCatalogNameIndex, (pkCatalogName != null ? pkCatalogName : connection.GetCatalogName()));
						string pkSchemaName = fki.GetPkSchemaName();
						rowData.Set(ReferencedSchemaNameIndex, (pkSchemaName != null ? pkSchemaName : connection.GetSchemaName()));
						rowData.Set(ReferencedTableNameIndex, fki.GetPkTableName());
						rowData.Set(ReferencedColumnNameIndex, fki.GetPkColumnName());
						this.FillCustomColumns(rowData, fki);
						IRequestContext row = new XeroRequestContext(new ResultEnvelope("",new ResultPayload(false, RowColumns, rowData, null)), true);
						resultList.Add(row);
					}
				}
				catch (Exception e)
				{
					connection.WriteLog(ExceptionMessageHelper.GetMessage(e), 1, "SQL ", "Transc");
				}
			}
			
			return resultList;			
		}
		/// <summary>
		/// Column positions; both passes fill rows by these indices.
		/// </summary>
		public static readonly int CatalogNameIndex = 0;
		public static readonly int SchemaNameIndex = 1;
		public static readonly int TableNameIndex = 2;
		public static readonly int ColumnNameIndex = 3;
		public static readonly int IsKeyIndex = 4;
		public static readonly int IsForeignKeyIndex = 5;
		public static readonly int PrimaryKeyNameIndex = 6;
		public static readonly int ForeignKeyNameIndex = 7;
		public static readonly int ReferencedCatalogNameIndex = 8;
		public static readonly int ReferencedSchemaNameIndex = 9;
		public static readonly int ReferencedTableNameIndex = 10;
		public static readonly int ReferencedColumnNameIndex = 11;
	}
}
