/*
 * Reports the bulk operations a table supports, based on provider name and table name. hubspotv3
 * bulk tables and table names containing "__c" get bulk insert, delete and update; hubspot
 * EcommerceSettings gets bulk insert only; everything else gets an empty array.
 */
using EvdeFen.Sql;

namespace dho210N
{
    class HubSpotCapabilities : TemplateConnectionCapabilities
    {
        public string[] Get(string onProvider, string providerName, string tableName)
        {
            string[] result;

            // The provider name and the "__c" match are case-insensitive, and the table list
            // lookup is called with its case flag set to true.
            if (Utils.EqualsIgnoreCase(providerName, "hubspotv3") && (Utils.ArrayContains(HubSpotV3Tables.BulkTables, tableName, true) || Utils.ContainsString(tableName, "__c", true)))
            {
                result = new string[]
                {
                    "BULK_INSERT",
                    "BULK_DELETE",
                    "BULK_UPDATE"
                };
            }
            else if (Utils.EqualsIgnoreCase(providerName, "hubspot") && Utils.EqualsIgnoreCase(tableName, "EcommerceSettings"))
            {
                result = new string[]
                {
                    "BULK_INSERT"
                };
            }
            else
            {
                result = new string[] { };
            }

            return result;
        }
    }
}
