using System.Text;

namespace SharePointDataProvider
{
    /// <summary>
    /// spsUpdateView: changes a view of a list (Views UpdateView).
    /// </summary>
    internal class UpdateViewOperation : ViewOperation
    {
        protected override string Method
        {
            get { return "UpdateView"; }
        }

        protected override void WriteParameters(StringBuilder body)
        {
            Param(body, "listName", In("list"));
            Param(body, "viewName", In("viewid"));
            XmlParam(body, "viewProperties", "<View DisplayName=\"" + SecurityElementEscape(In("name", "title")) + "\" />");
            XmlParam(body, "query", In("query"));
            XmlParam(body, "viewFields", In("viewfields"));
        }
    }
}
