using System;
using EvdeFen.Sql;

namespace bj210Q {
    /// <summary>Sets up the paging settings of a table (U) and its page size (r).</summary>
    class PagingSetup {
        private readonly ValueRow settings; private readonly IDataConnection connection;
        public PagingSetup(OperationContext context, IDataConnection connection, ValueRow settings) { this.settings = settings; this.connection = connection; }
        public void U() { if (settings.GetValue("PageSize") == null && connection != null) { settings.SetValue("PageSize", connection.GetConnectionProperty("PageSize")); } }
        public void r() { if (Vo.IsNullOrEmpty(settings.GetValue("PageSize"))) { settings.SetValue("PageSize", "50"); } }
    }
}
