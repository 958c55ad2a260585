using System.Text;

namespace SalesforceConnector
{
    /// <summary>
    /// Builds a SOAP envelope: the method (y) in its namespace (HQ), its parameters (Q, g), raw
    /// body XML (E) wrapped in an element when L(name, attributes) names one, or a whole custom
    /// body (V), and the header XML (M). HA sets the address the SoapRequest of the same context
    /// posts to. n() clears everything but the address for the next call.
    /// </summary>
    internal class SoapClient
    {
        private readonly CommandContext context;
        private string method;
        private string methodNamespace = "";
        private string headers = "";
        private string customBody;
        private string wrapperName;
        private string wrapperAttributes;
        private readonly StringBuilder parameters = new StringBuilder();
        private readonly StringBuilder body = new StringBuilder();

        public SoapClient(CommandContext context)
        {
            this.context = context;
        }

        /// <summary>Adds a parameter element.</summary>
        public void Q(string name, string value)
        {
            parameters.Append('<').Append(name).Append('>').Append(StringUtil.XmlEscape(value)).Append("</").Append(name).Append('>');
        }

        public void g(string name, string value) { Q(name, value); }

        /// <summary>The namespace of the header elements; they carry their own xmlns here.</summary>
        public void g(string headerNamespace) { }

        /// <summary>Sends parameters in the method's namespace (the only form used).</summary>
        public void HC(bool value) { }

        public void y(string methodName) { method = methodName; }

        public void HQ(string ns) { methodNamespace = ns; }

        /// <summary>The address the envelope is posted to.</summary>
        public void HA(string url) { context.SetParameter("soap:url", url); }

        public void HH(string soapAction) { context.SetParameter("soap:action", soapAction); }

        public void V(string xml) { customBody = xml; }

        public void E(string xml) { body.Append(xml); }

        public void L(string elementName, string attributes)
        {
            wrapperName = elementName;
            wrapperAttributes = attributes;
        }

        public string i() { return headers; }

        public void M(string headerXml) { headers = headerXml ?? ""; }

        /// <summary>Envelope building mode on or off; the envelope is built in one piece.</summary>
        public void R(bool value) { }

        public void D() { }

        /// <summary>The envelope.</summary>
        public string L()
        {
            StringBuilder xml = new StringBuilder();
            xml.Append("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
            xml.Append("<soapenv:Envelope xmlns:soapenv=\"http://schemas.xmlsoap.org/soap/envelope/\">");
            xml.Append("<soapenv:Header>").Append(headers).Append("</soapenv:Header>");
            xml.Append("<soapenv:Body>");
            if (customBody != null)
            {
                xml.Append(customBody);
            }
            else
            {
                xml.Append('<').Append(method).Append(" xmlns=\"").Append(methodNamespace).Append("\">");
                xml.Append(parameters);
                if (wrapperName != null)
                {
                    xml.Append('<').Append(wrapperName).Append(' ').Append(wrapperAttributes).Append('>').Append(body).Append("</").Append(wrapperName).Append('>');
                }
                else
                {
                    xml.Append(body);
                }
                xml.Append("</").Append(method).Append('>');
            }
            xml.Append("</soapenv:Body></soapenv:Envelope>");
            return xml.ToString();
        }

        /// <summary>The TLS status of the last call (none is kept).</summary>
        public string S() { return ""; }

        /// <summary>The address of the last call.</summary>
        public string k() { return (string)context.GetObject("soap:url"); }

        /// <summary>Clears the method, parameters, body and headers.</summary>
        public void n()
        {
            method = null;
            headers = "";
            customBody = null;
            wrapperName = null;
            wrapperAttributes = null;
            parameters.Length = 0;
            body.Length = 0;
        }
    }
}
