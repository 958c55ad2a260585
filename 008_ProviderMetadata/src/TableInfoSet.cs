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

        /// <summary>True when a table of the name (ignoring case) is in the set.</summary>
        public bool S(string name)
        {
            return Y(name) != null;
        }

        /// <summary>The table of the name (ignoring case), or null.</summary>
        public TableInfo Y(string name)
        {
            foreach (TableInfo table in this)
                if (string.Equals(table.GetTableName(), name, System.StringComparison.OrdinalIgnoreCase))
                    return table;
            return null;
        }

        /// <summary>
        /// Keeps at most the first limit tables whose name matches the pattern (% and _ as in
        /// LIKE; a blank pattern matches every name).
        /// </summary>
        public void D(int limit, string pattern)
        {
            List<TableInfo> kept = new List<TableInfo>();
            foreach (TableInfo table in this)
            {
                if (kept.Count >= limit)
                    break;
                if (string.IsNullOrEmpty(pattern) || System.Text.RegularExpressions.Regex.IsMatch(table.GetTableName() ?? "", "^" + System.Text.RegularExpressions.Regex.Escape(pattern).Replace("%", ".*").Replace("_", ".") + "$", System.Text.RegularExpressions.RegexOptions.IgnoreCase))
                    kept.Add(table);
            }
            Clear();
            AddRange(kept);
        }

        public TableInfo[] E()
        {
            return ToArray();
        }
    }
}
