namespace SharePointDataProvider
{
    /// <summary>
    /// The connection a table-valued function's reader runs its query on.
    /// </summary>
    internal class ContextBase : ConnectionInfo
    {
    }
}
