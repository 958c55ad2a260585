using System;
using EvdeFen.Sql;

namespace SalesforceConnector
{
    /// <summary>
    /// Updates records of the "objectname" input: the "id" input(s) with the "new:" columns (SOAP
    /// update); pushes one result row per record.
    /// </summary>
    internal class UpdateOperation : SoapOperationBase, ICommand
    {
        public void Execute(CommandContext context)
        {
            if (StringUtil.IsNullOrEmpty(context.GetInput("objectname")))
            {
                throw ErrorFactory2.L("QueryException", "The 'objectname' input attribute must be specified.");
            }
            k = context;
            ExecuteOperation(context, "update", context.GetInput("objectname"));
        }
    }
}
