using System.Text;
using System.Xml;

namespace SharePointDataProvider
{
    /// <summary>
    /// spsDeleteGroup: removes a group (UserGroup RemoveGroup).
    /// </summary>
    internal class DeleteGroupOperation : SoapServiceOperation
    {
        protected override string Service
        {
            get { return "UserGroup"; }
        }

        protected override string Method
        {
            get { return "RemoveGroup"; }
        }

        protected override void WriteParameters(StringBuilder body)
        {
            // groupName must keep this spelling and case to match the RemoveGroup request element.
            Param(body, "groupName", In("name", "groupname", "id"));
        }
    }
}
