using System.Text;
using System.Xml;

namespace SharePointDataProvider
{
    /// <summary>
    /// The list-item writes (Lists UpdateListItems): one Method per row of the batch, by the
    /// command of the subclass (New, Update, Delete). A single row comes as name#/value# pairs
    /// (and itemid); a batch as fieldname#N and, for each row N, the lower-cased field name at
    /// N (ItemCount rows). Pushes one row an item written: its fields (ows_ dropped), the error
    /// code and text of its Result, and the whole response as soapresponse.
    /// </summary>
    internal abstract class ListItemUpdateOperation : SoapServiceOperation
    {
        protected abstract string Command { get; }

        protected override string Service
        {
            get { return "Lists"; }
        }

        protected override string Method
        {
            get { return "UpdateListItems"; }
        }

        protected override void WriteParameters(StringBuilder body)
        {
            // OnError="Continue" lets later Methods run after one fails; each Method gets its own
            // Result.
            StringBuilder batch = new StringBuilder("<Batch OnError=\"Continue\">");
            // A missing or non-numeric ItemCount gives 0, which selects the single-row form.
            int rows = StringHelper.ToInt(In("itemcount"), 0);
            int fieldCount = input.GetAttrCount("fieldname");
            // Batch form needs both ItemCount > 0 and at least one FieldName; otherwise the
            // name/value pairs are used.
            if (rows > 0 && fieldCount > 0)
            {
                for (int row = 0; row < rows; row++)
                {
                    // Method IDs number the rows from 1.
                    StartMethod(batch, row + 1);
                    string id = null;
                    for (int field = 0; field < fieldCount; field++)
                    {
                        string name = input.GetAttr("fieldname", field);
                        // Row N's value is read from the attribute named by the lower-cased field
                        // name at index N: FieldName "Title" and title#2 = "x" give row 3 Title x.
                        string value = input.GetAttr(name.ToLower(), row);
                        // The ID column is not written as a field. It becomes the item id in
                        // EndMethod, matched without regard to case.
                        if (name.Equals("ID", System.StringComparison.OrdinalIgnoreCase))
                        {
                            id = value;
                            continue;
                        }
                        // Delete sends only the ID.
                        if (Command != "Delete")
                        {
                            Field(batch, name, value);
                        }
                    }
                    EndMethod(batch, id);
                }
            }
            else
            {
                StartMethod(batch, 1);
                int count = input.GetAttrCount("name");
                for (int field = 0; field < count && Command != "Delete"; field++)
                {
                    Field(batch, input.GetAttr("name", field), input.GetAttr("value", field));
                }
                // On delete, FileRef is added only when given.
                if (Command == "Delete" && !StringHelper.IsNullOrEmpty(In("fileref")))
                {
                    Field(batch, "FileRef", In("fileref"));
                }
                EndMethod(batch, In("itemid", "id"));
            }
            batch.Append("</Batch>");
            Param(body, "listName", In("list"));
            XmlParam(body, "updates", batch.ToString());
        }

        private void StartMethod(StringBuilder batch, int id)
        {
            batch.Append("<Method ID=\"").Append(id).Append("\" Cmd=\"").Append(Command).Append("\">");
        }

        private void EndMethod(StringBuilder batch, string itemId)
        {
            // New always sends ID "New". Other commands send the item id, empty when none is
            // known.
            Field(batch, "ID", Command == "New" ? "New" : itemId);
            batch.Append("</Method>");
        }

        private static void Field(StringBuilder batch, string name, string value)
        {
            // Names and values are escaped for XML; a null value becomes an empty field.
            batch.Append("<Field Name=\"").Append(SecurityElementEscape(name)).Append("\">").Append(SecurityElementEscape(value ?? "")).Append("</Field>");
        }

        protected override void ReadResponse(XmlDocument response)
        {
            foreach (XmlNode result in Elements(response, "Result"))
            {
                XmlNode code = FirstElement(result, "ErrorCode");
                XmlNode text = FirstElement(result, "ErrorText");
                XmlNode row = FirstElement(result, "row");
                if (row != null)
                {
                    foreach (XmlAttribute attribute in row.Attributes)
                    {
                        // Only ows_ attributes become outputs, without the prefix: ows_Title gives
                        // Title.
                        if (attribute.LocalName.StartsWith("ows_"))
                        {
                            context.SetOutputValue(attribute.LocalName.Substring(4), attribute.Value);
                        }
                    }
                }
                string errorCode = code == null ? "" : code.InnerText;
                // Without ItemCount, any code but 0x00000000 throws. Batches report it in
                // errorcode and go on to the next Result.
                if (errorCode != "0x00000000" && In("itemcount") == null)
                {
                    throw new ConnectorException(errorCode, text == null ? "The list item was not written." : text.InnerText);
                }
                context.SetOutputValue("errorcode", errorCode);
                context.SetOutputValue("errortext", text == null ? "" : text.InnerText);
                // The whole response is repeated on every pushed row.
                context.SetOutputValue("soapresponse", response.OuterXml);
                context.PushOutput();
            }
        }
    }
}
