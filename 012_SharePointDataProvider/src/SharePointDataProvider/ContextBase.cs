namespace SharePointDataProvider
{
    /// <summary>
    /// The connection context a table-valued function reads through.
    /// </summary>
    internal class ContextBase
    {
    }
}
