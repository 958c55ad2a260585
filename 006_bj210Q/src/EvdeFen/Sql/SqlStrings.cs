using System;
using EvdeFen.Sql;
using EvdeFen.JIRA;

namespace EvdeFen.Sql {
    /// <summary>String helpers of the SQL layer: EqualsIgnoreCase compares without case, ToBool reads a boolean.</summary>
    static class SqlStrings {
        public static bool EqualsIgnoreCase(string x, string y) { return string.Equals(x, y, StringComparison.OrdinalIgnoreCase); }
        public static bool ToBool(string value, bool defaultValue) { return EvdeFen.JIRA.StringHelper.ConvertToBoolean(value, defaultValue); }
    }
}
