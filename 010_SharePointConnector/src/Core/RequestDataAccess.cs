using EvdeFen.Sql;

namespace SharePointConnector
{
    /// <summary>
    /// The request layer of the data-access chain: statements pass on to the scripts as they are.
    /// </summary>
    internal class RequestDataAccess : ProxyIDataAccess
    {
        public RequestDataAccess(IDataConnection connection, IDataAccess next)
            : base(connection, next)
        {
        }
    }
}
