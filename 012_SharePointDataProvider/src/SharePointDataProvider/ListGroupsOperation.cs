using System.Text;
using System.Xml;

namespace SharePointDataProvider
{
    /// <summary>
    /// spsListGroups: the groups of the site or of a user (UserGroup).
    /// </summary>
    internal class ListGroupsOperation : SoapServiceOperation
    {
        protected override string Service
        {
            get { return "UserGroup"; }
        }

        protected override void WriteParameters(StringBuilder body)
        {
            // userLoginName is sent only when UserName is given. Method tests the same input, so
            // the element and the method always agree.
            if (!StringHelper.IsNullOrEmpty(In("username"))) Param(body, "userLoginName", In("username"));
        }

        protected override void ReadResponse(XmlDocument response)
        {
            // One output row is pushed per Group element.
            PushElements(response, "Group");
        }

        protected override string Method
        {
            get { return !StringHelper.IsNullOrEmpty(In("username")) ? "GetGroupCollectionFromUser" : "GetGroupCollectionFromSite"; }
        }
    }
}
