using System.Data;

namespace ProviderMetadata
{
    /// <summary>
    /// The SQL names of the engine's type codes (DbType values).
    /// </summary>
    internal static class SqlTypeMapper
    {
        /// <summary>The foreign keys of a column that references nothing.</summary>
        internal static readonly EvdeFen.Sql.ForeignKeyInfo[] o = new EvdeFen.Sql.ForeignKeyInfo[0];

        /// <summary>
        /// The pseudo columns that the PseudoColumns property lists for the table: entries
        /// "table=column" separated by commas or semicolons, where * stands for every table or
        /// every column.
        /// </summary>
        internal static ExpressionList<MetaEntry> ParsePseudoColumns(string value, string table)
        {
            ExpressionList<MetaEntry> entries = new ExpressionList<MetaEntry>();
            if (StringUtil.BH(value))
                return entries;
            foreach (string part in value.Split(',', ';'))
            {
                int equals = part.IndexOf('=');
                if (equals < 0)
                    continue;
                string tableName = part.Substring(0, equals).Trim();
                if (tableName != "*" && !StringUtil.EX(tableName, table))
                    continue;
                MetaEntry entry = new MetaEntry();
                entry.Name = part.Substring(equals + 1).Trim();
                entries.Add(entry);
            }
            return entries;
        }

        /// <summary>True when one of the entries names the column (ignoring case).</summary>
        internal static bool ContainsColumn(ExpressionList<MetaEntry> entries, string column)
        {
            foreach (MetaEntry entry in entries)
                if (entry.Name == "*" || StringUtil.EX(entry.Name, column))
                    return true;
            return false;
        }

        /// <summary>
        /// The name of the key a reference points at: the referenced table's primary key index.
        /// </summary>
        internal static string S(string catalog, string schema, string table, string column)
        {
            return DataHelper.FormatIndexName(catalog, schema, table, "PRIMARYKEY");
        }

        /// <summary>
        /// The name of a foreign key that the reference does not name: FK_, the column's table and
        /// column, then the referenced table and column.
        /// </summary>
        internal static string t(EvdeFen.Sql.ColumnInfo column, string catalog, string schema, string table, string refColumn)
        {
            return ("FK_" + column.GetTableName() + "_" + column.GetColumnName() + "_" + table + "_" + refColumn).ToUpper();
        }

        internal static string D(int dataType)
        {
            switch ((DbType)dataType)
            {
                case DbType.Binary: return "VARBINARY";
                case DbType.Byte:
                case DbType.SByte: return "TINYINT";
                case DbType.Boolean: return "BOOL";
                case DbType.Date: return "DATE";
                case DbType.DateTime: return "DATETIME";
                case DbType.Decimal: return "DECIMAL";
                case DbType.Double: return "DOUBLE";
                case DbType.Int16:
                case DbType.UInt16: return "SMALLINT";
                case DbType.Int32:
                case DbType.UInt32: return "INT";
                case DbType.Int64:
                case DbType.UInt64: return "BIGINT";
                case DbType.Single: return "FLOAT";
                case DbType.Time: return "TIME";
                default: return "VARCHAR";
            }
        }

        /// <summary>The engine's type code of a SQL type name.</summary>
        internal static int a(string typeName)
        {
            return RealDbDataAccess.MapTypeNameToCode(typeName);
        }
    }
}
