using System.Text;
using System.Xml;

namespace SharePointDataProvider
{
    /// <summary>
    /// spsUpdateUser: changes a user (UserGroup UpdateUserInfo).
    /// </summary>
    internal class UpdateUserOperation : SoapServiceOperation
    {
        protected override string Service
        {
            get { return "UserGroup"; }
        }

        protected override string Method
        {
            get { return "UpdateUserInfo"; }
        }

        protected override void WriteParameters(StringBuilder body)
        {
            Param(body, "userLoginName", In("loginname", "userloginname"));
            Param(body, "userName", In("name", "username"));
            Param(body, "userEmail", In("email", "useremail"));
            Param(body, "userNotes", In("notes", "usernotes"));
        }
    }
}
