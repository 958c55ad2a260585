using System.Text;
using System.Xml;

namespace SharePointDataProvider
{
    /// <summary>
    /// spsCheckOutDocument: checks a document out (Lists CheckOutFile).
    /// </summary>
    internal class CheckOutDocumentOperation : DocumentOperationBase
    {
        protected override string Service
        {
            get { return "Lists"; }
        }

        protected override string Method
        {
            get { return "CheckOutFile"; }
        }

        protected override void WriteParameters(StringBuilder body)
        {
            Param(body, "pageUrl", DocumentUrl());
            Param(body, "checkoutToLocal", "false");
            Param(body, "lastmodified", "");
        }
    }
}
