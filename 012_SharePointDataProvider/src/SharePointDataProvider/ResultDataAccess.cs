using EvdeFen.Sql;

namespace SharePointDataProvider
{
    /// <summary>
    /// A link of the data-access chain (SharePointProviderRegistry.CreateDataAccess) that hands
    /// every call on to the next link.
    /// </summary>
    internal class ResultDataAccess : ProxyIDataAccess
    {
        public ResultDataAccess(IDataConnection connection, IDataAccess next) : base(connection, next)
        {
        }
    }
}
