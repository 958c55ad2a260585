using EvdeFen.Sql;

namespace ProviderMetadata
{
    /// <summary>
    /// A batch sent one query command per parameter set, each answered before the next goes out.
    /// </summary>
    internal class RowBatch : ExecutionRequest
    {
        public RowBatch(DataStatement statement, SqlParser query) : base(statement, query)
        {
        }

        /// <summary>The query command of a set.</summary>
        public Asn1Writer O(int index)
        {
            PacketWriter packet = new PacketWriter();
            PacketUtil.m(Text(index), O().GetSessionConnection().GetSession().R(), packet);
            Asn1ByteWriter writer = new Asn1ByteWriter();
            writer.Write(packet.D(0));
            return writer;
        }
    }
}
