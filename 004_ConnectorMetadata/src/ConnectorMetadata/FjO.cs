using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>Hex text of bytes.</summary>
    internal static class FjO
    {
        /// <summary>
        /// Each byte gives two lowercase hex digits, e.g. {0x0A, 0xFF} gives "0aff".
        /// </summary>
        public static string jD(byte[] value) { return BitConverter.ToString(value).Replace("-", "").ToLowerInvariant(); }
    }
}
