using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// A catalogue of connection properties, 16 strings per property. The catalogues name their
    /// one method differently; GetEntries reads whichever the catalogue has.
    /// </summary>
    internal abstract class ConnectionPropertyProviderBase
    {
        /// <summary>
        /// The type checks run in this order; since "is" also matches derived types, a subclass of
        /// one catalogue takes that catalogue's branch.
        /// </summary>
        public string[] GetEntries()
        {
            if (this is ConnectionPropertyCatalog) return ((ConnectionPropertyCatalog)this).GetConnectionProperties();
            if (this is ConnectionPropertyCatalog2) return ((ConnectionPropertyCatalog2)this).GetConnectionProperties();
            if (this is ConnectionPropertyCatalog3) return ((ConnectionPropertyCatalog3)this).GetProperties();
            if (this is ConnectionPropertyCatalog4) return ((ConnectionPropertyCatalog4)this).GetPropertyDefinitions();
            if (this is PropertyCatalog) return ((PropertyCatalog)this).GetPropertyDefinitions();
            if (this is ExcelConnectionProperties) return ((ExcelConnectionProperties)this).GetConnectionProperties();
            if (this is ConnectionPropertyMetadata) return ((ConnectionPropertyMetadata)this).GetPropertyMetadata();
            if (this is ProviderPropertyCatalog) return ((ProviderPropertyCatalog)this).GetPropertyMetadata();
            // Any other subclass gets an empty array, never null, so callers can loop over the
            // result without a check.
            return new string[0];
        }
    }
}
