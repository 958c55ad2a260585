/*
 * Produces sys_primarykeys rows, one for each primary-key column the connection reports for the
 * requested catalog, schema and table. InitializePrimaryKeys sets up 6 fixed columns with no
 * custom columns. GetRows calls the connection once, and ReportMetadataExceptions decides whether
 * failures propagate. It then filters by column name and writes each key into a row at the static
 * index positions.
 */
namespace ProviderMetadata {
    using System;
    using EvdeFen.Sql;
    
    
    /// <summary>
    /// Metadata table for primary keys; the base receives the table name sys_primarykeys.
    /// </summary>
    internal sealed class PrimaryKeysMetadata : MetadataTable {
        public PrimaryKeysMetadata() : 
                base("sys_primarykeys") {
        }
        
        public override void InitializePrimaryKeys() {
            this.ColumnCount = 6;
            this.CustomColumns = new CustomColumn[0];
            this.Columns = new EvdeFen.Sql.ColumnInfo[(this.ColumnCount + this.CustomColumns.Length)];
            this.Columns[PrimaryKeysMetadata.CatalogIndex] = this.CreateStringColumn(PrimaryKeysMetadata.CatalogIndex, "CatalogName", 255);
            this.Columns[PrimaryKeysMetadata.SchemaIndex] = this.CreateStringColumn(PrimaryKeysMetadata.SchemaIndex, "SchemaName", 255);
            this.Columns[PrimaryKeysMetadata.TableIndex] = this.CreateStringColumn(PrimaryKeysMetadata.TableIndex, "TableName", 512);
            this.Columns[PrimaryKeysMetadata.ColumnIndex] = this.CreateStringColumn(PrimaryKeysMetadata.ColumnIndex, "ColumnName", 512);
            this.Columns[PrimaryKeysMetadata.KeySeqIndex] = this.CreateNumberColumn(PrimaryKeysMetadata.KeySeqIndex, "KeySeq");
            this.Columns[PrimaryKeysMetadata.KeyNameIndex] = this.CreateStringColumn(PrimaryKeysMetadata.KeyNameIndex, "KeyName", 255);
            base.Initialize();
        }
        
        /// <summary>
        /// Catalog, schema and table go to the connection as single values. The column-name
        /// criterion is applied afterwards, with a set taking precedence over a LIKE value.
        /// </summary>
        public override ExpressionList<ConnectionSettings> GetRows(EvdeFen.Sql.IDataAccess dataAccess, EvdeFen.Sql.SqlQueryStatement statement, EvdeFen.Sql.QueryParameterCollection parameters) {
            ExtendedConnection connection = ((MetadataDataAccess)(dataAccess)).GetConnection();
            string catalogName = this.GetCriteriaValue(statement, "CatalogName", parameters);
            string schemaName = this.GetCriteriaValue(statement, "SchemaName", parameters);
            string tableName = this.GetCriteriaValue(statement, "TableName", parameters);
            MetadataTable.Criteria columnNameInfo = this.GetCriteria(statement, "ColumnName", parameters);
            EvdeFen.Sql.PrimaryKeyInfo[] primaryKeyInfoArr = null;
            // ApiException always propagates. Other exceptions propagate only when
            // ReportMetadataExceptions is true; otherwise they are logged under the META and
            // Schema tags, the array stays null, and an empty list is returned.
            try {
                primaryKeyInfoArr = connection.GetPrimaryKeys(catalogName, schemaName, tableName, null);
            }
            catch (ApiException) {
                throw;
            }
            catch (System.Exception e) {
                bool reportMetadataExceptions = connection.getConfigBool("ReportMetadataExceptions", false);
                if (reportMetadataExceptions) {
                    throw;
                }
                connection.ReportLog(ExceptionFormatter.Format(e), 1, "META", "Schema");
            }
            if (primaryKeyInfoArr == null) {
                return new ExpressionList<ConnectionSettings>();
            }
            ExpressionList<ConnectionSettings> rows = new ExpressionList<ConnectionSettings>();
            for (int i = 0; i < primaryKeyInfoArr.Length; i++) {
                EvdeFen.Sql.PrimaryKeyInfo primaryKey = primaryKeyInfoArr[i];
                // With neither a set nor a single name value, every key column passes.
                bool include = columnNameInfo.Values != null;
                if (include) {
                    include = StringUtil.IsInSet(columnNameInfo.Values, primaryKey.GetColumnName());
                    if (!include) {
                        continue;
                    }
                }
                else {
                    include = columnNameInfo.Value != null;
                    if (include) {
                        include = StringUtil.IsLike(columnNameInfo.Value, primaryKey.GetColumnName());
                        if (!include) {
                            continue;
                        }
                    }
                }
                ColumnItem values = new ColumnItem((this.Columns.Length));
                values.SetColumnCount(this.Columns.Length);
                values.Add(PrimaryKeysMetadata.CatalogIndex, primaryKey.GetCatalogName());
                values.Add(PrimaryKeysMetadata.SchemaIndex, primaryKey.GetSchemaName());
                values.Add(PrimaryKeysMetadata.TableIndex, primaryKey.GetTableName());
                values.Add(PrimaryKeysMetadata.ColumnIndex, primaryKey.GetColumnName());
                // KeySeq is the provider's sequence number formatted as text; KeyName is copied
                // unchanged.
                values.Add(PrimaryKeysMetadata.KeySeqIndex, primaryKey.GetKeySeq().ToString());
                values.Add(PrimaryKeysMetadata.KeyNameIndex, primaryKey.GetKeyName());
                this.AddCustomValues(values, primaryKey);
                ConnectionSettings row = new MetadataRow(new EntityAnnotations(string.Empty, new RowData(false, this.TableSchema, values, null)), true);
                rows.Add(row);
            }
            return rows;
        }
        /// <summary>
        /// Fixed column positions 0 to 5, shared by InitializePrimaryKeys and GetRows.
        /// </summary>
        public static readonly int CatalogIndex = 0;

        public static readonly int SchemaIndex = 1;

        public static readonly int TableIndex = 2;

        public static readonly int ColumnIndex = 3;

        public static readonly int KeySeqIndex = 4;

        public static readonly int KeyNameIndex = 5;
    }
}
