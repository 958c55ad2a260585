namespace EvdeFen.Sql
{
    /// <summary>
    /// The sort directions SqlOrderSpec.GetOrder() returns, under their SQL names.
    /// </summary>
    public static class OrderSpec
    {
        public const SortOrder ASC = SortOrder.Asc;
        public const SortOrder DESC = SortOrder.Desc;
    }
}
