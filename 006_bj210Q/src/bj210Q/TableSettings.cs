using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace bj210Q {
    /// <summary>A table's settings: uQ registers the options a table takes (b) after the base setup (P).</summary>
    class TableSettings {
        internal readonly List<string> Options = new List<string>();
        public virtual void uQ(OperationContext context, IDataConnection connection, ValueRow settings) { P(context, connection, settings); }
        public void P(OperationContext context, IDataConnection connection, ValueRow settings) { }
        public void b(string name, bool required) { Options.Add(name); }
    }
}
