using System.Data;

namespace ProviderMetadata
{
    /// <summary>
    /// The SQL names of the engine's type codes (DbType values).
    /// </summary>
    internal static class SqlTypeMapper
    {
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
    }
}
