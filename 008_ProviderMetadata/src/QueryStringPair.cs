namespace ProviderMetadata
{
    /// <summary>
    /// One name and value of a query string.
    /// </summary>
    internal class QueryStringPair
    {
        internal string Name;
        internal string Value;
    }
}
