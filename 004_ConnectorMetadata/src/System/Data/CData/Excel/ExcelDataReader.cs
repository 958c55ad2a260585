using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;
using System.Data;
using System.Data.Common;

namespace System.Data.CData.Excel
{
    /// <summary>
    /// The rows of an Excel command, with the number of rows a change statement affected.
    /// </summary>
    public sealed class ExcelDataReader : DbDataReader
    {
        /// <summary>
        /// Every member reads through this one reader over the table given at construction, so rows
        /// go forward once and cannot be re-read.
        /// </summary>
        private readonly DataTableReader rows;
        private readonly int recordsAffected;

        /// <summary>
        /// recordsAffected is reported as passed in; the table supplies only the rows.
        /// </summary>
        internal ExcelDataReader(DataTable table, int recordsAffected)
        {
            rows = table.CreateDataReader();
            this.recordsAffected = recordsAffected;
        }

        public override int RecordsAffected { get { return recordsAffected; } }

        public override int FieldCount { get { return rows.FieldCount; } }

        public override bool HasRows { get { return rows.HasRows; } }

        public override bool IsClosed { get { return rows.IsClosed; } }

        /// <summary>
        /// Readers are never nested, so depth is always 0.
        /// </summary>
        public override int Depth { get { return 0; } }

        public override object this[int ordinal] { get { return rows[ordinal]; } }

        public override object this[string name] { get { return rows[name]; } }

        public override bool Read() { return rows.Read(); }

        /// <summary>
        /// There is only one result set, the one table, so this always returns false and the reader
        /// stays on it.
        /// </summary>
        public override bool NextResult() { return false; }

        /// <summary>
        /// Closing the inner reader is what IsClosed reports afterwards.
        /// </summary>
        public override void Close() { rows.Close(); }

        public override DataTable GetSchemaTable() { return rows.GetSchemaTable(); }

        public override string GetName(int ordinal) { return rows.GetName(ordinal); }

        public override int GetOrdinal(string name) { return rows.GetOrdinal(name); }

        public override string GetDataTypeName(int ordinal) { return rows.GetDataTypeName(ordinal); }

        public override Type GetFieldType(int ordinal) { return rows.GetFieldType(ordinal); }

        public override object GetValue(int ordinal) { return rows.GetValue(ordinal); }

        public override int GetValues(object[] values) { return rows.GetValues(values); }

        public override bool IsDBNull(int ordinal) { return rows.IsDBNull(ordinal); }

        public override bool GetBoolean(int ordinal) { return rows.GetBoolean(ordinal); }

        public override byte GetByte(int ordinal) { return rows.GetByte(ordinal); }

        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) { return rows.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length); }

        public override char GetChar(int ordinal) { return rows.GetChar(ordinal); }

        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) { return rows.GetChars(ordinal, dataOffset, buffer, bufferOffset, length); }

        public override DateTime GetDateTime(int ordinal) { return rows.GetDateTime(ordinal); }

        public override decimal GetDecimal(int ordinal) { return rows.GetDecimal(ordinal); }

        public override double GetDouble(int ordinal) { return rows.GetDouble(ordinal); }

        public override float GetFloat(int ordinal) { return rows.GetFloat(ordinal); }

        public override Guid GetGuid(int ordinal) { return rows.GetGuid(ordinal); }

        public override short GetInt16(int ordinal) { return rows.GetInt16(ordinal); }

        public override int GetInt32(int ordinal) { return rows.GetInt32(ordinal); }

        public override long GetInt64(int ordinal) { return rows.GetInt64(ordinal); }

        public override string GetString(int ordinal) { return rows.GetString(ordinal); }

        /// <summary>
        /// The enumerator walks the inner reader itself, so it shares the cursor that Read
        /// advances.
        /// </summary>
        public override System.Collections.IEnumerator GetEnumerator() { return ((System.Collections.IEnumerable)rows).GetEnumerator(); }
    }
}
