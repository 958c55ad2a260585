using System.Collections;
using System.Xml;

namespace SalesforceConnector
{
    /// <summary>
    /// Posts an envelope to the address the SoapClient of the context set, and reads the reply:
    /// c(envelope) with a column map (S) gives one row of mapped values; f(envelope, map, path)
    /// flattens each element at the path into the context's output row and hands it to the
    /// handler (or pushes it). A SOAP fault without a mapping throws ApiException.
    /// </summary>
    internal class SoapRequest
    {
        private readonly CommandContext context;
        private string contentType = "text/xml; charset=utf-8";
        private ColumnMap columns;
        private IResponseHandler handler;
        private readonly ItemList<DataRow2> rows = new ItemList<DataRow2>();

        public SoapRequest(CommandContext context)
        {
            this.context = context;
        }

        public void p(string type) { contentType = type; }

        public void i(IResponseHandler responseHandler) { handler = responseHandler; }

        public void S(ColumnMap map, ItemList<string> repeatPaths, bool flatten) { columns = map; }

        /// <summary>Posts the envelope; the mapped values of the reply become the row c() returns.</summary>
        public void c(string envelope)
        {
            XmlDocumentWriter reply = Post(envelope);
            DataRow2 row = new DataRow2();
            bool found = false;
            // Each map key is a path in the reply and each value is the column it fills. A row is
            // added only when at least one path matched, so a reply with none of them adds nothing
            // to what c() returns.
            foreach (DictionaryEntry entry in columns)
            {
                if (reply.Rw((string)entry.Key))
                {
                    row.SetValue((string)entry.Value, reply.L());
                    found = true;
                }
            }
            if (found) rows.Add(row);
        }

        public ItemList<DataRow2> c() { return rows; }

        /// <summary>Posts the envelope and hands on each record at the path.</summary>
        public void f(string envelope, ColumnMap map, string resultPath, bool flatten)
        {
            XmlDocumentWriter reply = Post(envelope);
            // Faults are checked before the path lookup, so a fault reply throws instead of
            // looking like an empty result.
            ThrowFault(reply);
            XmlElement first = reply.Find(resultPath);
            // With no element at the path, the handler still gets the rows collected so far, which
            // may be none, so it can finish.
            if (first == null)
            {
                if (handler != null) handler.HandleResults(rows);
                return;
            }
            XmlNode parent = first.ParentNode;
            // Siblings of the first match that share its local name are the records. Other
            // elements under the same parent are skipped.
            foreach (XmlNode node in parent.ChildNodes)
            {
                if (!(node is XmlElement) || node.LocalName != first.LocalName) continue;
                // The context's current row is reused for every record and cleared here, so a copy
                // goes into rows. Without the copy every entry would be the same row.
                DataRow2 row = context.GetCurrentRow();
                row.dm(false);
                Flatten(row, "", (XmlElement)node);
                DataRow2 copy = new DataRow2();
                copy.CopyFrom(row);
                rows.Add(copy);
                // With a handler, errors are collected per record and the rows are handed over
                // once at the end. Without one, each record ends its row on the context.
                if (handler != null) handler.CollectErrors(context);
                else context.EndRow();
            }
            if (handler != null) handler.HandleResults(rows);
        }

        /// <summary>Child elements become name (or parent_name) attributes; nil elements are left out.</summary>
        public static void Flatten(DataRow2 row, string prefix, XmlElement element)
        {
            foreach (XmlNode node in element.ChildNodes)
            {
                XmlElement child = node as XmlElement;
                if (child == null) continue;
                // Elements marked xsi:nil="true" are left out rather than set to empty text.
                if (child.GetAttribute("nil", "http://www.w3.org/2001/XMLSchema-instance") == "true") continue;
                bool hasElements = false;
                foreach (XmlNode inner in child.ChildNodes) if (inner is XmlElement) { hasElements = true; break; }
                if (hasElements)
                {
                    // Nested elements take the parent name and an underscore as prefix, e.g.
                    // Owner/Name becomes Owner_Name.
                    Flatten(row, prefix + child.LocalName + "_", child);
                }
                else if (row.GetValueCount(prefix + child.LocalName) > 0)
                {
                    // A name that already holds a value, as with repeated child elements, goes
                    // through Ih rather than SetValue.
                    row.Ih(prefix + child.LocalName, child.InnerText);
                }
                else
                {
                    row.SetValue(prefix + child.LocalName, child.InnerText);
                }
            }
        }

        private XmlDocumentWriter Post(string envelope)
        {
            string url = (string)context.GetObject("soap:url");
            if (StringUtil.IsNullOrEmpty(url)) throw new ApiException("SoapException", "No address was given for the SOAP call.");
            HttpRequest request = new HttpRequest(context.GetInputItem());
            request.Nr(url);
            request.lS(contentType);
            // With no action set, SOAPAction is sent as an empty quoted value.
            request.T("SOAPAction", (string)context.GetObject("soap:action") ?? "\"\"");
            request.Settings.SetValue("acceptfaults", "true");
            HttpRequestWriter writer = new HttpRequestWriter(request);
            try
            {
                writer.g(envelope);
                XmlDocumentWriter reply = new XmlDocumentWriter();
                reply.RJ(writer.Text());
                // The parsed reply is kept in the context under soap:response before the limits
                // are read.
                context.SetParameter("soap:response", reply);
                KeepLimitInfo(reply);
                return reply;
            }
            catch (XmlException ex)
            {
                // Only XML parse failures become ApiException. Other exceptions pass through
                // unchanged.
                throw new ApiException("SoapException", "The reply is not XML: " + ex.Message, ex);
            }
            finally
            {
                writer.t();
                // acceptfaults is removed in finally, so it goes even when sending or parsing
                // fails.
                request.Settings.dr("acceptfaults");
            }
        }

        /// <summary>Keeps the API limits of the reply header ("LimitInfo") in the context and the connection.</summary>
        private void KeepLimitInfo(XmlDocumentWriter reply)
        {
            XmlElement info = reply.Find("/Envelope/Header/LimitInfoHeader/limitInfo");
            // With no LimitInfo header, the context and the connection keep the limits they
            // already had.
            if (info == null) return;
            NameDictionary<string, string> limits = new NameDictionary<string, string>();
            foreach (XmlNode node in info.ChildNodes)
            {
                if (node is XmlElement) limits.Nv(node.LocalName, node.InnerText);
            }
            context.SetParameter("LimitInfo", limits);
            IAuditContext connection = context.GetObject("connection") as IAuditContext;
            if (connection != null) connection.GM().Nt("LimitInfo", limits);
        }

        private static void ThrowFault(XmlDocumentWriter reply)
        {
            if (reply.Rw("/Envelope/Body/Fault/faultstring"))
            {
                string message = reply.L();
                // faultcode may be absent, and then the code is "SoapFault".
                string code = reply.Rw("/Envelope/Body/Fault/faultcode") ? reply.L() : "SoapFault";
                throw new ApiException(code, message);
            }
        }
    }
}
