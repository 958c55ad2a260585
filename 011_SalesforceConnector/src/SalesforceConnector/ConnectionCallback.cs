namespace SalesforceConnector
{
    /// <summary>
    /// Receives the log lines of a native connection.
    /// </summary>
    internal delegate void ConnectionCallback(int level, string message);
}
