using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// Cell values the operations write: OmittedColumnValue is the value of a column a statement leaves out.
    /// </summary>
    internal static class CellValues
    {
        public static readonly string OmittedColumnValue = "";
    }
}
