using System.Text;
using System.Xml;

namespace SharePointDataProvider
{
    /// <summary>
    /// spsAddGroups: adds a group (UserGroup AddGroup).
    /// </summary>
    internal class AddGroupsOperation : SoapServiceOperation
    {
        protected override string Service
        {
            get { return "UserGroup"; }
        }

        protected override string Method
        {
            get { return "AddGroup"; }
        }

        /// <summary>
        /// The first argument of each Param is the name of an AddGroup parameter, sent as written.
        /// Renaming one changes what goes to the UserGroup service.
        /// </summary>
        protected override void WriteParameters(StringBuilder body)
        {
            Param(body, "groupName", In("name", "groupname"));
            Param(body, "ownerIdentifier", In("owner", "owneridentifier"));
            Param(body, "ownerType", StringHelper.qd(In("ownertype"), "user"));
            Param(body, "defaultUserLoginName", In("defaultuser", "defaultuserloginname"));
            Param(body, "description", In("description"));
        }
    }
}
