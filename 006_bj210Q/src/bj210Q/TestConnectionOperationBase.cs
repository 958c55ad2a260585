using System;

namespace bj210Q {
    /// <summary>TestConnection.</summary>
    abstract class TestConnectionOperationBase : TableOperation {
        public override void uZ(OperationContext context) {
            Bm(context);
            BF();
            Execute();
        }
    }
}
