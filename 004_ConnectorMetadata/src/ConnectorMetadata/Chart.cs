using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>A chart part of a sheet, by its part name.</summary>
    internal sealed class Chart
    {
        public string PartName;

        public string GetPartName() { return PartName; }
    }
}
