using System;
using System.Data;

namespace SharePointDataProvider
{
    /// <summary>
    /// Maps the data types of columns (DbType numbers) and of the source (Edm.* names, and the
    /// scripts' type names: datetime, long, boolean...).
    /// </summary>
    internal static class TypeMapper
    {
        /// <summary>The DbType number of a source type (Edm.String, Edm.Int32, Edm.Boolean..., or a script's datetime, long, boolean...).</summary>
        public static int s(string sourceType)
        {
            switch ((sourceType ?? "").ToLowerInvariant())
            {
                case "edm.boolean": return (int)DbType.Boolean;
                case "edm.int": case "edm.int32": case "edm.int16": return (int)DbType.Int32;
                case "edm.int64": return (int)DbType.Int64;
                case "edm.double": case "edm.single": return (int)DbType.Double;
                case "edm.decimal": return (int)DbType.Decimal;
                case "edm.datetime": case "edm.datetimeoffset": return (int)DbType.DateTime;
                case "edm.guid": return (int)DbType.Guid;
                case "edm.binary": return (int)DbType.Binary;
            }
            return ConnectionInfo.DataTypeOf(sourceType);
        }

        /// <summary>The CLR type of a column's DbType number.</summary>
        public static Type GetClrType(int dataType)
        {
            switch ((DbType)dataType)
            {
                case DbType.Boolean: return typeof(bool);
                case DbType.Byte: return typeof(byte);
                case DbType.SByte: return typeof(sbyte);
                case DbType.Int16: return typeof(short);
                case DbType.UInt16: return typeof(ushort);
                case DbType.Int32: return typeof(int);
                case DbType.UInt32: return typeof(uint);
                case DbType.Int64: return typeof(long);
                case DbType.UInt64: return typeof(ulong);
                case DbType.Single: return typeof(float);
                case DbType.Double: return typeof(double);
                case DbType.Decimal: case DbType.Currency: case DbType.VarNumeric: return typeof(decimal);
                case DbType.Date: case DbType.DateTime: case DbType.DateTime2: return typeof(DateTime);
                case DbType.Time: return typeof(TimeSpan);
                case DbType.Guid: return typeof(Guid);
                case DbType.Binary: return typeof(byte[]);
            }
            return typeof(string);
        }
    }
}
