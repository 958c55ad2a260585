using System.Text;
using System.Xml;

namespace SharePointDataProvider
{
    /// <summary>
    /// spsDeleteUserFromRole: takes a role from a user (UserGroup RemoveUserFromRole).
    /// </summary>
    internal class DeleteUserFromRoleOperation : SoapServiceOperation
    {
        protected override string Service
        {
            get { return "UserGroup"; }
        }

        protected override string Method
        {
            get { return "RemoveUserFromRole"; }
        }

        protected override void WriteParameters(StringBuilder body)
        {
            // Both element names must match RemoveUserFromRole exactly, case included.
            Param(body, "roleName", In("role", "rolename"));
            Param(body, "userLoginName", In("userloginname", "loginname"));
        }
    }
}
