using System;
using System.Collections.Generic;
using System.Linq;

namespace bj210Q {
    /// <summary>The columns an INSERT or UPDATE of a table must or may carry: P required, a given, K checks.</summary>
    class WriteColumns {
        public readonly LookupMap<string, FMq<string>> cku = new LookupMap<string, FMq<string>>();
        private readonly List<string> required = new List<string>();
        private readonly List<string> given = new List<string>();
        public void P(string column) { required.Add(column); }
        public void a(string column) { given.Add(column); }
        /// <summary>Throws when a required column is missing, unless a column that stands for it was given.</summary>
        public void K() {
            foreach (var column in required) {
                if (given.Any(g => Vo.ao(g, column))) { continue; }
                var alternatives = cku.Get(column.ToLowerInvariant());
                if (alternatives != null && alternatives.Any(a => given.Any(g => Vo.ao(g, a)))) { continue; }
                throw new Eq("500", "Column '" + column + "' is required.");
            }
        }
    }
}
