using System;
using System.Collections.Generic;
using System.Linq;

namespace bj210Q {
    /// <summary>Rows read from a sub-query: Au moves on, uS finds a column, uY tells whether it has a value, um reads it, Count tells how many rows there are.</summary>
    class SubQueryRows {
        private readonly string[] columns; private readonly List<string[]> rows; private int current = -1;
        public SubQueryRows(string[] columns, List<string[]> rows) { this.columns = columns; this.rows = rows; }
        public bool Au() { current++; return current < rows.Count; }
        public int uS(string name) { return Array.FindIndex(columns, c => string.Equals(c, name, StringComparison.OrdinalIgnoreCase)); }
        public bool uY(int index) { return index >= 0 && index < columns.Length; }
        public string um(int index) { return rows[current][index]; }
        public int Count { get { return rows.Count; } }
    }
}
