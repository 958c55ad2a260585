using System;

namespace bj210Q {
    /// <summary>TestConnection.</summary>
    abstract class kpZ : kpF {
        public override void uZ(OperationContext context) {
            Bm(context);
            BF();
            Execute();
        }
    }
}
