using System;

namespace bj210Q {
    /// <summary>Delete: I tells that a row was deleted.</summary>
    abstract class DeleteOperationBase : JiraDeleteOperation {
        public new bool I { get { return hasAffectedRow; } set { hasAffectedRow = value; } }
    }
}
