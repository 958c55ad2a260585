using System.Text;

namespace ProviderMetadata
{
    /// <summary>
    /// Protocol defaults: m is the encoding of texts read before a character set is agreed (the
    /// handshake's plugin names and error messages).
    /// </summary>
    internal static class bgl
    {
        internal static readonly Encoding m = new UTF8Encoding(false);
    }
}
