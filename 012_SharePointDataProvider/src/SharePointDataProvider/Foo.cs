using System.Text;
using System.Xml;

namespace SharePointDataProvider
{
    /// <summary>
    /// spsAddView: adds a view to a list (Views AddView).
    /// </summary>
    internal class Foo : SoapServiceOperation
    {
        protected override string Service
        {
            get { return "Views"; }
        }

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
            XmlParam(body, "rowLimit", "<RowLimit Paged=\"TRUE\">" + StringHelper.qd(In("rowlimit"), "100") + "</RowLimit>");
            Param(body, "type", StringHelper.qd(In("type"), "HTML"));
            Param(body, "makeViewDefault", StringHelper.qx(In("default"), false) ? "true" : "false");
        }

        protected override void ReadResponse(XmlDocument response)
        {
            foreach (XmlNode view in Elements(response, "View"))
            {
                context.ab("list", In("list"));
                context.ab("viewid", Attr(view, "Name"));
                context.ab("name", Attr(view, "DisplayName"));
                context.ab("type", Attr(view, "Type"));
                context.ab("isdefault", StringHelper.qx(Attr(view, "DefaultView"), false) ? "true" : "false");
                context.mV();
            }
        }

        private static string Attr(XmlNode node, string name)
        {
            XmlAttribute attribute = node.Attributes[name];
            return attribute == null ? null : attribute.Value;
        }
    }
}
