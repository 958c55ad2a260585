/*
 * Produces sys_procedureparameters rows, one for each stored-procedure parameter the connection
 * reports. InitializeProcedureParameters sets up 17 fixed columns with no custom columns. GetRows
 * passes catalog, schema and procedure name to the connection and wraps any failure in a
 * DataAccessException. It keeps the parameters that pass the name filter and writes each into a
 * row at the static index positions. An IsOdbcTypeCode criterion switches DataType to ODBC codes.
 */
namespace ProviderMetadata {
    using System;
    using System.Data;
    using EvdeFen.Sql;
    
    
    /// <summary>
    /// Metadata table for procedure parameters; the base receives the table name
    /// sys_procedureparameters.
    /// </summary>
    internal sealed class ProcedureParametersMetadata : MetadataTable {
        public ProcedureParametersMetadata() : 
                base("sys_procedureparameters") {
        }
        
        public override void InitializeProcedureParameters() {
            this.ColumnCount = 17;
            this.CustomColumns = new CustomColumn[0];
            this.Columns = new EvdeFen.Sql.ColumnInfo[(this.ColumnCount + this.CustomColumns.Length)];
            this.Columns[ProcedureParametersMetadata.CatalogIndex] = this.CreateStringColumn(ProcedureParametersMetadata.CatalogIndex, "CatalogName", 255);
            this.Columns[ProcedureParametersMetadata.SchemaIndex] = this.CreateStringColumn(ProcedureParametersMetadata.SchemaIndex, "SchemaName", 255);
            this.Columns[ProcedureParametersMetadata.ProcedureNameIndex] = this.CreateStringColumn(ProcedureParametersMetadata.ProcedureNameIndex, "ProcedureName", 512);
            // The parameter name is exposed as ColumnName, so the ColumnName criterion filters
            // parameters.
            this.Columns[ProcedureParametersMetadata.ColumnIndex] = this.CreateStringColumn(ProcedureParametersMetadata.ColumnIndex, "ColumnName", 512);
            this.Columns[ProcedureParametersMetadata.DirectionIndex] = this.CreateIntColumn(ProcedureParametersMetadata.DirectionIndex, "Direction");
            this.Columns[ProcedureParametersMetadata.DataTypeIndex] = this.CreateIntColumn(ProcedureParametersMetadata.DataTypeIndex, "DataType");
            this.Columns[ProcedureParametersMetadata.DataTypeNameIndex] = this.CreateStringColumn(ProcedureParametersMetadata.DataTypeNameIndex, "DataTypeName", 32);
            this.Columns[ProcedureParametersMetadata.PrecisionIndex] = this.CreateIntColumn(ProcedureParametersMetadata.PrecisionIndex, "NumericPrecision");
            this.Columns[ProcedureParametersMetadata.LengthIndex] = this.CreateIntColumn(ProcedureParametersMetadata.LengthIndex, "Length");
            this.Columns[ProcedureParametersMetadata.ScaleIndex] = this.CreateIntColumn(ProcedureParametersMetadata.ScaleIndex, "NumericScale");
            this.Columns[ProcedureParametersMetadata.NullableIndex] = this.CreateBooleanColumn(ProcedureParametersMetadata.NullableIndex, "IsNullable");
            this.Columns[ProcedureParametersMetadata.RequiredIndex] = this.CreateBooleanColumn(ProcedureParametersMetadata.RequiredIndex, "IsRequired");
            this.Columns[ProcedureParametersMetadata.ArrayIndex] = this.CreateBooleanColumn(ProcedureParametersMetadata.ArrayIndex, "IsArray");
            this.Columns[ProcedureParametersMetadata.DescriptionIndex] = this.CreateStringColumn(ProcedureParametersMetadata.DescriptionIndex, "Description", 512);
            this.Columns[ProcedureParametersMetadata.OrdinalIndex] = this.CreateIntColumn(ProcedureParametersMetadata.OrdinalIndex, "Ordinal");
            this.Columns[ProcedureParametersMetadata.ValuesIndex] = this.CreateStringColumn(ProcedureParametersMetadata.ValuesIndex, "Values", 2000);
            // IsOdbcTypeCode is a flag column that GetRows never fills; it is only read as a
            // criterion.
            this.Columns[ProcedureParametersMetadata.OdbcTypeCodeIndex] = this.CreateFlagColumn(ProcedureParametersMetadata.OdbcTypeCodeIndex, "IsOdbcTypeCode", true);
            base.Initialize();
        }
        
        /// <summary>
        /// Returns one row for each parameter that passes the ColumnName filter, in the order the
        /// provider returns them.
        /// </summary>
        public override ExpressionList<ConnectionSettings> GetRows(EvdeFen.Sql.IDataAccess dataAccess, EvdeFen.Sql.SqlQueryStatement statement, EvdeFen.Sql.QueryParameterCollection parameters) {
            ExtendedConnection connection = ((MetadataDataAccess)(dataAccess)).GetConnection();
            string catalogName = this.GetCriteriaValue(statement, "CatalogName", parameters);
            string schemaName = this.GetCriteriaValue(statement, "SchemaName", parameters);
            string procName = this.GetCriteriaValue(statement, "ProcedureName", parameters);
            MetadataTable.Criteria columnNameInfo = this.GetCriteria(statement, "ColumnName", parameters);
            bool useOdbcTypeCode = StringUtil.ToBoolean(this.GetCriteriaValue(statement, "IsOdbcTypeCode", parameters), false);
            // Type, precision and scale are requested. NeedColumnSize is off, and Length is still
            // written from GetColumnSize.
            ParameterQueryOptions options = new ParameterQueryOptions();
            options.Param = true;
            options.NeedType = true;
            options.NeedColumnSize = false;
            options.NeedPrecisionScale = true;
            EvdeFen.Sql.SpParameterInfo[] spParameterInfoArr;
            // Any exception becomes a DataAccessException with no ReportMetadataExceptions check,
            // so a provider failure always reaches the caller.
            try {
                spParameterInfoArr = connection.GetParam(catalogName, schemaName, procName, options);
            }
            catch (System.Exception e) {
                throw new DataAccessException(string.Empty, StringUtil.GetMessage(e), e);
            }
            if (spParameterInfoArr == null) {
                return new ExpressionList<ConnectionSettings>();
            }
            ExpressionList<ConnectionSettings> rows = new ExpressionList<ConnectionSettings>();
            for (int i = 0; i < spParameterInfoArr.Length; i++) {
                EvdeFen.Sql.SpParameterInfo param = spParameterInfoArr[i];
                // The row is allocated before the name filter, so a skipped parameter simply
                // discards it.
                ColumnItem values = new ColumnItem((this.Columns.Length));
                values.SetColumnCount(this.Columns.Length);
                // The set filter applies first, then the LIKE filter on the parameter name; with
                // neither, every parameter passes.
                bool include = columnNameInfo.Values != null;
                if (include) {
                    include = StringUtil.IsInSet(columnNameInfo.Values, param.GetParameterName());
                    if (!include) {
                        continue;
                    }
                }
                else {
                    include = columnNameInfo.Value != null;
                    if (include) {
                        include = StringUtil.IsLike(columnNameInfo.Value, param.GetParameterName());
                        if (!include) {
                            continue;
                        }
                    }
                }
                values.Add(ProcedureParametersMetadata.CatalogIndex, param.GetCatalogName());
                values.Add(ProcedureParametersMetadata.SchemaIndex, param.GetSchemaName());
                values.Add(ProcedureParametersMetadata.ProcedureNameIndex, param.GetProcedureName());
                values.Add(ProcedureParametersMetadata.ColumnIndex, param.GetParameterName());
                // Direction is the provider's parameter type code written as text.
                values.Add(ProcedureParametersMetadata.DirectionIndex, param.GetParamType().ToString());
                // With useOdbcTypeCode, the data type is converted by ToOdbcTypeCode before
                // formatting.
                values.Add(ProcedureParametersMetadata.DataTypeIndex, (useOdbcTypeCode ? this.ToOdbcTypeCode(param.GetDataType()) : param.GetDataType()).ToString());
                values.Add(ProcedureParametersMetadata.DataTypeNameIndex, param.GetDataTypeName());
                // Precision, length and scale are written unconditionally, so negative values from
                // the provider appear as they are; the table-columns metadata skips such values.
                values.Add(ProcedureParametersMetadata.PrecisionIndex, param.GetPrecision().ToString());
                values.Add(ProcedureParametersMetadata.LengthIndex, param.GetColumnSize().ToString());
                values.Add(ProcedureParametersMetadata.ScaleIndex, param.GetScale().ToString());
                values.Add(ProcedureParametersMetadata.NullableIndex, param.GetIsNullable().ToString());
                values.Add(ProcedureParametersMetadata.RequiredIndex, param.GetIsRequired().ToString());
                // IsArray comes from extra info and is written in lowercase. The other booleans
                // use bool.ToString and appear as "True" or "False".
                bool isArray = StringUtil.ToBoolean(param.GetExtraInfo("IsArray"), false);
                values.Add(ProcedureParametersMetadata.ArrayIndex, (isArray ? "true" : "false"));
                values.Add(ProcedureParametersMetadata.DescriptionIndex, param.GetDescription());
                values.Add(ProcedureParametersMetadata.OrdinalIndex, param.GetOrdinal().ToString());
                // Values is copied from the parameter's "values" extra-info entry.
                values.Add(ProcedureParametersMetadata.ValuesIndex, param.GetExtraInfo("values"));
                this.AddCustomValues(values, param);
                ConnectionSettings row = new MetadataRow(new EntityAnnotations(string.Empty, new RowData(false, this.TableSchema, values, null)), true);
                rows.Add(row);
            }
            return rows;
        }
        /// <summary>
        /// Fixed column positions 0 to 16, shared by InitializeProcedureParameters and GetRows.
        /// </summary>
        public static readonly int CatalogIndex = 0;

        public static readonly int SchemaIndex = 1;

        public static readonly int ProcedureNameIndex = 2;

        public static readonly int ColumnIndex = 3;

        public static readonly int DirectionIndex = 4;

        public static readonly int DataTypeIndex = 5;

        public static readonly int DataTypeNameIndex = 6;

        public static readonly int PrecisionIndex = 7;

        public static readonly int LengthIndex = 8;

        public static readonly int ScaleIndex = 9;

        public static readonly int NullableIndex = 10;

        public static readonly int RequiredIndex = 11;

        public static readonly int ArrayIndex = 12;

        public static readonly int DescriptionIndex = 13;

        public static readonly int OrdinalIndex = 14;

        public static readonly int ValuesIndex = 15;

        public static readonly int OdbcTypeCodeIndex = 16;
    }
}
