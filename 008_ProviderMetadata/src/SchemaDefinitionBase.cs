namespace ProviderMetadata
{
    /// <summary>
    /// A schema definition that the caller sets on the connection (MySQLConnection.SetSchemaDefinition).
    /// </summary>
    internal abstract class SchemaDefinitionBase
    {
    }
}
