using System;
using System.Collections.Generic;

namespace bj210Q {
    /// <summary>The inputs each table requires (e), filled by BT.</summary>
    abstract class kpc {
        protected Dictionary<string, string[]> e = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);
        public virtual void BT() { }
    }
}
