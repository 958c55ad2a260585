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
            Param(body, "fileName", file.Contains("://") || StringHelper.IsNullOrEmpty(library) ? file : SiteUrl() + library.Trim('/') + "/" + file.TrimStart('/'));
        }

        protected override void ReadResponse(XmlDocument response)
        {
            foreach (XmlNode version in Elements(response, "result"))
            {
                context.ab("id", Attr(version, "version").TrimStart('@'));
                context.ab("comments", Attr(version, "comments"));
                context.ab("createby", Attr(version, "createdBy"));
                context.ab("date", Attr(version, "created"));
                context.ab("size", Attr(version, "size"));
                context.ab("url", Attr(version, "url"));
                context.ab("library", In("library"));
                context.ab("file", In("file", "remotefile", "fileref"));
                context.mV();
            }
        }

        private static string Attr(XmlNode node, string name)
        {
            XmlAttribute attribute = node.Attributes[name];
            return attribute == null ? "" : attribute.Value;
        }
    }
}
