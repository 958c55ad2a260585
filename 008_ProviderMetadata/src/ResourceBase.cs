namespace ProviderMetadata
{
    /// <summary>
    /// Base of the part's message resources (JsonErrorFactory).
    /// </summary>
    internal abstract class ResourceBase
    {
    }
}
