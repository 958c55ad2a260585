using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// Receives each row an inner operation writes.
    /// </summary>
    internal interface IRecordSink
    {
        void HandleRecord(ConnectionProperties record);
    }
}
