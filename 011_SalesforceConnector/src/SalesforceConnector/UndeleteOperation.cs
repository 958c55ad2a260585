using System;
using EvdeFen.Sql;

namespace SalesforceConnector
{
    /// <summary>
    /// Restores deleted records: the "id" input(s) (SOAP undelete).
    /// </summary>
    internal class UndeleteOperation : SoapOperationBase, ICommand
    {
        public void Execute(CommandContext context)
        {
            if (context.GetInputCount("id") == 0)
            {
                throw ErrorFactory2.L("300", "The attribute {0} is required by {1}.", "Id", "Undelete");
            }
            // Undelete runs through the "delete" path. The isUndelete flag on the input, set
            // first, marks the call as an undelete.
            context.GetInputItem().SetValue("isUndelete", "true");
            k = context;
            ExecuteOperation(context, "delete", null);
        }
    }
}
