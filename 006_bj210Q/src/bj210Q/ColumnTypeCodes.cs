using System;

namespace bj210Q {
    /// <summary>Maps a column's type name to its type code (5 date, 6 datetime, 16 string...).</summary>
    static class ColumnTypeCodes {
        public static int FromTypeName(string typeName) {
            switch ((typeName ?? "").ToLowerInvariant()) {
                case "date": return 5;
                case "datetime": return 6;
                case "integer": case "int": return 8;
                case "decimal": case "double": case "float": return 9;
                case "boolean": case "bool": return 3;
                default: return 16;
            }
        }
    }
}
