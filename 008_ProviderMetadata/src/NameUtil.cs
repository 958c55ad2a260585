namespace ProviderMetadata
{
    /// <summary>
    /// Keys of names for lookups.
    /// </summary>
    internal static class NameUtil
    {
        /// <summary>
        /// The key of a table: catalog, schema and table joined with dots, blank parts left out,
        /// without case.
        /// </summary>
        internal static string GetTableKey(string catalog, string schema, string table)
        {
            string key = "";
            if (!StringUtil.BH(catalog))
                key += catalog + ".";
            if (!StringUtil.BH(schema))
                key += schema + ".";
            return (key + table).ToUpperInvariant();
        }
    }
}
