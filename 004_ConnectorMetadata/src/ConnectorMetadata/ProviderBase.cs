using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// Base of the schema providers.
    /// </summary>
    internal abstract class ProviderBase
    {
    }
}
