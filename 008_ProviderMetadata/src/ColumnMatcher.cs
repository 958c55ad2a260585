using System;
using EvdeFen.Sql;

namespace ProviderMetadata
{
    /// <summary>
    /// Finds a column among others by its name.
    /// </summary>
    internal static class ColumnMatcher
    {
        /// <summary>The position of the column of the name, or -1.</summary>
        internal static int E(ColumnInfo[] columns, string name, bool caseSensitive)
        {
            for (int i = 0; i < columns.Length; i++)
            {
                if (string.Equals(columns[i].GetColumnName(), name, caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase))
                    return i;
            }
            return -1;
        }
    }
}
