using System.Xml;

namespace SharePointDataProvider
{
    /// <summary>
    /// The side spsListViews, spsAddView, spsUpdateView and spsDeleteView share: a method of the
    /// Views service, whose response gives one row a View element (list, viewid, name, type,
    /// isdefault).
    /// </summary>
    internal abstract class ViewOperation : SoapServiceOperation
    {
        protected override string Service
        {
            get { return "Views"; }
        }

        protected override void ReadResponse(XmlDocument response)
        {
            foreach (XmlNode view in Elements(response, "View"))
            {
                context.SetOutputValue("list", In("list"));
                context.SetOutputValue("viewid", Attr(view, "Name"));
                context.SetOutputValue("name", Attr(view, "DisplayName"));
                context.SetOutputValue("type", Attr(view, "Type"));
                context.SetOutputValue("isdefault", StringHelper.ToBoolean(Attr(view, "DefaultView"), false) ? "true" : "false");
                context.PushOutput();
            }
        }

        private static string Attr(XmlNode node, string name)
        {
            XmlAttribute attribute = node.Attributes[name];
            return attribute == null ? null : attribute.Value;
        }
    }
}
