using System.Text;

namespace SharePointDataProvider
{
    /// <summary>
    /// spsAddView: adds a view to a list (Views AddView).
    /// </summary>
    internal class AddViewOperation : ViewOperation
    {
        protected override string Method
        {
            get { return "AddView"; }
        }

        protected override void WriteParameters(StringBuilder body)
        {
            Param(body, "listName", In("list"));
            Param(body, "viewName", In("name", "title"));
            XmlParam(body, "viewFields", In("viewfields"));
            XmlParam(body, "query", In("query"));
            // The row limit is sent wrapped in a RowLimit element with Paged="TRUE", which is why
            // it goes through XmlParam.
            XmlParam(body, "rowLimit", "<RowLimit Paged=\"TRUE\">" + StringHelper.qd(In("rowlimit"), "100") + "</RowLimit>");
            Param(body, "type", StringHelper.qd(In("type"), "HTML"));
            // makeViewDefault is always the literal true or false, whatever the default input
            // holds.
            Param(body, "makeViewDefault", StringHelper.ToBoolean(In("default"), false) ? "true" : "false");
        }
    }
}
