using System.Text;
using System.Xml;

namespace SharePointDataProvider
{
    /// <summary>
    /// spsDescribeList: the fields of a list (Lists GetList), one row a field with the names the column reader takes.
    /// </summary>
    internal class ListItemsOperation : SoapServiceOperation
    {
        /// <summary>
        /// Both "Service" and "Method" name the SOAP call; the "Lists" service also serves
        /// ListTableOperation with another method.
        /// </summary>
        protected override string Service
        {
            get { return "Lists"; }
        }

        protected override string Method
        {
            get { return "GetList"; }
        }

        protected override void WriteParameters(StringBuilder body)
        {
            Param(body, "listName", In("list", "table"));
        }

        protected override void ReadResponse(XmlDocument response)
        {
            // Each Field element becomes one row, pushed once all its columns are set.
            foreach (XmlNode field in Elements(response, "Field"))
            {
                string name = Attr(field, "Name");
                context.SetOutputValue("name", name);
                context.SetOutputValue("displayname", Attr(field, "DisplayName"));
                context.SetOutputValue("type", Attr(field, "Type"));
                context.SetOutputValue("hidden", StringHelper.qd(Attr(field, "Hidden"), "false"));
                context.SetOutputValue("readonly", StringHelper.qd(Attr(field, "ReadOnly"), "false"));
                // "readonly" and "isreadonly" both carry the ReadOnly attribute, so a reader
                // asking by either name gets the same value.
                context.SetOutputValue("isreadonly", StringHelper.qd(Attr(field, "ReadOnly"), "false"));
                context.SetOutputValue("frombasetype", StringHelper.qd(Attr(field, "FromBaseType"), "false"));
                context.SetOutputValue("required", StringHelper.qd(Attr(field, "Required"), "false"));
                context.SetOutputValue("columnsize", Attr(field, "MaxLength"));
                context.SetOutputValue("description", Attr(field, "Description"));
                // Only the field whose Name is exactly "ID" is flagged as key; the comparison is
                // ordinal and case-sensitive.
                context.SetOutputValue("iskey", name == "ID" ? "true" : "false");
                context.SetOutputValue("filterable", StringHelper.qd(Attr(field, "Filterable"), "true"));
                // A managed-metadata field names its term store, term set and anchor term among
                // the properties of its customization.
                foreach (XmlNode property in field.SelectNodes(".//*[local-name()='Property']"))
                {
                    XmlNode key = property.SelectSingleNode("*[local-name()='Name']");
                    XmlNode value = property.SelectSingleNode("*[local-name()='Value']");
                    // A Property without a Name child gets "", which matches no target below and
                    // is skipped.
                    string propertyName = key == null ? "" : key.InnerText;
                    // Only SspId, TermSetId and AnchorId are copied; every other property name
                    // yields null and writes nothing.
                    string target = propertyName == "SspId" ? "termstoreid" : propertyName == "TermSetId" ? "termsetid" : propertyName == "AnchorId" ? "anchorid" : null;
                    if (target != null && value != null)
                    {
                        context.SetOutputValue(target, value.InnerText);
                    }
                }
                context.PushOutput();
            }
        }

        /// <summary>
        /// A missing attribute gives null here, not "" as in ListVersionsOperation.
        /// </summary>
        private static string Attr(XmlNode node, string name)
        {
            XmlAttribute attribute = node.Attributes[name];
            return attribute == null ? null : attribute.Value;
        }
    }
}
