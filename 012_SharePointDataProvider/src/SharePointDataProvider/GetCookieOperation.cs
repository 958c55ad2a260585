using System.Text;
using System.Xml;

namespace SharePointDataProvider
{
    /// <summary>
    /// spsGetCookie: forms sign-in (Authentication Login with user and password); pushes the
    /// cookie name the service returns as cookie, and its error code as result.
    /// </summary>
    internal class GetCookieOperation : SoapServiceOperation
    {
        protected override string Service
        {
            get { return "Authentication"; }
        }

        protected override string Method
        {
            get { return "Login"; }
        }

        protected override void WriteParameters(StringBuilder body)
        {
            Param(body, "username", In("user", "username"));
            Param(body, "password", In("password"));
        }

        protected override void ReadResponse(XmlDocument response)
        {
            XmlNode name = FirstElement(response, "CookieName");
            XmlNode code = FirstElement(response, "ErrorCode");
            if (code != null && code.InnerText != "NoError")
            {
                throw new ConnectorException(code.InnerText, "The sign-in failed: " + code.InnerText + ".");
            }
            context.SetOutputValue("cookie", name == null ? "" : name.InnerText);
            context.SetOutputValue("result", code == null ? "" : code.InnerText);
            context.PushOutput();
        }
    }
}
