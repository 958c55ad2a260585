using System.Text;
using System.Xml;

namespace SharePointDataProvider
{
    /// <summary>
    /// spsDeleteRole: removes a role definition (UserGroup RemoveRole).
    /// </summary>
    internal class DeleteRoleOperation : SoapServiceOperation
    {
        protected override string Service
        {
            get { return "UserGroup"; }
        }

        protected override string Method
        {
            get { return "RemoveRole"; }
        }

        protected override void WriteParameters(StringBuilder body)
        {
            // roleName must keep this spelling and case to match the RemoveRole element.
            Param(body, "roleName", In("name", "rolename"));
        }
    }
}
