using System.Text;

namespace SharePointDataProvider
{
    /// <summary>
    /// spsDeleteDocument: removes a document of a library (Lists UpdateListItems, a Delete
    /// method by FileRef).
    /// </summary>
    internal class DeleteDocumentOperation : DocumentOperationBase
    {
        protected override string Service
        {
            get { return "Lists"; }
        }

        protected override string Method
        {
            get { return "UpdateListItems"; }
        }

        protected override void WriteParameters(StringBuilder body)
        {
            Param(body, "listName", In("library", "documentlibrary"));
            XmlParam(body, "updates", "<Batch OnError=\"Continue\"><Method ID=\"1\" Cmd=\"Delete\"><Field Name=\"ID\">" + SecurityElementEscape(StringHelper.qd(In("id"), "1")) + "</Field><Field Name=\"FileRef\">" + SecurityElementEscape(DocumentUrl()) + "</Field></Method></Batch>");
        }
    }
}
