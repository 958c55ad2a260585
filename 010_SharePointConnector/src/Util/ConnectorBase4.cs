namespace SharePointConnector
{
    /// <summary>
    /// The base of the part's message catalogs (ErrorCatalog, MessageCatalog, ConnectorErrorCatalog,
    /// ConnectorErrorFactory, AmazonErrorMessages): each holds the translations of its English
    /// messages, looked up by ErrorFormatter.
    /// </summary>
    internal abstract class ConnectorBase4
    {
    }
}
