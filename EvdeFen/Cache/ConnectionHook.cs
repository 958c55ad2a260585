namespace EvdeFen.Cache
{
    /// <summary>
    /// Lets the caller hand a cache database an open connection of its own before it connects.
    /// </summary>
    public abstract class ConnectionHook
    {
        public abstract void r(ConnectionHolder holder);
    }
}
