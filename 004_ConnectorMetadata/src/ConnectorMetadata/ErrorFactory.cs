using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// Builds the errors the operations throw; the message is formatted with the arguments.
    /// </summary>
    internal static class ErrorFactory
    {
        public static Exception Create(string code, string message, params object[] args)
        {
            if (args != null && args.Length > 0)
            {
                Exception inner = args.Length == 1 ? args[0] as Exception : null;
                if (inner != null) return new ExcelFastException(code, message, inner);
                message = string.Format(System.Globalization.CultureInfo.InvariantCulture, message, args);
            }
            return new ExcelFastException(code, message);
        }
    }
}
