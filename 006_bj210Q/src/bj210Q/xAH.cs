using System;
using EvdeFen.Sql;

namespace bj210Q {
    /// <summary>
    /// The outermost layer of the enhanced query (xAB): nothing the part's callers run needs more of
    /// it yet, so every call goes to the layer below.
    /// </summary>
    class xAH : DataAccessLayer { public xAH(IDataConnection connection, IDataAccess inner) : base(connection, inner) { } }
}
