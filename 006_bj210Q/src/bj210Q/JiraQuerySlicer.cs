using System;

namespace bj210Q {
    /// <summary>
    /// Has no members, so it holds no state and does nothing by itself.
    /// </summary>
    class JiraQuerySlicer { }
}
