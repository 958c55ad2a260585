using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// Runs an inner operation on a request record. Py hands each row it writes to the sink;
    /// ki passes its rows on as rows of the calling operation.
    /// </summary>
    internal interface IRequestExecutor
    {
        void Py(ActionBase operation, ConnectionProperties request, IRecordSink sink);

        void Py(ActionBase operation, ConnectionProperties request, IConnectionAware sink);

        void ki(ActionBase operation, ConnectionProperties request);
    }
}
