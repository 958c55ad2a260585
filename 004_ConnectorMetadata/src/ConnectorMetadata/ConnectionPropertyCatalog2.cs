using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// The property catalogue of the "xls" host. The part carries no entries for it, so it lists
    /// none.
    /// </summary>
    internal sealed class ConnectionPropertyCatalog2 : ConnectionPropertyProviderBase
    {
        public string[] GetConnectionProperties()
        {
            return new string[0];
        }
    }
}
