using System;
using System.Linq;

namespace bj210Q {
    /// <summary>ListTables: j the tables found, then the tables with a script of their own.</summary>
    abstract class ListTablesOperationBase : TableOperation {
        public FMq<ListedTable> j = new FMq<ListedTable>();
        public virtual void Bm() { }
        public virtual void BL() { }

        public override void RunStep(OperationContext context) {
            SetUp(context);
            Bm();
            // The tables with a script of their own that the operation does not list by name.
            foreach (var table in RsdSchema.Tables(false)) {
                if (!j.Any(t => Vo.ao(t.Name, table.Name))) {
                    j.Add(table);
                }
            }
            ListedTable.Push(Context, j);
        }
    }
}
