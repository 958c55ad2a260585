namespace SharePointConnector
{
    /// <summary>
    /// How a table restriction takes its values: none, a condition, a connection property, a list
    /// of values or a subquery.
    /// </summary>
    internal enum RestrictionType
    {
        None, Condition, ConnectionProperty, ValueList, SubQuery
    }
}
