namespace SharePointDataProvider
{
    /// <summary>
    /// A dictionary keyed by name: the operation table of SharePointProviderRegistry, cached
    /// columns, open cache transactions. The same map as ColumnMap, under the name these callers use.
    /// </summary>
    internal class StringMap<TKey, TValue> : ColumnMap<TKey, TValue>
    {
    }
}
