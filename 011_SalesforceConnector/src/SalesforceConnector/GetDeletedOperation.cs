using System;
using EvdeFen.Sql;

namespace SalesforceConnector
{
    /// <summary>
    /// The records of the "objecttype" input deleted between the "startdate" and "enddate" inputs
    /// (SOAP getDeleted): one row per record with its id and deletedDate.
    /// </summary>
    internal class GetDeletedOperation : SoapOperationBase, ICommand
    {
        public void Execute(CommandContext context)
        {
            string objectType = StringUtil.Coalesce(context.GetInput("objecttype"), context.GetInput("objectname"));
            if (StringUtil.IsNullOrEmpty(objectType))
            {
                throw ErrorFactory2.L("300", "The attribute {0} is required by {1}.", "ObjectType", "GetDeleted");
            }
            string start = DateValue.Q(context.GetInput("startdate")).ae("");
            string end = DateValue.Q(context.GetInput("enddate")).ae("");
            SoapCall.Run(this, context, SoapCall.Enterprise, false, "getDeleted", c =>
            {
                c.Q("sObjectType", objectType);
                c.Q("startDate", start);
                c.Q("endDate", end);
            }, "/Envelope/Body/getDeletedResponse/result/deletedRecords", null);
        }
    }
}
