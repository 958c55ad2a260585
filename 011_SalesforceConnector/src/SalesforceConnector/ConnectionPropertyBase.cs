namespace SalesforceConnector
{
    /// <summary>
    /// The base of the provider's connection-setting catalog (SalesforceSettings).
    /// </summary>
    internal class ConnectionPropertyBase
    {
    }
}
