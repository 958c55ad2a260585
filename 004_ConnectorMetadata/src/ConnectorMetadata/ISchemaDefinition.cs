using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// A source of schema files: their names and their text.
    /// </summary>
    internal interface ISchemaDefinition
    {
        object ListSchemas();

        string GetSchema(string name);
    }
}
