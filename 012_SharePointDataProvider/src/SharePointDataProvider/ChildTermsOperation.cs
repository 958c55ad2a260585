using System.Text;
using System.Xml;

namespace SharePointDataProvider
{
    /// <summary>
    /// The terms of a term set (TermValidator): TaxonomyClientService GetChildTermsInTermSet
    /// with the term store, the term set, the anchor term and the locale; one row a term, its id
    /// (a9), label (a32) and whether the label is the default one (a31).
    /// </summary>
    internal class ChildTermsOperation : SoapServiceOperation
    {
        protected override string Service
        {
            get { return "TaxonomyClientService"; }
        }

        protected override string Method
        {
            get { return "GetChildTermsInTermSet"; }
        }

        protected override void WriteParameters(StringBuilder body)
        {
            Param(body, "sspId", In("termstoreid"));
            Param(body, "lcid", StringHelper.qd(In("lcid"), "1033"));
            Param(body, "termId", In("termid"));
            Param(body, "termSetId", In("termsetid"));
        }

        protected override void ReadResponse(XmlDocument response)
        {
            XmlNode result = FirstElement(response, "GetChildTermsInTermSetResult");
            if (result == null || StringHelper.IsNullOrEmpty(result.InnerText))
            {
                return;
            }
            XmlDocument terms = new XmlDocument();
            terms.LoadXml(result.InnerText);
            foreach (XmlNode term in Elements(terms, "T"))
            {
                XmlNode label = FirstElement(term, "TL");
                context.SetOutputValue("id", term.Attributes["a9"] == null ? "" : term.Attributes["a9"].Value);
                context.SetOutputValue("termlabelvalue", label == null || label.Attributes["a32"] == null ? "" : label.Attributes["a32"].Value);
                context.SetOutputValue("isdefaultlabel", label == null || label.Attributes["a31"] == null ? "" : label.Attributes["a31"].Value);
                context.PushOutput();
            }
        }
    }
}
