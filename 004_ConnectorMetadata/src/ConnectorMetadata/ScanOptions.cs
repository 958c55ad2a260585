using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    internal sealed class ScanOptions
    {
        public int Offset;

        /// <summary>
        /// Starts with fresh defaults, so formatted reading is on.
        /// </summary>
        public ReadOptions Options = new ReadOptions();

        public string Dimension;
    }
}
