using System.Text;
using System.Xml;

namespace SharePointDataProvider
{
    /// <summary>
    /// spsListVersions: the versions of a document of a library (Versions GetVersions), one row a version.
    /// </summary>
    internal class ListVersionsOperation : SoapServiceOperation
    {
        protected override string Service
        {
            get { return "Versions"; }
        }

        protected override string Method
        {
            get { return "GetVersions"; }
        }

        protected override void WriteParameters(StringBuilder body)
        {
            string file = In("file", "remotefile", "fileref");
            string library = In("library");
            // A full URL (containing "://"), or a file given without a library, is sent as is.
            // Otherwise slashes are trimmed at the joint, so library "Docs/" and file "/a.txt"
            // join as "Docs/a.txt" after SiteUrl().
            Param(body, "fileName", file.Contains("://") || StringHelper.IsNullOrEmpty(library) ? file : SiteUrl() + library.Trim('/') + "/" + file.TrimStart('/'));
        }

        protected override void ReadResponse(XmlDocument response)
        {
            foreach (XmlNode version in Elements(response, "result"))
            {
                // The leading '@' is stripped, so "@3.0" gives "3.0"; this relies on Attr never
                // returning null.
                context.SetOutputValue("id", Attr(version, "version").TrimStart('@'));
                context.SetOutputValue("comments", Attr(version, "comments"));
                context.SetOutputValue("createby", Attr(version, "createdBy"));
                context.SetOutputValue("date", Attr(version, "created"));
                context.SetOutputValue("size", Attr(version, "size"));
                context.SetOutputValue("url", Attr(version, "url"));
                // Every row repeats the library and file inputs, so rows can be joined back to the
                // request.
                context.SetOutputValue("library", In("library"));
                context.SetOutputValue("file", In("file", "remotefile", "fileref"));
                context.PushOutput();
            }
        }

        /// <summary>
        /// A missing attribute gives "" rather than null, which the TrimStart above needs.
        /// </summary>
        private static string Attr(XmlNode node, string name)
        {
            XmlAttribute attribute = node.Attributes[name];
            return attribute == null ? "" : attribute.Value;
        }
    }
}
