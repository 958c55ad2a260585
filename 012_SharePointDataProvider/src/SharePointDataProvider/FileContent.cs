namespace SharePointDataProvider
{
    /// <summary>
    /// A document's content handed in as a value of the File parameter instead of a path; the
    /// download and upload operations pass it on in the context.
    /// </summary>
    internal class FileContent
    {
    }
}
