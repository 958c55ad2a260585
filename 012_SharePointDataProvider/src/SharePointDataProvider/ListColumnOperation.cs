using System.Text;

namespace SharePointDataProvider
{
    /// <summary>
    /// The side spsAddListColumn, spsUpdateListColumn and spsDeleteListColumn share: Lists
    /// UpdateList of the input's list, with the Field element of the column the inputs describe
    /// under the fields parameter of the operation (newFields, updateFields, deleteFields).
    /// </summary>
    internal abstract class ListColumnOperation : SoapServiceOperation
    {
        /// <summary>The UpdateList parameter that carries the field: "newFields"...</summary>
        protected abstract string FieldsParameter { get; }

        protected override string Service
        {
            get { return "Lists"; }
        }

        protected override string Method
        {
            get { return "UpdateList"; }
        }

        protected override void WriteParameters(StringBuilder body)
        {
            Param(body, "listName", In("list"));
            XmlParam(body, "listProperties", "");
            XmlParam(body, FieldsParameter, "<Fields><Method ID=\"1\">" + FieldXml() + "</Method></Fields>");
            Param(body, "listVersion", "");
        }

        /// <summary>The Field element of the column the inputs describe.</summary>
        protected virtual string FieldXml()
        {
            StringBuilder field = new StringBuilder("<Field");
            Attribute(field, "Name", In("columnname"));
            Attribute(field, "DisplayName", In("displayname", "columnname"));
            Attribute(field, "Type", StringHelper.qd(In("columntype"), "Text"));
            Attribute(field, "MaxLength", In("maxlength"));
            Attribute(field, "Required", StringHelper.IsNullOrEmpty(In("required")) ? "" : StringHelper.ToBoolean(In("required"), false) ? "TRUE" : "FALSE");
            Attribute(field, "ReadOnly", StringHelper.IsNullOrEmpty(In("readonly")) ? "" : StringHelper.ToBoolean(In("readonly"), false) ? "TRUE" : "FALSE");
            field.Append(">");
            if (!StringHelper.IsNullOrEmpty(In("defaultvalue")))
            {
                field.Append("<Default>").Append(SecurityElementEscape(In("defaultvalue"))).Append("</Default>");
            }
            return field.Append("</Field>").ToString();
        }

        private static void Attribute(StringBuilder field, string name, string value)
        {
            if (!StringHelper.IsNullOrEmpty(value))
            {
                field.Append(' ').Append(name).Append("=\"").Append(SecurityElementEscape(value)).Append('"');
            }
        }
    }
}
