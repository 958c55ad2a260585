using System;

namespace bj210Q {
    /// <summary>
    /// Declares no members of its own; all behaviour comes from JiraQueryEvaluator.
    /// </summary>
    class JiraQueryEvaluation : JiraQueryEvaluator { }
}
