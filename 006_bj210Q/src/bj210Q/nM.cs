using System;
using EvdeFen.Sql;

namespace bj210Q {
    class nM : DataAccessLayer { public nM(IDataConnection connection, IDataAccess inner) : base(connection, inner) { } }
}
