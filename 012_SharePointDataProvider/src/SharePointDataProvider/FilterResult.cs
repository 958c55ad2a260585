namespace SharePointDataProvider
{
    /// <summary>
    /// Whether a client-side filter is asked for in an expression.
    /// </summary>
    internal enum FilterResult
    {
        Unknown,
        Enabled,
        Disabled
    }
}
