using System.Data.Common;

namespace SharePointConnector
{
    /// <summary>
    /// A connection-string builder the connection factory keeps for a connection string.
    /// </summary>
    internal class ConnectionStringWithInfo
    {
        public ConnectionStringWithInfo(DbConnectionStringBuilder builder)
        {
            Builder = builder;
        }

        public DbConnectionStringBuilder Builder { get; private set; }
    }
}
