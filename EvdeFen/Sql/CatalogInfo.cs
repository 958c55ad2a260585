using System.Collections.Generic;

namespace EvdeFen.Sql
{
    /// <summary>
    /// A catalog name with an optional flat list of extra name/value pairs.
    /// </summary>
    public class CatalogInfo : IExtraInfo
    {
        private readonly string catalogName;
        private readonly IList<string> extras;

        public CatalogInfo(string catalogName, IList<string> extras)
        {
            this.catalogName = catalogName;
            this.extras = extras;
        }

        /// <summary>
        /// One record per catalog name.
        /// </summary>
        public static CatalogInfo[] Build(string[] names)
        {
            CatalogInfo[] result = new CatalogInfo[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                // Records come without extras, so GetExtraInfo returns null and ListExtraInfoNames
                // an empty array. A null names array throws.
                result[i] = new CatalogInfo(names[i], null);
            }
            return result;
        }

        public string GetCatalogName()
        {
            return catalogName;
        }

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
