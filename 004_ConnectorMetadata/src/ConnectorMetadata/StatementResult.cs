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
        public int RecordsAffected = -1;

        /// <summary>The rows as a table of text columns.</summary>
        public DataTable ToDataTable()
        {
            DataTable table = new DataTable("Result");
            foreach (string name in Columns)
            {
                string unique = name;
                for (int n = 1; table.Columns.Contains(unique); n++) unique = name + n;
                table.Columns.Add(unique, typeof(string));
            }
            foreach (object[] row in Rows) table.Rows.Add(row);
            return table;
        }
    }
}
