using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace bj210Q {
    /// <summary>The connection-scoped data provider: d the connection.</summary>
    abstract class DataProviderBase {
        protected IDataConnection d;
        protected IDataAccess Access;
        /// <summary>
        /// Both are stored as given. The virtual members do nothing or return an empty list until
        /// overridden.
        /// </summary>
        protected DataProviderBase(IDataConnection connection, IDataAccess access) { d = connection; Access = access; }
        public virtual void BZ(SQLQuery query) { }
        public virtual List<ColumnLink> So(string table) { return new List<ColumnLink>(); }
    }
}
