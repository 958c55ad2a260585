using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>The outermost layer of the data-access chain.</summary>
    internal sealed class DataAccessWrapper : DataAccessBase
    {
        public DataAccessWrapper(IDataConnection connection, IDataAccess next) : base(connection, next) { }
    }
}
