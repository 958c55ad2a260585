namespace SalesforceConnector
{
    /// <summary>
    /// An operation run in a CommandContext.
    /// </summary>
    internal interface ICommand
    {
        void Execute(CommandContext context);
    }
}
