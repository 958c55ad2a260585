namespace ProviderMetadata
{
    /// <summary>
    /// What an index lookup asks for: unique indexes only, approximate statistics, the index
    /// type and the sort order.
    /// </summary>
    internal class IndexQueryOptions
    {
        internal bool NeedUnique;
        internal bool NeedApproximate;
        internal bool NeedType;
        internal bool NeedSortOrder;
    }
}
