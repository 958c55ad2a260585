namespace ProviderMetadata
{
    /// <summary>
    /// Fills a {0} format with its arguments, for log and error texts.
    /// </summary>
    internal static class StringFormatter
    {
        internal static string W(string format, params object[] args)
        {
            return ExceptionFactory.W(format, args);
        }
    }
}
