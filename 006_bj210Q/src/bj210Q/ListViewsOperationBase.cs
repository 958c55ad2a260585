using System;
using System.Linq;

namespace bj210Q {
    /// <summary>ListViews: H the views found, then the read-only tables with a script of their own.</summary>
    abstract class ListViewsOperationBase : TableOperation {
        public FMq<ListedTable> H = new FMq<ListedTable>();

        public override void RunStep(OperationContext context) {
            SetUp(context);
            BC();
            // The read-only tables with a script of their own that the operation does not list by name.
            foreach (var view in RsdSchema.Tables(true)) {
                if (!H.Any(t => Vo.ao(t.Name, view.Name))) {
                    H.Add(view);
                }
            }
            ListedTable.Push(Context, H);
        }
    }
}
