using EvdeFen.Sql;

namespace SharePointConnector
{
    /// <summary>
    /// The layer the chain gains with SupportEnhancedSQL: statements pass on as they are.
    /// </summary>
    internal class EnhancedQueryAccess : ProxyIDataAccess
    {
        public EnhancedQueryAccess(IDataConnection connection, IDataAccess next)
            : base(connection, next)
        {
        }
    }
}
