using System;
using System.Collections.Generic;

namespace bj210Q {
    /// <summary>The inputs each table requires (e), filled by BT.</summary>
    abstract class RequiredInputsBase {
        protected Dictionary<string, string[]> e = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);
        public virtual void BT() { }

        /// <summary>The inputs a query on the table must supply; null when it needs none.</summary>
        public string[] Inputs(string table) { string[] inputs; return e.TryGetValue(table, out inputs) ? inputs : null; }
    }
}
