namespace SharePointConnector
{
    /// <summary>
    /// What CallForwarder, ChannelProxy, ConnectionProxy, ConnectionWrapper, FtpConnection, HttpConnection, ProtocolClient, ProtocolClient2, SessionProxy, StreamProxy are as IConnectionOptions.
    /// No caller goes through the interface itself, so it holds no member.
    /// </summary>
    internal interface IConnectionOptions
    {
    }
}
