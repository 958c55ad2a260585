using System.Text;
using System.Xml;

namespace SharePointDataProvider
{
    /// <summary>
    /// spsDeleteUserFromGroup: removes a user from a group (UserGroup RemoveUserFromGroup).
    /// </summary>
    internal class DeleteUserFromGroupOperation : SoapServiceOperation
    {
        protected override string Service
        {
            get { return "UserGroup"; }
        }

        protected override string Method
        {
            get { return "RemoveUserFromGroup"; }
        }

        protected override void WriteParameters(StringBuilder body)
        {
            // Both element names must match RemoveUserFromGroup exactly, case included.
            Param(body, "groupName", In("group", "groupname"));
            Param(body, "userLoginName", In("userloginname", "loginname"));
        }
    }
}
