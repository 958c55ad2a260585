namespace SalesforceConnector
{
    /// <summary>
    /// The kind of product the operations run in: this ADO.NET provider, or a JDBC driver (where
    /// the OAuth procedures are served by the web flow).
    /// </summary>
    internal enum AuthType
    {
        ADO,
        JDBC
    }
}
