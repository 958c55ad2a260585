using System;

namespace bj210Q {
    /// <summary>ListTables: j the tables found.</summary>
    abstract class kpG : kpF {
        public FMq<kpi> j = new FMq<kpi>();
        public virtual void Bm() { }
        public virtual void BL() { }

        public override void uZ(kMG context) {
            Bm(context);
            Bm();
            kpi.Push(cgi, j);
        }
    }
}
