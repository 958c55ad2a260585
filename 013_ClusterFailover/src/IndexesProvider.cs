/*
 * Serves the sys_indexes system table. It declares ten columns describing index entries and fills
 * them from the connection's index metadata. ReadRows passes plain catalog, schema and table
 * filter values, with fixed query options, to ReadIndexes. It then emits one row per returned
 * IndexInfo, with no further filtering. Unlike the foreign-key and primary-key providers, any read
 * failure here is wrapped in a XeroException and thrown rather than logged.
 */
using System;
using EvdeFen.Sql;
using Cluster.Failover;

namespace Cluster.Failover
{
	/// <summary>
	/// The system table that lists the indexes of tables.
	/// </summary>
	internal sealed class IndexesProvider: SystemTableProvider
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="IndexesProvider"/> class.
		/// </summary>
		public IndexesProvider() : base("sys_indexes") {}

		/// <summary>
		/// Initializes sys indexes.
		/// </summary>
		public override void InitializeColumns()
		{
			// Ten fixed columns, indices 0 to 9, and no custom columns.
			this.FixedColumnCount = 10;
			CustomColumns = new ColumnDefinition[0];
			this.Columns = new EvdeFen.Sql.ColumnInfo[FixedColumnCount + CustomColumns.Length];
			this.Columns[CatalogNameIndex] = TextColumn(CatalogNameIndex, "CatalogName", 255);
			this.Columns[SchemaNameIndex] = TextColumn(SchemaNameIndex, "SchemaName", 255);
			this.Columns[TableNameIndex] = TextColumn(TableNameIndex, "TableName", 512);
			this.Columns[IndexNameIndex] = TextColumn(IndexNameIndex, "IndexName", 255);
			this.Columns[ColumnNameIndex] = TextColumn(ColumnNameIndex, "ColumnName", 255);
			this.Columns[IsUniqueIndex] = BoolColumn(IsUniqueIndex, "IsUnique");
			this.Columns[IsPrimaryIndex] = BoolColumn(IsPrimaryIndex, "IsPrimary");
			this.Columns[TypeIndex] = IntColumn(TypeIndex, "Type");
			this.Columns[SortOrderIndex] = TextColumn(SortOrderIndex, "SortOrder", 255);
			this.Columns[OrdinalPositionIndex] = IntColumn(OrdinalPositionIndex, "Ordinal_Position");
			base.InitializeColumns();
		}

		/// <summary>
		/// Queries the information of indexes.
		/// </summary>
		/// <param name="dataAccess">The data access.</param>
		/// <param name="statement">The query statement.</param>
		/// <param name="parameters">The query parameters.</param>
		public override ChannelList<IRequestContext> ReadRows(IDataAccess dataAccess, SqlQueryStatement statement, QueryParameterCollection parameters)
		{
			IDataSource connection = (IDataSource)((DataAccessAdapter)dataAccess).GetConnection();

			// These filters are read as plain values, so this provider applies no wildcard pattern
			// to them.
			string catalogName = GetFilterValue(statement, "CatalogName", parameters);
			string schemaName = GetFilterValue(statement, "SchemaName", parameters);
			string tableName = GetFilterValue(statement, "TableName", parameters);

			// The option flags are fixed on every call and depend on no filter or connection
			// property.
			IndexQueryOptions options = new IndexQueryOptions();
			options.S = false;
			options.L = false;
			options.n = true;
			options.M = true;

			IndexInfo[] iis;
			try
			{
				iis = connection.ReadIndexes(catalogName, schemaName, tableName, options);
			}
			catch(Exception ex)
			{
				// The original exception is kept as the inner exception, and its message is taken
				// through StringHelper2.GetMessage.
				throw new XeroException("", StringHelper2.GetMessage(ex), ex);
			}

			// A null result from the reader gives an empty list rather than an error.
			if (null == iis)
				return new ChannelList<IRequestContext>();
		
			ChannelList<IRequestContext> resultList = new ChannelList<IRequestContext>();

			for (int i = 0; i < iis.Length; i++)
			{
				IndexInfo ii = iis[i];
				global::ColumnFilter rowData = new global::ColumnFilter(this.Columns.Length);
				rowData.EnsureSize(this.Columns.Length);
				rowData.Set(CatalogNameIndex, ii.GetCatalogName());
				rowData.Set(SchemaNameIndex, ii.GetSchemaName());
				rowData.Set(TableNameIndex, ii.GetTableName());
				rowData.Set(IndexNameIndex, ii.GetIndexName());
				rowData.Set(ColumnNameIndex, ii.GetColumnName());
				// Booleans and integers are written as text through string concatenation, e.g.
				// true becomes "True" and 3 becomes "3".
				rowData.Set(IsUniqueIndex, "" + ii.GetIsUnique());
				rowData.Set(IsPrimaryIndex, "" + ii.GetIsprimary());
				rowData.Set(TypeIndex, "" + ii.GetType());
				rowData.Set(SortOrderIndex, ii.GetSortOrder());
				rowData.Set(OrdinalPositionIndex, "" + ii.GetOrdinal());

				IRequestContext row = new XeroRequestContext(new ResultEnvelope("",new ResultPayload(false, RowColumns, rowData, null)), true);
				resultList.Add(row);
			}
			return resultList;			
		}
		/// <summary>
		/// Position of each column, both in Columns and in every row's data.
		/// </summary>
		public static readonly int CatalogNameIndex = 0;
		public static readonly int SchemaNameIndex = 1;
		public static readonly int TableNameIndex = 2;
		public static readonly int IndexNameIndex = 3;
		public static readonly int ColumnNameIndex = 4;
		public static readonly int IsUniqueIndex = 5;
		public static readonly int IsPrimaryIndex = 6;
		public static readonly int TypeIndex = 7;
		public static readonly int SortOrderIndex = 8;
		public static readonly int OrdinalPositionIndex = 9;
	}
}
