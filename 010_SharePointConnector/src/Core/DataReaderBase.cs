using System;
using System.Data;
using System.Globalization;
using EvdeFen.Sql;

namespace SharePointConnector
{
    /// <summary>
    /// Base of RESTDataReader: the shared forward reader over the core connection's IResultSet, with
    /// this part's field types. Values come as the result set holds them; text in a typed column is
    /// converted to the column's type.
    /// </summary>
    public abstract class DataReaderBase : EvdeFen.Ado.DataReaderBase
    {
        internal DataReaderBase(IResultSet results, string schemaTableName, int behavior)
            : base(results, schemaTableName, behavior)
        {
        }

        public override bool Read()
        {
            // Reading after close throws rather than returning false.
            if (IsClosed)
            {
                throw new InvalidOperationException("The data reader is closed.");
            }
            return base.Read();
        }

        public override object GetValue(int ordinal)
        {
            object value = base.GetValue(ordinal);
            Type type = GetFieldType(ordinal);
            if (value is string && type != typeof(string))
            {
                // An empty text in a typed column holds no value.
                if (((string)value).Length == 0)
                {
                    return DBNull.Value;
                }
                // Uses invariant culture, so "1.5" is read with a dot whatever the thread culture.
                // Text that does not convert throws.
                return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            }
            return value;
        }

        public override Type GetFieldType(int ordinal)
        {
            // Date and DateTime both map to DateTime. Every other type, binary included, is read
            // as a string.
            switch ((DbType)Columns[ordinal].GetDataType())
            {
                case DbType.Int32: return typeof(int);
                case DbType.Int64: return typeof(long);
                case DbType.Int16: return typeof(short);
                case DbType.Double: return typeof(double);
                case DbType.Single: return typeof(float);
                case DbType.Decimal: return typeof(decimal);
                case DbType.Boolean: return typeof(bool);
                case DbType.Date:
                case DbType.DateTime: return typeof(DateTime);
                default: return typeof(string);
            }
        }

        public override string GetDataTypeName(int ordinal)
        {
            return Columns[ordinal].GetDataTypeName();
        }

        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length)
        {
            object value = GetValue(ordinal);
            // A non-binary value is read as base64 text: 4 characters give 3 bytes. DBNull gives
            // empty text and so 0 bytes.
            byte[] bytes = value as byte[] ?? Convert.FromBase64String(Convert.ToString(value, CultureInfo.InvariantCulture));
            if (buffer == null)
            {
                // A null buffer asks only for the total length.
                return bytes.Length;
            }
            // Copies at most what remains from dataOffset. For example, 10 bytes with offset 8 and
            // length 5 copy 2; an offset at the end copies 0.
            int count = (int)Math.Max(0, Math.Min(length, bytes.Length - dataOffset));
            Array.Copy(bytes, dataOffset, buffer, bufferOffset, count);
            return count;
        }

        protected ushort ReadUInt16(int ordinal) { return GetUInt16Value(ordinal); }
        protected uint ReadUInt32(int ordinal) { return GetUInt32Value(ordinal); }
        protected ulong ReadUInt64(int ordinal) { return GetUInt64Value(ordinal); }
        /// <summary>
        /// Invariant text such as "01:30:00" gives one and a half hours.
        /// </summary>
        protected TimeSpan ReadTimeSpan(int ordinal) { return TimeSpan.Parse(GetString(ordinal), CultureInfo.InvariantCulture); }

        internal BigDecimalValue bigDecimal(int ordinal)
        {
            return new BigDecimalValue(GetDecimal(ordinal));
        }
    }
}
