namespace SharePointConnector
{
    /// <summary>
    /// What ColumnFeedOperation, RefreshTokenOperation, XmlGetOperation2 are as IAuthCallback.
    /// No caller goes through the interface itself, so it holds no member.
    /// </summary>
    internal interface IAuthCallback
    {
    }
}
