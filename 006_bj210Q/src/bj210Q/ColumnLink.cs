using System;

namespace bj210Q {
    /// <summary>A link from a column to a parent table's column.</summary>
    class ColumnLink {
        public string Column; public string ParentTable; public string ParentColumn;
        public ColumnLink(string column, string parentTable, string parentColumn) { Column = column; ParentTable = parentTable; ParentColumn = parentColumn; }
    }
}
