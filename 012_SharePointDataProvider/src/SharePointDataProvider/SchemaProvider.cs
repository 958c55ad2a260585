using System.Collections.Generic;

namespace SharePointDataProvider
{
    /// <summary>
    /// The provider's connection settings, read from the catalog (16 slots a setting, slot 0 the
    /// name). Not 003's class of the same name.
    /// </summary>
    internal static class SchemaProvider
    {
        /// <summary>The settings; with a name, only that one.</summary>
        public static PropertyEntry[] d(string name)
        {
            string[] slots = new ConnectionPropertyCatalog().GetConnectionProperties();
            List<PropertyEntry> entries = new List<PropertyEntry>();
            for (int i = 0; i + 15 < slots.Length; i += 16)
            {
                if (!string.IsNullOrEmpty(slots[i]) && (name == null || StringHelper.EqualsIgnoreCase(slots[i], name)))
                {
                    entries.Add(new PropertyEntry(slots[i]));
                }
            }
            return entries.ToArray();
        }
    }
}
