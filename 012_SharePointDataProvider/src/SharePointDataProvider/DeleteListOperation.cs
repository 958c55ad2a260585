using System.Text;
using System.Xml;

namespace SharePointDataProvider
{
    /// <summary>
    /// spsDeleteList: removes a list (Lists DeleteList).
    /// </summary>
    internal class DeleteListOperation : SoapServiceOperation
    {
        protected override string Service
        {
            get { return "Lists"; }
        }

        protected override string Method
        {
            get { return "DeleteList"; }
        }

        protected override void WriteParameters(StringBuilder body)
        {
            // listName must match the DeleteList request element exactly, case included.
            Param(body, "listName", In("list", "name"));
        }
    }
}
