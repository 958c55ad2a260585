namespace SharePointDataProvider
{
    /// <summary>
    /// An error reported by SharePoint in its response.
    /// </summary>
    internal class SharePointErrorException : ConnectorException
    {
        public SharePointErrorException(string code, string message) : base(code, message)
        {
        }
    }
}
