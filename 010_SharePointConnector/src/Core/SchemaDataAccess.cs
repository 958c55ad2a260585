using EvdeFen.Sql;

namespace SharePointConnector
{
    /// <summary>
    /// The schema layer of the data-access chain: table and column lookups pass on to the scripts.
    /// </summary>
    internal class SchemaDataAccess : ProxyIDataAccess
    {
        public SchemaDataAccess(IDataConnection connection, IDataAccess next)
            : base(connection, next)
        {
        }
    }
}
