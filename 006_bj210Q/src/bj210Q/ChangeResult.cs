using System;

namespace bj210Q {
    /// <summary>The affected-row count and rows of a change.</summary>
    static class ChangeResult {
        public static void SetRowsAffected(OperationContext context, int count) { context.SetObject("RowsAffected", count); }
        public static void AddRows(OperationContext context, FMq<ValueRow> rows) { foreach (var row in rows) { context.Rows.Add(row); } }
    }
}
