using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// Comparison and Java-style substring helpers.
    /// </summary>
    internal static class StringHelper
    {
        public static bool EqualsIgnoreCase(string a, string b) { return ConnectionUtils.EqualsIgnoreCase(a, b); }

        /// <summary>The text from start up to, not including, end.</summary>
        public static string Substring(string value, int start, int end) { return value.Substring(start, end - start); }

        public static string Substring(string value, int start) { return value.Substring(start); }
    }
}
