using System.Text;
using System.Xml;

namespace SharePointDataProvider
{
    /// <summary>
    /// spsListDocuments: the items of a document library (Lists GetListItems, every folder level).
    /// </summary>
    internal class ListDocumentsOperation : SoapServiceOperation
    {
        protected override string Service
        {
            get { return "Lists"; }
        }

        protected override string Method
        {
            get { return "GetListItems"; }
        }

        protected override void WriteParameters(StringBuilder body)
        {
            Param(body, "listName", In("library", "list"));
            Param(body, "rowLimit", In("maxresults"));
            // Scope RecursiveAll makes GetListItems return the folders and the items in them at
            // every depth, not only the root.
            XmlParam(body, "queryOptions", "<QueryOptions><ViewAttributes Scope=\"RecursiveAll\" /></QueryOptions>");
        }

        protected override void ReadResponse(XmlDocument response)
        {
            // One output row is pushed per row element.
            PushElements(response, "row");
        }
    }
}
