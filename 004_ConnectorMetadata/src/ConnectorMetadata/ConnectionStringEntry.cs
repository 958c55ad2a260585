using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>One parsed pair of a connection string.</summary>
    internal class ConnectionStringEntry
    {
        /// <summary>
        /// The reader trims Key; Value is the empty string for a bare name without "=".
        /// </summary>
        public string Key;
        public string Value;

        public ConnectionStringEntry(string key, string value)
        {
            Key = key;
            Value = value;
        }
    }
}
