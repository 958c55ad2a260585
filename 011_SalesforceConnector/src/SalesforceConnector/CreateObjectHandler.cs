using System;
using EvdeFen.Sql;

namespace SalesforceConnector
{
    /// <summary>
    /// Sends the Metadata API call of the "soapbody" input (createMetadata, updateMetadata or
    /// deleteMetadata) to the metadata address; a result that is not a success throws.
    /// </summary>
    internal class CreateObjectHandler : SoapOperationBase, ICommand, IResponseHandler
    {
        public void Execute(CommandContext context)
        {
            string body = context.GetInput("soapbody");
            if (StringUtil.IsNullOrEmpty(body))
            {
                throw ErrorFactory2.L("300", "The attribute {0} is required by {1}.", "SoapBody", "Metadata");
            }
            // Declares the xsi namespace so the xsi:type in the given body is bound. Only the
            // exact text "<metadata xsi:type=" is matched.
            string xml = body.Replace("<metadata xsi:type=", "<metadata xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xsi:type=");
            // Defaults to create. The call becomes method + "Metadata" and the result path follows
            // it: update gives updateMetadata.
            string method = StringUtil.Coalesce(context.GetInput("method"), "create");
            SoapCall.Run(this, context, SoapCall.Metadata, true, method + "Metadata", c => c.V(xml), "/Envelope/Body/" + method + "MetadataResponse/result", this);
        }

        void IResponseHandler.CollectErrors(CommandContext context)
        {
            DataRow2 row = context.GetCurrentRow();
            // A missing success value counts as success.
            if (!StringUtil.GetBoolean(row.GetValue("success"), true))
            {
                // Falls back to a generic code and a message naming fullName when the reply gives
                // none.
                throw new ApiException(StringUtil.Coalesce(row.GetValue("errors_statusCode"), "MetadataException"), StringUtil.Coalesce(row.GetValue("errors_message"), "The metadata call failed for " + row.GetValue("fullName") + "."));
            }
            context.EndRow();
        }

        void IResponseHandler.HandleResults(ItemList<DataRow2> rows) { }
    }
}
