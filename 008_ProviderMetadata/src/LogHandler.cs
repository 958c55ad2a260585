namespace ProviderMetadata
{
    /// <summary>
    /// Receives each log line of the engine connection with its level.
    /// </summary>
    internal delegate void LogHandler(int level, string message);
}
