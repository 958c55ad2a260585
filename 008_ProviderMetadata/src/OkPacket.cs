namespace ProviderMetadata
{
    /// <summary>
    /// An OK packet: affected rows, last insert id, status flags and warnings.
    /// </summary>
    internal class OkPacket
    {
        internal long affectedRows;
        internal long insertId;
        internal int status;
        internal int warnings;
        internal string info;

        /// <summary>The affected row count.</summary>
        public int O() { return (int)affectedRows; }

        /// <summary>The last insert id.</summary>
        public int a() { return (int)insertId; }

        /// <summary>True when the status flag is set (8: more results follow).</summary>
        public bool F(short flag) { return (status & flag) != 0; }
    }
}
