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
                context.ab("list", In("list"));
                context.ab("viewid", Attr(view, "Name"));
                context.ab("name", Attr(view, "DisplayName"));
                context.ab("type", Attr(view, "Type"));
                context.ab("isdefault", StringHelper.ToBoolean(Attr(view, "DefaultView"), false) ? "true" : "false");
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
