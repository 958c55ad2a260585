namespace SharePointConnector
{
    /// <summary>
    /// What AddDocumentLibraryOperation, AddFolderOperation, LibraryFileVersionsOperation, UploadDocumentOperation are as IDocumentCallback.
    /// No caller goes through the interface itself, so it holds no member.
    /// </summary>
    internal interface IDocumentCallback
    {
    }
}
