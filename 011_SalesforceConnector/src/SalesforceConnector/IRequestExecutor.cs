namespace SalesforceConnector
{
    /// <summary>
    /// Runs an operation with an input row, handing each row it pushes to the sink.
    /// </summary>
    internal interface IRequestExecutor
    {
        void Execute(object operation, DataRow2 input, IExecutionContext sink);

        void ExecuteCommand(object operation, DataRow2 input);
    }
}
