using System;

namespace EvdeFen.JIRA {
    /// <summary>Base of the JIRA stored procedures; each has Execute(ActionProperties).</summary>
    class JIRAAction {
    }
}
