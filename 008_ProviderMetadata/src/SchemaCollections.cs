using System;
using System.Data;
using EvdeFen.Sql;

namespace ProviderMetadata
{
    /// <summary>
    /// The GetSchema collections of a MySQLConnection, read from the engine connection and its
    /// data access (information_schema). Restrictions are catalog (database), schema, then the
    /// table or procedure name.
    /// </summary>
    internal class SchemaCollections
    {
        /// <summary>The default collection: the list of collections.</summary>
        internal const string N = "MetaDataCollections";

        /// <summary>
        /// This order is the row order of MetaDataCollections. A collection handled below must also
        /// be listed here to be advertised.
        /// </summary>
        private static readonly string[] Names = { N, "Databases", "Tables", "Views", "Columns", "Indexes", "PrimaryKeys", "ForeignKeys", "Procedures", "ProcedureParameters" };

        private readonly ExtendedConnection connection;

        public SchemaCollections(ExtendedConnection connection)
        {
            this.connection = connection;
        }

        public DataTable GetSchema(string collection, string[] restrictions)
        {
            string catalog = Restriction(restrictions, 0);
            string schema = Restriction(restrictions, 1);
            string name = Restriction(restrictions, 2);
            // Fetched before the branch is known, though only some collections use it.
            IDataAccess dataAccess = connection.GetDataAccess();
            DataTable table;
            if (StringUtil.EX(collection, N))
            {
                table = Table(N, "CollectionName");
                foreach (string collectionName in Names)
                    table.Rows.Add(collectionName);
            }
            else if (StringUtil.EX(collection, "Databases"))
            {
                // One row per catalog. No restriction is applied to this collection.
                table = Table("Databases", "CATALOG_NAME");
                foreach (CatalogInfo info in dataAccess.GetCatalogs())
                    table.Rows.Add(info.GetCatalogName());
            }
            else if (StringUtil.EX(collection, "Tables") || StringUtil.EX(collection, "Views"))
            {
                // Views and Tables share one column layout and differ only in the connection call
                // that fills them.
                bool views = StringUtil.EX(collection, "Views");
                table = Table(views ? "Views" : "Tables", "TABLE_CATALOG", "TABLE_SCHEMA", "TABLE_NAME", "TABLE_TYPE", "DESCRIPTION");
                TableInfo[] tables = views ? connection.GetViews(catalog, schema, name) : connection.GetTables(catalog, schema, name);
                foreach (TableInfo info in tables)
                    table.Rows.Add(info.GetCatalogName(), info.GetSchemaName(), info.GetTableName(), info.GetTableType(), info.GetDescription());
            }
            else if (StringUtil.EX(collection, "Columns"))
            {
                table = Table("Columns", "TABLE_CATALOG", "TABLE_SCHEMA", "TABLE_NAME", "COLUMN_NAME", "ORDINAL_POSITION", "DATA_TYPE", "COLUMN_SIZE", "NUMERIC_PRECISION", "NUMERIC_SCALE", "IS_NULLABLE", "IS_KEY", "IS_AUTOINCREMENT");
                foreach (ColumnInfo info in connection.GetColumns(catalog, schema, name))
                    table.Rows.Add(info.GetCatalogName(), info.GetSchemaName(), info.GetTableName(), info.GetColumnName(), info.GetOrdinal(), info.GetDataTypeName(), info.GetColumnSize(), info.GetPrecision(), info.GetScale(), info.GetIsNullable(), info.GetIsKey(), info.GetIsAutoIncrement());
            }
            else if (StringUtil.EX(collection, "Indexes"))
            {
                table = Table("Indexes", "TABLE_CATALOG", "TABLE_SCHEMA", "TABLE_NAME", "INDEX_NAME", "COLUMN_NAME", "ORDINAL_POSITION", "IS_UNIQUE", "IS_PRIMARY");
                // Indexes, primary keys and foreign keys come from the data access object. Tables,
                // views, columns and procedures come from the connection.
                foreach (IndexInfo info in dataAccess.GetIndexes(catalog, schema, name))
                    table.Rows.Add(info.GetCatalogName(), info.GetSchemaName(), info.GetTableName(), info.GetIndexName(), info.GetColumnName(), info.GetOrdinal(), info.GetIsUnique(), info.GetIsprimary());
            }
            else if (StringUtil.EX(collection, "PrimaryKeys"))
            {
                table = Table("PrimaryKeys", "TABLE_CATALOG", "TABLE_SCHEMA", "TABLE_NAME", "COLUMN_NAME", "PRIMARY_KEY_NAME");
                foreach (PrimaryKeyInfo info in dataAccess.GetPrimaryKeys(catalog, schema, name))
                    table.Rows.Add(info.GetCatalogName(), info.GetSchemaName(), info.GetTableName(), info.GetColumnName(), info.GetKeyName());
            }
            else if (StringUtil.EX(collection, "ForeignKeys"))
            {
                table = Table("ForeignKeys", "FK_NAME", "FK_TABLE_CATALOG", "FK_TABLE_SCHEMA", "FK_TABLE_NAME", "FK_COLUMN_NAME", "PK_TABLE_CATALOG", "PK_TABLE_SCHEMA", "PK_TABLE_NAME", "PK_COLUMN_NAME", "KEY_SEQ");
                foreach (ForeignKeyInfo info in dataAccess.GetForeignKeys(catalog, schema, name, 0))
                    table.Rows.Add(info.GetFkName(), info.GetFkCatalogName(), info.GetFkSchemaName(), info.GetFkTableName(), info.GetFkColumnName(), info.GetPkCatalogName(), info.GetPkSchemaName(), info.GetPkTableName(), info.GetPkColumnName(), info.GetKeySeq());
            }
            else if (StringUtil.EX(collection, "Procedures"))
            {
                table = Table("Procedures", "SPECIFIC_CATALOG", "SPECIFIC_SCHEMA", "SPECIFIC_NAME", "ROUTINE_TYPE", "DESCRIPTION");
                foreach (SpInfo info in connection.GetProcedures(catalog, schema, name))
                    table.Rows.Add(info.GetCatalogName(), info.GetSchemaName(), info.GetProcedureName(), info.GetProcedureType(), info.GetDescription());
            }
            else if (StringUtil.EX(collection, "ProcedureParameters"))
            {
                table = Table("ProcedureParameters", "SPECIFIC_CATALOG", "SPECIFIC_SCHEMA", "SPECIFIC_NAME", "PARAMETER_NAME", "ORDINAL_POSITION", "PARAMETER_DIRECTION", "DATA_TYPE", "CHARACTER_MAXIMUM_LENGTH", "NUMERIC_PRECISION", "NUMERIC_SCALE");
                foreach (SpParameterInfo info in connection.GetProcedureParameters(catalog, schema, name))
                    table.Rows.Add(info.GetCatalogName(), info.GetSchemaName(), info.GetProcedureName(), info.GetParameterName(), info.GetOrdinal(), info.GetParamType(), info.GetDataTypeName(), info.GetColumnSize(), info.GetPrecision(), info.GetScale());
            }
            else
            {
                // A name that matches no branch fails here rather than returning an empty table.
                throw new ArgumentException("The collection '" + collection + "' is not supported.");
            }
            return table;
        }

        private static string Restriction(string[] restrictions, int index)
        {
            // Null when the array is null, too short for the index, or StringUtil.BH holds for the
            // entry.
            return restrictions == null || restrictions.Length <= index || StringUtil.BH(restrictions[index]) ? null : restrictions[index];
        }

        private static DataTable Table(string name, params string[] columns)
        {
            DataTable table = new DataTable(name);
            // The invariant locale keeps comparisons, sorting and filtering of the table
            // independent of the current culture.
            table.Locale = System.Globalization.CultureInfo.InvariantCulture;
            // Columns are added without a type, so they hold strings. Numeric and boolean values
            // such as ORDINAL_POSITION are stored as text.
            foreach (string column in columns)
                table.Columns.Add(column);
            return table;
        }
    }
}
