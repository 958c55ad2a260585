using EvdeFen.Sql;

namespace SalesforceConnector
{
    /// <summary>
    /// A layer of the data-access chain ProviderConfiguration.CreateDataAccess builds; it hands
    /// every call to the layer inside it.
    /// </summary>
    internal class RetryDataAccess : ProxyIDataAccess
    {
        public RetryDataAccess(IDataConnection connection, IDataAccess next) : base(connection, next)
        {
        }
    }
}
