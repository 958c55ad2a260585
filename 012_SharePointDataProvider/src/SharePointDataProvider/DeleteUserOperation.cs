using System.Text;
using System.Xml;

namespace SharePointDataProvider
{
    /// <summary>
    /// spsDeleteUser: removes a user from the site (UserGroup RemoveUserFromSite).
    /// </summary>
    internal class DeleteUserOperation : SoapServiceOperation
    {
        protected override string Service
        {
            get { return "UserGroup"; }
        }

        protected override string Method
        {
            get { return "RemoveUserFromSite"; }
        }

        protected override void WriteParameters(StringBuilder body)
        {
            // The login name is sent as given; no domain prefix is added here.
            Param(body, "userLoginName", In("loginname", "userloginname"));
        }
    }
}
