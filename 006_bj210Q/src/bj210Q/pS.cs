using System;
using EvdeFen.Sql;

namespace bj210Q {
    class pS : DataAccessLayer { public pS(IDataConnection connection, IDataAccess inner) : base(connection, inner) { } }
}
