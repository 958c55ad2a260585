namespace SalesforceConnector
{
    /// <summary>
    /// Reads the CommandBehavior flags handed to a query.
    /// </summary>
    internal static class CommandBehaviorFlags
    {
        /// <summary>True when only the schema is asked for (CommandBehavior.SchemaOnly).</summary>
        public static bool IsSchemaOnly(int behavior) { return (behavior & (int)System.Data.CommandBehavior.SchemaOnly) != 0; }
    }
}
