namespace EvdeFen.Cache
{
    /// <summary>
    /// A cache database's own handler of a query; databases without one return null.
    /// </summary>
    public abstract class QueryHandler
    {
    }
}
