using System;
using EvdeFen.Sql;

namespace SalesforceConnector
{
    /// <summary>
    /// The deleted records a GETDELETED statement asks for: the "objectname" input between the
    /// "startdate" and "enddate" inputs (SOAP getDeleted).
    /// </summary>
    internal class GetDeletedCommand : SoapOperationBase, ICommand
    {
        public void Execute(CommandContext context)
        {
            k = context;
            ExecuteOperation(context, "getDeleted", StringUtil.Coalesce(context.GetInput("objectname"), context.GetInput("tablename")));
        }
    }
}
