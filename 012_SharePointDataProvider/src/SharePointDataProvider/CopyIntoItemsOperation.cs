using System.Text;
using System.Xml;

namespace SharePointDataProvider
{
    /// <summary>
    /// spsCopyDocument, the copy CopyDocumentOperation hands to the dispatcher: Copy
    /// CopyIntoItemsLocal of Library/DocumentName to NewLibrary/NewDocumentName (the same name
    /// when none is given).
    /// </summary>
    internal class CopyIntoItemsOperation : SoapServiceOperation
    {
        protected override string Service
        {
            get { return "Copy"; }
        }

        protected override string Method
        {
            get { return "CopyIntoItemsLocal"; }
        }

        private string Destination()
        {
            string name = StringHelper.qd(In("newdocumentname"), In("documentname"));
            // The library loses slashes at both ends and the name its leading ones, so "Docs/" and
            // "/a.txt" join as Docs/a.txt.
            return SiteUrl() + In("newlibrary").Trim('/') + "/" + name.TrimStart('/');
        }

        protected override void WriteParameters(StringBuilder body)
        {
            Param(body, "SourceUrl", SiteUrl() + In("library").Trim('/') + "/" + In("documentname").TrimStart('/'));
            // The destination is escaped because it is placed as text inside a <string> element
            // built here.
            XmlParam(body, "DestinationUrls", "<string>" + SecurityElementEscape(Destination()) + "</string>");
        }

        protected override void ReadResponse(XmlDocument response)
        {
            XmlNode result = FirstElement(response, "CopyResult");
            XmlAttribute code = result == null ? null : result.Attributes["ErrorCode"];
            // Only ErrorCode "Success" counts. A missing CopyResult or ErrorCode is reported as
            // code 500.
            if (code == null || code.Value != "Success")
            {
                XmlAttribute message = result == null ? null : result.Attributes["ErrorMessage"];
                throw new ConnectorException(code == null ? "500" : code.Value, message == null ? "The document was not copied." : message.Value);
            }
            context.SetOutputValue("result", "true");
            context.SetOutputValue("FileRef", new System.Uri(Destination()).AbsolutePath);
            context.PushOutput();
        }
    }
}
