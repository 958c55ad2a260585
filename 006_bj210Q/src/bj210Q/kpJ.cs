using System;
using EvdeFen.Sql;

namespace bj210Q {
    /// <summary>Insert: N tells the reply is the new row; E the rows of a bulk insert.</summary>
    abstract class kpJ : kpF {
        public new bool N;
        public new FMq<object> E = new FMq<object>();

        public virtual void BF(iG rows) { }
        public virtual void Bx(koi row) { }

        public FMq<string> K(iG rows) { return BuildBulkUpdates(rows); }
        public string q() { return GetFileName(); }

        /// <summary>Inserts the VALUES row, or each row of the INSERT's SELECT source (BF).</summary>
        public override void uZ(kMG context) {
            Bm(context);
            Be();
            cgm = "post";
            var insert = cgj == null ? null : cgj.GetInsert();
            if (insert != null && insert.GetSelect() != null) {
                BF(W.uB().v(new SqlTable(insert.GetSelect().GetTableName())));
                return;
            }
            Bk();
            Execute();
            kDp.v(cgi, Math.Max(1, F.wT()));
            kDp.b(cgi, F);
        }
    }
}
