using EvdeFen.Sql;

namespace ProviderMetadata
{
    /// <summary>
    /// The index columns read for a table: m adds one, x returns them all.
    /// </summary>
    internal class IndexList : ExpressionList<IndexInfo>
    {
        public void m(IndexInfo index)
        {
            Add(index);
        }

        public IndexInfo[] x()
        {
            return ToArray();
        }
    }
}
