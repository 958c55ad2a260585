namespace SalesforceConnector
{
    /// <summary>
    /// Typed reads of a connection's settings.
    /// </summary>
    internal abstract class ConnectionSettings
    {
        /// <summary>A boolean setting, or the default.</summary>
        public abstract bool aX(string name, bool defaultValue);
    }
}
