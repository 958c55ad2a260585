using System;
using System.Data;
using System.Globalization;
using EvdeFen.Sql;

namespace SalesforceConnector
{
    /// <summary>
    /// Data type codes (System.Data.DbType numbers) and their schema type names, sizes and key
    /// names.
    /// </summary>
    internal static class TypeMapper
    {
        /// <summary>The schema type name of the code.</summary>
        public static string b(int dataType)
        {
            switch ((DbType)dataType)
            {
                case DbType.Boolean: return "bool";
                case DbType.Int16:
                case DbType.Int32: return "int";
                case DbType.Int64: return "long";
                case DbType.Decimal: return "decimal";
                case DbType.Double:
                case DbType.Single: return "double";
                case DbType.Date: return "date";
                case DbType.DateTime:
                case DbType.DateTimeOffset: return "datetime";
                case DbType.Time: return "time";
                case DbType.Binary: return "binary";
                default: return "string";
            }
        }

        /// <summary>The code of the schema type name.</summary>
        public static int j(string typeName)
        {
            switch ((typeName ?? "").ToLowerInvariant())
            {
                case "bool": case "boolean": return (int)DbType.Boolean;
                case "int": case "integer": return (int)DbType.Int32;
                case "long": return (int)DbType.Int64;
                case "decimal": case "currency": case "percent": return (int)DbType.Decimal;
                case "double": case "float": return (int)DbType.Double;
                case "date": return (int)DbType.Date;
                case "datetime": return (int)DbType.DateTime;
                case "time": return (int)DbType.Time;
                case "binary": case "base64": return (int)DbType.Binary;
                default: return (int)DbType.String;
            }
        }

        /// <summary>The .NET type of the values of a column of the code; text for any other (time, binary, the text types).</summary>
        public static Type FieldType(int dataType)
        {
            switch ((DbType)dataType)
            {
                case DbType.Boolean: return typeof(bool);
                case DbType.Int32: return typeof(int);
                case DbType.Int64: return typeof(long);
                case DbType.Decimal: return typeof(decimal);
                case DbType.Double: return typeof(double);
                case DbType.Date:
                case DbType.DateTime: return typeof(DateTime);
                default: return typeof(string);
            }
        }

        /// <summary>
        /// The service's text of a value as a value of the type (FieldType): numbers and dates read
        /// invariantly, dates as UTC; no text (a bulk result's empty field) is no value.
        /// </summary>
        public static object FieldValue(string value, Type type)
        {
            if (value.Length == 0 && type != typeof(string)) return DBNull.Value;
            if (type == typeof(DateTime)) return DateTime.Parse(value, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);
            if (type == typeof(decimal)) return decimal.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        public static bool IsNumeric(int dataType)
        {
            switch ((DbType)dataType)
            {
                case DbType.Int16: case DbType.Int32: case DbType.Int64: case DbType.Decimal: case DbType.Double: case DbType.Single: case DbType.Byte:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>The size, precision and scale a column of the type gets by default.</summary>
        public static int[] Q(IDataConnection connection, int dataType, string size, string precision, bool isKey)
        {
            switch ((DbType)dataType)
            {
                case DbType.Boolean: return new int[] { 1, 0, 0 };
                case DbType.Int32: return new int[] { 4, 10, 0 };
                case DbType.Int64: return new int[] { 8, 19, 0 };
                case DbType.Decimal: case DbType.Double: return new int[] { 16, 18, 2 };
                case DbType.Date: return new int[] { 10, 0, 0 };
                case DbType.DateTime: return new int[] { 23, 0, 0 };
                default: return new int[] { StringUtil.GetInteger(size, 255), 0, 0 };
            }
        }

        /// <summary>The name of the primary key of the table.</summary>
        public static string k(string catalog, string schema, string table, string column)
        {
            return "PK_" + table + "_" + column;
        }

        /// <summary>The name of the foreign key from the column to the table's column.</summary>
        public static string f(ColumnInfo fromColumn, string catalog, string schema, string table, string column)
        {
            return "FK_" + fromColumn.GetTableName() + "_" + fromColumn.GetColumnName() + "_" + table + "_" + column;
        }
    }
}
