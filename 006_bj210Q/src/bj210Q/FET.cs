using System;
using EvdeFen.Sql;

namespace bj210Q {
    class FET : DataAccessLayer { public FET(IDataConnection connection, IDataAccess inner) : base(connection, inner) { } }
}
