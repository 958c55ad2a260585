namespace SharePointDataProvider
{
    /// <summary>
    /// What a call of DataAccessProxy needs: read (f) or write (g).
    /// </summary>
    internal enum AccessLevel
    {
        f,
        g
    }
}
