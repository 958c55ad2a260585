using System;
using EvdeFen.Sql;

namespace SalesforceConnector
{
    /// <summary>
    /// Lists the objects of the organization (SOAP describeGlobal): one row per object with its
    /// name as "tablename", its label and whether it can be queried.
    /// </summary>
    internal class ConnectionObjectHandler : SoapOperationBase, ICommand, IResponseHandler
    {
        public void Execute(CommandContext context)
        {
            SoapCall.Run(this, context, SoapCall.Enterprise, false, "describeGlobal", null, "/Envelope/Body/describeGlobalResponse/result/sobjects", this);
        }

        void IResponseHandler.CollectErrors(CommandContext context)
        {
            DataRow2 row = context.GetCurrentRow();
            row.SetValue("tablename", row.GetValue("name"));
            context.EndRow();
        }

        void IResponseHandler.HandleResults(ItemList<DataRow2> rows)
        {
        }
    }
}
