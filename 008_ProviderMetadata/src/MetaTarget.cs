namespace ProviderMetadata
{
    /// <summary>
    /// What a metadata entry (MetaEntry) points at.
    /// </summary>
    internal class MetaTarget
    {
    }
}
