using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// The columns of a table by position.
    /// </summary>
    internal sealed class TableSchema
    {
        private readonly ColumnInfo[] columns;

        public TableSchema(ColumnInfo[] columns)
        {
            // Null gives an empty schema, so the count is 0.
            this.columns = columns ?? new ColumnInfo[0];
        }

        public int GetColumnCount()
        {
            return columns.Length;
        }

        public ColumnInfo GetColumn(int index)
        {
            // index must be from 0 to GetColumnCount() - 1.
            return columns[index];
        }
    }
}
