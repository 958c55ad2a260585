using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// The string helpers of the request commands.
    /// </summary>
    internal static class StringUtil
    {
        public static bool IsNullOrEmpty(string value) { return string.IsNullOrEmpty(value); }

        public static bool EqualsIgnoreCase(string a, string b) { return ConnectionUtils.EqualsIgnoreCase(a, b); }

        public static bool ToBoolean(string value, bool defaultValue) { return ConnectionUtils.ToBoolean(value, defaultValue); }

        /// <summary>True when the text names an existing file.</summary>
        public static bool FileExists(string path) { return !string.IsNullOrEmpty(path) && File.Exists(path); }

        public static string GetMessage(Exception ex) { return ConnectionUtils.GetMessage(ex); }

        /// <summary>Reads a hex colour such as "FF00AA" or "#FF00AA".</summary>
        public static long ParseHexColor(string value)
        {
            if (string.IsNullOrEmpty(value)) return 0;
            return Convert.ToInt64(value.TrimStart('#'), 16);
        }
    }
}
