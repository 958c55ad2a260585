using System.Text;

namespace ProviderMetadata
{
    /// <summary>
    /// A result whose current row's raw bytes can be read column by column (MySqlResultSet).
    /// </summary>
    internal interface IRowBufferAccess
    {
        bool TryGetColumnBytes(int ordinal, out byte[] buffer, out int offset, out int bytesRead, out Encoding encoding);
    }
}
