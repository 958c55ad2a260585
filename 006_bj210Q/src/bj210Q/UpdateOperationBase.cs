using System;

namespace bj210Q {
    /// <summary>Update: F tells that the reply is the updated row.</summary>
    abstract class UpdateOperationBase : TableOperation {
        public new bool F;

        public override void RunStep(OperationContext context) {
            SetUp(context);
            Be();
            Bk();
            Execute();
            ChangeResult.SetRowsAffected(Context, Math.Max(1, base.Rows.wT()));
        }
    }
}
