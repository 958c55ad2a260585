namespace EvdeFen.Cache
{
    /// <summary>
    /// A cache database's own transaction handling; databases without one return null.
    /// </summary>
    public abstract class TransactionHandler
    {
    }
}
