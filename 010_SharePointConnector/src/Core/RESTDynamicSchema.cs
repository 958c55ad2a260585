using EvdeFen.Sql;
using System.Data.CData.REST;

namespace SharePointConnector
{
    /// <summary>
    /// A schema a caller defines at run time (RESTConnection.SetSchemaDefinition), held by the core
    /// connection.
    /// </summary>
    internal class RESTDynamicSchema
    {
        public RESTDynamicSchema(ISchemaDefinition definition)
        {
            Definition = definition;
        }

        public ISchemaDefinition Definition { get; private set; }
    }
}
