/*
 * Produces sys_keycolumns rows from two sources: the table's key columns, taken from the
 * connection's column descriptions, and the table's imported foreign keys. InitializeKeyColumns
 * sets up 12 fixed columns with no custom columns. GetRows uses the IsKey and IsForeignKey
 * criteria to decide which sources to query and applies the same column-name filter to both. It
 * appends key rows first and foreign-key rows after them into one list. A failure in either source
 * is logged and does not stop the other.
 */
namespace ProviderMetadata {
    using System;
    using EvdeFen.Sql;
    
    
    /// <summary>
    /// Metadata table for key columns; the base receives the table name sys_keycolumns.
    /// </summary>
    internal sealed class KeyColumnsMetadata : MetadataTable {
        public KeyColumnsMetadata() : 
                base("sys_keycolumns") {
        }
        
        public override void InitializeKeyColumns() {
            this.ColumnCount = 12;
            this.CustomColumns = new CustomColumn[0];
            this.Columns = new EvdeFen.Sql.ColumnInfo[(this.ColumnCount + this.CustomColumns.Length)];
            this.Columns[KeyColumnsMetadata.CatalogIndex] = this.CreateStringColumn(KeyColumnsMetadata.CatalogIndex, "CatalogName", 255);
            this.Columns[KeyColumnsMetadata.SchemaIndex] = this.CreateStringColumn(KeyColumnsMetadata.SchemaIndex, "SchemaName", 255);
            this.Columns[KeyColumnsMetadata.TableIndex] = this.CreateStringColumn(KeyColumnsMetadata.TableIndex, "TableName", 512);
            this.Columns[KeyColumnsMetadata.ColumnIndex] = this.CreateStringColumn(KeyColumnsMetadata.ColumnIndex, "ColumnName", 512);
            this.Columns[KeyColumnsMetadata.KeyIndex] = this.CreateBooleanColumn(KeyColumnsMetadata.KeyIndex, "IsKey");
            this.Columns[KeyColumnsMetadata.ForeignKeyIndex] = this.CreateBooleanColumn(KeyColumnsMetadata.ForeignKeyIndex, "IsForeignKey");
            this.Columns[KeyColumnsMetadata.PrimaryKeyNameIndex] = this.CreateStringColumn(KeyColumnsMetadata.PrimaryKeyNameIndex, "PrimaryKeyName", 255);
            this.Columns[KeyColumnsMetadata.ForeignKeyNameIndex] = this.CreateStringColumn(KeyColumnsMetadata.ForeignKeyNameIndex, "ForeignKeyName", 255);
            this.Columns[KeyColumnsMetadata.ReferencedCatalogIndex] = this.CreateStringColumn(KeyColumnsMetadata.ReferencedCatalogIndex, "ReferencedCatalogName", 512);
            this.Columns[KeyColumnsMetadata.ReferencedSchemaIndex] = this.CreateStringColumn(KeyColumnsMetadata.ReferencedSchemaIndex, "ReferencedSchemaName", 512);
            this.Columns[KeyColumnsMetadata.ReferencedTableIndex] = this.CreateStringColumn(KeyColumnsMetadata.ReferencedTableIndex, "ReferencedTableName", 512);
            this.Columns[KeyColumnsMetadata.ReferencedColumnIndex] = this.CreateStringColumn(KeyColumnsMetadata.ReferencedColumnIndex, "ReferencedColumnName", 512);
            base.Initialize();
        }
        
        /// <summary>
        /// A column that is both a key and a foreign key can appear twice, once from each part.
        /// </summary>
        public override ExpressionList<ConnectionSettings> GetRows(EvdeFen.Sql.IDataAccess dataAccess, EvdeFen.Sql.SqlQueryStatement statement, EvdeFen.Sql.QueryParameterCollection parameters) {
            ExtendedConnection connection = ((MetadataDataAccess)(dataAccess)).GetConnection();
            string catalogName = this.GetCriteriaValue(statement, "CatalogName", parameters);
            string schemaName = this.GetCriteriaValue(statement, "SchemaName", parameters);
            string tableName = this.GetCriteriaValue(statement, "TableName", parameters);
            ExpressionList<ConnectionSettings> rows = new ExpressionList<ConnectionSettings>();
            // A non-empty temporary table name returns an empty list without querying the
            // connection.
            if (EvdeFen.Sql.SqlUtilities.IsTempTable(tableName) && !StringUtil.IsEmpty(tableName)) {
                return rows;
            }
            MetadataTable.Criteria columnNameInfo = this.GetCriteria(statement, "ColumnName", parameters);
            string isForeignKeyCondition = this.GetCriteriaValue(statement, "IsForeignKey", parameters);
            string isKeyCondition = this.GetCriteriaValue(statement, "IsKey", parameters);
            // Choosing sources from the criteria works as follows. If both are given, each is
            // parsed with false as fallback. If only IsForeignKey is given, keys are skipped. If
            // only IsKey is given, foreign keys are skipped and the key flag uses true as
            // fallback. If neither is given, both sources run. For example, IsKey='true' alone
            // gives key true and foreignKey false.
            bool foreignKey;
            bool key;
            if ((isForeignKeyCondition != null) 
                        && (isKeyCondition != null)) {
                foreignKey = StringUtil.ToBoolean(isForeignKeyCondition, false);
                key = StringUtil.ToBoolean(isKeyCondition, false);
            }
            else {
                if ((isForeignKeyCondition != null) 
                            && (isKeyCondition == null)) {
                    foreignKey = StringUtil.ToBoolean(isForeignKeyCondition, false);
                    key = false;
                }
                else {
                    if ((isForeignKeyCondition == null) 
                                && (isKeyCondition != null)) {
                        foreignKey = false;
                        key = StringUtil.ToBoolean(isKeyCondition, true);
                    }
                    else {
                        foreignKey = true;
                        key = true;
                    }
                }
            }
            // Key part: columns are fetched with size and precision options, and only those the
            // provider marks as keys are kept.
            if (key) {
                ColumnQueryOptions o = new ColumnQueryOptions();
                o.Param = true;
                o.NeedType = false;
                o.NeedColumnSize = true;
                o.NeedPrecisionScale = true;
                // The try wraps the whole loop. An exception partway through keeps the rows
                // already added, logs the error and moves on to the foreign-key part.
                try {
                    EvdeFen.Sql.ColumnInfo[] columnInfoArr = connection.GetColumns(catalogName, schemaName, tableName, o);
                    // The null check is in the loop condition, so a null array produces no rows.
                    for (int i = 0; columnInfoArr != null && i < columnInfoArr.Length; i++) {
                        EvdeFen.Sql.ColumnInfo column = columnInfoArr[i];
                        if (!column.GetIsKey()) {
                            continue;
                        }
                        // Name filter: a set takes precedence over a single LIKE value, and with
                        // neither every column passes.
                        if (columnNameInfo.Values != null) {
                            if (!StringUtil.IsInSet(columnNameInfo.Values, column.GetColumnName())) {
                                continue;
                            }
                        }
                        else {
                            if (columnNameInfo.Value != null) {
                                if (!StringUtil.IsLike(columnNameInfo.Value, column.GetColumnName())) {
                                    continue;
                                }
                            }
                        }
                        ColumnItem values = new ColumnItem((this.Columns.Length));
                        values.SetColumnCount(this.Columns.Length);
                        values.Add(KeyColumnsMetadata.CatalogIndex, column.GetCatalogName());
                        values.Add(KeyColumnsMetadata.SchemaIndex, column.GetSchemaName());
                        values.Add(KeyColumnsMetadata.TableIndex, column.GetTableName());
                        values.Add(KeyColumnsMetadata.ColumnIndex, column.GetColumnName());
                        values.Add(KeyColumnsMetadata.KeyIndex, "true");
                        values.Add(KeyColumnsMetadata.ForeignKeyIndex, "false");
                        // PrimaryKeyName comes from the column's extra info and is written only
                        // when non-empty; otherwise the slot stays unset.
                        string primaryKeyName = column.GetExtraInfo("PrimaryKeyName");
                        if (!StringUtil.IsEmpty(primaryKeyName)) {
                            values.Add(KeyColumnsMetadata.PrimaryKeyNameIndex, primaryKeyName);
                        }
                        // Key rows carry no foreign-key data, so these fields are written as null.
                        values.Add(KeyColumnsMetadata.ForeignKeyNameIndex, null);
                        values.Add(KeyColumnsMetadata.ReferencedCatalogIndex, null);
                        values.Add(KeyColumnsMetadata.ReferencedSchemaIndex, null);
                        values.Add(KeyColumnsMetadata.ReferencedTableIndex, null);
                        values.Add(KeyColumnsMetadata.ReferencedColumnIndex, null);
                        this.AddCustomValues(values, column);
                        ConnectionSettings row = new MetadataRow(new EntityAnnotations(string.Empty, new RowData(false, this.TableSchema, values, null)), true);
                        rows.Add(row);
                    }
                }
                catch (System.Exception e) {
                    connection.ReportLog(ExceptionFormatter.Format(e), 1, "SQL ", "Transc");
                }
            }
            if (foreignKey) {
                // Foreign-key part: code 1 requests imported keys, the code ForeignKeysMetadata
                // labels FOREIGNKEY_TYPE_IMPORT. The name filter is matched against the
                // referencing column name. Errors are logged and swallowed, and rows already added
                // by either part are kept.
                try {
                    EvdeFen.Sql.ForeignKeyInfo[] foreignKeyInfoArr = connection.GetForeignKeys(catalogName, schemaName, tableName, 1);
                    for (int i2 = 0; foreignKeyInfoArr != null && i2 < foreignKeyInfoArr.Length; i2++) {
                        EvdeFen.Sql.ForeignKeyInfo foreignKey1 = foreignKeyInfoArr[i2];
                        if (columnNameInfo.Values != null) {
                            if (!StringUtil.IsInSet(columnNameInfo.Values, foreignKey1.GetFkColumnName())) {
                                continue;
                            }
                        }
                        else {
                            if (columnNameInfo.Value != null) {
                                if (!StringUtil.IsLike(columnNameInfo.Value, foreignKey1.GetFkColumnName())) {
                                    continue;
                                }
                            }
                        }
                        ColumnItem values2 = new ColumnItem((this.Columns.Length));
                        values2.SetColumnCount(this.Columns.Length);
                        values2.Add(KeyColumnsMetadata.CatalogIndex, foreignKey1.GetFkCatalogName());
                        values2.Add(KeyColumnsMetadata.SchemaIndex, foreignKey1.GetFkSchemaName());
                        values2.Add(KeyColumnsMetadata.TableIndex, foreignKey1.GetFkTableName());
                        values2.Add(KeyColumnsMetadata.ColumnIndex, foreignKey1.GetFkColumnName());
                        values2.Add(KeyColumnsMetadata.KeyIndex, "false");
                        values2.Add(KeyColumnsMetadata.ForeignKeyIndex, "true");
                        values2.Add(KeyColumnsMetadata.PrimaryKeyNameIndex, foreignKey1.GetPkName());
                        values2.Add(KeyColumnsMetadata.ForeignKeyNameIndex, foreignKey1.GetFkName());
                        // A null referenced catalog or schema falls back to the connection's
                        // current catalog or schema.
                        string pkCatalogName = foreignKey1.GetPkCatalogName();
                        values2.Add(KeyColumnsMetadata.ReferencedCatalogIndex, (pkCatalogName != null ? pkCatalogName : connection.GetCatalogName()));
                        string pkSchemaName = foreignKey1.GetPkSchemaName();
                        values2.Add(KeyColumnsMetadata.ReferencedSchemaIndex, (pkSchemaName != null ? pkSchemaName : connection.GetSchemaName()));
                        values2.Add(KeyColumnsMetadata.ReferencedTableIndex, foreignKey1.GetPkTableName());
                        values2.Add(KeyColumnsMetadata.ReferencedColumnIndex, foreignKey1.GetPkColumnName());
                        this.AddCustomValues(values2, foreignKey1);
                        ConnectionSettings row2 = new MetadataRow(new EntityAnnotations(string.Empty, new RowData(false, this.TableSchema, values2, null)), true);
                        rows.Add(row2);
                    }
                }
                catch (System.Exception e1) {
                    connection.ReportLog(ExceptionFormatter.Format(e1), 1, "SQL ", "Transc");
                }
            }
            return rows;
        }
        /// <summary>
        /// Fixed column positions 0 to 11, shared by InitializeKeyColumns and both row builders in
        /// GetRows.
        /// </summary>
        public static readonly int CatalogIndex = 0;

        public static readonly int SchemaIndex = 1;

        public static readonly int TableIndex = 2;

        public static readonly int ColumnIndex = 3;

        public static readonly int KeyIndex = 4;

        public static readonly int ForeignKeyIndex = 5;

        public static readonly int PrimaryKeyNameIndex = 6;

        public static readonly int ForeignKeyNameIndex = 7;

        public static readonly int ReferencedCatalogIndex = 8;

        public static readonly int ReferencedSchemaIndex = 9;

        public static readonly int ReferencedTableIndex = 10;

        public static readonly int ReferencedColumnIndex = 11;
    }
}
