namespace ProviderMetadata
{
    /// <summary>
    /// a and V, the names under which the batch code reaches a statement's session connection
    /// and that connection's protocol session.
    /// </summary>
    internal static class BatchStatementExtensions
    {
        internal static MySqlConnection a(this DataStatement statement)
        {
            return statement.GetSessionConnection();
        }

        internal static ProtocolSession V(this MySqlConnection connection)
        {
            return connection.GetSession();
        }
    }
}
