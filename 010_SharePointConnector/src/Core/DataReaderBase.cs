using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using EvdeFen.Sql;

namespace SharePointConnector
{
    /// <summary>
    /// Reads an IResultSet of the core connection as a DbDataReader; RESTDataReader is its public
    /// face. Values come as the result set holds them and are converted by each typed getter.
    /// </summary>
    public abstract class DataReaderBase : DbDataReader
    {
        internal EventHandler closedHandler;
        private readonly IResultSet results;
        private readonly string schemaTableName;
        private readonly int behavior;
        private readonly ColumnInfo[] columns;
        private readonly List<SQLWarning> warnings = new List<SQLWarning>();
        private bool closed;
        private bool? hasRows;
        private bool buffered;

        internal DataReaderBase(IResultSet results, string schemaTableName, int behavior)
        {
            this.results = results;
            this.schemaTableName = schemaTableName;
            this.behavior = behavior;
            this.columns = results.GetMetadata() ?? new ColumnInfo[0];
        }

        protected int GetDepth() { return 0; }
        protected int GetFieldCount() { return columns.Length; }
        protected bool GetIsClosed() { return closed; }
        protected int GetRecordsAffected() { return results.GetRowsAffected(); }

        /// <summary>
        /// True when the result has a row; the first row is read ahead and kept for Read.
        /// </summary>
        protected bool GetHasRows()
        {
            if (hasRows == null)
            {
                hasRows = results.Next();
                buffered = true;
            }
            return hasRows.Value;
        }

        public override bool Read()
        {
            if (closed)
            {
                throw new InvalidOperationException("The data reader is closed.");
            }
            if (buffered)
            {
                buffered = false;
                return hasRows.Value;
            }
            bool more = results.Next();
            if (hasRows == null)
            {
                hasRows = more;
            }
            return more;
        }

        public override bool NextResult()
        {
            return false;
        }

        public override void Close()
        {
            if (!closed)
            {
                closed = true;
                results.Close();
                if (closedHandler != null)
                {
                    closedHandler(this, EventArgs.Empty);
                }
            }
        }

        public override DataTable GetSchemaTable()
        {
            DataTable table = new DataTable("SchemaTable");
            table.Columns.Add("ColumnName");
            table.Columns.Add("ColumnOrdinal", typeof(int));
            table.Columns.Add("ColumnSize", typeof(int));
            table.Columns.Add("DataType", typeof(Type));
            table.Columns.Add("IsKey", typeof(bool));
            table.Columns.Add("IsReadOnly", typeof(bool));
            table.Columns.Add("AllowDBNull", typeof(bool));
            table.Columns.Add("BaseTableName");
            table.Columns.Add("BaseColumnName");
            for (int i = 0; i < columns.Length; i++)
            {
                ColumnInfo column = columns[i];
                table.Rows.Add(GetName(i), i, column.GetColumnSize(), GetFieldType(i), column.GetIsKey(), column.GetIsReadonly(),
                    true, column.GetTableName() ?? schemaTableName, column.GetColumnName());
            }
            return table;
        }

        public override string GetName(int ordinal)
        {
            ColumnInfo column = columns[ordinal];
            return string.IsNullOrEmpty(column.GetColumnAlias()) ? column.GetColumnName() : column.GetColumnAlias();
        }

        public override int GetOrdinal(string name)
        {
            for (int i = 0; i < columns.Length; i++)
            {
                if (string.Equals(GetName(i), name, StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }
            throw new IndexOutOfRangeException("No column is named " + name + ".");
        }

        public override object GetValue(int ordinal)
        {
            object value = results.GetValue(ordinal, columns[ordinal].GetDataType());
            if (value == null)
            {
                return DBNull.Value;
            }
            Type type = GetFieldType(ordinal);
            if (value is string && type != typeof(string))
            {
                // An empty text in a typed column holds no value.
                if (((string)value).Length == 0)
                {
                    return DBNull.Value;
                }
                return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            }
            return value;
        }

        public override int GetValues(object[] values)
        {
            int count = Math.Min(values.Length, columns.Length);
            for (int i = 0; i < count; i++)
            {
                values[i] = GetValue(i);
            }
            return count;
        }

        public override bool IsDBNull(int ordinal)
        {
            return GetValue(ordinal) == DBNull.Value;
        }

        public override Type GetFieldType(int ordinal)
        {
            switch ((DbType)columns[ordinal].GetDataType())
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
            return columns[ordinal].GetDataTypeName();
        }

        public override bool GetBoolean(int ordinal) { return Convert.ToBoolean(GetValue(ordinal), CultureInfo.InvariantCulture); }
        public override byte GetByte(int ordinal) { return Convert.ToByte(GetValue(ordinal), CultureInfo.InvariantCulture); }
        public override char GetChar(int ordinal) { return Convert.ToChar(GetValue(ordinal), CultureInfo.InvariantCulture); }
        public override DateTime GetDateTime(int ordinal) { return Convert.ToDateTime(GetValue(ordinal), CultureInfo.InvariantCulture); }
        public override decimal GetDecimal(int ordinal) { return Convert.ToDecimal(GetValue(ordinal), CultureInfo.InvariantCulture); }
        public override double GetDouble(int ordinal) { return Convert.ToDouble(GetValue(ordinal), CultureInfo.InvariantCulture); }
        public override float GetFloat(int ordinal) { return Convert.ToSingle(GetValue(ordinal), CultureInfo.InvariantCulture); }
        public override Guid GetGuid(int ordinal) { return new Guid(Convert.ToString(GetValue(ordinal), CultureInfo.InvariantCulture)); }
        public override short GetInt16(int ordinal) { return Convert.ToInt16(GetValue(ordinal), CultureInfo.InvariantCulture); }
        public override int GetInt32(int ordinal) { return Convert.ToInt32(GetValue(ordinal), CultureInfo.InvariantCulture); }
        public override long GetInt64(int ordinal) { return Convert.ToInt64(GetValue(ordinal), CultureInfo.InvariantCulture); }
        public override string GetString(int ordinal) { return Convert.ToString(GetValue(ordinal), CultureInfo.InvariantCulture); }

        protected ushort ReadUInt16(int ordinal) { return Convert.ToUInt16(GetValue(ordinal), CultureInfo.InvariantCulture); }
        protected uint ReadUInt32(int ordinal) { return Convert.ToUInt32(GetValue(ordinal), CultureInfo.InvariantCulture); }
        protected ulong ReadUInt64(int ordinal) { return Convert.ToUInt64(GetValue(ordinal), CultureInfo.InvariantCulture); }
        protected TimeSpan ReadTimeSpan(int ordinal) { return TimeSpan.Parse(GetString(ordinal), CultureInfo.InvariantCulture); }

        internal BigDecimalValue bigDecimal(int ordinal)
        {
            return new BigDecimalValue(GetDecimal(ordinal));
        }

        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length)
        {
            object value = GetValue(ordinal);
            byte[] bytes = value as byte[] ?? Convert.FromBase64String(Convert.ToString(value, CultureInfo.InvariantCulture));
            return Copy(bytes, dataOffset, buffer, bufferOffset, length);
        }

        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length)
        {
            return Copy(GetString(ordinal).ToCharArray(), dataOffset, buffer, bufferOffset, length);
        }

        private static long Copy<T>(T[] source, long dataOffset, T[] buffer, int bufferOffset, int length)
        {
            if (buffer == null)
            {
                return source.Length;
            }
            int count = (int)Math.Max(0, Math.Min(length, source.Length - dataOffset));
            Array.Copy(source, dataOffset, buffer, bufferOffset, count);
            return count;
        }

        public virtual List<SQLWarning> GetWarnings()
        {
            return new List<SQLWarning>(warnings);
        }

        public virtual void ClearWarnings()
        {
            warnings.Clear();
        }

        public override IEnumerator GetEnumerator()
        {
            return new DbEnumerator(this);
        }
    }
}
