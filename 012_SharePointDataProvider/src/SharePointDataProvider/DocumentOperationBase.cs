namespace SharePointDataProvider
{
    /// <summary>
    /// The document procedures' address of the document: RemoteFile as a full URL, or Library and
    /// RemoteFile (or Path, File) joined under the site.
    /// </summary>
    internal abstract class DocumentOperationBase : SoapServiceOperation
    {
        protected string DocumentUrl()
        {
            string remote = In("remotefile", "path", "file", "documentname");
            if (remote.Contains("://"))
            {
                return remote;
            }
            string library = In("library", "documentlibrary");
            string relative = StringHelper.IsNullOrEmpty(library) ? remote.TrimStart('/') : library.Trim('/') + "/" + remote.TrimStart('/');
            return SiteUrl() + relative;
        }

        /// <summary>The document's server-relative path, unescaped as FileRef holds it ("/sites/a/Docs/a b.txt").</summary>
        protected string DocumentPath()
        {
            return System.Uri.UnescapeDataString(new System.Uri(DocumentUrl()).AbsolutePath);
        }
    }
}
