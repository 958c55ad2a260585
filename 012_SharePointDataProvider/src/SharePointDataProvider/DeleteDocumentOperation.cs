using System.Text;
using System.Xml;

namespace SharePointDataProvider
{
    /// <summary>
    /// spsDeleteDocument: removes a document of a library (Lists UpdateListItems, a Delete
    /// method by FileRef and the ID its item has, read first with GetListItems by FileRef).
    /// </summary>
    internal class DeleteDocumentOperation : DocumentOperationBase
    {
        /// <summary>The document's item id; null while it is looked up.</summary>
        private string id;

        protected override string Service
        {
            get { return "Lists"; }
        }

        protected override string Method
        {
            get { return id == null ? "GetListItems" : "UpdateListItems"; }
        }

        protected override void WriteParameters(StringBuilder body)
        {
            Param(body, "listName", In("library", "documentlibrary"));
            if (id == null)
            {
                XmlParam(body, "query", "<Query><Where><Eq><FieldRef Name=\"FileRef\" /><Value Type=\"Text\">" + SecurityElementEscape(DocumentPath()) + "</Value></Eq></Where></Query>");
                XmlParam(body, "queryOptions", "<QueryOptions><ViewAttributes Scope=\"RecursiveAll\" /></QueryOptions>");
                return;
            }
            XmlParam(body, "updates", "<Batch OnError=\"Continue\"><Method ID=\"1\" Cmd=\"Delete\"><Field Name=\"ID\">" + SecurityElementEscape(id) + "</Field><Field Name=\"FileRef\">" + SecurityElementEscape(DocumentUrl()) + "</Field></Method></Batch>");
        }

        /// <summary>Deletes the item found by FileRef; with none, the result is false.</summary>
        protected override void ReadResponse(XmlDocument response)
        {
            if (id != null)
            {
                base.ReadResponse(response);
                return;
            }
            XmlNode row = FirstElement(response, "row");
            if (row == null)
            {
                context.SetOutputValue("result", "false");
                context.PushOutput();
                return;
            }
            id = row.Attributes["ows_ID"].Value;
            ReadResponse(Send());
        }
    }
}
