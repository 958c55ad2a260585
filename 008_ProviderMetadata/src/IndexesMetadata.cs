/*
 * Produces sys_indexes rows, one for each index entry returned by the connection.
 * InitializeIndexes sets up 10 fixed columns with no custom columns. GetRows passes the catalog,
 * schema and table criteria to the connection and wraps any failure in a DataAccessException. It
 * then copies each entry's fields into a row at the static index positions, with no further
 * filtering.
 */
namespace ProviderMetadata {
    using System;
    using EvdeFen.Sql;
    
    
    /// <summary>
    /// Metadata table for indexes; the base receives the table name sys_indexes.
    /// </summary>
    internal sealed class IndexesMetadata : MetadataTable {
        public IndexesMetadata() : 
                base("sys_indexes") {
        }
        
        public override void InitializeIndexes() {
            this.ColumnCount = 10;
            this.CustomColumns = new CustomColumn[0];
            this.Columns = new EvdeFen.Sql.ColumnInfo[(this.ColumnCount + this.CustomColumns.Length)];
            this.Columns[IndexesMetadata.CatalogIndex] = this.CreateStringColumn(IndexesMetadata.CatalogIndex, "CatalogName", 255);
            this.Columns[IndexesMetadata.SchemaIndex] = this.CreateStringColumn(IndexesMetadata.SchemaIndex, "SchemaName", 255);
            this.Columns[IndexesMetadata.TableIndex] = this.CreateStringColumn(IndexesMetadata.TableIndex, "TableName", 512);
            this.Columns[IndexesMetadata.IndexNameIndex] = this.CreateStringColumn(IndexesMetadata.IndexNameIndex, "IndexName", 255);
            this.Columns[IndexesMetadata.ColumnIndex] = this.CreateStringColumn(IndexesMetadata.ColumnIndex, "ColumnName", 255);
            this.Columns[IndexesMetadata.UniqueIndex] = this.CreateBooleanColumn(IndexesMetadata.UniqueIndex, "IsUnique");
            this.Columns[IndexesMetadata.PrimaryIndex] = this.CreateBooleanColumn(IndexesMetadata.PrimaryIndex, "IsPrimary");
            this.Columns[IndexesMetadata.TypeIndex] = this.CreateNumberColumn(IndexesMetadata.TypeIndex, "Type");
            this.Columns[IndexesMetadata.SortOrderIndex] = this.CreateStringColumn(IndexesMetadata.SortOrderIndex, "SortOrder", 255);
            // This column's name is Ordinal_Position, with an underscore, not Ordinal as in the
            // other tables.
            this.Columns[IndexesMetadata.OrdinalPositionIndex] = this.CreateNumberColumn(IndexesMetadata.OrdinalPositionIndex, "Ordinal_Position");
            base.Initialize();
        }
        
        /// <summary>
        /// Only the catalog, schema and table criteria are read, each as a single value; no other
        /// criterion is applied in this method.
        /// </summary>
        public override ExpressionList<ConnectionSettings> GetRows(EvdeFen.Sql.IDataAccess dataAccess, EvdeFen.Sql.SqlQueryStatement statement, EvdeFen.Sql.QueryParameterCollection parameters) {
            ExtendedConnection connection = ((MetadataDataAccess)(dataAccess)).GetConnection();
            string catalogName = this.GetCriteriaValue(statement, "CatalogName", parameters);
            string schemaName = this.GetCriteriaValue(statement, "SchemaName", parameters);
            string tableName = this.GetCriteriaValue(statement, "TableName", parameters);
            // Requests type and sort order, which fill the Type and SortOrder columns; NeedUnique
            // and NeedApproximate are off.
            IndexQueryOptions indexSchemaOption = new IndexQueryOptions();
            indexSchemaOption.NeedUnique = false;
            indexSchemaOption.NeedApproximate = false;
            indexSchemaOption.NeedType = true;
            indexSchemaOption.NeedSortOrder = true;
            EvdeFen.Sql.IndexInfo[] indexInfoArr;
            // Every exception becomes a DataAccessException, with no configuration check. It
            // carries the message from StringUtil.GetMessage and keeps the original as the inner
            // exception.
            try {
                indexInfoArr = connection.GetIndex(catalogName, schemaName, tableName, indexSchemaOption);
            }
            catch (System.Exception e) {
                throw new DataAccessException(string.Empty, StringUtil.GetMessage(e), e);
            }
            // A null array from the provider gives an empty list rather than an error.
            if (indexInfoArr == null) {
                return new ExpressionList<ConnectionSettings>();
            }
            ExpressionList<ConnectionSettings> rows = new ExpressionList<ConnectionSettings>();
            // Each index entry becomes exactly one row. Booleans are formatted with ToString, so
            // they appear as "True" or "False".
            for (int i = 0; i < indexInfoArr.Length; i++) {
                EvdeFen.Sql.IndexInfo index = indexInfoArr[i];
                ColumnItem values = new ColumnItem((this.Columns.Length));
                values.SetColumnCount(this.Columns.Length);
                values.Add(IndexesMetadata.CatalogIndex, index.GetCatalogName());
                values.Add(IndexesMetadata.SchemaIndex, index.GetSchemaName());
                values.Add(IndexesMetadata.TableIndex, index.GetTableName());
                values.Add(IndexesMetadata.IndexNameIndex, index.GetIndexName());
                values.Add(IndexesMetadata.ColumnIndex, index.GetColumnName());
                values.Add(IndexesMetadata.UniqueIndex, index.GetIsUnique().ToString());
                values.Add(IndexesMetadata.PrimaryIndex, index.GetIsprimary().ToString());
                values.Add(IndexesMetadata.TypeIndex, index.GetType().ToString());
                values.Add(IndexesMetadata.SortOrderIndex, index.GetSortOrder());
                values.Add(IndexesMetadata.OrdinalPositionIndex, index.GetOrdinal().ToString());
                ConnectionSettings row = new MetadataRow(new EntityAnnotations(string.Empty, new RowData(false, this.TableSchema, values, null)), true);
                rows.Add(row);
            }
            return rows;
        }
        /// <summary>
        /// Fixed column positions 0 to 9, shared by InitializeIndexes and GetRows.
        /// </summary>
        public static readonly int CatalogIndex = 0;

        public static readonly int SchemaIndex = 1;

        public static readonly int TableIndex = 2;

        public static readonly int IndexNameIndex = 3;

        public static readonly int ColumnIndex = 4;

        public static readonly int UniqueIndex = 5;

        public static readonly int PrimaryIndex = 6;

        public static readonly int TypeIndex = 7;

        public static readonly int SortOrderIndex = 8;

        public static readonly int OrdinalPositionIndex = 9;
    }
}
