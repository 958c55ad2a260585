using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// Receives each response row of an inner operation.
    /// </summary>
    internal interface IConnectionAware
    {
        void ApplyResponse(ConnectionProperties response);
    }
}
