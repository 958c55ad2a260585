using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// An operation run by the request runtime: it reads its inputs from the context and writes
    /// result rows back to it.
    /// </summary>
    internal interface ActionBase
    {
        void Execute(IRequestContext context);
    }
}
