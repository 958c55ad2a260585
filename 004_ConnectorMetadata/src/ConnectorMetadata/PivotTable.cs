using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>A pivot table part of a sheet, by its part name (Y).</summary>
    internal sealed class PivotTable
    {
        public string PartName;

        public string GetPartName() { return PartName; }
    }
}
