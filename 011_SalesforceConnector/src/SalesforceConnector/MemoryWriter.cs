using System.IO;

namespace SalesforceConnector
{
    /// <summary>
    /// An in-memory stream bytes are written to.
    /// </summary>
    internal class MemoryWriter : MemoryStream
    {
    }
}
