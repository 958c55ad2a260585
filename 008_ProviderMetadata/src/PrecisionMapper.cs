using System.Data;

namespace ProviderMetadata
{
    /// <summary>
    /// Precision and type names of the engine's type codes (DbType values).
    /// </summary>
    internal static class PrecisionMapper
    {
        /// <summary>
        /// The precision of a type: the digits of a number type, the size for the others.
        /// </summary>
        internal static int R(int dataType, int columnSize)
        {
            switch ((DbType)dataType)
            {
                case DbType.Boolean: return 1;
                case DbType.Byte:
                case DbType.SByte: return 3;
                case DbType.Int16:
                case DbType.UInt16: return 5;
                case DbType.Int32:
                case DbType.UInt32: return 10;
                case DbType.Int64: return 19;
                case DbType.UInt64: return 20;
                case DbType.Single: return 7;
                case DbType.Double: return 15;
                default: return columnSize;
            }
        }

        internal static int GetPrecision(int dataType, int columnSize)
        {
            return R(dataType, columnSize);
        }

        /// <summary>
        /// The type name of a column: the name the source gives (DataTypeName), else the SQL name
        /// of its type code. The options (0: the name alone) add nothing here.
        /// </summary>
        internal static string GetExtendedTypeName(EvdeFen.Sql.ColumnInfo column, int options)
        {
            string name = column.GetExtraInfo("DataTypeName");
            return StringUtil.BH(name) ? SqlTypeMapper.D(column.GetDataType()) : name;
        }
    }
}
