using System;
using EvdeFen.Sql;

namespace bj210Q {
    /// <summary>A client-side comparison on a mirrored column.</summary>
    class ClientComparison {
        /// <summary>
        /// Holds the operands, operator and column as given, with no checks.
        /// </summary>
        public string Left; public string Right; public ComparisonType Operation; public ColumnInfo Column;
        public ClientComparison(string left, string right, ComparisonType operation, ColumnInfo column) { Left = left; Right = right; Operation = operation; Column = column; }
    }
}
