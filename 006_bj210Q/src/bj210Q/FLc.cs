using System;
using EvdeFen.Sql;

namespace bj210Q {
    class FLc : DataAccessLayer { public FLc(IDataConnection connection, IDataAccess inner) : base(connection, inner) { } }
}
