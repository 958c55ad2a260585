using System;
using EvdeFen.Sql;

namespace bj210Q {
    /// <summary>One side of a comparison: x the column, F the value, eV the IN list.</summary>
    class ComparisonSide {
        public ColumnInfo x;
        public string F;
        private readonly FMq<string> values = new FMq<string>();
        public string Ad() { return x != null ? x.GetColumnName() : F; }
        public FMq<string> eV() { return values; }
        public ColumnInfo eo() { return x; }
    }
}
