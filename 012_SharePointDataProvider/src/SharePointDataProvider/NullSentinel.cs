namespace SharePointDataProvider
{
    /// <summary>
    /// The value that stands for NULL in a row of a batch: compared by reference.
    /// </summary>
    internal static class NullSentinel
    {
        public static readonly string o = new string(new[] { '\0' });
    }
}
