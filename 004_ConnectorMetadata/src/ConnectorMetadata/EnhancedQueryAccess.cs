using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>The layer of the data-access chain that evaluates queries the source cannot.</summary>
    internal sealed class EnhancedQueryAccess : DataAccessBase
    {
        public EnhancedQueryAccess(IDataConnection connection, IDataAccess next) : base(connection, next) { }
    }
}
