/*
 * Serves the sys_tablecolumns system table. It has twenty-one fixed column descriptors plus any
 * customized columns from DbOptions, filled from the connection's ReadColumns result. ReadRows
 * reads the filters and several connection properties, then reads the columns. Each column then
 * passes pseudo-column, key-only and column-name checks before a row is built. Ordinals come
 * either from the metadata or, when NaturalColumnOrdinal is off, from a per-table counter kept
 * across the loop. Length, display size, scale and precision are written only when non-negative.
 */
using System;
using EvdeFen.Sql;
using Cluster.Failover;

namespace Cluster.Failover
{
	/// <summary>
	/// The system table that lists the columns of tables.
	/// </summary>
	internal sealed class TableColumnsProvider: SystemTableProvider
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="TableColumnsProvider"/> class.
		/// </summary>
		public TableColumnsProvider() : base("sys_tablecolumns") {}

		/// <summary>
		/// Initializes sys columns.
		/// </summary>
		public override void InitializeColumns()
		{
			this.FixedColumnCount = 21;
			// Unlike the other providers, which use an empty array, the custom column list here
			// comes from a global option.
			CustomColumns = GetCustomColumns(EvdeFen.Sql.DbOptions.CustomizedSysTableColumns);
			// The array holds the fixed columns plus the customized ones from CustomColumns. Every fixed
			// index below must stay under FixedColumnCount (21) so it never overlaps an appended entry.
			this.Columns = new EvdeFen.Sql.ColumnInfo[FixedColumnCount + CustomColumns.Length];
			this.Columns[CatalogNameIndex] = TextColumn(CatalogNameIndex, "CatalogName", 255);
			this.Columns[SchemaNameIndex] = TextColumn(SchemaNameIndex, "SchemaName", 255);
			this.Columns[TableNameIndex] = TextColumn(TableNameIndex, "TableName", 512);
			this.Columns[ColumnNameIndex] = TextColumn(ColumnNameIndex, "ColumnName", 512);
			this.Columns[DataTypeIndex] = IntColumn(DataTypeIndex, "DataType");
			this.Columns[DataTypeNameIndex] = TextColumn(DataTypeNameIndex, "DataTypeName", 32);
			this.Columns[LengthIndex] = IntColumn(LengthIndex, "Length");
			this.Columns[DisplaySizeIndex] = IntColumn(DisplaySizeIndex, "DisplaySize");
			this.Columns[NumericScaleIndex] = IntColumn(NumericScaleIndex, "NumericScale");
			this.Columns[IsNullableIndex] = BoolColumn(IsNullableIndex, "IsNullable");
			this.Columns[DescriptionIndex] = TextColumn(DescriptionIndex, "Description", 1024);
			this.Columns[OrdinalIndex] = IntColumn(OrdinalIndex, "Ordinal");
			this.Columns[IsAutoIncrementIndex] = BoolColumn(IsAutoIncrementIndex, "IsAutoIncrement");
			this.Columns[IsGeneratedColumnIndex] = BoolColumn(IsGeneratedColumnIndex, "IsGeneratedColumn");
			this.Columns[IsReadOnlyIndex] = BoolColumn(IsReadOnlyIndex, "IsReadOnly");
			this.Columns[IsKeyIndex] = BoolColumn(IsKeyIndex, "IsKey");
			this.Columns[NumericPrecisionIndex] = IntColumn(NumericPrecisionIndex, "NumericPrecision");
			this.Columns[IsHiddenIndex] = BoolColumn(IsHiddenIndex, "IsHidden");
			this.Columns[IsArrayIndex] = BoolColumn(IsArrayIndex, "IsArray");
			// IsPseudoColumn and IsOdbcTypeCode take an extra true argument to BoolColumn, and
			// ReadRows also reads both as filters.
			this.Columns[IsPseudoColumnIndex] = BoolColumn(IsPseudoColumnIndex, "IsPseudoColumn", true);
			this.Columns[IsOdbcTypeCodeIndex] = BoolColumn(IsOdbcTypeCodeIndex, "IsOdbcTypeCode", true);
			base.InitializeColumns();
		}
		
		/// <summary>
		/// Queries the information of table columns. 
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
			// Three boolean filters change the output. IsPseudoColumn switches to listing pseudo
			// columns only. IsKey keeps only key or referencing columns. IsOdbcTypeCode converts
			// DataType through GetOdbcType.
			bool isPseudoColumn = StringHelper2.ParseBool(GetFilterValue(statement, "IsPseudoColumn", parameters), false);
			bool isKeyOnly = StringHelper2.ParseBool(GetFilterValue(statement, "IsKey", parameters), false);
			bool isOdbcTypeCode = StringHelper2.ParseBool(GetFilterValue(statement, "IsOdbcTypeCode", parameters), false);
			
			ColumnQueryOptions options = new ColumnQueryOptions();
			options.U = true;
			options.E = false;
			options.k = true;
			options.Q = true;
			// The extra flag is set only when ShowAPICallColumn is true; otherwise it keeps the
			// value ColumnQueryOptions starts with.
			if(connection.GetBoolProperty("ShowAPICallColumn", false))
				options.x = true;

			// The property lookup defaults to true, so ordinals come from the metadata unless the
			// property turns this off.
			bool naturalColumnOrdinal = connection.GetBoolProperty("NaturalColumnOrdinal", true);

			ColumnInfo[] columns = null;
			try
			{
				columns = connection.ReadColumns(catalogName, schemaName, tableName, options);
			}
			catch (MetadataTimeoutException)
			{
				// MetadataTimeoutException exceptions are always rethrown, whatever the ReportMetadataExceptions setting
				// says.
				throw;
			}
			catch (Exception ex)
			{
				if (connection.GetBoolProperty("ReportMetadataExceptions", false))
					throw;
				else
				{
					connection.WriteLog(ExceptionMessageHelper.GetMessage(ex), 1, "SQL ", "Transc");
				}
			}
			
			// A null array, whether from the reader or left after a logged error, gives an empty
			// list.
			if (null == columns)
				return new ChannelList<IRequestContext>();

			// The PseudoColumns connection property is parsed against the requested table name.
			// The result is the set of pseudo columns allowed in a normal listing.
			string ps = connection.GetConnectionProperty("PseudoColumns");
			var pseudoColumns = PseudoColumnSet.Parse(ps, tableName);

			// This map exists only when ordinals are generated. It maps a table key to the last
			// ordinal handed out.
			StringIndexMap<string, int> indexHt = null;
			if(!naturalColumnOrdinal)
				indexHt = new StringIndexMap<string, int>();
				
			ChannelList<IRequestContext> resultList = new ChannelList<IRequestContext>();

			// Fetched once before the loop and used for each row's display size.
			TypeSizer typeSizer = connection.GetTypeSizer();

			for (int i = 0; i < columns.Length; i++)
			{
				ColumnInfo column = columns[i];
				bool isPseudoColumnSelected = StringHelper2.ParseBool(column.GetExtraInfo("IsPseudoColumn"), false);

				// With the IsPseudoColumn filter set, only pseudo columns pass. Otherwise normal
				// columns pass, and a pseudo column passes only if its name is in the parsed set.
				if (isPseudoColumn)
				{
					if(! isPseudoColumnSelected)
					  continue;
				}
				else
				{
					if (isPseudoColumnSelected)
					{
						//Normal column set, but select PseudoColumns;
						if (!PseudoColumnSet.Contains(pseudoColumns, column.GetColumnName()))
							continue;
					}
				}

				// A column counts as a key, for the IsKey filter and for display size, if it is a
				// key or has a non-empty reference. The IsKey output column below still reports
				// GetIsKey alone.
				Boolean isKey = column.GetIsKey() || !StringHelper2.IsNullOrEmpty(column.GetReference());

				if (isKeyOnly && !isKey)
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
				
				int dbType = column.GetDataType();
				// The type name goes through the connection's type mapping, while the DataType
				// code comes straight from the column or from GetOdbcType.
				string dbTypeName = TypeMapper.GetTypeName(column, connection.GetTypeMapping());
				int length = column.GetColumnSize();
				int scale = column.GetScale();
				bool isArray = StringHelper2.ParseBool(column.GetExtraInfo("IsArray"), false);

				global::ColumnFilter rowData = new global::ColumnFilter(Columns.Length);
				rowData.EnsureSize(Columns.Length);
				rowData.Set(CatalogNameIndex, column.GetCatalogName());
				rowData.Set(SchemaNameIndex, column.GetSchemaName());
				rowData.Set(TableNameIndex, column.GetTableName());
				rowData.Set(ColumnNameIndex, column.GetColumnName());
				rowData.Set(DataTypeIndex, "" + (isOdbcTypeCode ? GetOdbcType(dbType): dbType));
				rowData.Set(DataTypeNameIndex, dbTypeName);

				// A negative length such as -1 leaves both Length and DisplaySize unset. Otherwise
				// the display size is computed from the type, the length and the key flag.
				if (length > -1)
				{
					rowData.Set(LengthIndex, "" + length);
					string displaySize = "" + typeSizer.GetDisplaySize(dbType, length, isKey);
					rowData.Set(DisplaySizeIndex, displaySize);
				}

				if (scale > -1)
					rowData.Set(NumericScaleIndex, "" + scale);

				rowData.Set(IsNullableIndex, "" + column.GetIsNullable());
				rowData.Set(DescriptionIndex, column.GetDescription());
				
				// Generated ordinals count the columns that passed the filters, per table key,
				// starting at 0. Example: for A and B of table T followed by C of table U, A gets
				// 0, B gets 1 and C gets 0.
				int ordinal = 0; 
				if (naturalColumnOrdinal)
				{
					ordinal = column.GetOrdinal();
				}
				else
				{
					string htKey = KeyBuilder.TableKey(column.GetCatalogName(),column.GetSchemaName(), column.GetTableName());
					if (indexHt.ContainsKey(htKey))
						ordinal = indexHt.GetExisting(htKey) + 1;
					else
						ordinal = 0;
					indexHt.Put(htKey, ordinal);
				}	
				rowData.Set(OrdinalIndex, "" + ordinal);

				rowData.Set(IsAutoIncrementIndex, "" + column.GetIsAutoIncrement());
				rowData.Set(IsGeneratedColumnIndex, "" + column.GetIsDbGenerated());
				rowData.Set(IsReadOnlyIndex, "" + column.GetIsReadonly());
				rowData.Set(IsKeyIndex, "" + column.GetIsKey());

				if (column.GetPrecision() > -1)
					rowData.Set(NumericPrecisionIndex, "" + column.GetPrecision());

				rowData.Set(IsHiddenIndex, "" + column.GetIsHidden());
				rowData.Set(IsArrayIndex, (isArray ? "true" : "false"));
				// This value comes from the column's extra info, not from the IsPseudoColumn
				// filter.
				rowData.Set(IsPseudoColumnIndex, (isPseudoColumnSelected ? "true" : "false"));
				
				this.FillCustomColumns(rowData, column);

				IRequestContext row = new XeroRequestContext(new ResultEnvelope("",new ResultPayload(false, RowColumns, rowData, null)),true);
				resultList.Add(row);
			}
			return resultList;			
		}

		/// <summary>
		/// Fixed column positions; customized columns sit in the array after index 20.
		/// </summary>
		public static readonly int CatalogNameIndex = 0;
		public static readonly int SchemaNameIndex = 1;
		public static readonly int TableNameIndex = 2;
		public static readonly int ColumnNameIndex = 3;
		public static readonly int DataTypeIndex = 4;
		public static readonly int DataTypeNameIndex = 5;
		public static readonly int LengthIndex = 6;
		public static readonly int DisplaySizeIndex = 7;
		public static readonly int NumericScaleIndex = 8;
		public static readonly int IsNullableIndex = 9;
		public static readonly int DescriptionIndex = 10;
		public static readonly int OrdinalIndex = 11;
		public static readonly int IsAutoIncrementIndex = 12;
		public static readonly int IsGeneratedColumnIndex = 13;
		public static readonly int IsReadOnlyIndex = 14;
		public static readonly int IsKeyIndex = 15;
		public static readonly int NumericPrecisionIndex = 16;
		public static readonly int IsHiddenIndex = 17;
		public static readonly int IsArrayIndex = 18;
		public static readonly int IsPseudoColumnIndex = 19;
		public static readonly int IsOdbcTypeCodeIndex = 20;
	}
}
