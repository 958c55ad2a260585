namespace SharePointDataProvider
{
    /// <summary>
    /// Makes the items operations are called with.
    /// </summary>
    internal static class RecordFactory
    {
        public static ConnectionParameters A()
        {
            return new ConnectionParameters();
        }
    }
}
