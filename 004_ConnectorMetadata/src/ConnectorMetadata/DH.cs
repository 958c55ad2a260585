using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>Log levels of ConnectionAdapter.Log.</summary>
    internal static class DH
    {
        /// <summary>
        /// As a const, 3 is copied into the code that uses it.
        /// </summary>
        public const int bck = 3;
    }
}
