namespace SalesforceConnector
{
    /// <summary>
    /// The kind of product a connection belongs to: always this ADO.NET provider.
    /// </summary>
    internal static class AuthTypeResolver
    {
        public static AuthType y(EvdeFen.Sql.IDataConnection connection) { return AuthType.ADO; }
    }
}
