using System.Text;
using System.Xml;

namespace SharePointDataProvider
{
    /// <summary>
    /// The versions of one field of a list item on-premise (Lists GetVersionCollection): one row
    /// a Version element.
    /// </summary>
    internal class ItemVersionsOperation : SoapServiceOperation
    {
        protected override string Service
        {
            get { return "Lists"; }
        }

        protected override string Method
        {
            get { return "GetVersionCollection"; }
        }

        protected override void WriteParameters(StringBuilder body)
        {
            Param(body, "strlistID", In("list"));
            Param(body, "strlistItemID", In("itemid"));
            Param(body, "strFieldName", In("fieldname", "field"));
        }

        protected override void ReadResponse(XmlDocument response)
        {
            PushElements(response, "Version");
        }
    }
}
