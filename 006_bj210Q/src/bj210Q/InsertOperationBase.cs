using System;
using EvdeFen.Sql;

namespace bj210Q {
    /// <summary>Insert: N tells the reply is the new row; E the rows of a bulk insert.</summary>
    abstract class InsertOperationBase : TableOperation {
        public new bool N;
        public new FMq<object> E = new FMq<object>();

        public virtual void BF(SubQueryRows rows) { }
        public virtual void Bx(ValueRow row) { }

        public FMq<string> K(SubQueryRows rows) { return BuildBulkUpdates(rows); }
        public string q() { return GetFileName(); }

        /// <summary>Inserts the VALUES row, or the rows of several VALUES rows or of the INSERT's SELECT source (BF).</summary>
        public override void RunStep(OperationContext context) {
            SetUp(context);
            Be();
            Method = "post";
            var insert = Query == null ? null : Query.GetInsert();
            if (insert != null && insert.GetValues().Size() > 1) {
                // Several VALUES rows are read as the rows of a query of the insert's own columns.
                var select = new SqlSelectStatement();
                select.SetColumns(insert.GetColumns());
                insert.SetSelect(select);
                BF(new SubQueryRows(SubConnection.Names(insert), SubConnection.Rows(insert)));
                ChangeResult.SetRowsAffected(Context, insert.GetValues().Size());
                return;
            }
            if (insert != null && insert.GetSelect() != null) {
                var rows = Connection.CreateSubConnection().ReadTempTable(new SqlTable(insert.GetSelect().GetTableName()));
                BF(rows);
                ChangeResult.SetRowsAffected(Context, rows.Count);
                return;
            }
            Bk();
            Execute();
            ChangeResult.SetRowsAffected(Context, Math.Max(1, Rows.wT()));
            ChangeResult.AddRows(Context, Rows);
        }
    }
}
