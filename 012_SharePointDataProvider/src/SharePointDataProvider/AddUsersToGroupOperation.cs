using System.Text;
using System.Xml;

namespace SharePointDataProvider
{
    /// <summary>
    /// spsAddUsersToGroup: adds a user to a group (UserGroup AddUserToGroup).
    /// </summary>
    internal class AddUsersToGroupOperation : SoapServiceOperation
    {
        protected override string Service
        {
            get { return "UserGroup"; }
        }

        protected override string Method
        {
            get { return "AddUserToGroup"; }
        }

        /// <summary>
        /// All five AddUserToGroup parameters are written on every request. Each call names the
        /// service parameter first, then the input names it reads from.
        /// </summary>
        protected override void WriteParameters(StringBuilder body)
        {
            Param(body, "groupName", In("group", "groupname"));
            Param(body, "userName", In("username", "name"));
            Param(body, "userLoginName", In("userloginname", "loginname"));
            Param(body, "userEmail", In("useremail", "email"));
            Param(body, "userNotes", In("usernotes", "notes"));
        }
    }
}
