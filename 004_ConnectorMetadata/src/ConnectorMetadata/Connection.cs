using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// The connection properties a host tool uses, read from its catalogue.
    /// </summary>
    internal class Connection
    {
        private readonly ConnectionPropertyProviderBase provider;

        public Connection(ConnectionPropertyProviderBase provider)
        {
            this.provider = provider;
        }

        /// <summary>The catalogue entries, 16 strings per property.</summary>
        public string[] GetProperties()
        {
            return provider.GetEntries();
        }
    }
}
