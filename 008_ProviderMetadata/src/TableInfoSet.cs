using System.Collections.Generic;
using EvdeFen.Sql;

namespace ProviderMetadata
{
    /// <summary>
    /// The tables gathered from several lookups: Y adds a lookup's tables, E returns them all.
    /// </summary>
    internal class TableInfoSet : ExpressionList<TableInfo>
    {
        public TableInfoSet()
        {
        }

        public TableInfoSet(IEnumerable<TableInfo> tables) : base(tables ?? new TableInfo[0])
        {
        }

        public void Y(TableInfo[] tables)
        {
            if (tables != null)
                AddRange(tables);
        }

        public TableInfo[] E()
        {
            return ToArray();
        }
    }
}
