using System;
using System.Collections.Generic;
using System.Text;

namespace SalesforceConnector
{
    /// <summary>
    /// Calls of the Bulk API on an operation's session: v1 (XML at /services/async/ver/job/...,
    /// X-SFDC-Session header) and v2 (JSON at /services/data/vver/jobs/..., bearer token), and
    /// the CSV the result calls return.
    /// </summary>
    internal static class BulkApi
    {
        private const string JobNamespace = "http://www.force.com/2009/06/asyncapi/dataload";

        /// <summary>Sends a v1 request (path after .../job/) and returns the XML reply.</summary>
        public static string SendV1(SoapOperationBase operation, CommandContext context, string method, string path, string body, string contentType)
        {
            operation.k = context;
            operation.EnsureConnection(context);
            HttpRequest request = new HttpRequest(context.GetInputItem());
            request.Nr(SoapOperationBase.BuildAsyncJobUrl(operation.serverUrl) + path);
            request.SetMethod(method);
            request.lS(contentType ?? "application/xml; charset=UTF-8");
            request.T("X-SFDC-Session", operation.sessionId);
            return Send(request, body);
        }

        /// <summary>Sends a v2 request (path after /services/data/vver) and returns the reply text.</summary>
        public static string SendV2(SoapOperationBase operation, CommandContext context, string method, string path, string body, string contentType)
        {
            operation.k = context;
            operation.EnsureConnection(context);
            HttpRequest request = new HttpRequest(context.GetInputItem());
            request.Nr(SoapCall.RestUrl(operation, context, path));
            request.SetMethod(method);
            request.lS(contentType ?? "application/json");
            request.T("Bearer " + operation.sessionId);
            return Send(request, body);
        }

        private static string Send(HttpRequest request, string body)
        {
            HttpRequestWriter writer = new HttpRequestWriter(request);
            try
            {
                writer.g(body);
                return writer.Text();
            }
            finally
            {
                writer.t();
            }
        }

        /// <summary>A jobInfo or batchInfo element as the body of a v1 request.</summary>
        public static string JobXml(string element, params string[] namesAndValues)
        {
            StringBuilder xml = new StringBuilder("<?xml version=\"1.0\" encoding=\"UTF-8\"?><" + element + " xmlns=\"" + JobNamespace + "\">");
            for (int i = 0; i + 1 < namesAndValues.Length; i += 2)
            {
                if (!StringUtil.IsNullOrEmpty(namesAndValues[i + 1])) xml.Append('<').Append(namesAndValues[i]).Append('>').Append(StringUtil.XmlEscape(namesAndValues[i + 1])).Append("</").Append(namesAndValues[i]).Append('>');
            }
            return xml.Append("</").Append(element).Append('>').ToString();
        }

        /// <summary>Pushes the children of each element at the path of the XML reply as a row.</summary>
        public static int PushXml(CommandContext context, string xml, string path)
        {
            XmlDocumentWriter reply = new XmlDocumentWriter();
            reply.RJ(xml);
            System.Xml.XmlElement first = reply.Find(path);
            if (first == null) return 0;
            int count = 0;
            foreach (System.Xml.XmlNode node in first.ParentNode.ChildNodes)
            {
                if (!(node is System.Xml.XmlElement) || node.LocalName != first.LocalName) continue;
                DataRow2 row = context.GetCurrentRow();
                row.dm(false);
                SoapRequest.Flatten(row, "", (System.Xml.XmlElement)node);
                context.EndRow();
                count++;
            }
            return count;
        }

        /// <summary>Pushes the fields of a JSON reply (one object) as a row.</summary>
        public static DataRow2 PushJson(CommandContext context, string json)
        {
            DataRow2 row = context.GetCurrentRow();
            row.dm(false);
            object document = new System.Web.Script.Serialization.JavaScriptSerializer().DeserializeObject(json);
            BatchRequestBuilder.Flatten(row, "", document);
            DataRow2 copy = new DataRow2();
            copy.CopyFrom(row);
            context.EndRow();
            return copy;
        }

        /// <summary>The fields of a JSON reply (one object) as a row, not pushed.</summary>
        public static DataRow2 PushJsonQuiet(string json)
        {
            DataRow2 row = new DataRow2();
            BatchRequestBuilder.Flatten(row, "", new System.Web.Script.Serialization.JavaScriptSerializer().DeserializeObject(json));
            return row;
        }

        /// <summary>Pushes each record of a CSV text (the first line names the columns) as a row.</summary>
        public static int PushCsv(CommandContext context, string csv)
        {
            List<List<string>> lines = ReadCsv(csv);
            if (lines.Count == 0) return 0;
            List<string> header = lines[0];
            for (int i = 1; i < lines.Count; i++)
            {
                DataRow2 row = context.GetCurrentRow();
                row.dm(false);
                for (int c = 0; c < header.Count && c < lines[i].Count; c++)
                {
                    row.SetValue(header[c], lines[i][c]);
                }
                context.EndRow();
            }
            return lines.Count - 1;
        }

        public static List<List<string>> ReadCsv(string csv)
        {
            List<List<string>> lines = new List<List<string>>();
            List<string> line = new List<string>();
            StringBuilder field = new StringBuilder();
            bool quoted = false;
            bool any = false;
            for (int i = 0; i < (csv ?? "").Length; i++)
            {
                char ch = csv[i];
                any = true;
                if (quoted)
                {
                    if (ch == '"' && i + 1 < csv.Length && csv[i + 1] == '"') { field.Append('"'); i++; }
                    else if (ch == '"') quoted = false;
                    else field.Append(ch);
                }
                else if (ch == '"') quoted = true;
                else if (ch == ',') { line.Add(field.ToString()); field.Length = 0; }
                else if (ch == '\n' || ch == '\r')
                {
                    if (ch == '\r' && i + 1 < csv.Length && csv[i + 1] == '\n') i++;
                    line.Add(field.ToString());
                    field.Length = 0;
                    lines.Add(line);
                    line = new List<string>();
                    any = false;
                }
                else field.Append(ch);
            }
            if (any || field.Length > 0 || line.Count > 0)
            {
                line.Add(field.ToString());
                lines.Add(line);
            }
            return lines;
        }

        /// <summary>The text of the element at the path of the XML reply, or null.</summary>
        public static string Value(string xml, string path)
        {
            XmlDocumentWriter reply = new XmlDocumentWriter();
            reply.RJ(xml);
            return reply.Rw(path) ? reply.L() : null;
        }
    }
}
