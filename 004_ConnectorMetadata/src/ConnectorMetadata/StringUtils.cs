using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// Java-style substring helpers: the second index is an end, not a length.
    /// </summary>
    internal static class StringUtils
    {
        public static string Substring(string value, int start) { return value.Substring(start); }

        public static string Substring(string value, int start, int end) { return value.Substring(start, end - start); }
    }
}
