using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// The shared typed list (EvdeFen's DevOpsConnector.ItemList) under the name this part calls
    /// it by.
    /// </summary>
    internal class ItemList<T> : DevOpsConnector.ItemList<T>
    {
    }
}
