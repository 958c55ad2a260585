using System.Text;
using System.Xml;

namespace SharePointDataProvider
{
    /// <summary>
    /// spsDeleteAttachment: removes an attachment of a list item (Lists DeleteAttachment).
    /// </summary>
    internal class DeleteAttachmentOperation : SoapServiceOperation
    {
        protected override string Service
        {
            get { return "Lists"; }
        }

        protected override string Method
        {
            get { return "DeleteAttachment"; }
        }

        protected override void WriteParameters(StringBuilder body)
        {
            // The element names must keep this exact spelling and case, since SOAP element names
            // are matched exactly.
            Param(body, "listName", In("list"));
            Param(body, "listItemID", In("itemid", "id"));
            Param(body, "url", In("url"));
        }
    }
}
