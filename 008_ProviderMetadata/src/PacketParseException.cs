using System;

namespace ProviderMetadata
{
    /// <summary>
    /// A packet from the server could not be read.
    /// </summary>
    internal class PacketParseException : Exception
    {
        public PacketParseException(string message) : base(message)
        {
        }
    }
}
