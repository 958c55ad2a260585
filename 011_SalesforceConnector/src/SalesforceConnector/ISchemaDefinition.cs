namespace SalesforceConnector
{
    /// <summary>
    /// A caller's definition of the tables and columns a connection reports (SalesforceConnection.SetSchemaDefinition).
    /// </summary>
    public interface ISchemaDefinition
    {
    }
}
