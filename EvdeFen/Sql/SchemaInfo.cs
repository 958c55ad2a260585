using System.Collections.Generic;

namespace EvdeFen.Sql
{
    /// <summary>
    /// A catalog and schema name pair, plus extra named values read through ExtraInfo.
    /// </summary>
    public class SchemaInfo : IExtraInfo
    {
        private readonly string catalogName;
        private readonly string schemaName;
        private readonly IList<string> extras;

        public SchemaInfo(string catalogName, string schemaName, IList<string> extras)
        {
            this.catalogName = catalogName;
            this.schemaName = schemaName;
            this.extras = extras;
        }

        /// <summary>
        /// New catalog and schema names. Only the extra values come from source, through
        /// InfoUtilities.CloneExtraInfo.
        /// </summary>
        public static SchemaInfo CreateFrom(SchemaInfo source, string catalogName, string schemaName)
        {
            return new SchemaInfo(catalogName, schemaName, InfoUtilities.CloneExtraInfo(source));
        }

        public string GetCatalogName()
        {
            return catalogName;
        }

        public string GetSchemaName()
        {
            return schemaName;
        }

        /// <summary>
        /// Looks up one extra value by name in the extras list, through ExtraInfo.Get.
        /// </summary>
        public string GetExtraInfo(string infoName)
        {
            return ExtraInfo.Get(extras, infoName);
        }

        public string[] ListExtraInfoNames()
        {
            return ExtraInfo.Names(extras);
        }
    }
}
