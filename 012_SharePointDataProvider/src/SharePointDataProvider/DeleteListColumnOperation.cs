using System.Text;

namespace SharePointDataProvider
{
    /// <summary>
    /// spsDeleteListColumn: removes a column of a list (Lists UpdateList, deleteFields).
    /// </summary>
    internal class DeleteListColumnOperation : SoapServiceOperation
    {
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
            XmlParam(body, "deleteFields", "<Fields><Method ID=\"1\">" + FieldXml() + "</Method></Fields>");
            Param(body, "listVersion", "");
        }

        /// <summary>The Field element of the column the inputs describe.</summary>
        private string FieldXml()
        {
            return "<Field Name=\"" + SecurityElementEscape(In("columnname")) + "\" />";
        }
    }
}
