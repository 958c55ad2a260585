namespace System.Data.CData.MySQL
{
    /// <summary>
    /// A schema definition the caller hands to MySQLConnection.SetSchemaDefinition.
    /// </summary>
    public interface ISchemaDefinition
    {
    }
}
