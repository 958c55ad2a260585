using System.Text;
using System.Xml;

namespace SharePointDataProvider
{
    /// <summary>
    /// spsDeleteView: removes a view of a list (Views DeleteView).
    /// </summary>
    internal class FoX : SoapServiceOperation
    {
        protected override string Service
        {
            get { return "Views"; }
        }

        protected override string Method
        {
            get { return "DeleteView"; }
        }

        protected override void WriteParameters(StringBuilder body)
        {
            Param(body, "listName", In("list"));
            Param(body, "viewName", In("viewid"));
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
