namespace ProviderMetadata
{
    /// <summary>
    /// The file helper that a connection keeps among its items under "fileutil".
    /// </summary>
    internal class FileUtilities
    {
    }
}
