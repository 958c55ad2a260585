using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>Receives the trace text of the formula parser.</summary>
    internal interface ILogSink
    {
        void wT(string text);
    }
}
