using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// What the part writers need of a sheet of a workbook being written: its number, whether it
    /// has comments, drawings, charts, tables and pivot tables, and the cells with comments.
    /// </summary>
    internal sealed class Worksheet
    {
        public int Number;
        public readonly List<Chart> Charts = new List<Chart>();
        public readonly List<int> Tables = new List<int>();
        public readonly ObjectList PivotTables = new ObjectList();
        private readonly HashSet<long> commentCells = new HashSet<long>();

        /// <summary>Marks a cell (row and column from 0) as holding a comment.</summary>
        public void MarkCommentCell(int row, int column)
        {
            commentCells.Add(CellReferenceHelper.PackKey(row, column));
        }

        /// <summary>The number of cells with comments.</summary>
        public int GetCommentCellCount() { return commentCells.Count; }

        /// <summary>Whether the sheet has a drawing part (it has charts).</summary>
        public bool HasDrawing() { return Charts.Count > 0; }

        public int GetChartCount() { return Charts.Count; }

        public Chart GetChart(int index) { return Charts[index]; }

        public int GetTableCount() { return Tables.Count; }

        public int GetTable(int index) { return Tables[index]; }

        public ObjectList GetPivotTables() { return PivotTables; }
    }
}
