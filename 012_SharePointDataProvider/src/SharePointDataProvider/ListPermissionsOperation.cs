using System.Text;
using System.Xml;

namespace SharePointDataProvider
{
    /// <summary>
    /// spsListPermissions: the permissions on a list or the site (Permissions GetPermissionCollection).
    /// </summary>
    internal class ListPermissionsOperation : SoapServiceOperation
    {
        protected override string Service
        {
            get { return "Permissions"; }
        }

        protected override string Method
        {
            get { return "GetPermissionCollection"; }
        }

        /// <summary>
        /// Both parameters are always written, objectName before objectType.
        /// </summary>
        protected override void WriteParameters(StringBuilder body)
        {
            Param(body, "objectName", In("objectname", "list"));
            Param(body, "objectType", StringHelper.qd(In("objecttype"), "List"));
        }

        /// <summary>
        /// Each Permission element of the response becomes one row.
        /// </summary>
        protected override void ReadResponse(XmlDocument response)
        {
            PushElements(response, "Permission");
        }
    }
}
