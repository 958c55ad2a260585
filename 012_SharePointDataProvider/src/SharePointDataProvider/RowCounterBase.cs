namespace SharePointDataProvider
{
    /// <summary>
    /// Counts the rows a statement affected (RowCounter).
    /// </summary>
    internal abstract class RowCounterBase
    {
    }
}
