namespace ProviderMetadata
{
    /// <summary>
    /// A connection-property catalogue that a synchronisation tool reads.
    /// </summary>
    internal interface IPropertyMetadataProvider : ConnectionPropertyBase
    {
    }
}
