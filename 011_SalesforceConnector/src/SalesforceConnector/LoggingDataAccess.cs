using EvdeFen.Sql;

namespace SalesforceConnector
{
    /// <summary>
    /// The logging layer of the data-access chain; it hands every call to the layer inside it.
    /// </summary>
    internal class LoggingDataAccess : ProxyIDataAccess
    {
        public LoggingDataAccess(IDataConnection connection, IDataAccess next) : base(connection, next)
        {
        }
    }
}
