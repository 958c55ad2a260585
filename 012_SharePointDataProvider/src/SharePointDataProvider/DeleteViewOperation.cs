using System.Text;

namespace SharePointDataProvider
{
    /// <summary>
    /// spsDeleteView: removes a view of a list (Views DeleteView).
    /// </summary>
    internal class DeleteViewOperation : ViewOperation
    {
        protected override string Method
        {
            get { return "DeleteView"; }
        }

        protected override void WriteParameters(StringBuilder body)
        {
            Param(body, "listName", In("list"));
            Param(body, "viewName", In("viewid"));
        }
    }
}
