using System;
using EvdeFen.Sql;

namespace bj210Q {
    /// <summary>The layers of data access that xAB stacks: each wraps the one below.</summary>
    class FEp : DataAccessLayer { public FEp(IDataConnection connection, IDataAccess inner) : base(connection, inner) { } }
}
