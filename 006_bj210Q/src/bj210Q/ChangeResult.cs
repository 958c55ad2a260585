using System;

namespace bj210Q {
    /// <summary>The affected-row count and rows of a change.</summary>
    static class ChangeResult {
        public static void v(OperationContext context, int count) { context.SetObject("RowsAffected", count); }
        public static void b(OperationContext context, FMq<ValueRow> rows) { foreach (var row in rows) { context.Rows.Add(row); } }
    }
}
