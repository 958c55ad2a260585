/*
 * Produces the rows of the sys_tablecolumns metadata table, one for each table column the
 * connection reports. InitializeColumns sets up 21 fixed columns plus any configured custom
 * columns, and it must run before GetRows, which sizes every row from Columns. GetRows reads
 * catalog, schema, table, column-name and flag criteria from the query and fetches column
 * descriptions from the connection. It drops columns that fail the pseudo-column, key and name
 * filters, then writes each remaining column into a ColumnItem at the positions held by the static
 * index fields. Connection settings control API-call columns, error reporting and how ordinals are
 * numbered.
 */
namespace ProviderMetadata {
    using System;
    using EvdeFen.Sql;
    
    
    /// <summary>
    /// Metadata table built from the connection's column descriptions; the base receives the table
    /// name sys_tablecolumns.
    /// </summary>
    internal sealed class ColumnsMetadata : MetadataTable {
        public ColumnsMetadata() : 
                base("sys_tablecolumns") {
        }
        
        /// <summary>
        /// Builds the schema. The array holds the 21 fixed columns followed by the custom columns,
        /// so its length is 21 plus the custom count. The entries below fill positions 0 to 20
        /// only, and base.Initialize runs after all of them are assigned.
        /// </summary>
        public override void InitializeColumns() {
            this.ColumnCount = 21;
            // Custom definitions come from DbOptions.CustomizedSysTableColumns. They are loaded
            // first because the array length depends on how many there are.
            CustomColumn[] customColumns = this.LoadCustomColumns(EvdeFen.Sql.DbOptions.CustomizedSysTableColumns);
            this.CustomColumns = customColumns;
            this.Columns = new EvdeFen.Sql.ColumnInfo[(this.ColumnCount + this.CustomColumns.Length)];
            this.Columns[ColumnsMetadata.CatalogIndex] = this.CreateStringColumn(ColumnsMetadata.CatalogIndex, "CatalogName", 255);
            this.Columns[ColumnsMetadata.SchemaIndex] = this.CreateStringColumn(ColumnsMetadata.SchemaIndex, "SchemaName", 255);
            this.Columns[ColumnsMetadata.TableIndex] = this.CreateStringColumn(ColumnsMetadata.TableIndex, "TableName", 512);
            this.Columns[ColumnsMetadata.ColumnNameIndex] = this.CreateStringColumn(ColumnsMetadata.ColumnNameIndex, "ColumnName", 512);
            this.Columns[ColumnsMetadata.DataTypeIndex] = this.CreateIntColumn(ColumnsMetadata.DataTypeIndex, "DataType");
            this.Columns[ColumnsMetadata.DataTypeNameIndex] = this.CreateStringColumn(ColumnsMetadata.DataTypeNameIndex, "DataTypeName", 32);
            this.Columns[ColumnsMetadata.LengthIndex] = this.CreateIntColumn(ColumnsMetadata.LengthIndex, "Length");
            this.Columns[ColumnsMetadata.DisplaySizeIndex] = this.CreateIntColumn(ColumnsMetadata.DisplaySizeIndex, "DisplaySize");
            this.Columns[ColumnsMetadata.NumericScaleIndex] = this.CreateIntColumn(ColumnsMetadata.NumericScaleIndex, "NumericScale");
            this.Columns[ColumnsMetadata.NullableIndex] = this.CreateBooleanColumn(ColumnsMetadata.NullableIndex, "IsNullable");
            this.Columns[ColumnsMetadata.DescriptionIndex] = this.CreateStringColumn(ColumnsMetadata.DescriptionIndex, "Description", 1024);
            this.Columns[ColumnsMetadata.OrdinalIndex] = this.CreateIntColumn(ColumnsMetadata.OrdinalIndex, "Ordinal");
            this.Columns[ColumnsMetadata.AutoIncrementIndex] = this.CreateBooleanColumn(ColumnsMetadata.AutoIncrementIndex, "IsAutoIncrement");
            this.Columns[ColumnsMetadata.GeneratedIndex] = this.CreateBooleanColumn(ColumnsMetadata.GeneratedIndex, "IsGeneratedColumn");
            this.Columns[ColumnsMetadata.ReadOnlyIndex] = this.CreateBooleanColumn(ColumnsMetadata.ReadOnlyIndex, "IsReadOnly");
            this.Columns[ColumnsMetadata.KeyIndex] = this.CreateBooleanColumn(ColumnsMetadata.KeyIndex, "IsKey");
            this.Columns[ColumnsMetadata.PrecisionIndex] = this.CreateIntColumn(ColumnsMetadata.PrecisionIndex, "NumericPrecision");
            this.Columns[ColumnsMetadata.HiddenIndex] = this.CreateBooleanColumn(ColumnsMetadata.HiddenIndex, "IsHidden");
            this.Columns[ColumnsMetadata.ArrayIndex] = this.CreateBooleanColumn(ColumnsMetadata.ArrayIndex, "IsArray");
            // IsPseudoColumn is filled for every row. IsOdbcTypeCode is never written by GetRows;
            // it is only read as a query criterion that switches DataType to ODBC codes.
            this.Columns[ColumnsMetadata.PseudoColumnIndex] = this.CreateFlagColumn(ColumnsMetadata.PseudoColumnIndex, "IsPseudoColumn", true);
            this.Columns[ColumnsMetadata.OdbcTypeCodeIndex] = this.CreateFlagColumn(ColumnsMetadata.OdbcTypeCodeIndex, "IsOdbcTypeCode", true);
            base.Initialize();
        }
        
        /// <summary>
        /// Catalog, schema and table criteria are single values passed straight to the connection.
        /// The ColumnName criterion is applied in this method, either as a set (Values) or, when no
        /// set is given, as a LIKE value (Value). The cast on the next line throws
        /// InvalidCastException if dataAccess is not a MetadataDataAccess.
        /// </summary>
        public override ExpressionList<ConnectionSettings> GetRows(EvdeFen.Sql.IDataAccess dataAccess, EvdeFen.Sql.SqlQueryStatement statement, EvdeFen.Sql.QueryParameterCollection parameters) {
            ExtendedConnection connection = ((MetadataDataAccess)(dataAccess)).GetConnection();
            string catalogName = this.GetCriteriaValue(statement, "CatalogName", parameters);
            string schemaName = this.GetCriteriaValue(statement, "SchemaName", parameters);
            string tableName = this.GetCriteriaValue(statement, "TableName", parameters);
            MetadataTable.Criteria columnNameInfo = this.GetCriteria(statement, "ColumnName", parameters);
            // Each flag criterion falls back to false when absent.
            bool onlyPseudoColumns = StringUtil.ToBoolean(this.GetCriteriaValue(statement, "IsPseudoColumn", parameters), false);
            bool onlyKeys = StringUtil.ToBoolean(this.GetCriteriaValue(statement, "IsKey", parameters), false);
            bool useOdbcTypeCode = StringUtil.ToBoolean(this.GetCriteriaValue(statement, "IsOdbcTypeCode", parameters), false);
            ColumnQueryOptions options = new ColumnQueryOptions();
            options.Param = true;
            options.NeedType = false;
            options.NeedColumnSize = true;
            options.NeedPrecisionScale = true;
            // showApiCallColumn is the inverse of the ShowAPICallColumn setting, which defaults to
            // false, so NeedApiCall is set only when that setting is true. The same local is then
            // reused as a scratch flag for every later test in this method.
            bool showApiCallColumn = !connection.getConfigBool("ShowAPICallColumn", false);
            if (!showApiCallColumn) {
                options.NeedApiCall = true;
            }
            // NaturalColumnOrdinal defaults to true. When it is false, ordinals are counted per
            // table below instead of taken from the provider.
            bool naturalColumnOrdinal = connection.getConfigBool("NaturalColumnOrdinal", true);
            EvdeFen.Sql.ColumnInfo[] columnInfoArr = null;
            // ApiException always propagates. Any other exception propagates only when
            // ReportMetadataExceptions is true; otherwise it is logged, columnInfoArr stays null,
            // and the method returns an empty list.
            try {
                columnInfoArr = connection.GetColumns(catalogName, schemaName, tableName, options);
            }
            catch (ApiException) {
                throw;
            }
            catch (System.Exception e) {
                showApiCallColumn = !connection.getConfigBool("ReportMetadataExceptions", false);
                if (!showApiCallColumn) {
                    throw;
                }
                connection.ReportLog(ExceptionFormatter.Format(e), 1, "SQL ", "Transc");
            }
            showApiCallColumn = columnInfoArr != null;
            if (!showApiCallColumn) {
                return new ExpressionList<ConnectionSettings>();
            }
            // The PseudoColumns connection property is parsed against the requested table name.
            // The result is the set of pseudo columns that are listed even when the query does not
            // ask for pseudo columns only.
            string pseudoColumns = connection.GetConnectionProperty("PseudoColumns");
            ExpressionList<MetaEntry> pseudoSet = SqlTypeMapper.ParsePseudoColumns(pseudoColumns, tableName);
            // The per-table counter map is created only when natural ordinals are off. It is read
            // only in that branch, so it is never null where it is used.
            ConnectionProperties<string, int> tableOrdinalMap = null;
            showApiCallColumn = naturalColumnOrdinal;
            if (!showApiCallColumn) {
                tableOrdinalMap = new ConnectionProperties<string, int>();
            }
            ExpressionList<ConnectionSettings> rows = new ExpressionList<ConnectionSettings>();
            ProviderDataTypeMap dataTypeConverter = connection.GetDataTypeMap();
            for (int i = 0; i < columnInfoArr.Length; i++) {
                EvdeFen.Sql.ColumnInfo column = columnInfoArr[i];
                // With IsPseudoColumn=true in the query, only pseudo columns are kept. Otherwise
                // ordinary columns are kept, and a pseudo column survives only if its name is in
                // pseudoSet.
                bool isPseudoColumn = StringUtil.ToBoolean(column.GetExtraInfo("IsPseudoColumn"), false);
                if (onlyPseudoColumns) {
                    if (!isPseudoColumn) {
                        continue;
                    }
                }
                else {
                    showApiCallColumn = !isPseudoColumn || SqlTypeMapper.ContainsColumn(pseudoSet, column.GetColumnName());
                    if (!showApiCallColumn) {
                        continue;
                    }
                }
                // A column counts as a key for the IsKey filter and for ResolveDataSize when the
                // provider marks it as a key or it has a non-empty reference. The IsKey value
                // written below comes from GetIsKey alone.
                bool isKey = column.GetIsKey() || !StringUtil.IsEmpty(column.GetReference());
                showApiCallColumn = !onlyKeys || isKey;
                if (!showApiCallColumn) {
                    continue;
                }
                // Name filter: a set takes precedence, a single value is matched with IsLike, and
                // with neither every column passes.
                showApiCallColumn = columnNameInfo.Values != null;
                if (showApiCallColumn) {
                    showApiCallColumn = StringUtil.IsInSet(columnNameInfo.Values, column.GetColumnName());
                    if (!showApiCallColumn) {
                        continue;
                    }
                }
                else {
                    showApiCallColumn = columnNameInfo.Value != null;
                    if (showApiCallColumn) {
                        showApiCallColumn = StringUtil.IsLike(columnNameInfo.Value, column.GetColumnName());
                        if (!showApiCallColumn) {
                            continue;
                        }
                    }
                }
                int dataType = column.GetDataType();
                string typeName = PrecisionMapper.GetExtendedTypeName(column, connection.GetTypeNameOptions());
                int columnSize = column.GetColumnSize();
                int scale = column.GetScale();
                bool isArray = StringUtil.ToBoolean(column.GetExtraInfo("IsArray"), false);
                // Each row is sized to all columns, fixed and custom, so AddCustomValues can fill
                // positions after 20.
                ColumnItem values = new ColumnItem((this.Columns.Length));
                values.SetColumnCount(this.Columns.Length);
                values.Add(ColumnsMetadata.CatalogIndex, column.GetCatalogName());
                values.Add(ColumnsMetadata.SchemaIndex, column.GetSchemaName());
                values.Add(ColumnsMetadata.TableIndex, column.GetTableName());
                values.Add(ColumnsMetadata.ColumnNameIndex, column.GetColumnName());
                values.Add(ColumnsMetadata.DataTypeIndex, (useOdbcTypeCode ? this.ToOdbcTypeCode(dataType) : dataType).ToString());
                values.Add(ColumnsMetadata.DataTypeNameIndex, typeName);
                // A size of -1 or less leaves Length and DisplaySize unset. DisplaySize is derived
                // from the type code, the size and the key flag computed above.
                showApiCallColumn = columnSize > -1;
                if (showApiCallColumn) {
                    values.Add(ColumnsMetadata.LengthIndex, columnSize.ToString());
                    values.Add(ColumnsMetadata.DisplaySizeIndex, dataTypeConverter.ResolveDataSize(dataType, columnSize, isKey).ToString());
                }
                // Scale, and precision further down, follow the same rule: only values of 0 or
                // more are written.
                showApiCallColumn = scale > -1;
                if (showApiCallColumn) {
                    values.Add(ColumnsMetadata.NumericScaleIndex, scale.ToString());
                }
                // bool.ToString yields "True" or "False", while IsArray and IsPseudoColumn below
                // are written as lowercase "true" or "false".
                values.Add(ColumnsMetadata.NullableIndex, column.GetIsNullable().ToString());
                values.Add(ColumnsMetadata.DescriptionIndex, column.GetDescription());
                // With natural ordinals, the provider's value is used. Otherwise each table, keyed
                // by catalog, schema and table name, gets its own counter starting at 0. For
                // example, columns A and B of table T followed by C of table U get 0, 1 and 0.
                // Only columns that passed the filters are counted, in array order.
                int ordinal = 0;
                showApiCallColumn = naturalColumnOrdinal;
                if (showApiCallColumn) {
                    ordinal = column.GetOrdinal();
                }
                else {
                    string tableMapKey = NameUtil.GetTableKey(column.GetCatalogName(), column.GetSchemaName(), column.GetTableName());
                    showApiCallColumn = tableOrdinalMap.ContainsKey(tableMapKey);
                    if (showApiCallColumn) {
                        ordinal = (tableOrdinalMap.Get(tableMapKey) + 1);
                    }
                    else {
                        ordinal = 0;
                    }
                    tableOrdinalMap.Set(tableMapKey, ordinal);
                }
                values.Add(ColumnsMetadata.OrdinalIndex, ordinal.ToString());
                values.Add(ColumnsMetadata.AutoIncrementIndex, column.GetIsAutoIncrement().ToString());
                values.Add(ColumnsMetadata.GeneratedIndex, column.GetIsDbGenerated().ToString());
                values.Add(ColumnsMetadata.ReadOnlyIndex, column.GetIsReadonly().ToString());
                values.Add(ColumnsMetadata.KeyIndex, column.GetIsKey().ToString());
                showApiCallColumn = column.GetPrecision() > -1;
                if (showApiCallColumn) {
                    values.Add(ColumnsMetadata.PrecisionIndex, column.GetPrecision().ToString());
                }
                values.Add(ColumnsMetadata.HiddenIndex, column.GetIsHidden().ToString());
                values.Add(ColumnsMetadata.ArrayIndex, (isArray ? "true" : "false"));
                values.Add(ColumnsMetadata.PseudoColumnIndex, (isPseudoColumn ? "true" : "false"));
                // Custom values are added after the fixed ones, then the row is wrapped with
                // TableSchema and appended.
                this.AddCustomValues(values, column);
                ConnectionSettings row = new MetadataRow(new EntityAnnotations(string.Empty, new RowData(false, this.TableSchema, values, null)), true);
                rows.Add(row);
            }
            return rows;
        }
        /// <summary>
        /// Fixed column positions 0 to 20, shared by InitializeColumns and GetRows; they must stay
        /// contiguous and match ColumnCount.
        /// </summary>
        public static readonly int CatalogIndex = 0;

        public static readonly int SchemaIndex = 1;

        public static readonly int TableIndex = 2;

        public static readonly int ColumnNameIndex = 3;

        public static readonly int DataTypeIndex = 4;

        public static readonly int DataTypeNameIndex = 5;

        public static readonly int LengthIndex = 6;

        public static readonly int DisplaySizeIndex = 7;

        public static readonly int NumericScaleIndex = 8;

        public static readonly int NullableIndex = 9;

        public static readonly int DescriptionIndex = 10;

        public static readonly int OrdinalIndex = 11;

        public static readonly int AutoIncrementIndex = 12;

        public static readonly int GeneratedIndex = 13;

        public static readonly int ReadOnlyIndex = 14;

        public static readonly int KeyIndex = 15;

        public static readonly int PrecisionIndex = 16;

        public static readonly int HiddenIndex = 17;

        public static readonly int ArrayIndex = 18;

        public static readonly int PseudoColumnIndex = 19;

        public static readonly int OdbcTypeCodeIndex = 20;
    }
}
