namespace SalesforceConnector
{
    /// <summary>
    /// Receives the rows an operation called with it as the sink pushes.
    /// </summary>
    internal interface IExecutionContext
    {
        void OnRecord(DataRow2 row);
    }
}
