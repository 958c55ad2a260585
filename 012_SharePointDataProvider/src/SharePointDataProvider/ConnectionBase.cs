using System.Data.Common;

namespace SharePointDataProvider
{
    /// <summary>
    /// The connection type that DataAdapterBase asks its commands for; SharePointConnection
    /// derives from it.
    /// </summary>
    public abstract class ConnectionBase : DbConnection
    {
    }
}
