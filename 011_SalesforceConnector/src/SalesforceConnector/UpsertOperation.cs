using System;
using EvdeFen.Sql;

namespace SalesforceConnector
{
    /// <summary>
    /// Inserts or updates records of the "objectname" input by the "externalidcolumn" input
    /// (SOAP upsert); pushes one result row per record.
    /// </summary>
    internal class UpsertOperation : SoapOperationBase, ICommand
    {
        public void Execute(CommandContext context)
        {
            if (StringUtil.IsNullOrEmpty(context.GetInput("objectname")))
            {
                throw ErrorFactory2.L("QueryException", "The 'objectname' input attribute must be specified.");
            }
            k = context;
            ExecuteOperation(context, "upsert", context.GetInput("objectname"));
        }
    }
}
