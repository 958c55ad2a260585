using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>The layer of the data-access chain that reads metadata.</summary>
    internal sealed class SchemaAccess : DataAccessBase
    {
        public SchemaAccess(IDataConnection connection, IDataAccess next) : base(connection, next) { }
    }
}
