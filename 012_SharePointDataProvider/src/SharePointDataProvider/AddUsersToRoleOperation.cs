using System.Text;
using System.Xml;

namespace SharePointDataProvider
{
    /// <summary>
    /// spsAddUsersToRole: gives a user a role (UserGroup AddUserToRole).
    /// </summary>
    internal class AddUsersToRoleOperation : SoapServiceOperation
    {
        protected override string Service
        {
            get { return "UserGroup"; }
        }

        protected override string Method
        {
            get { return "AddUserToRole"; }
        }

        /// <summary>
        /// These are the same user fields as AddUsersToGroupOperation, with roleName in place of
        /// groupName. The first Param argument is the AddUserToRole parameter name.
        /// </summary>
        protected override void WriteParameters(StringBuilder body)
        {
            Param(body, "roleName", In("role", "rolename"));
            Param(body, "userName", In("username", "name"));
            Param(body, "userLoginName", In("userloginname", "loginname"));
            Param(body, "userEmail", In("useremail", "email"));
            Param(body, "userNotes", In("usernotes", "notes"));
        }
    }
}
