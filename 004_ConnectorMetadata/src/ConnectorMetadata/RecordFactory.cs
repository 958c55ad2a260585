using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// Makes request records: R an empty one, E a copy of another.
    /// </summary>
    internal static class RecordFactory
    {
        public static ConnectionProperties R()
        {
            return new ConnectionProperties();
        }

        public static ConnectionProperties E(ConnectionProperties source)
        {
            ConnectionProperties copy = new ConnectionProperties();
            if (source != null)
            {
                source.CopyTo(copy);
            }
            return copy;
        }
    }
}
