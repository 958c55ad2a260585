namespace ProviderMetadata
{
    /// <summary>
    /// The warning count and status flags of an EOF packet.
    /// </summary>
    internal class PacketFlags
    {
        internal int warnings;
        internal int status;

        /// <summary>The status flags.</summary>
        public int O() { return status; }

        /// <summary>True when the status flag is set (8: more results follow).</summary>
        public bool O(short flag) { return (status & flag) != 0; }
    }
}
