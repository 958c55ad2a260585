using System;

namespace SharePointDataProvider
{
    /// <summary>
    /// The clock of the elapsed-time logs.
    /// </summary>
    internal static class TimeSource
    {
        /// <summary>Milliseconds since 1970.</summary>
        public static long y()
        {
            return (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
        }
    }
}
