using System;
using System.Linq;
using EvdeFen.Sql;

namespace bj210Q {
    /// <summary>A table's columns.</summary>
    class TableColumns {
        private readonly ColumnInfo[] columns;
        public TableColumns() : this(new ColumnInfo[0]) { }
        public TableColumns(ColumnInfo[] columns) { this.columns = columns; }
        public ColumnInfo[] f() { return columns; }
        /// <summary>The column of that name; a name the table lacks is refused.</summary>
        public ColumnInfo U(string name) { return Find(name) ?? throw new Eq("500", "The column '" + name + "' does not exist."); }
        /// <summary>The column of that name, or null.</summary>
        public ColumnInfo Find(string name) { return columns.FirstOrDefault(c => string.Equals(c.GetColumnName(), name, StringComparison.OrdinalIgnoreCase)); }
    }
}
