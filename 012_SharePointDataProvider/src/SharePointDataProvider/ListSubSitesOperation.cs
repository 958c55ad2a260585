using System.Text;
using System.Xml;

namespace SharePointDataProvider
{
    /// <summary>
    /// spsListSubSites: the sub sites of the site (Webs GetWebCollection).
    /// </summary>
    internal class ListSubSitesOperation : SoapServiceOperation
    {
        protected override string Service
        {
            get { return "Webs"; }
        }

        protected override string Method
        {
            get { return "GetWebCollection"; }
        }

        protected override void WriteParameters(StringBuilder body)
        {
            // GetWebCollection takes no parameters.
        }

        protected override void ReadResponse(XmlDocument response)
        {
            PushElements(response, "Web");
        }
    }
}
