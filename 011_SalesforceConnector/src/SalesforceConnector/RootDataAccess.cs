using EvdeFen.Sql;

namespace SalesforceConnector
{
    /// <summary>
    /// A layer of the data-access chain ProviderConfiguration.CreateDataAccess builds; it hands
    /// every call to the layer inside it.
    /// </summary>
    internal class RootDataAccess : ProxyIDataAccess
    {
        public RootDataAccess(IDataConnection connection, IDataAccess next) : base(connection, next)
        {
        }
    }
}
