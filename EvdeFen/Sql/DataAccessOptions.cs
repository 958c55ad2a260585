namespace EvdeFen.Sql
{
    /// <summary>
    /// How a data access is created: plain, or with the engine's enhanced query handling.
    /// </summary>
    public enum DataAccessOptions
    {
        Default,
        EnhancedQuery
    }
}
