using System;
using EvdeFen.Sql;

namespace SalesforceConnector
{
    /// <summary>
    /// Merges the records of the "recordtomergeids" input into the "masterrecordid" record of the
    /// "objecttype" input (SOAP merge); pushes the result.
    /// </summary>
    internal class MergeOperation : SoapOperationBase, ICommand
    {
        /// <summary>
        /// Both ObjectType and MasterRecordId are required; when both are missing, the error names
        /// ObjectType because it is checked first.
        /// </summary>
        public void Execute(CommandContext context)
        {
            string objectType = context.GetInput("objecttype");
            string master = context.GetInput("masterrecordid");
            if (StringUtil.IsNullOrEmpty(objectType) || StringUtil.IsNullOrEmpty(master))
            {
                throw ErrorFactory2.L("300", "The attribute {0} is required by {1}.", StringUtil.IsNullOrEmpty(objectType) ? "ObjectType" : "MasterRecordId", "Merge");
            }
            SoapCall.Run(this, context, SoapCall.Enterprise, false, "merge", c =>
            {
                // The xsi:type on masterRecord carries the object type, and it is XML-escaped like
                // every other input placed in the request.
                TextBuilder request = new TextBuilder("<request><masterRecord xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xsi:type=\"ns:");
                request.du(StringUtil.XmlEscape(objectType)).du("\" xmlns:ns=\"urn:sobject.enterprise.soap.sforce.com\"><ns:Id>").du(StringUtil.XmlEscape(master)).du("</ns:Id></masterRecord>");
                // Each recordtomergeids value may be a comma list, and blank entries are dropped,
                // so "a, ,b" gives two recordToMergeIds elements.
                for (int i = 0; i < context.GetInputCount("recordtomergeids"); i++)
                {
                    foreach (string id in StringUtil.dL(context.GetInput("recordtomergeids", i), ","))
                    {
                        if (id.Trim().Length > 0) request.du("<recordToMergeIds>").du(StringUtil.XmlEscape(id.Trim())).du("</recordToMergeIds>");
                    }
                }
                request.du("</request>");
                c.E(request.ToString());
            }, "/Envelope/Body/mergeResponse/result", null);
        }
    }
}
