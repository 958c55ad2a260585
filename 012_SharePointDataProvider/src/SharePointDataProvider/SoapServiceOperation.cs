using System;
using System.Text;
using System.Xml;

namespace SharePointDataProvider
{
    /// <summary>
    /// The SOAP side the sps* operations share: posts one method of a site's web service
    /// (&lt;site&gt;/_vti_bin/&lt;Service&gt;.asmx: Lists, Copy, Versions, UserGroup, Views, Webs,
    /// Permissions) with the parameters the operation writes, and hands the response to the
    /// operation. The site is the input's siteurl (or url), else the connection's URL setting.
    /// </summary>
    internal abstract class SoapServiceOperation : IOperation
    {
        protected const string SoapNamespace = "http://schemas.microsoft.com/sharepoint/soap/";

        protected RequestContext context;
        protected ConnectionParameters input;

        /// <summary>The web service: "Lists", "UserGroup"...</summary>
        protected abstract string Service { get; }

        /// <summary>The method of the web service.</summary>
        protected abstract string Method { get; }

        /// <summary>The namespace of the service's methods.</summary>
        protected virtual string MethodNamespace
        {
            get { return Service == "UserGroup" ? SoapNamespace + "directory/" : SoapNamespace; }
        }

        /// <summary>Writes the method's parameters (see Param and XmlParam).</summary>
        protected abstract void WriteParameters(StringBuilder body);

        /// <summary>
        /// Reads the response; by default pushes one row with the site's result: false where the
        /// method answers false or an item's error code is not 0.
        /// </summary>
        protected virtual void ReadResponse(XmlDocument response)
        {
            XmlNode result = FirstElement(response, Method + "Result");
            XmlNode code = FirstElement(response, "ErrorCode");
            bool failed = (result != null && StringHelper.EqualsIgnoreCase(result.InnerText, "false")) || (code != null && code.InnerText != "0x00000000");
            context.SetOutputValue("result", failed ? "false" : "true");
            context.PushOutput();
        }

        public virtual void Execute(RequestContext requestContext)
        {
            context = requestContext;
            input = requestContext.mx();
            ReadResponse(Send());
        }

        /// <summary>The value of the input, or null.</summary>
        protected string In(string name)
        {
            return input.GetValue(name);
        }

        /// <summary>The value of the first input of the names that is set, or "".</summary>
        protected string In(params string[] names)
        {
            foreach (string name in names)
            {
                string value = input.GetValue(name);
                if (!StringHelper.IsNullOrEmpty(value))
                {
                    return value;
                }
            }
            return "";
        }

        /// <summary>The site's URL, ending in "/".</summary>
        protected string SiteUrl()
        {
            string site = In("siteurl", "url");
            if (StringHelper.IsNullOrEmpty(site))
            {
                ConnectionInfo connection = context.GetNamedObject("connection") as ConnectionInfo;
                site = connection == null ? "" : connection.GetSiteUrl();
            }
            return site.EndsWith("/") ? site : site + "/";
        }

        /// <summary>The site's server-relative path ("/sites/a"), without the last "/".</summary>
        protected string SitePath()
        {
            string path = new Uri(SiteUrl()).AbsolutePath;
            return path.TrimEnd('/');
        }

        protected static void Param(StringBuilder body, string name, string value)
        {
            body.Append('<').Append(name).Append('>').Append(SecurityElementEscape(value ?? "")).Append("</").Append(name).Append('>');
        }

        protected static void XmlParam(StringBuilder body, string name, string xml)
        {
            body.Append('<').Append(name).Append('>').Append(xml ?? "").Append("</").Append(name).Append('>');
        }

        protected static string SecurityElementEscape(string value)
        {
            return System.Security.SecurityElement.Escape(value);
        }

        /// <summary>
        /// Posts the envelope and returns the response. A SOAP fault or a status other than 200
        /// fails with the server's error text.
        /// </summary>
        protected XmlDocument Send()
        {
            StringBuilder body = new StringBuilder();
            body.Append("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
            body.Append("<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>");
            body.Append('<').Append(Method).Append(" xmlns=\"").Append(MethodNamespace).Append("\">");
            WriteParameters(body);
            body.Append("</").Append(Method).Append('>');
            body.Append("</soap:Body></soap:Envelope>");

            HttpRequest request = new HttpRequest(input);
            request.wT(SiteUrl() + "_vti_bin/" + Service + ".asmx");
            request.O("text/xml; charset=utf-8");
            request.GetHeaders()["SOAPAction"] = MethodNamespace + Method;
            string user = In("user");
            if (!StringHelper.IsNullOrEmpty(user))
            {
                request.y("Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(user + ":" + In("password"))));
            }
            HttpResponseReader reader = new HttpResponseReader(request);
            reader.u(body.ToString());
            string text = reader.Send("POST");
            XmlDocument response = new XmlDocument();
            try
            {
                response.LoadXml(text);
            }
            catch (XmlException)
            {
                throw new ConnectorException(reader.e().ToString(), "Unrecognized response from the server: " + reader.e() + ".");
            }
            XmlNode fault = FirstElement(response, "errorstring") ?? FirstElement(response, "faultstring");
            if (fault != null || reader.e() != 200)
            {
                throw new ConnectorException(reader.e().ToString(), fault != null ? fault.InnerText : "Unrecognized response from the server: " + reader.e() + ".");
            }
            return response;
        }

        protected static XmlNode FirstElement(XmlNode node, string localName)
        {
            XmlNodeList nodes = Elements(node, localName);
            return nodes.Count > 0 ? nodes[0] : null;
        }

        protected static XmlNodeList Elements(XmlNode node, string localName)
        {
            return node.SelectNodes(".//*[local-name()='" + localName + "']");
        }

        /// <summary>
        /// Pushes one row an element, each attribute a column; the "ows_" of list fields is
        /// dropped, so ows_Title is Title.
        /// </summary>
        protected void PushElements(XmlDocument response, string localName)
        {
            foreach (XmlNode node in Elements(response, localName))
            {
                foreach (XmlAttribute attribute in node.Attributes)
                {
                    string name = attribute.LocalName.StartsWith("ows_") ? attribute.LocalName.Substring(4) : attribute.LocalName;
                    context.SetOutputValue(name, attribute.Value);
                }
                context.PushOutput();
            }
        }
    }
}
