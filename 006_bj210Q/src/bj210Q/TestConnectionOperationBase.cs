using System;

namespace bj210Q {
    /// <summary>TestConnection.</summary>
    abstract class TestConnectionOperationBase : TableOperation {
        /// <summary>
        /// Fixed order: SetUp with the context first, then BF, then Execute.
        /// </summary>
        public override void RunStep(OperationContext context) {
            SetUp(context);
            BF();
            Execute();
        }
    }
}
