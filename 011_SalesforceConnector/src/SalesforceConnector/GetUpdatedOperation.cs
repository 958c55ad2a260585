using System;
using EvdeFen.Sql;

namespace SalesforceConnector
{
    /// <summary>
    /// The ids of the records of the "objecttype" input changed between the "startdate" and
    /// "enddate" inputs (SOAP getUpdated): one row per id.
    /// </summary>
    internal class GetUpdatedOperation : SoapOperationBase, ICommand, IResponseHandler
    {
        public void Execute(CommandContext context)
        {
            // "objectname" is accepted when "objecttype" is empty.
            string objectType = StringUtil.Coalesce(context.GetInput("objecttype"), context.GetInput("objectname"));
            if (StringUtil.IsNullOrEmpty(objectType))
            {
                throw ErrorFactory2.L("300", "The attribute {0} is required by {1}.", "ObjectType", "GetUpdated");
            }
            string start = DateValue.Q(context.GetInput("startdate")).ae("");
            string end = DateValue.Q(context.GetInput("enddate")).ae("");
            SoapCall.Run(this, context, SoapCall.Enterprise, false, "getUpdated", c =>
            {
                c.Q("sObjectType", objectType);
                c.Q("startDate", start);
                c.Q("endDate", end);
            }, "/Envelope/Body/getUpdatedResponse/result/ids", this);
            XmlDocumentWriter reply = (XmlDocumentWriter)context.GetObject("soap:response");
            System.Xml.XmlElement result = reply.Find("/Envelope/Body/getUpdatedResponse/result");
            // No result element gives no rows.
            if (result == null) return;
            foreach (System.Xml.XmlNode node in result.ChildNodes)
            {
                // Only direct "ids" children of the result become rows, one Id each.
                if (!(node is System.Xml.XmlElement) || node.LocalName != "ids") continue;
                context.GetCurrentRow().dm(false);
                context.AddColumn("Id", node.InnerText);
                context.EndRow();
            }
        }

        void IResponseHandler.CollectErrors(CommandContext context) { }

        void IResponseHandler.HandleResults(ItemList<DataRow2> rows) { }
    }
}
