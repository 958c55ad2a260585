namespace SharePointConnector
{
    /// <summary>
    /// What HttpRequestHandler, TextQueryOperation are as IDecodeSink.
    /// No caller goes through the interface itself, so it holds no member.
    /// </summary>
    internal interface IDecodeSink
    {
    }
}
