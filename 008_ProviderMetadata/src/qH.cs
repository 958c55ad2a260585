namespace ProviderMetadata
{
    /// <summary>
    /// A context that hands its SSH callbacks (bcc) the context they report to.
    /// </summary>
    internal abstract class qH : ConnectionContext
    {
    }
}
