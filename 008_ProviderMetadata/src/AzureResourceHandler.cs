namespace ProviderMetadata
{
    /// <summary>
    /// The handler that a managed-identity (AzureMSI) sign-in hands its resource to.
    /// </summary>
    internal class AzureResourceHandler
    {
    }
}
