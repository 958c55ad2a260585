using EvdeFen.Sql;

namespace SharePointDataProvider
{
    /// <summary>
    /// The data access a table-valued function's query runs through: the connection's own chain
    /// (SharePointProviderRegistry.CreateDataAccess).
    /// </summary>
    internal class DataAccessor : ProxyIDataAccess
    {
        public DataAccessor(ContextBase context, IDataAccess inner)
                : base(context, inner ?? SharePointProviderRegistry.CreateDataAccess(context, DataAccessOptions.EnhancedQuery))
        {
        }
    }
}
