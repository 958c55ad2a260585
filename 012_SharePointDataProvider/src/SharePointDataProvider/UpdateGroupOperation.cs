using System.Text;
using System.Xml;

namespace SharePointDataProvider
{
    /// <summary>
    /// spsUpdateGroup: changes a group (UserGroup UpdateGroupInfo).
    /// </summary>
    internal class UpdateGroupOperation : SoapServiceOperation
    {
        protected override string Service
        {
            get { return "UserGroup"; }
        }

        protected override string Method
        {
            get { return "UpdateGroupInfo"; }
        }

        protected override void WriteParameters(StringBuilder body)
        {
            Param(body, "oldGroupName", In("id", "name", "groupname"));
            Param(body, "groupName", In("name", "groupname"));
            Param(body, "ownerIdentifier", In("owner", "owneridentifier"));
            Param(body, "ownerType", StringHelper.qd(In("ownertype"), "user"));
            Param(body, "description", In("description"));
        }
    }
}
