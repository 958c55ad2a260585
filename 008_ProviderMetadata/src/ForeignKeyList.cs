using EvdeFen.Sql;

namespace ProviderMetadata
{
    /// <summary>
    /// The foreign key columns read for a table: m adds one, P returns them all.
    /// </summary>
    internal class ForeignKeyList : ExpressionList<ForeignKeyInfo>
    {
        public void m(ForeignKeyInfo key)
        {
            Add(key);
        }

        public ForeignKeyInfo[] P()
        {
            return ToArray();
        }
    }
}
