using System;
using System.Globalization;

namespace EvdeFen.Sql
{
    /// <summary>
    /// A typed constant of the tree. Data types are System.Data.DbType numbers (11 Int32,
    /// 16 String...), matching what the parameters and column records carry.
    /// </summary>
    public class SqlValue : ISqlCloneable
    {
        public static readonly SourceDataTimeFormats DEFAULTDATETIMEFORMATS = new SourceDataTimeFormats();

        /// <summary>
        /// One instance serves every caller; the fields are readonly and Clone returns the object
        /// itself.
        /// </summary>
        private static readonly SqlValue NULL_VALUE = new SqlValue(SqlValueType.NULL, null);

        private readonly SqlValueType valueType;
        private readonly int dataType;
        private readonly object value;
        private readonly SourceDataTimeFormats formats;

        public SqlValue(SqlValueType valueType, object value)
        {
            // Only a null reference turns the type into NULL, unless UNKNOWN was asked for. DBNull
            // keeps the given type and gets data type Object. Example: (INT, null) gives type NULL
            // and data type String (16).
            this.valueType = value == null && valueType != SqlValueType.UNKNOWN ? SqlValueType.NULL : valueType;
            this.value = value;
            // A non-string value's CLR type decides the data type; the value type decides it only
            // for null or text.
            this.dataType = DataTypeOf(this.valueType, value);
        }

        /// <summary>
        /// This is the only constructor that keeps date formats. The value type follows the given
        /// DbType number, not the CLR type of value: (11, "abc") is NUMBER.
        /// </summary>
        public SqlValue(int dataType, object value, SourceDataTimeFormats formats)
        {
            this.dataType = dataType;
            this.value = value;
            this.formats = formats;
            this.valueType = ValueTypeOf(dataType, value);
        }

        /// <summary>
        /// The value type comes from the CLR type. 5 gives NUMBER and data type Int32 (11), a
        /// string gives STRING, and DBNull gives NULL.
        /// </summary>
        public SqlValue(object value) : this(ValueTypeOf(-1, value), value)
        {
        }

        public static SqlValue GetNullValueInstance()
        {
            return NULL_VALUE;
        }

        public SqlValueType GetValueType()
        {
            return valueType;
        }

        public int GetDataType()
        {
            return dataType;
        }

        public object GetOriginalValue()
        {
            return value;
        }

        public bool IsNull()
        {
            // DBNull counts as NULL here even where the value type says otherwise.
            return value == null || value is DBNull;
        }

        public string GetValueAsString()
        {
            if (IsNull())
            {
                return null;
            }
            if (value is DateTime)
            {
                DateTime dt = (DateTime)value;
                string format = formats != null ? formats.GetDateTimeFormat() : null;
                // FFFFFFF drops trailing zeros, and TrimEnd removes a dot left with no digits.
                // Half a second ends in :05.5 and a whole second in :05.
                return dt.ToString(format ?? "yyyy-MM-dd HH:mm:ss.FFFFFFF", CultureInfo.InvariantCulture).TrimEnd('.');
            }
            if (value is byte[])
            {
                // Binary values compare and hash by this Base64 text.
                return Convert.ToBase64String((byte[])value);
            }
            IFormattable formattable = value as IFormattable;
            // Invariant culture writes 1.5 as 1.5 on every machine, never 1,5.
            return formattable != null ? formattable.ToString(null, CultureInfo.InvariantCulture) : value.ToString();
        }

        public string GetValueAsString(string nullValue)
        {
            return IsNull() ? nullValue : GetValueAsString();
        }

        /// <summary>
        /// The value as text, numbers written in the culture given (dates and other values as
        /// GetValueAsString writes them); nullValue when the value is NULL.
        /// </summary>
        public string GetValueAsString(string nullValue, CultureInfo culture)
        {
            if (IsNull())
            {
                return nullValue;
            }
            IFormattable formattable = value as IFormattable;
            // Dates keep the fixed invariant form; only numbers and other formattable values take
            // the culture.
            if (formattable != null && !(value is DateTime) && !(value is DateTimeOffset))
            {
                return formattable.ToString(null, culture ?? CultureInfo.InvariantCulture);
            }
            return GetValueAsString();
        }

        /// <summary>
        /// The value as an ISO 8601 date and time (yyyy-MM-ddTHH:mm:ss, with fractions when
        /// there are some). local writes it as this machine's time; else it is written as UTC
        /// and marked Z (a time without a zone counts as UTC). Text that is no date is returned
        /// as it is; nullValue when the value is NULL.
        /// </summary>
        public string GetDateTimeValueAsString(string nullValue, bool local)
        {
            if (IsNull())
            {
                return nullValue;
            }
            DateTime dt;
            if (value is DateTimeOffset)
            {
                dt = ((DateTimeOffset)value).UtcDateTime;
            }
            else if (value is DateTime)
            {
                dt = (DateTime)value;
            }
            else if (!DateTime.TryParse(GetValueAsString(), CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out dt))
            {
                return GetValueAsString();
            }
            if (local)
            {
                // An Unspecified time counts as UTC before conversion.
                dt = dt.Kind == DateTimeKind.Local ? dt : DateTime.SpecifyKind(dt, DateTimeKind.Utc).ToLocalTime();
                return dt.ToString("yyyy-MM-dd'T'HH:mm:ss.FFFFFFF", CultureInfo.InvariantCulture).TrimEnd('.');
            }
            // Utc and Unspecified times are written unchanged and marked Z.
            dt = dt.Kind == DateTimeKind.Local ? dt.ToUniversalTime() : dt;
            return dt.ToString("yyyy-MM-dd'T'HH:mm:ss.FFFFFFF", CultureInfo.InvariantCulture).TrimEnd('.') + "Z";
        }

        public bool GetValueAsBool()
        {
            if (IsNull())
            {
                return false;
            }
            if (value is bool)
            {
                return (bool)value;
            }
            string text = GetValueAsString().Trim();
            double number;
            // A number is true when non-zero: 0.0 is false, while 2 and -1 are true. Other text is
            // true only for true or yes, in any case, so on is false.
            if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            {
                return number != 0;
            }
            return string.Equals(text, "true", StringComparison.OrdinalIgnoreCase) || string.Equals(text, "yes", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The value as a boolean; defaultValue when the value is NULL.
        /// </summary>
        public bool GetValueAsBool(bool defaultValue)
        {
            return IsNull() ? defaultValue : GetValueAsBool();
        }

        public int GetValueAsInt()
        {
            if (IsNull())
            {
                return 0;
            }
            // Non-string values convert directly. A double rounds to even (2.5 gives 2),
            // out-of-range values throw OverflowException, and a DateTime throws
            // InvalidCastException.
            if (value is IConvertible && !(value is string))
            {
                return Convert.ToInt32(value, CultureInfo.InvariantCulture);
            }
            // Text is read as a decimal and truncated: 2.7 gives 2 and 1e3 gives 1000. Text that
            // is no number throws FormatException.
            return (int)decimal.Parse(GetValueAsString(), NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        public long GetValueAsLong()
        {
            if (IsNull())
            {
                return 0;
            }
            if (value is IConvertible && !(value is string))
            {
                return Convert.ToInt64(value, CultureInfo.InvariantCulture);
            }
            // Same rules as GetValueAsInt, with the long range.
            return (long)decimal.Parse(GetValueAsString(), NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        public double GetValueAsDouble()
        {
            if (IsNull())
            {
                return 0;
            }
            if (value is IConvertible && !(value is string))
            {
                return Convert.ToDouble(value, CultureInfo.InvariantCulture);
            }
            return double.Parse(GetValueAsString(), NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        public DateTime GetValueAsDate()
        {
            if (value is DateTime)
            {
                return (DateTime)value;
            }
            string text = GetValueAsString();
            // Patterns are tried in the order date-time, date, time, and a missing pattern is
            // skipped; the first exact match wins. Without a match the invariant general parse
            // decides and throws FormatException on failure.
            string[] patterns = formats == null ? null : new[] { formats.GetDateTimeFormat(), formats.GetDateFormat(), formats.GetTimeFormat() };
            if (patterns != null)
            {
                foreach (string pattern in patterns)
                {
                    DateTime parsed;
                    if (pattern != null && DateTime.TryParseExact(text, pattern, CultureInfo.InvariantCulture, DateTimeStyles.None, out parsed))
                    {
                        return parsed;
                    }
                }
            }
            return DateTime.Parse(text, CultureInfo.InvariantCulture);
        }

        public object Clone()
        {
            // Values are immutable here, so the clone is the object itself.
            return this;
        }

        public override bool Equals(object obj)
        {
            SqlValue other = obj as SqlValue;
            if (other == null)
            {
                return false;
            }
            if (IsNull() || other.IsNull())
            {
                // NULL equals only NULL.
                return IsNull() && other.IsNull();
            }
            // Equality is by text, not data type: Int32 5, Int64 5 and the string 5 are equal,
            // while decimals 1.0 and 1.00 are not. GetHashCode uses the same text, so the two stay
            // in step.
            return string.Equals(GetValueAsString(), other.GetValueAsString(), StringComparison.Ordinal);
        }

        public override int GetHashCode()
        {
            return IsNull() ? 0 : GetValueAsString().GetHashCode();
        }

        public override string ToString()
        {
            return GetValueAsString();
        }

        private static int DataTypeOf(SqlValueType valueType, object value)
        {
            if (value != null && !(value is string))
            {
                return (int)TypeOf(value);
            }
            switch (valueType)
            {
                case SqlValueType.BOOLEAN: return (int)System.Data.DbType.Boolean;
                // Numeric text that fits a long is Int64 and anything else is Decimal. 42 gives
                // Int64 (12); 4.2 or a 20-digit number gives Decimal (7).
                case SqlValueType.NUMBER: return IsInteger(value as string) ? (int)System.Data.DbType.Int64 : (int)System.Data.DbType.Decimal;
                case SqlValueType.INT: return (int)System.Data.DbType.Int32;
                case SqlValueType.DATETIME: return (int)System.Data.DbType.DateTime;
                case SqlValueType.BINARY: return (int)System.Data.DbType.Binary;
                default: return (int)System.Data.DbType.String;
            }
        }

        private static bool IsInteger(string text)
        {
            long ignored;
            return text != null && long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out ignored);
        }

        private static System.Data.DbType TypeOf(object value)
        {
            switch (Type.GetTypeCode(value.GetType()))
            {
                case TypeCode.Boolean: return System.Data.DbType.Boolean;
                case TypeCode.Byte: return System.Data.DbType.Byte;
                case TypeCode.SByte: return System.Data.DbType.SByte;
                case TypeCode.Int16: return System.Data.DbType.Int16;
                case TypeCode.Int32: return System.Data.DbType.Int32;
                case TypeCode.Int64: return System.Data.DbType.Int64;
                case TypeCode.UInt16: return System.Data.DbType.UInt16;
                case TypeCode.UInt32: return System.Data.DbType.UInt32;
                case TypeCode.UInt64: return System.Data.DbType.UInt64;
                case TypeCode.Single: return System.Data.DbType.Single;
                case TypeCode.Double: return System.Data.DbType.Double;
                case TypeCode.Decimal: return System.Data.DbType.Decimal;
                case TypeCode.DateTime: return System.Data.DbType.DateTime;
                case TypeCode.String: return System.Data.DbType.String;
            }
            // byte[], Guid and TimeSpan have TypeCode Object, so they are told apart after the
            // switch. Char and DBNull end as Object.
            if (value is byte[]) return System.Data.DbType.Binary;
            if (value is Guid) return System.Data.DbType.Guid;
            if (value is TimeSpan) return System.Data.DbType.Time;
            return System.Data.DbType.Object;
        }

        private static SqlValueType ValueTypeOf(int dataType, object value)
        {
            if (value == null || value is DBNull)
            {
                return SqlValueType.NULL;
            }
            // A negative data type means the type is taken from the CLR type of the value.
            System.Data.DbType type = dataType >= 0 ? (System.Data.DbType)dataType : TypeOf(value);
            switch (type)
            {
                case System.Data.DbType.Boolean: return SqlValueType.BOOLEAN;
                case System.Data.DbType.Byte:
                case System.Data.DbType.SByte:
                case System.Data.DbType.Int16:
                case System.Data.DbType.Int32:
                case System.Data.DbType.Int64:
                case System.Data.DbType.UInt16:
                case System.Data.DbType.UInt32:
                case System.Data.DbType.UInt64:
                case System.Data.DbType.Single:
                case System.Data.DbType.Double:
                case System.Data.DbType.Decimal:
                case System.Data.DbType.Currency:
                case System.Data.DbType.VarNumeric: return SqlValueType.NUMBER;
                case System.Data.DbType.Date:
                case System.Data.DbType.DateTime:
                case System.Data.DbType.DateTime2:
                case System.Data.DbType.DateTimeOffset:
                case System.Data.DbType.Time: return SqlValueType.DATETIME;
                case System.Data.DbType.Binary: return SqlValueType.BINARY;
                // String, AnsiString, Guid, Object and every other DbType not listed above end as
                // STRING.
                default: return SqlValueType.STRING;
            }
        }
    }
}
