namespace SalesforceConnector
{
    /// <summary>
    /// Turns a SQL statement into the source's query language: SoqlBuilder.
    /// </summary>
    internal interface IQueryTranslator
    {
    }
}
