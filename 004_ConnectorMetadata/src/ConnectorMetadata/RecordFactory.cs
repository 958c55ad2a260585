using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// Makes request records: Create an empty one, Copy a copy of another.
    /// </summary>
    internal static class RecordFactory
    {
        public static ConnectionProperties Create()
        {
            return new ConnectionProperties();
        }

        public static ConnectionProperties Copy(ConnectionProperties source)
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
