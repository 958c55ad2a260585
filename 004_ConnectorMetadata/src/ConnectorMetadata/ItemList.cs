using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// The shared typed list (EvdeFen's DevOpsConnector.ItemList) with the short accessors this
    /// part calls.
    /// </summary>
    internal class ItemList<T> : DevOpsConnector.ItemList<T>
    {
        public int CO() { return Count; }

        public int K() { return Count; }

        public T kL(int index) { return this[index]; }

        public T E(int index) { return this[index]; }
    }
}
