namespace SalesforceConnector
{
    /// <summary>
    /// A pooled connection string and the builder parsed from it.
    /// </summary>
    internal class ConnectionInfo
    {
        public string ConnectionString;
        public System.Data.Common.DbConnectionStringBuilder ConStr;
    }
}
