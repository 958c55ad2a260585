using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace SalesforceConnector
{
    /// <summary>
    /// An in-memory table (a temporary table filled by INSERT INTO Name#TEMP): its rows, read
    /// forward with a cursor (mm() or Read() moves, Ku(i) or GetString(i) reads a column).
    /// </summary>
    internal class SalesforceTable
    {
        private readonly string name;
        private readonly List<string> columns = new List<string>();
        private readonly List<DataRow2> rows = new List<DataRow2>();
        private int cursor = -1;

        public SalesforceTable(string name)
        {
            this.name = name;
        }

        public string GetName() { return name; }

        public void SetColumns(ColumnInfo[] infos)
        {
            columns.Clear();
            foreach (ColumnInfo info in infos) columns.Add(info.GetColumnName());
        }

        public void AddRow(DataRow2 row)
        {
            foreach (string column in row.ListNames())
            {
                if (Ke(column) < 0) columns.Add(column);
            }
            DataRow2 copy = new DataRow2();
            copy.CopyFrom(row);
            rows.Add(copy);
        }

        public DataRow2[] Rows() { return rows.ToArray(); }

        /// <summary>The number of rows.</summary>
        public int mB() { return rows.Count; }

        /// <summary>Moves to the next row; false after the last.</summary>
        public bool mm()
        {
            cursor++;
            return cursor < rows.Count;
        }

        public bool Read() { return mm(); }

        /// <summary>The position of the column, or -1.</summary>
        public int Ke(string column)
        {
            for (int i = 0; i < columns.Count; i++)
            {
                if (string.Equals(columns[i], column, StringComparison.OrdinalIgnoreCase)) return i;
            }
            return -1;
        }

        public int GetColumnIndex(string column) { return Ke(column); }

        /// <summary>The value of the column in the current row.</summary>
        public string Ku(int index)
        {
            return index < 0 || index >= columns.Count ? null : rows[cursor].GetValue(columns[index]);
        }

        public string GetString(int index) { return Ku(index); }

        public bool IsNotNull(int index) { return Ku(index) != null; }
    }
}
