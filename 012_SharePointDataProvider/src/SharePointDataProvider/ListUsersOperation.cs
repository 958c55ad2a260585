using System.Text;
using System.Xml;

namespace SharePointDataProvider
{
    /// <summary>
    /// spsListUsers: the users of the site, of a group or of a role (UserGroup).
    /// </summary>
    internal class ListUsersOperation : SoapServiceOperation
    {
        protected override string Service
        {
            get { return "UserGroup"; }
        }

        protected override void WriteParameters(StringBuilder body)
        {
            // A group wins over a role when both are given; with neither, no parameter is written
            // and the site's users are read.
            if (!StringHelper.IsNullOrEmpty(In("group"))) Param(body, "groupName", In("group"));
            else if (!StringHelper.IsNullOrEmpty(In("role"))) Param(body, "roleName", In("role"));
        }

        protected override void ReadResponse(XmlDocument response)
        {
            PushElements(response, "User");
        }

        protected override string Method
        {
            // This must test the same inputs in the same order as WriteParameters, or the method
            // and its parameter would disagree.
            get { return !StringHelper.IsNullOrEmpty(In("group")) ? "GetUserCollectionFromGroup" : !StringHelper.IsNullOrEmpty(In("role")) ? "GetUserCollectionFromRole" : "GetUserCollectionFromSite"; }
        }
    }
}
