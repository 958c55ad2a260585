using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// A column as the header read reports it.
    /// </summary>
    internal sealed class HeaderColumn
    {
        public string InternalName;

        public string HeaderName;

        public string DataType;
    }
}
