using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>Where a URI points: a local file, an HTTP(S) location, or somewhere not read.</summary>
    internal enum CloudRegion
    {
        Unknown,
        File,
        Http
    }
}
