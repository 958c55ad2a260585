/*
 * Produces sys_foreignkeys rows, one for each foreign-key entry the connection reports.
 * InitializeForeignKeys sets up 12 fixed columns with no custom columns. GetRows reads the
 * ForeignKeyType criterion to choose imported keys (fkType 1, looked up by the referencing table)
 * or exported keys (fkType 2, looked up by the referenced table). It calls the connection once,
 * narrows the result by catalog and schema sets, and writes each key into a row at the static
 * index positions.
 */
namespace ProviderMetadata {
    using System;
    using EvdeFen.Sql;
    
    
    /// <summary>
    /// Metadata table for foreign keys; the base receives the table name sys_foreignkeys.
    /// </summary>
    internal sealed class ForeignKeysMetadata : MetadataTable {
        public ForeignKeysMetadata() : 
                base("sys_foreignkeys") {
        }
        
        public override void InitializeForeignKeys() {
            this.ColumnCount = 12;
            // No custom columns, so the array length equals ColumnCount, 12.
            this.CustomColumns = new CustomColumn[0];
            this.Columns = new EvdeFen.Sql.ColumnInfo[(this.ColumnCount + this.CustomColumns.Length)];
            this.Columns[ForeignKeysMetadata.CatalogIndex] = this.CreateStringColumn(ForeignKeysMetadata.CatalogIndex, "CatalogName", 255);
            this.Columns[ForeignKeysMetadata.SchemaIndex] = this.CreateStringColumn(ForeignKeysMetadata.SchemaIndex, "SchemaName", 255);
            this.Columns[ForeignKeysMetadata.TableIndex] = this.CreateStringColumn(ForeignKeysMetadata.TableIndex, "TableName", 512);
            this.Columns[ForeignKeysMetadata.ColumnIndex] = this.CreateStringColumn(ForeignKeysMetadata.ColumnIndex, "ColumnName", 512);
            this.Columns[ForeignKeysMetadata.PrimaryKeyNameIndex] = this.CreateStringColumn(ForeignKeysMetadata.PrimaryKeyNameIndex, "PrimaryKeyName", 255);
            this.Columns[ForeignKeysMetadata.ForeignKeyNameIndex] = this.CreateStringColumn(ForeignKeysMetadata.ForeignKeyNameIndex, "ForeignKeyName", 255);
            this.Columns[ForeignKeysMetadata.ReferencedCatalogIndex] = this.CreateStringColumn(ForeignKeysMetadata.ReferencedCatalogIndex, "ReferencedCatalogName", 512);
            this.Columns[ForeignKeysMetadata.ReferencedSchemaIndex] = this.CreateStringColumn(ForeignKeysMetadata.ReferencedSchemaIndex, "ReferencedSchemaName", 512);
            this.Columns[ForeignKeysMetadata.ReferencedTableIndex] = this.CreateStringColumn(ForeignKeysMetadata.ReferencedTableIndex, "ReferencedTableName", 512);
            this.Columns[ForeignKeysMetadata.ReferencedColumnIndex] = this.CreateStringColumn(ForeignKeysMetadata.ReferencedColumnIndex, "ReferencedColumnName", 512);
            this.Columns[ForeignKeysMetadata.ForeignKeyTypeIndex] = this.CreateStringColumn(ForeignKeysMetadata.ForeignKeyTypeIndex, "ForeignKeyType", 20);
            this.Columns[ForeignKeysMetadata.KeySeqIndex] = this.CreateNumberColumn(ForeignKeysMetadata.KeySeqIndex, "KeySeq");
            base.Initialize();
        }
        
        public override ExpressionList<ConnectionSettings> GetRows(EvdeFen.Sql.IDataAccess dataAccess, EvdeFen.Sql.SqlQueryStatement statement, EvdeFen.Sql.QueryParameterCollection parameters) {
            ExtendedConnection connection = ((MetadataDataAccess)(dataAccess)).GetConnection();
            // 1 selects imported keys and 2 selects exported keys. The same code picks the side
            // used for filtering and the ForeignKeyType text written into each row.
            int fkType = 1;
            string fKeyType = this.GetCriteriaValue(statement, "ForeignKeyType", parameters);
            EvdeFen.Sql.ForeignKeyInfo[] foreignKeyInfoArr = null;
            MetadataTable.Criteria catalog;
            MetadataTable.Criteria schema;
            MetadataTable.Criteria table;
            // Delimiters are stripped before the comparison. Any value that does not match
            // FOREIGNKEY_TYPE_EXPORT under IsLike selects imported keys.
            SqlTextBuilder fKeyTypeSb = new SqlTextBuilder();
            StringUtil.TrimDelimiter(fKeyType, fKeyTypeSb);
            fKeyType = fKeyTypeSb.ToString();
            // Exported keys are looked up by the referenced table, so the Referenced* criteria are
            // read. Imported keys use the table's own CatalogName, SchemaName and TableName.
            if (StringUtil.IsLike("FOREIGNKEY_TYPE_EXPORT", fKeyType)) {
                fkType = 2;
                catalog = this.GetCriteria(statement, "ReferencedCatalogName", parameters);
                schema = this.GetCriteria(statement, "ReferencedSchemaName", parameters);
                table = this.GetCriteria(statement, "ReferencedTableName", parameters);
            }
            else {
                fkType = 1;
                catalog = this.GetCriteria(statement, "CatalogName", parameters);
                schema = this.GetCriteria(statement, "SchemaName", parameters);
                table = this.GetCriteria(statement, "TableName", parameters);
            }
            // Only the single Value of each criterion reaches the provider. No exception type is
            // rethrown unconditionally: every failure propagates only when
            // ReportMetadataExceptions is true. Otherwise it is logged, the array stays null, and
            // the result is empty.
            try {
                foreignKeyInfoArr = connection.GetForeignKeys(catalog.Value, schema.Value, table.Value, fkType);
            }
            catch (System.Exception e2) {
                bool reportMetadataExceptions = connection.getConfigBool("ReportMetadataExceptions", false);
                if (reportMetadataExceptions) {
                    throw;
                }
                connection.ReportLog(ExceptionFormatter.Format(e2), 1, "SQL ", "Transc");
            }
            if (foreignKeyInfoArr == null) {
                return new ExpressionList<ConnectionSettings>();
            }
            ExpressionList<ConnectionSettings> rows = new ExpressionList<ConnectionSettings>();
            for (int i = 0; i < foreignKeyInfoArr.Length; i++) {
                EvdeFen.Sql.ForeignKeyInfo foreignKey = foreignKeyInfoArr[i];
                // Catalog set filter. The side checked follows fkType: the primary-key catalog for
                // exported keys, the foreign-key catalog for imported keys. A key whose catalog is
                // null is kept. Schema sets are checked the same way below; table sets are not
                // checked in this loop.
                bool include = catalog.Values != null;
                if (include) {
                    string objectvalue = ((fkType == 2) ? foreignKey.GetPkCatalogName() : foreignKey.GetFkCatalogName());
                    include = ((objectvalue == null) 
                                || StringUtil.IsInSet(catalog.Values, objectvalue));
                    if (!include) {
                        continue;
                    }
                }
                include = schema.Values != null;
                if (include) {
                    string objectvalue2 = ((fkType == 2) ? foreignKey.GetPkSchemaName() : foreignKey.GetFkSchemaName());
                    include = ((objectvalue2 == null) 
                                || StringUtil.IsInSet(schema.Values, objectvalue2));
                    if (!include) {
                        continue;
                    }
                }
                ColumnItem values = new ColumnItem((this.Columns.Length));
                values.SetColumnCount(this.Columns.Length);
                values.Add(ForeignKeysMetadata.CatalogIndex, foreignKey.GetFkCatalogName());
                values.Add(ForeignKeysMetadata.SchemaIndex, foreignKey.GetFkSchemaName());
                values.Add(ForeignKeysMetadata.TableIndex, foreignKey.GetFkTableName());
                values.Add(ForeignKeysMetadata.ColumnIndex, foreignKey.GetFkColumnName());
                values.Add(ForeignKeysMetadata.PrimaryKeyNameIndex, foreignKey.GetPkName());
                values.Add(ForeignKeysMetadata.ForeignKeyNameIndex, foreignKey.GetFkName());
                // A null referenced catalog or schema falls back to the connection's current
                // catalog or schema.
                string pkCatalogName = foreignKey.GetPkCatalogName();
                values.Add(ForeignKeysMetadata.ReferencedCatalogIndex, (pkCatalogName != null ? pkCatalogName : connection.GetCatalogName()));
                string pkSchemaName = foreignKey.GetPkSchemaName();
                values.Add(ForeignKeysMetadata.ReferencedSchemaIndex, (pkSchemaName != null ? pkSchemaName : connection.GetSchemaName()));
                values.Add(ForeignKeysMetadata.ReferencedTableIndex, foreignKey.GetPkTableName());
                values.Add(ForeignKeysMetadata.ReferencedColumnIndex, foreignKey.GetPkColumnName());
                // The text written here comes from fkType, not from the raw criterion, so it is
                // always one of the two constant names.
                values.Add(ForeignKeysMetadata.ForeignKeyTypeIndex, ((fkType == 2) ? "FOREIGNKEY_TYPE_EXPORT" : "FOREIGNKEY_TYPE_IMPORT"));
                values.Add(ForeignKeysMetadata.KeySeqIndex, foreignKey.GetKeySeq().ToString());
                this.AddCustomValues(values, foreignKey);
                ConnectionSettings row = new MetadataRow(new EntityAnnotations(string.Empty, new RowData(false, this.TableSchema, values, null)), true);
                rows.Add(row);
            }
            return rows;
        }
        /// <summary>
        /// Fixed column positions 0 to 11, shared by InitializeForeignKeys and GetRows.
        /// </summary>
        public static readonly int CatalogIndex = 0;

        public static readonly int SchemaIndex = 1;

        public static readonly int TableIndex = 2;

        public static readonly int ColumnIndex = 3;

        public static readonly int PrimaryKeyNameIndex = 4;

        public static readonly int ForeignKeyNameIndex = 5;

        public static readonly int ReferencedCatalogIndex = 6;

        public static readonly int ReferencedSchemaIndex = 7;

        public static readonly int ReferencedTableIndex = 8;

        public static readonly int ReferencedColumnIndex = 9;

        public static readonly int ForeignKeyTypeIndex = 10;

        public static readonly int KeySeqIndex = 11;
    }
}
