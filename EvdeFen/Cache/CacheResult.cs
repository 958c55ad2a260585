namespace EvdeFen.Cache
{
    /// <summary>
    /// What a cache write did: the rows written into the cache table and whether the run made
    /// the table.
    /// </summary>
    public class CacheResult
    {
        public int RowsAffected;
        public bool TableCreated;
    }
}
