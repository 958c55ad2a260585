using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>The layer of the data-access chain that reads results.</summary>
    internal sealed class ResultAccess : DataAccessBase
    {
        public ResultAccess(IDataConnection connection, IDataAccess next) : base(connection, next) { }
    }
}
