using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    internal sealed class ReadOptions
    {
        public bool IgnoreCalcError;

        /// <summary>
        /// Formatted reading is on unless turned off.
        /// </summary>
        public bool ReadFormatted = true;
    }
}
