namespace SharePointDataProvider
{
    /// <summary>
    /// What a table-valued function is prepared with.
    /// </summary>
    internal class ExecutionContext
    {
    }
}
