// Stand-in for the accounting API server and its OAuth token address, for 013_ClusterFailover's
// tests and tries. Replaces: the remote accounting REST/XML API (/api.xro/2.0/<Resource>), its
// tenant list (/connections, one tenant per Organisation record) and its token endpoint (/connect/token: client_credentials, and
// refresh_token with a refresh token it issued, each good once). A small HttpListener on
// 127.0.0.1 at a free port; records are kept in memory per resource (nested elements as sent), and every call is answered
// from them: list (with the where filter, page and If-Modified-Since sent), get by id, create (PUT), create or update
// (POST), delete. A call that names a tenant (xero-tenant-id) must name this server's tenant.
// Stop() closes the port, to stand for a failed server.
// XeroProxy (below) stands for the way to the API's fixed hosts (api.xero.com, identity.xero.com) that
// the part names when no Server is set: the HTTP proxy its ProxyServer/ProxyPort settings point at (the
// CONNECT handling and the TLS ending are Stubs.Tls.TlsEndingProxy's; the part accepts the certificate
// through SSLServerCert); it hands each request, path unchanged, to a XeroStandIn. Other hosts are refused.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Stubs.Tls;

namespace Stubs.Xero
{
    internal sealed class XeroStandIn : IDisposable
    {
        public const int PageSize = 100;
        public const string ClientId = "standin-client";
        public const string ClientSecret = "standin-secret";
        public readonly string TenantId = Guid.NewGuid().ToString();

        private readonly HttpListener listener = new HttpListener();
        private readonly Dictionary<string, List<Dictionary<string, string>>> records =
            new Dictionary<string, List<Dictionary<string, string>>>(StringComparer.OrdinalIgnoreCase);
        private readonly HashSet<string> tokens = new HashSet<string>();
        private readonly HashSet<string> refreshTokens = new HashSet<string>();
        private readonly object sync = new object();
        private Thread worker;
        private int requests;

        public int Port { get; private set; }
        public string Host { get { return "127.0.0.1"; } }
        /// <summary>The number of API calls answered so far.</summary>
        public int Requests { get { return requests; } }

        public XeroStandIn() : this(FreePort())
        {
        }

        /// <summary>A stand-in on a given port, e.g. one a client was already pointed at.</summary>
        public XeroStandIn(int port)
        {
            Port = port;
            listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
            listener.Start();
            worker = new Thread(Serve) { IsBackground = true };
            worker.Start();
            Add("Organisation", new Dictionary<string, string> { { "Name", "Stand-in Ltd" }, { "OrganisationID", TenantId } });
        }

        /// <summary>A port on 127.0.0.1 that nothing listens on now.</summary>
        public static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        /// <summary>Hands out a token as the OAuth token address would, for a test to use directly.</summary>
        public string IssueToken()
        {
            string token = Guid.NewGuid().ToString("N");
            lock (sync) tokens.Add(token);
            return token;
        }

        /// <summary>Adds a record to a resource, giving it an id when it has none.</summary>
        public Dictionary<string, string> Add(string resource, Dictionary<string, string> record)
        {
            lock (sync)
            {
                List<Dictionary<string, string>> list;
                if (!records.TryGetValue(resource, out list))
                    records[resource] = list = new List<Dictionary<string, string>>();
                string idName = IdName(resource);
                if (!record.ContainsKey(idName) || string.IsNullOrEmpty(record[idName]))
                    record[idName] = Guid.NewGuid().ToString();
                record["UpdatedDateUTC"] = DateTime.UtcNow.ToString("s", CultureInfo.InvariantCulture);
                list.Add(record);
                return record;
            }
        }

        public List<Dictionary<string, string>> Records(string resource)
        {
            lock (sync)
            {
                List<Dictionary<string, string>> list;
                return records.TryGetValue(resource, out list) ? list.ToList() : new List<Dictionary<string, string>>();
            }
        }

        public void Stop()
        {
            if (listener.IsListening)
                listener.Stop();
        }

        public void Dispose()
        {
            Stop();
            listener.Close();
        }

        /// <summary>The id element of a resource's records: Contacts -> ContactID.</summary>
        public static string IdName(string resource)
        {
            return Singular(resource) + "ID";
        }

        private static string Singular(string resource)
        {
            return resource.EndsWith("s", StringComparison.Ordinal) ? resource.Substring(0, resource.Length - 1) : resource;
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    Answer(context);
                }
                catch (Exception ex)
                {
                    try
                    {
                        Reply(context.Response, 500, "text/plain", ex.Message);
                    }
                    catch (Exception)
                    {
                        // The client has gone; there is no one left to answer.
                    }
                }
            }
        }

        private void Answer(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string path = request.Url.AbsolutePath;
            string body;
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                body = reader.ReadToEnd();

            if (path == "/connect/token" && request.HttpMethod == "POST")
            {
                var form = ParseQuery(body);
                string client, secret;
                form.TryGetValue("client_id", out client);
                form.TryGetValue("client_secret", out secret);
                if (client != ClientId || secret != ClientSecret)
                {
                    Reply(context.Response, 400, "application/json", "{\"error\":\"invalid_client\"}");
                    return;
                }
                // A refresh token is good for one refresh (and gone after it); client_credentials needs none.
                string grant, used;
                form.TryGetValue("grant_type", out grant);
                form.TryGetValue("refresh_token", out used);
                bool refreshed;
                lock (sync) refreshed = grant == "refresh_token" && used != null && refreshTokens.Remove(used);
                if (grant != "client_credentials" && !refreshed)
                {
                    Reply(context.Response, 400, "application/json", "{\"error\":\"invalid_grant\"}");
                    return;
                }
                string token = IssueToken();
                string refresh = Guid.NewGuid().ToString("N");
                lock (sync) refreshTokens.Add(refresh);
                // Tokens handed out here never expire, although the reply says expires_in 1800.
                // The real token address's access tokens stop working after those 30 minutes.
                Reply(context.Response, 200, "application/json",
                    "{\"access_token\":\"" + token + "\",\"expires_in\":1800,\"token_type\":\"Bearer\",\"refresh_token\":\"" + refresh + "\"}");
                return;
            }

            string auth = request.Headers["Authorization"] ?? "";
            bool authorised;
            lock (sync) authorised = auth.StartsWith("Bearer ", StringComparison.Ordinal) && tokens.Contains(auth.Substring(7));
            if (!authorised)
            {
                Reply(context.Response, 401, "text/plain", "AuthenticationUnsuccessful");
                return;
            }
            // No call is ever refused for rate in this stub. The real API answers 429 once a
            // tenant passes its limit of 60 calls a minute.
            Interlocked.Increment(ref requests);
            string tenant = request.Headers["xero-tenant-id"];
            // A call with no xero-tenant-id header is served as if it named this tenant. The real
            // accounting API refuses such calls.
            if (tenant != null && !string.Equals(tenant, TenantId, StringComparison.OrdinalIgnoreCase))
            {
                Reply(context.Response, 403, "text/plain", "The tenant '" + tenant + "' is not connected");
                return;
            }

            if (path == "/connections" && request.HttpMethod == "GET")
            {
                // One tenant per Organisation record.
                Reply(context.Response, 200, "application/json", "[" + string.Join(",", Records("Organisation").Select(o =>
                    "{\"tenantId\":\"" + Value(o, "OrganisationID") + "\",\"tenantType\":\"ORGANISATION\",\"tenantName\":\"" + Value(o, "Name") + "\"}")) + "]");
                return;
            }

            const string root = "/api.xro/2.0/";
            if (!path.StartsWith(root, StringComparison.OrdinalIgnoreCase))
            {
                Reply(context.Response, 404, "text/plain", "Not found");
                return;
            }
            string[] parts = path.Substring(root.Length).Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0)
            {
                Reply(context.Response, 404, "text/plain", "Not found");
                return;
            }
            string resource = parts[0];
            string id = parts.Length > 1 ? Uri.UnescapeDataString(parts[1]) : null;
            string idName = IdName(resource);

            switch (request.HttpMethod)
            {
                case "GET":
                    {
                        IEnumerable<Dictionary<string, string>> rows = Records(resource);
                        if (id != null)
                            rows = rows.Where(r => string.Equals(Value(r, idName), id, StringComparison.OrdinalIgnoreCase));
                        var query = ParseQuery(request.Url.Query.TrimStart('?'));
                        string since = request.Headers["If-Modified-Since"];
                        if (since != null)
                        {
                            DateTime from = DateTime.Parse(since, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal);
                            rows = rows.Where(r => DateTime.Parse(r["UpdatedDateUTC"], CultureInfo.InvariantCulture) >= from);
                        }
                        string where;
                        if (query.TryGetValue("where", out where) && where.Length > 0)
                            rows = rows.Where(r => Matches(r, where));
                        // The list parameters: comma-separated values one field of a record must hold.
                        foreach (var parameter in new[] { new[] { "Statuses", "Status" }, new[] { "InvoiceNumbers", "InvoiceNumber" }, new[] { "ContactIDs", "Contact.ContactID" }, new[] { "IDs", idName } })
                        {
                            string values;
                            if (query.TryGetValue(parameter[0], out values) && values.Length > 0)
                            {
                                string[] allowed = values.Split(',');
                                string field = parameter[1];
                                rows = rows.Where(r => allowed.Contains(Value(r, field) ?? "", StringComparer.OrdinalIgnoreCase));
                            }
                        }
                        string page;
                        if (query.TryGetValue("page", out page))
                        {
                            int number = int.Parse(page, CultureInfo.InvariantCulture);
                            rows = rows.Skip((number - 1) * PageSize).Take(PageSize);
                        }
                        var list = rows.ToList();
                        if (id != null && list.Count == 0)
                        {
                            Reply(context.Response, 404, "text/plain", "The resource you're looking for cannot be found");
                            return;
                        }
                        Reply(context.Response, 200, "application/xml", Envelope(resource, list));
                        return;
                    }
                case "PUT":
                case "POST":
                    {
                        var written = new List<Dictionary<string, string>>();
                        XElement posted = XElement.Parse(body);
                        IEnumerable<XElement> items = posted.Name.LocalName == resource ? posted.Elements() : new[] { posted };
                        foreach (XElement item in items)
                        {
                            // A nested element (an invoice's Contact, its LineItems) is kept as the XML it was sent as.
                            var values = item.Elements().ToDictionary(e => e.Name.LocalName, e => e.HasElements ? e.ToString(SaveOptions.DisableFormatting) : e.Value);
                            string itemId = id ?? Value(values, idName);
                            Dictionary<string, string> existing = itemId == null ? null
                                : Records(resource).FirstOrDefault(r => string.Equals(Value(r, idName), itemId, StringComparison.OrdinalIgnoreCase));
                            if (existing != null && request.HttpMethod == "POST")
                            {
                                lock (sync)
                                {
                                    foreach (var pair in values)
                                        existing[pair.Key] = pair.Value;
                                    existing["UpdatedDateUTC"] = DateTime.UtcNow.ToString("s", CultureInfo.InvariantCulture);
                                }
                                written.Add(existing);
                            }
                            else if (existing != null)
                            {
                                Reply(context.Response, 400, "text/plain", idName + " '" + itemId + "' exists already");
                                return;
                            }
                            else if (id != null)
                            {
                                Reply(context.Response, 404, "text/plain", "The resource you're looking for cannot be found");
                                return;
                            }
                            else
                            {
                                written.Add(Add(resource, values));
                            }
                        }
                        Reply(context.Response, 200, "application/xml", Envelope(resource, written));
                        return;
                    }
                case "DELETE":
                    {
                        lock (sync)
                        {
                            List<Dictionary<string, string>> list;
                            int removed = records.TryGetValue(resource, out list)
                                ? list.RemoveAll(r => string.Equals(Value(r, idName), id, StringComparison.OrdinalIgnoreCase))
                                : 0;
                            if (removed == 0)
                            {
                                Reply(context.Response, 404, "text/plain", "The resource you're looking for cannot be found");
                                return;
                            }
                        }
                        Reply(context.Response, 200, "application/xml", "<Response><Status>OK</Status></Response>");
                        return;
                    }
            }
            Reply(context.Response, 405, "text/plain", "Method not allowed");
        }

        private static string Value(Dictionary<string, string> record, string name)
        {
            string value;
            // A dotted name reads inside a nested element: Contact.ContactID.
            int dot = name.IndexOf('.');
            if (dot > 0 && record.TryGetValue(name.Substring(0, dot), out value) && value.StartsWith("<", StringComparison.Ordinal))
                return (string)XElement.Parse(value).Element(name.Substring(dot + 1));
            return record.TryGetValue(name, out value) ? value : null;
        }

        /// <summary>
        /// The API's where filter, in the forms the part sends: comparisons Name=="text",
        /// Name!="text", Name&gt;=DateTime(2020,1,1) and the like, joined with AND or OR (AND first).
        /// </summary>
        internal static bool Matches(Dictionary<string, string> record, string where)
        {
            foreach (string alternative in SplitWord(where, "OR"))
            {
                if (SplitWord(alternative, "AND").All(term => MatchesTerm(record, term.Trim())))
                    return true;
            }
            return false;
        }

        private static IEnumerable<string> SplitWord(string text, string word)
        {
            var parts = new List<string>();
            int start = 0;
            bool quoted = false;
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == '"')
                    quoted = !quoted;
                else if (!quoted && i + word.Length + 2 <= text.Length && text[i] == ' '
                    && string.Compare(text, i + 1, word, 0, word.Length, StringComparison.OrdinalIgnoreCase) == 0
                    && text[i + word.Length + 1] == ' ')
                {
                    parts.Add(text.Substring(start, i - start));
                    start = i + word.Length + 2;
                    i = start - 1;
                }
            }
            parts.Add(text.Substring(start));
            return parts;
        }

        private static bool MatchesTerm(Dictionary<string, string> record, string term)
        {
            term = term.Trim().TrimStart('(').TrimEnd(')').Trim();
            foreach (string method in new[] { ".contains(", ".startsWith(", ".endsWith(" })
            {
                int call = term.IndexOf(method, StringComparison.Ordinal);
                if (call <= 0)
                    continue;
                string text = Value(record, term.Substring(0, call).Trim()) ?? "";
                string argument = term.Substring(call + method.Length).Trim().Trim('"');
                if (method == ".contains(")
                    return text.IndexOf(argument, StringComparison.OrdinalIgnoreCase) >= 0;
                return method == ".startsWith("
                    ? text.StartsWith(argument, StringComparison.OrdinalIgnoreCase)
                    : text.EndsWith(argument, StringComparison.OrdinalIgnoreCase);
            }
            foreach (string op in new[] { "==", "!=", ">=", "<=", ">", "<" })
            {
                int at = term.IndexOf(op, StringComparison.Ordinal);
                if (at <= 0)
                    continue;
                string name = term.Substring(0, at).Trim();
                string literal = term.Substring(at + op.Length).Trim();
                string actual = Value(record, name);
                if (literal == "null")
                    return (op == "==") == string.IsNullOrEmpty(actual);
                int compare;
                if (literal.StartsWith("DateTime(", StringComparison.OrdinalIgnoreCase))
                {
                    int[] n = literal.Substring(9).TrimEnd(')').Split(',').Select(s => int.Parse(s.Trim(), CultureInfo.InvariantCulture)).ToArray();
                    var expected = new DateTime(n[0], n[1], n[2], n.Length > 3 ? n[3] : 0, n.Length > 4 ? n[4] : 0, n.Length > 5 ? n[5] : 0);
                    DateTime value;
                    if (actual == null || !DateTime.TryParse(actual, CultureInfo.InvariantCulture, DateTimeStyles.None, out value))
                        return false;
                    compare = value.CompareTo(expected);
                }
                else if (literal.StartsWith("\"", StringComparison.Ordinal))
                {
                    compare = string.Compare(actual, literal.Trim('"'), StringComparison.OrdinalIgnoreCase);
                }
                else
                {
                    decimal a, b;
                    if (actual == null || !decimal.TryParse(actual, NumberStyles.Any, CultureInfo.InvariantCulture, out a)
                        || !decimal.TryParse(literal, NumberStyles.Any, CultureInfo.InvariantCulture, out b))
                        compare = string.Compare(actual, literal, StringComparison.OrdinalIgnoreCase);
                    else
                        compare = a.CompareTo(b);
                }
                switch (op)
                {
                    case "==": return compare == 0;
                    case "!=": return compare != 0;
                    case ">=": return compare >= 0;
                    case "<=": return compare <= 0;
                    case ">": return compare > 0;
                    default: return compare < 0;
                }
            }
            throw new FormatException("Cannot read the filter term '" + term + "'");
        }

        private static string Envelope(string resource, List<Dictionary<string, string>> rows)
        {
            var list = new XElement(resource);
            foreach (var row in rows)
                list.Add(new XElement(Singular(resource), row.Select(p => p.Value.StartsWith("<" + p.Key + ">", StringComparison.Ordinal) ? XElement.Parse(p.Value) : new XElement(p.Key, p.Value))));
            return new XElement("Response", new XElement("Status", "OK"), list).ToString(SaveOptions.DisableFormatting);
        }

        private static Dictionary<string, string> ParseQuery(string text)
        {
            var values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string pair in text.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                string key = Uri.UnescapeDataString((eq < 0 ? pair : pair.Substring(0, eq)).Replace('+', ' '));
                string value = eq < 0 ? "" : Uri.UnescapeDataString(pair.Substring(eq + 1).Replace('+', ' '));
                values[key] = value;
            }
            return values;
        }

        private static void Reply(HttpListenerResponse response, int status, string contentType, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            response.StatusCode = status;
            response.ContentType = contentType;
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.OutputStream.Close();
        }
    }

    internal sealed class XeroProxy : TlsEndingProxy
    {
        private static readonly string[] Hosts = { "api.xero.com", "identity.xero.com" };
        private readonly XeroStandIn server;

        public XeroProxy(XeroStandIn server, X509Certificate2 certificate) : base(certificate)
        {
            this.server = server;
        }

        protected override Reply Refuse(string authority)
        {
            return Hosts.Contains(authority.Split(':')[0]) ? null : new Reply(403, "text/plain", "no such host");
        }

        /// <summary>Each request goes, path unchanged, to the stand-in; its tenant header (xero-tenant-id) goes with it.</summary>
        protected override Reply Answer(Request request)
        {
            return Forward(request, "http://" + server.Host + ":" + server.Port, request.Target, "xero-");
        }
    }
}
