using System.Text;
using System.Xml;

namespace SharePointDataProvider
{
    /// <summary>
    /// The SELECT of SelectCommand: Lists GetListItems with the CAML query built from WHERE
    /// (filter), the fields, the query options, the row limit (maxresults), the view and the
    /// page marker (itemmarker). One row an item, its fields lower-cased without "ows_", each
    /// with the marker of the next page as itemmarker.
    /// </summary>
    internal class SelectListItemsOperation : SoapServiceOperation
    {
        protected override string Service
        {
            get { return "Lists"; }
        }

        protected override string Method
        {
            get { return "GetListItems"; }
        }

        protected override void WriteParameters(StringBuilder body)
        {
            Param(body, "listName", In("list"));
            Param(body, "viewName", In("viewid"));
            string filter = In("filter");
            XmlParam(body, "query", StringHelper.IsNullOrEmpty(filter) ? "" : filter.StartsWith("<Query") ? filter : "<Query>" + filter + "</Query>");
            StringBuilder fields = new StringBuilder();
            string names = In("fields");
            if (!StringHelper.IsNullOrEmpty(names) && names.StartsWith("<"))
            {
                fields.Append(names);
            }
            else if (!StringHelper.IsNullOrEmpty(names) && names != "*")
            {
                fields.Append("<ViewFields>");
                foreach (string name in names.Split(','))
                {
                    if (name.Trim().Length > 0)
                    {
                        fields.Append("<FieldRef Name=\"").Append(SecurityElementEscape(name.Trim())).Append("\" />");
                    }
                }
                fields.Append("</ViewFields>");
            }
            XmlParam(body, "viewFields", fields.ToString());
            Param(body, "rowLimit", In("maxresults"));
            StringBuilder options = new StringBuilder("<QueryOptions>");
            if (!StringHelper.IsNullOrEmpty(In("queryoptions")))
            {
                options.Append(In("queryoptions"));
            }
            else
            {
                string marker = In("itemmarker");
                if (!StringHelper.IsNullOrEmpty(marker) && marker != "Paged=TRUE")
                {
                    options.Append("<Paging ListItemCollectionPositionNext=\"").Append(SecurityElementEscape(marker)).Append("\" />");
                }
                if (StringHelper.ToBoolean(In("expandrecurrence"), false))
                {
                    options.Append("<ExpandRecurrence>TRUE</ExpandRecurrence>");
                }
                options.Append("<ViewAttributes Scope=\"RecursiveAll\" />");
            }
            options.Append("</QueryOptions>");
            XmlParam(body, "queryOptions", options.ToString());
        }

        protected override void ReadResponse(XmlDocument response)
        {
            XmlNode data = FirstElement(response, "data");
            XmlAttribute next = data == null ? null : data.Attributes["ListItemCollectionPositionNext"];
            foreach (XmlNode row in Elements(response, "row"))
            {
                foreach (XmlAttribute attribute in row.Attributes)
                {
                    string name = attribute.LocalName.StartsWith("ows_") ? attribute.LocalName.Substring(4) : attribute.LocalName;
                    context.SetOutputValue(name.ToLower(), attribute.Value);
                }
                if (next != null)
                {
                    context.SetOutputValue("itemmarker", next.Value);
                }
                context.PushOutput();
            }
        }
    }
}
