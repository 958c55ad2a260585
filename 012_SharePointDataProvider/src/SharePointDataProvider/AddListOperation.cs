using System.Text;
using System.Xml;

namespace SharePointDataProvider
{
    /// <summary>
    /// spsAddList: adds a list (Lists AddList); the template is a number or a name.
    /// </summary>
    internal class AddListOperation : SoapServiceOperation
    {
        protected override string Service
        {
            get { return "Lists"; }
        }

        protected override string Method
        {
            get { return "AddList"; }
        }

        protected override void WriteParameters(StringBuilder body)
        {
            Param(body, "listName", In("list", "name"));
            Param(body, "description", In("description"));
            Param(body, "templateID", TemplateId(In("template")));
        }

        /// <summary>
        /// result is set to true whenever a response is read. id is set only when the returned List
        /// element carries an ID attribute, so a caller may see no id.
        /// </summary>
        protected override void ReadResponse(XmlDocument response)
        {
            XmlNode list = FirstElement(response, "List");
            context.SetOutputValue("result", "true");
            if (list != null && list.Attributes["ID"] != null)
            {
                context.SetOutputValue("id", list.Attributes["ID"].Value);
            }
            context.PushOutput();
        }

        /// <summary>The number of a template name (GenericList 100, DocumentLibrary 101...).</summary>
        private static string TemplateId(string template)
        {
            // A null or empty template gives 100, and the four names match in any case. Any other
            // text, such as 104, passes through unchanged.
            switch ((template ?? "").ToLowerInvariant())
            {
                case "": case "genericlist": return "100";
                case "documentlibrary": return "101";
                case "events": return "106";
                case "tasks": return "107";
            }
            return template;
        }
    }
}
