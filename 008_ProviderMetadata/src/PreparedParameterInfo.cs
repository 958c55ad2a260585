namespace ProviderMetadata
{
    /// <summary>
    /// A parameter of a prepared statement as the server described it; prepared results of this
    /// part carry none (PreparedStatementResult is given null).
    /// </summary>
    internal class PreparedParameterInfo
    {
    }
}
