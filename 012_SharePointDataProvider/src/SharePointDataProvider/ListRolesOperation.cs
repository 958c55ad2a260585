using System.Text;
using System.Xml;

namespace SharePointDataProvider
{
    /// <summary>
    /// spsListRoles: the role definitions of the site, of a user or of a group (UserGroup).
    /// </summary>
    internal class ListRolesOperation : SoapServiceOperation
    {
        protected override string Service
        {
            get { return "UserGroup"; }
        }

        protected override void WriteParameters(StringBuilder body)
        {
            // A user name wins over a group name when both are given; with neither, no parameter
            // is written.
            if (!StringHelper.IsNullOrEmpty(In("username"))) Param(body, "userLoginName", In("username"));
            else if (!StringHelper.IsNullOrEmpty(In("groupname"))) Param(body, "groupName", In("groupname"));
        }

        protected override void ReadResponse(XmlDocument response)
        {
            PushElements(response, "Role");
        }

        protected override string Method
        {
            // This must test the same inputs in the same order as WriteParameters, or the method
            // and its parameter would disagree.
            get { return !StringHelper.IsNullOrEmpty(In("username")) ? "GetRoleCollectionFromUser" : !StringHelper.IsNullOrEmpty(In("groupname")) ? "GetRoleCollectionFromGroup" : "GetRoleCollectionFromWeb"; }
        }
    }
}
