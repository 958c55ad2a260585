using System.Text;
using System.Xml;

namespace SharePointDataProvider
{
    /// <summary>
    /// spsListLists: the lists of the site (Lists GetListCollection), one row a list: title, id, itemcount, basetemplate, defaultviewurl.
    /// </summary>
    internal class ListTableOperation : SoapServiceOperation
    {
        protected override string Service
        {
            get { return "Lists"; }
        }

        protected override string Method
        {
            get { return "GetListCollection"; }
        }

        /// <summary>
        /// The body carries no parameter elements.
        /// </summary>
        protected override void WriteParameters(StringBuilder body)
        {
            // GetListCollection takes no parameters.
        }

        protected override void ReadResponse(XmlDocument response)
        {
            // Each List element becomes one row.
            foreach (XmlNode list in Elements(response, "List"))
            {
                context.SetOutputValue("title", Attr(list, "Title"));
                context.SetOutputValue("id", Attr(list, "ID"));
                context.SetOutputValue("itemcount", Attr(list, "ItemCount"));
                context.SetOutputValue("description", Attr(list, "Description"));
                // Known template numbers become names; for example "101" gives "DocumentLibrary".
                context.SetOutputValue("basetemplate", TemplateName(Attr(list, "ServerTemplate")));
                context.SetOutputValue("defaultviewurl", Attr(list, "DefaultViewUrl"));
                context.PushOutput();
            }
        }

        /// <summary>The template name of a server template number (101 DocumentLibrary...).</summary>
        private static string TemplateName(string serverTemplate)
        {
            switch (serverTemplate)
            {
                case "100": return "GenericList";
                case "101": return "DocumentLibrary";
                case "106": return "Events";
                case "107": return "Tasks";
                case "600": return "ExternalList";
            }
            // Unknown numbers pass through unchanged, so "104" stays "104"; a missing
            // ServerTemplate gives "" rather than null.
            return serverTemplate ?? "";
        }

        /// <summary>
        /// A missing attribute gives null, so title, id and the other columns can be null.
        /// </summary>
        private static string Attr(XmlNode node, string name)
        {
            XmlAttribute attribute = node.Attributes[name];
            return attribute == null ? null : attribute.Value;
        }
    }
}
