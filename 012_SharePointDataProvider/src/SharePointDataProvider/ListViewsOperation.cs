using System.Text;

namespace SharePointDataProvider
{
    /// <summary>
    /// spsListViews: the views of a list (Views GetViewCollection).
    /// </summary>
    internal class ListViewsOperation : ViewOperation
    {
        protected override string Method
        {
            get { return "GetViewCollection"; }
        }

        protected override void WriteParameters(StringBuilder body)
        {
            Param(body, "listName", In("list"));
        }
    }
}
