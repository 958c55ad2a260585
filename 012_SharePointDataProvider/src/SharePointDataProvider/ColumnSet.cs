namespace SharePointDataProvider
{
    /// <summary>
    /// An argument of MetadataProviderBase.ApplyUserGroupColumns.
    /// </summary>
    internal class ColumnSet
    {
    }
}
