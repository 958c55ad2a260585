namespace SalesforceConnector
{
    /// <summary>
    /// The base of the message tables: LocalizedMessages.
    /// </summary>
    internal class BaseMessages
    {
    }
}
