using System;
using EvdeFen.Sql;

namespace SalesforceConnector
{
    /// <summary>
    /// Deletes the records of the "id" input(s) (SOAP delete, or undelete when "isUndelete" is
    /// set); pushes one result row per record.
    /// </summary>
    internal class DeleteRowHandler : SoapOperationBase, ICommand
    {
        public void Execute(CommandContext context)
        {
            if (context.GetInputCount("id") == 0)
            {
                throw ErrorFactory2.L("QueryException", "The 'id' input attribute must be specified.");
            }
            k = context;
            ExecuteOperation(context, "delete", context.GetInput("objectname"));
        }
    }
}
