using System.Text;
using System.Xml;

namespace SharePointDataProvider
{
    /// <summary>
    /// spsDiscardCheckOutDocument: undoes a check-out (Lists UndoCheckOut).
    /// </summary>
    internal class DiscardCheckOutOperation : DocumentOperationBase
    {
        protected override string Service
        {
            get { return "Lists"; }
        }

        protected override string Method
        {
            get { return "UndoCheckOut"; }
        }

        protected override void WriteParameters(StringBuilder body)
        {
            // UndoCheckOut finds the document by URL, so DocumentUrl is sent rather than a list
            // and an item id.
            Param(body, "pageUrl", DocumentUrl());
        }
    }
}
