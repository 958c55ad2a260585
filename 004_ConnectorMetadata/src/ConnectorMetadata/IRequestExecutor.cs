using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// Runs an inner operation on a request record. RunOperation hands each row it writes to the sink;
    /// RunOperationAsOwnRows passes its rows on as rows of the calling operation.
    /// </summary>
    internal interface IRequestExecutor
    {
        void RunOperation(ActionBase operation, ConnectionProperties request, IRecordSink sink);

        void RunOperation(ActionBase operation, ConnectionProperties request, IConnectionAware sink);

        void RunOperationAsOwnRows(ActionBase operation, ConnectionProperties request);
    }
}
