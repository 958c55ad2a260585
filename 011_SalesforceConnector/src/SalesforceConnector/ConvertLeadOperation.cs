using System;
using EvdeFen.Sql;

namespace SalesforceConnector
{
    /// <summary>
    /// Converts the lead of the "leadid" input into an account, contact and (unless
    /// "donotcreateopportunity") an opportunity (SOAP convertLead); pushes the result.
    /// </summary>
    internal class ConvertLeadOperation : SoapOperationBase, ICommand
    {
        private static readonly string[] Fields = { "accountId", "contactId", "convertedStatus", "doNotCreateOpportunity", "leadId", "opportunityName", "overwriteLeadSource", "ownerId", "sendNotificationEmail" };

        public void Execute(CommandContext context)
        {
            // Only leadid is required; every other field is optional.
            if (StringUtil.IsNullOrEmpty(context.GetInput("leadid")))
            {
                throw ErrorFactory2.L("300", "The attribute {0} is required by {1}.", "LeadId", "ConvertLead");
            }
            SoapCall.Run(this, context, SoapCall.Enterprise, false, "convertLead", c =>
            {
                TextBuilder lead = new TextBuilder("<leadConverts>");
                // Fields with an empty input are left out rather than sent empty. The elements
                // follow the order of Fields.
                foreach (string field in Fields)
                {
                    string value = context.GetInput(field);
                    // Values are XML-escaped. The element names come from the constant list.
                    if (!StringUtil.IsNullOrEmpty(value)) lead.du("<").du(field).du(">").du(StringUtil.XmlEscape(value)).du("</").du(field).du(">");
                }
                lead.du("</leadConverts>");
                c.E(lead.ToString());
            }, "/Envelope/Body/convertLeadResponse/result", null);
        }
    }
}
