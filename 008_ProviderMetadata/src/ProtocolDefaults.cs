using System.Text;

namespace ProviderMetadata
{
    /// <summary>
    /// Protocol defaults: DefaultEncoding is the encoding of texts read before a character set is agreed (the
    /// handshake's plugin names and error messages).
    /// </summary>
    internal static class ProtocolDefaults
    {
        internal static readonly Encoding DefaultEncoding = new UTF8Encoding(false);
    }
}
