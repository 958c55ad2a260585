/*
 * Serves the sys_procedureparameters system table, with seventeen columns describing each
 * stored-procedure parameter, built from ReadProcedureParameters. Catalog, schema and procedure
 * name go to the reader as plain values. The ColumnName filter matches parameter names afterwards.
 * IsOdbcTypeCode switches the DataType column between the reader's own code and the value
 * GetOdbcType returns. Read failures are wrapped in a XeroException and thrown, and a null result
 * gives an empty list.
 */
using System;
using EvdeFen.Sql;
using Cluster.Failover;

namespace Cluster.Failover
{
	/// <summary>
	/// The system table that lists the parameters of stored procedures.
	/// </summary>
	internal sealed class ProcedureParametersProvider: SystemTableProvider
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ProcedureParametersProvider"/> class.
		/// </summary>
		public ProcedureParametersProvider() : base("sys_procedureparameters") {}

		/// <summary>
		/// Initializes sys procedure parameters.
		/// </summary>
		public override void InitializeColumns()
		{
			// Seventeen fixed columns, indices 0 to 16, with no custom columns.
			this.FixedColumnCount = 17;
			CustomColumns = new ColumnDefinition[0];
			this.Columns = new EvdeFen.Sql.ColumnInfo[FixedColumnCount + CustomColumns.Length];
			this.Columns[CatalogNameIndex] = TextColumn(CatalogNameIndex, "CatalogName", 255);
			this.Columns[SchemaNameIndex] = TextColumn(SchemaNameIndex, "SchemaName", 255);
			this.Columns[ProcedureNameIndex] = TextColumn(ProcedureNameIndex, "ProcedureName", 512);
			this.Columns[ColumnNameIndex] = TextColumn(ColumnNameIndex, "ColumnName", 512);
			this.Columns[DirectionIndex] = IntColumn(DirectionIndex, "Direction");
			this.Columns[DataTypeIndex] = IntColumn(DataTypeIndex, "DataType");
			this.Columns[DataTypeNameIndex] = TextColumn(DataTypeNameIndex, "DataTypeName", 32);
			this.Columns[NumericPrecisionIndex] = IntColumn(NumericPrecisionIndex, "NumericPrecision");
			this.Columns[LengthIndex] = IntColumn(LengthIndex, "Length");
			this.Columns[NumericScaleIndex] = IntColumn(NumericScaleIndex, "NumericScale");
			this.Columns[IsNullableIndex] = BoolColumn(IsNullableIndex, "IsNullable");
			this.Columns[IsRequiredIndex] = BoolColumn(IsRequiredIndex, "IsRequired");
			this.Columns[IsArrayIndex] = BoolColumn(IsArrayIndex, "IsArray");
			this.Columns[DescriptionIndex] = TextColumn(DescriptionIndex, "Description", 512);
			this.Columns[OrdinalIndex] = IntColumn(OrdinalIndex, "Ordinal");
			this.Columns[ValuesIndex] = TextColumn(ValuesIndex, "Values", 2000);
			// IsOdbcTypeCode takes an extra true argument to BoolColumn, as IsPseudoColumn does in
			// sys_tablecolumns. The row loop never sets this column; ReadRows only reads it as a
			// filter.
			this.Columns[IsOdbcTypeCodeIndex] = BoolColumn(IsOdbcTypeCodeIndex, "IsOdbcTypeCode", true);
			base.InitializeColumns();
		}

		/// <summary>
		/// Queries the information of procedure parameters.
		/// </summary>
		/// <param name="dataAccess">The data access.</param>
		/// <param name="statement">The query statement.</param>
		/// <param name="parameters">The query parameters.</param>
		public override ChannelList<IRequestContext> ReadRows(IDataAccess dataAccess, SqlQueryStatement statement, QueryParameterCollection parameters)
		{
			IDataSource connection = (IDataSource)((DataAccessAdapter)dataAccess).GetConnection();

			string catalogName = GetFilterValue(statement, "CatalogName", parameters);
			string schemaName = GetFilterValue(statement, "SchemaName", parameters);
			string procedureName = GetFilterValue(statement, "ProcedureName", parameters);
			// ColumnName filters on the parameter name, because the table lists parameter names
			// under ColumnName.
			SystemTableProvider.ColumnFilter columnName = GetFilter(statement, "ColumnName", parameters);
			bool isOdbcTypeCode = StringHelper2.ParseBool(GetFilterValue(statement, "IsOdbcTypeCode", parameters), false);

			// The option flags are fixed for every call.
			ProcedureQueryOptions options = new ProcedureQueryOptions();
			options.R = true;
			options.X = false;
			options.N = false;
			options.E = true;

			SpParameterInfo[] pis;
			try
			{
				pis = connection.ReadProcedureParameters(catalogName, schemaName, procedureName, options);				
			}
			catch(Exception ex)
			{
				// The original exception becomes the inner exception of the XeroException.
				throw new XeroException("", StringHelper2.GetMessage(ex), ex);
			}


			if (null == pis)
				return new ChannelList<IRequestContext>();
			
			ChannelList<IRequestContext> resultList = new ChannelList<IRequestContext>();

			for (int i = 0; i < pis.Length; i++)
			{
				SpParameterInfo pi = pis[i];
				// The row buffer is sized before the filter checks; when a parameter is skipped,
				// that buffer is discarded.
				global::ColumnFilter rowData = new global::ColumnFilter(this.Columns.Length);
				rowData.EnsureSize(this.Columns.Length);

				//Wildcard check;
				if (columnName.Pattern != null)
				{
					if (StringHelper2.MatchesPattern(columnName.Pattern, pi.GetParameterName()) == false)
						continue;
				}
				else if (columnName.Value != null)
				{
					if (StringHelper2.EqualsIgnoreCase(columnName.Value, pi.GetParameterName()) == false)
						continue;
				}

				rowData.Set(CatalogNameIndex, pi.GetCatalogName());
				rowData.Set(SchemaNameIndex, pi.GetSchemaName());
				rowData.Set(ProcedureNameIndex, pi.GetProcedureName());
				rowData.Set(ColumnNameIndex, pi.GetParameterName());
				// Direction holds the code from GetParamType, as text.
				rowData.Set(DirectionIndex, "" + pi.GetParamType());
				// When isOdbcTypeCode is true, DataType holds GetOdbcType's result for the
				// reader's type code instead of the code itself.
				rowData.Set(DataTypeIndex, "" + (isOdbcTypeCode ? GetOdbcType(pi.GetDataType()) : pi.GetDataType()));
				rowData.Set(DataTypeNameIndex, pi.GetDataTypeName());
				rowData.Set(NumericPrecisionIndex, "" + pi.GetPrecision());
				rowData.Set(LengthIndex, "" + pi.GetColumnSize());
				rowData.Set(NumericScaleIndex, "" + pi.GetScale());
				rowData.Set(IsNullableIndex, "" + pi.GetIsNullable());
				rowData.Set(IsRequiredIndex, "" + pi.GetIsRequired());
				// IsArray is normalized to lower-case "true" or "false". The other booleans go
				// through concatenation and render as "True" or "False".
				bool isArray = StringHelper2.ParseBool(pi.GetExtraInfo("IsArray"), false);
				rowData.Set(IsArrayIndex, (isArray ? "true" : "false"));
				rowData.Set(DescriptionIndex, pi.GetDescription());
				rowData.Set(OrdinalIndex, "" + pi.GetOrdinal());
				// The Values column takes whatever the parameter's extra info holds under the key
				// "values".
				rowData.Set(ValuesIndex, pi.GetExtraInfo("values"));

				this.FillCustomColumns(rowData, pi);

				IRequestContext row = new XeroRequestContext(new ResultEnvelope("",new ResultPayload(false, RowColumns, rowData, null)),true);
				resultList.Add(row);
			}
			return resultList;			
		}
	    /// <summary>
	    /// Position of each column in the schema and in every row.
	    /// </summary>
	    public static readonly int CatalogNameIndex = 0;
		public static readonly int SchemaNameIndex = 1;
		public static readonly int ProcedureNameIndex = 2;
		public static readonly int ColumnNameIndex = 3;
		public static readonly int DirectionIndex = 4;
		public static readonly int DataTypeIndex = 5;
		public static readonly int DataTypeNameIndex = 6;
		public static readonly int NumericPrecisionIndex = 7;
		public static readonly int LengthIndex = 8;
		public static readonly int NumericScaleIndex = 9;
		public static readonly int IsNullableIndex = 10;
		public static readonly int IsRequiredIndex = 11;
		public static readonly int IsArrayIndex = 12;
		public static readonly int DescriptionIndex = 13;
		public static readonly int OrdinalIndex = 14;
		public static readonly int ValuesIndex = 15;
		public static readonly int IsOdbcTypeCodeIndex = 16;
	}
}
