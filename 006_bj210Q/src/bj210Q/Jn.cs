using System;
using System.Linq;
using EvdeFen.Sql;

namespace bj210Q {
    /// <summary>A table's columns.</summary>
    class Jn {
        private readonly ColumnInfo[] columns;
        public Jn() : this(new ColumnInfo[0]) { }
        public Jn(ColumnInfo[] columns) { this.columns = columns; }
        public ColumnInfo[] f() { return columns; }
        public ColumnInfo U(string name) { return columns.FirstOrDefault(c => string.Equals(c.GetColumnName(), name, StringComparison.OrdinalIgnoreCase)); }
    }
}
