/*
 * Adapts the ODBC dialect to FileMaker, whose column metadata comes from a query on
 * FileMaker_Fields instead of the base schema calls. GetColumns runs that query and hands each row
 * to BuildColumnInfo through ReadColumns. BuildMetaInfos describes result columns from the live
 * reader, and ReadValue reads values of type 1 chunk by chunk. The provider name, writer and
 * rebuild options supply the FileMaker-specific pieces the base class asks for.
 */
using System;
using System.Data;
using System.IO;
using EvdeFen.Sql;

namespace ProviderMetadata {
    internal class FileMakerDialect : OdbcDialect {
        public FileMakerDialect(IDataConnection connection) : base(connection) {
        }

        public override ColumnInfo[] GetColumns(string catalog, string schema, string table) {
            string sql =
                "SELECT ROWID, TableName as TABLE_NAME, FieldName as COLUMN_NAME, FieldType as DATA_TYPE, CASE FieldClass WHEN 'Summary' THEN 1 WHEN 'Calculated' THEN 1 ELSE 0 END AS ISREADONLY FROM FileMaker_Fields";

            // A null table leaves the query unfiltered, so fields of every table are returned;
            // single quotes in the name are doubled so it stays one SQL literal, e.g. a'b becomes
            // 'a''b'.
            if (table != null) {
                sql = sql + " WHERE TableName = '" + table.Replace("'", "''") + "'";
            }

            ResultReader reader = ExecuteReaderQuery(sql, new QueryParameterCollection());
            // An empty key list is passed, so no column is marked as a key.
            ColumnInfo[] columns = ReadColumns(reader, new ExpressionList<string>(), catalog, schema, table);
            return columns;
        }

        protected internal override ColumnInfo BuildColumnInfo(ResultReader reader, ExpressionList<string> keys, string catalogName, string schemaName, string tableName) {
            string table = reader.W("TABLE_NAME", tableName);
            string columnName = reader.J("COLUMN_NAME");
            string typeName = reader.J("DATA_TYPE");
            int dataType = this.MapSqlTypeName(typeName);
            int columnSize = reader.V("COLUMN_SIZE", 2000);
            ExpressionList<string> attributes = new ExpressionList<string>();
            attributes.Add("SystemDataType");
            attributes.Add(typeName);
            attributes.Add("isSearchable");
            attributes.Add("true");

            // Type 3 is what MapSqlTypeName returns for "bit", so such columns get a size of 1.
            if (dataType == 3) {
                columnSize = 1;
            }

            // Catalog and schema are passed as null and ROWID fills the first argument; ISREADONLY
            // comes from the CASE in GetColumns, which gives 1 for Summary and Calculated fields.
            ColumnInfo column = new ColumnInfo(reader.Y("ROWID"), null, null, table, columnName, dataType, 0, columnSize,
                PrecisionMapper.R(dataType, columnSize), reader.Y("NUM_PREC_RADIX"), false, true, false, StringUtil.ParseBoolean(reader.J("IS_NULLABLE"), false),
                reader.x("ISREADONLY"), keys.Contains(columnName), false, null, null, attributes);
            return column;
        }

        protected internal override ExpressionList<MetaInfo> BuildMetaInfos(IDataReader reader, SqlStatement statement) {
            int fieldCount = reader.FieldCount;
            ExpressionList<MetaInfo> infos = new ExpressionList<MetaInfo>();
            for (int index = 0; index < fieldCount; index++) {
                int ordinal = index;
                string tableName = null;
                string tableAlias = null;

                // The source table is looked up only when the statement lists exactly as many
                // columns as the reader returns, so index refers to the same column on both sides;
                // otherwise the table name and alias stay null.
                if (statement != null && statement.GetColumns() != null && statement.GetColumns().Size() == fieldCount) {
                    SqlTable table = GetSourceTable(statement, index);
                    if (table != null) {
                        tableName = table.GetName();
                        tableAlias = tableName;
                    }
                }

                string columnName = reader.GetName(ordinal);

                int dataType;
                try {
                    Type fieldType = reader.GetFieldType(ordinal);
                    dataType = (int) DataHelper.ToDbType(fieldType);
                } catch (Exception) {
                    dataType = 1;
                }

                infos.Add(new MetaInfo(-1, "", "", tableName, tableAlias, columnName, columnName, dataType, 0, 2000, 0, 0, false, false,
                    false, true, true, false, false, null, null, null));
            }

            ExpressionList<MetaInfo> result = infos;
            return result;
        }

        public static bool IsFileMakerProvider(string provider) {
            bool result = !StringUtil.BH(provider) && (StringUtil.NameEquals(provider, "System.Data.Odbc:FileMaker") || StringUtil.NameEquals(provider, "FileMaker"));
            return result;
        }

        protected internal override string GetProviderName() {
            string name = "FileMaker";
            return name;
        }

        protected internal override object ReadValue(IDataReader reader, int ordinal, int dataType) {
            if (dataType == 1) {
                try {
                    MemoryStream stream = new MemoryStream();
                    byte[] buffer = new byte[4096];
                    long offset = 0L;
                    long read = 0L;
                    // GetBytes is called with a growing offset until it returns 0; e.g. a
                    // 10000-byte value is read as 4096, 4096 and 1808 bytes before the final 0.
                    for (read = reader.GetBytes(ordinal, offset, buffer, 0, 4096); read > 0L; read = reader.GetBytes(ordinal, offset, buffer, 0, 4096)) {
                        stream.Write(buffer, 0, (int) read);
                        offset += read;
                    }

                    object bytes = stream.ToArray();
                    return bytes;
                } catch (Exception) {
                    if (reader.IsDBNull(ordinal)) {
                        return null;
                    }
                }
            }

            return base.ReadValue(reader, ordinal, dataType);
        }

        protected internal override ProviderTypeInfo CreateDialect(string provider, string connectionString, ConnectionProperties<string, string> properties) {
            ProviderTypeInfo writer = new FileMakerDataWriter();
            return writer;
        }

        protected internal override RebuildOptions CreateRebuildOptions() {
            RebuildOptions options = base.CreateRebuildOptions();
            options.SetParaNamePattern("?");
            options.SetUseLimit(false);
            options.SetUseOffset(false);
            RebuildOptions result = options;
            return result;
        }
    }
}
