namespace SharePointConnector
{
    /// <summary>
    /// What JsonGetOperation2, JsonStreamTableColumnsParser are as IJsonEventSink.
    /// No caller goes through the interface itself, so it holds no member.
    /// </summary>
    internal interface IJsonEventSink
    {
    }
}
