using System.Text;
using System.Xml;

namespace SharePointDataProvider
{
    /// <summary>
    /// spsCheckInDocument: checks a document in (Lists CheckInFile).
    /// </summary>
    internal class CheckInDocumentOperation : DocumentOperationBase
    {
        protected override string Service
        {
            get { return "Lists"; }
        }

        protected override string Method
        {
            get { return "CheckInFile"; }
        }

        protected override void WriteParameters(StringBuilder body)
        {
            Param(body, "pageUrl", DocumentUrl());
            Param(body, "comment", In("comment"));
            Param(body, "CheckinType", StringHelper.qd(In("checkintype"), "1"));
        }
    }
}
