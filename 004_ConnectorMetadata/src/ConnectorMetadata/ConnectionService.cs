using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// The "language.service" object of a request: named records such as "_connection".
    /// </summary>
    internal class ConnectionService
    {
        private readonly Dictionary<string, ConnectionProperties> records = new Dictionary<string, ConnectionProperties>(StringComparer.OrdinalIgnoreCase);

        public ConnectionProperties GetRecord(string name)
        {
            ConnectionProperties record;
            // Lookups ignore case, so "_connection" and "_Connection" share one record. A missing
            // name creates and stores an empty record, so this never returns null.
            if (!records.TryGetValue(name, out record))
            {
                record = new ConnectionProperties();
                records[name] = record;
            }
            return record;
        }
    }
}
