/*
 * Clears collected results, then runs ConnectionObjectHandler with the initialized request
 * parameters; its records are discarded because OnRecord does nothing.
 */
using EvdeFen.Sql;

namespace SalesforceConnector
{
  internal class ResetOperation : SalesforceStatementProcessor, ICommand, IExecutionContext
  {
    public void Execute(CommandContext context)
    {
      this.Initialize(context);
      ResultRows.Clear();
      ((IRequestExecutor)context).Execute(new ConnectionObjectHandler(), RequestParams, this);
    }
    public string GetLabel()
    {
      return "";
    }
    public void OnRecord(DataRow2 row)
    {
    }
  }
}
