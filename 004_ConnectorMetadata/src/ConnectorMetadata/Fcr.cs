using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>The clock, in milliseconds.</summary>
    internal static class Fcr
    {
        /// <summary>
        /// This is UTC, so time-zone and daylight-saving changes do not move it, but setting the
        /// system clock does. Subtract two results to get elapsed milliseconds.
        /// </summary>
        public static long m() { return DateTime.UtcNow.Ticks / TimeSpan.TicksPerMillisecond; }
    }
}
