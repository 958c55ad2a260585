using EvdeFen.Sql;

namespace SalesforceConnector
{
    /// <summary>
    /// A layer of the data-access chain ProviderConfiguration.CreateDataAccess builds; it hands
    /// every call to the layer inside it.
    /// </summary>
    internal class StandardDataAccess : ProxyIDataAccess
    {
        public StandardDataAccess(IDataConnection connection, IDataAccess next) : base(connection, next)
        {
        }
    }
}
