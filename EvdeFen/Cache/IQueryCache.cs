using EvdeFen.Sql;

namespace EvdeFen.Cache
{
    /// <summary>
    /// Writes a source result set into a table of the cache database.
    /// </summary>
    public interface IQueryCache
    {
        CacheResult AdjustResultSet(IResultSet resultSet, SqlTable table, QueryContext context);
    }
}
