using System;

namespace bj210Q {
    /// <summary>The behaviour of a product profile: its property table.</summary>
    class Wk {
        private readonly Wx table;
        public Wk(Wx table) { this.table = table; }
        public string[] GetProperties() { return table.AR(); }
    }
}
