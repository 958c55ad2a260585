using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// Names of the column type codes: 3 bool, 6 date, 8 double, 11 int, 16 text.
    /// </summary>
    internal static class DataTypeNames
    {
        public static string FromCode(int code)
        {
            switch (code)
            {
                case 3: return "bool";
                case 6: return "datetime";
                case 8: return "double";
                case 11: return "int";
                default: return "string";
            }
        }

        /// <summary>The type of a code's values; unknown codes are text.</summary>
        public static Type TypeOf(int code)
        {
            switch (code)
            {
                case 3: return typeof(bool);
                case 6: return typeof(DateTime);
                case 8: return typeof(double);
                case 11: return typeof(int);
                default: return typeof(string);
            }
        }

        /// <summary>The code of a type name; unknown names are text.</summary>
        public static int ToCode(string name)
        {
            switch ((name ?? "").ToLowerInvariant())
            {
                case "bool": case "boolean": case "bit": return 3;
                case "datetime": case "date": case "time": case "timestamp": return 6;
                case "double": case "float": case "decimal": case "real": return 8;
                case "int": case "integer": case "long": case "bigint": case "smallint": return 11;
                default: return 16;
            }
        }
    }
}
