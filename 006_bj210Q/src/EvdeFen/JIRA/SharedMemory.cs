using System;
using System.Collections.Generic;

namespace EvdeFen.JIRA {
    /// <summary>Per-connection memory that outlives one request: cookies, cloud status, time zone.</summary>
    class SharedMemory {
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
    }
}
