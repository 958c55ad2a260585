using System;

namespace bj210Q {
    /// <summary>ListViews: H the views found.</summary>
    abstract class kpL : kpF {
        public FMq<kpi> H = new FMq<kpi>();

        public override void uZ(kMG context) {
            Bm(context);
            BC();
            kpi.Push(cgi, H);
        }
    }
}
