using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    internal static class ParamHelper
    {
        /// <summary>Throws when the request lacks the value.</summary>
        public static void Require(string name, IRequestContext context)
        {
            // A missing value and an empty one both count as absent.
            if (string.IsNullOrEmpty(context.GetValue(name)))
            {
                throw new ExcelFastException("MissingParameter", "The parameter [" + name + "] is required.");
            }
        }

        public static string ToText(object value)
        {
            // Null stays null; other values use the invariant culture, so 1.5 always gives "1.5".
            return value == null ? null : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
