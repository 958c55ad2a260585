using System.Collections.Generic;
using EvdeFen.Sql;
using RSSBus;

namespace System.Data.CData.Sql
{
    /// <summary>
    /// Hands an operation's result to the statement that runs it: the typed columns it found
    /// (kept in the context as "resultcolumns", which the core connection reads for the result's
    /// metadata) and the row values it copies onto the output item.
    /// </summary>
    internal static class ResultWriter
    {
        public static void P(RSBContext context, ColumnInfo column)
        {
            List<ColumnInfo> columns = context.GetObject("resultcolumns") as List<ColumnInfo>;
            if (columns == null)
            {
                columns = new List<ColumnInfo>();
                context.SetObject("resultcolumns", columns);
            }
            columns.RemoveAll(c => string.Equals(c.GetColumnName(), column.GetColumnName(), StringComparison.OrdinalIgnoreCase));
            columns.Add(column);
        }

        /// <summary>Copies every attribute of item onto output.</summary>
        public static void g(RSBItem item, RSBItem output)
        {
            output.CopyFrom(item);
        }
    }
}
