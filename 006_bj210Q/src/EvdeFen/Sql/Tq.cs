using System;
using EvdeFen.Sql;
using EvdeFen.JIRA;

namespace EvdeFen.Sql {
    /// <summary>String helpers of the SQL layer: a compares without case, aw reads a boolean.</summary>
    static class Tq {
        public static bool a(string x, string y) { return string.Equals(x, y, StringComparison.OrdinalIgnoreCase); }
        public static bool aw(string value, bool defaultValue) { return EvdeFen.JIRA.StringHelper.ConvertToBoolean(value, defaultValue); }
    }
}
