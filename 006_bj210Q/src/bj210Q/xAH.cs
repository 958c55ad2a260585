using System;
using EvdeFen.Sql;

namespace bj210Q {
    class xAH : DataAccessLayer { public xAH(IDataConnection connection, IDataAccess inner) : base(connection, inner) { } }
}
