using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>A pivot cache of a workbook: its definition part (W) and records part (J).</summary>
    internal sealed class PivotCache
    {
        public string DefinitionPartName;
        public string RecordsPartName;

        public string GetDefinitionPartName() { return DefinitionPartName; }

        public string GetRecordsPartName() { return RecordsPartName; }
    }
}
