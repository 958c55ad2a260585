using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;
using System.Data;

namespace ConnectorMetadata
{
    /// <summary>
    /// What a statement gives back: named columns with rows of values, and the rows it changed.
    /// </summary>
    internal sealed class StatementResult
    {
        public readonly List<string> Columns = new List<string>();
        public readonly List<object[]> Rows = new List<object[]>();
        /// <summary>The type of each column, as the part's column listing gives it; a column without one is text.</summary>
        public readonly List<Type> Types = new List<Type>();
        public int RecordsAffected = -1;

        /// <summary>The rows as a table, each column of its type.</summary>
        public DataTable ToDataTable()
        {
            DataTable table = new DataTable("Result");
            foreach (string name in Columns)
            {
                string unique = name;
                for (int n = 1; table.Columns.Contains(unique); n++) unique = name + n;
                table.Columns.Add(unique, table.Columns.Count < Types.Count ? Types[table.Columns.Count] : typeof(string));
            }
            foreach (object[] row in Rows)
            {
                object[] values = new object[row.Length];
                for (int i = 0; i < row.Length; i++)
                {
                    Type type = table.Columns[i].DataType;
                    values[i] = row[i] == null || (type != typeof(string) && "".Equals(row[i])) ? DBNull.Value
                        : Convert.ChangeType(row[i], type, System.Globalization.CultureInfo.InvariantCulture);
                }
                table.Rows.Add(values);
            }
            return table;
        }
    }
}
