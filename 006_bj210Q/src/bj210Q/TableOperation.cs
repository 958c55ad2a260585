using System;
using EvdeFen.Sql;

namespace bj210Q {
    /// <summary>A table operation: A is the table's metadata.</summary>
    abstract class TableOperation : JiraOperation {
        public TableInfo A;

        public override void Be() {
            base.Be();
            A = tableInfo;
        }
    }
}
