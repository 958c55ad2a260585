using System.Text;
using System.Xml;

namespace SharePointDataProvider
{
    /// <summary>
    /// spsAddRoles: adds a role definition (UserGroup AddRole).
    /// </summary>
    internal class AddRolesOperation : SoapServiceOperation
    {
        protected override string Service
        {
            get { return "UserGroup"; }
        }

        protected override string Method
        {
            get { return "AddRole"; }
        }

        /// <summary>
        /// Each Param names an AddRole parameter. The permission mask is passed on as given, with
        /// no conversion or check here.
        /// </summary>
        protected override void WriteParameters(StringBuilder body)
        {
            Param(body, "roleName", In("name", "rolename"));
            Param(body, "description", In("description"));
            Param(body, "permissionMask", In("permissions", "permissionmask"));
        }
    }
}
