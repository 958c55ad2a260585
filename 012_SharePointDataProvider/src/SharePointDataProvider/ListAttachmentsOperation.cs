using System.Text;
using System.Xml;

namespace SharePointDataProvider
{
    /// <summary>
    /// spsListAttachments: the attachment URLs of a list item (Lists GetAttachmentCollection).
    /// </summary>
    internal class ListAttachmentsOperation : SoapServiceOperation
    {
        protected override string Service
        {
            get { return "Lists"; }
        }

        protected override string Method
        {
            get { return "GetAttachmentCollection"; }
        }

        protected override void WriteParameters(StringBuilder body)
        {
            Param(body, "listName", In("list"));
            Param(body, "listItemID", In("itemid", "id"));
        }

        protected override void ReadResponse(XmlDocument response)
        {
            // One row is pushed per Attachment element; an item without attachments pushes
            // nothing.
            foreach (XmlNode attachment in Elements(response, "Attachment"))
            {
                string url = attachment.InnerText;
                context.SetOutputValue("url", url);
                // The name is the text after the last '/': ".../Attachments/7/a.txt" gives
                // "a.txt". A URL without '/' is kept whole.
                context.SetOutputValue("name", url.Substring(url.LastIndexOf('/') + 1));
                // Each row repeats the item id that was asked for.
                context.SetOutputValue("itemid", In("itemid", "id"));
                context.PushOutput();
            }
        }
    }
}
