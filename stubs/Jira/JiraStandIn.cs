// Stand-in for a JIRA server (REST API 2, Agile 1.0, the gadget login, the OAuth 1.0a servlet and an
// OAuth 2.0 token address). It replaces the JIRA site that 006_bj210Q reaches through its Url setting:
// an HttpListener on 127.0.0.1 (a free port chosen at run time) that keeps its records in memory,
// checks Basic, session-cookie, Bearer and OAuth 1.0 credentials, and answers list (with the JQL, the filters,
// startAt and maxResults it is sent; offset and limit for the audit records), get, create, update and delete.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace Stubs.Jira {
    public sealed class JiraStandIn : IDisposable {
        private readonly HttpListener _listener = new HttpListener();
        private readonly Thread _thread;
        private readonly object _lock = new object();
        private int _nextId = 10000;

        /// <summary>The site's records: issues, and the other resources by collection name.</summary>
        public readonly List<JObject> Issues = new List<JObject>();
        public readonly Dictionary<string, List<JObject>> Collections = new Dictionary<string, List<JObject>>(StringComparer.OrdinalIgnoreCase);
        public readonly Dictionary<string, byte[]> AttachmentContent = new Dictionary<string, byte[]>();
        public JObject TimeTracking = new JObject { ["key"] = "JIRA", ["name"] = "JIRA provided time tracking" };
        public JObject Configuration = new JObject { ["votingEnabled"] = true, ["watchingEnabled"] = true, ["unassignedIssuesAllowed"] = false, ["subTasksEnabled"] = true, ["issueLinkingEnabled"] = true, ["timeTrackingEnabled"] = true, ["attachmentsEnabled"] = true };
        public JObject TimeTrackingOptions = new JObject { ["workingHoursPerDay"] = 8, ["workingDaysPerWeek"] = 5, ["timeFormat"] = "pretty", ["defaultUnit"] = "minute" };
        public readonly List<string> Requests = new List<string>();

        public string User = "admin";
        public string Password = "secret";
        public string DeploymentType = "Server";
        /// <summary>The site's id among the Atlassian sites an OAuth 2.0 token reaches.</summary>
        public string CloudId = "cloud-1";
        public string OAuthConsumerKey = "jira-consumer";
        /// <summary>The consumer's public certificate: OAuth 1.0 signatures are checked against it when it is set.</summary>
        public System.Security.Cryptography.X509Certificates.X509Certificate2 OAuthConsumerCertificate;
        private readonly HashSet<string> _sessions = new HashSet<string>();
        private readonly Dictionary<string, string> _requestTokens = new Dictionary<string, string>();
        private readonly Dictionary<string, string> _verifiers = new Dictionary<string, string>();
        private readonly HashSet<string> _accessTokens = new HashSet<string>();
        private readonly Dictionary<string, string> _sessionHandles = new Dictionary<string, string>();
        private readonly Dictionary<string, string> _codes = new Dictionary<string, string>();
        private readonly Dictionary<string, string> _refreshTokens = new Dictionary<string, string>();
        /// <summary>The user names that watch each issue (by issue id).</summary>
        private readonly Dictionary<string, List<string>> _watchers = new Dictionary<string, List<string>>();
        /// <summary>The user names that voted for each issue (by issue id).</summary>
        private readonly Dictionary<string, List<string>> _voters = new Dictionary<string, List<string>>();
        /// <summary>The site's permissions: key, name and type.</summary>
        private static readonly string[][] PermissionList = { new[] { "BROWSE_PROJECTS", "Browse Projects", "PROJECT" }, new[] { "CREATE_ISSUES", "Create Issues", "PROJECT" }, new[] { "ADMINISTER", "Jira Administrators", "GLOBAL" } };

        public string Url { get; }

        public JiraStandIn(int port = 0) {
            var probe = new TcpListener(IPAddress.Loopback, port);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port;
            _listener.Prefixes.Add(Url + "/");
            _listener.Start();
            foreach (var name in new[] { "project", "user", "field", "board", "sprint", "filter", "issuetype", "role", "dashboard", "priority", "status", "resolution", "version", "component", "attachment", "worklog", "timetracking", "epic", "group", "projectCategory", "issueLinkType", "issuesecurityschemes", "workflow", "statuscategory", "applicationrole", "projecttype", "audit", "advancedsetting", "column" }) {
                Collections[name] = new List<JObject>();
            }
            Collections["user"].Add(new JObject { ["key"] = User, ["name"] = User, ["accountId"] = "acc-1", ["displayName"] = "Administrator", ["emailAddress"] = "admin@example.test", ["active"] = true, ["timeZone"] = "UTC" });
            Collections["timetracking"].Add(new JObject { ["key"] = "JIRA", ["name"] = "JIRA provided time tracking" });
            foreach (var field in new[] { new[] { "summary", "Summary", "string" }, new[] { "description", "Description", "string" }, new[] { "created", "Created", "datetime" }, new[] { "project", "Project", "project" } }) {
                Collections["field"].Add(new JObject { ["id"] = field[0], ["key"] = field[0], ["name"] = field[1], ["custom"] = false, ["schema"] = new JObject { ["type"] = field[2], ["system"] = field[0] } });
            }
            _thread = new Thread(Serve) { IsBackground = true };
            _thread.Start();
        }

        public string NewId() {
            return Interlocked.Increment(ref _nextId).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>Marks a request token as approved by the user, as the authorize page would, and returns its verifier.</summary>
        public string Authorize(string requestToken) {
            lock (_lock) {
                if (!_requestTokens.ContainsKey(requestToken)) {
                    throw new InvalidOperationException("unknown request token");
                }
                string verifier = NewId();
                _verifiers[requestToken] = verifier;
                return verifier;
            }
        }

        /// <summary>Issues an OAuth 2.0 authorization code, as the consent page would.</summary>
        public string IssueCode() {
            lock (_lock) {
                string code = "code-" + NewId();
                _codes[code] = "issued";
                return code;
            }
        }

        public JObject AddIssue(string projectKey, string summary, string type = "Task") {
            lock (_lock) {
                var project = Collections["project"].FirstOrDefault(p => (string)p["key"] == projectKey);
                if (project == null) {
                    project = new JObject { ["id"] = NewId(), ["key"] = projectKey, ["name"] = projectKey + " project", ["projectTypeKey"] = "software" };
                    Collections["project"].Add(project);
                }
                var issues = Issues.Count(i => (string)i["fields"]["project"]["key"] == projectKey);
                string now = DateTime.UtcNow.ToString("yyyy-MM-dd'T'HH:mm:ss.fff+0000", CultureInfo.InvariantCulture);
                var issue = new JObject {
                    ["id"] = NewId(),
                    ["key"] = projectKey + "-" + (issues + 1),
                    ["fields"] = new JObject {
                        ["summary"] = summary,
                        ["project"] = new JObject { ["id"] = project["id"], ["key"] = projectKey, ["name"] = project["name"] },
                        ["issuetype"] = new JObject { ["name"] = type },
                        ["status"] = new JObject { ["name"] = "Open" },
                        ["created"] = now,
                        ["updated"] = now,
                        ["comment"] = new JObject { ["comments"] = new JArray(), ["total"] = 0, ["maxResults"] = 50 },
                        ["worklog"] = new JObject { ["worklogs"] = new JArray(), ["total"] = 0, ["maxResults"] = 20 },
                        ["attachment"] = new JArray()
                    }
                };
                issue["self"] = Url + "/rest/api/2/issue/" + issue["id"];
                Issues.Add(issue);
                return issue;
            }
        }

        public void Dispose() {
            _listener.Close();
        }

        private void Serve() {
            while (_listener.IsListening) {
                HttpListenerContext context;
                try {
                    context = _listener.GetContext();
                } catch (Exception) {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Handle(context));
            }
        }

        private sealed class Reply : Exception {
            public readonly int Status;
            public readonly JToken Body;
            public Reply(int status, JToken body) { Status = status; Body = body; }
        }

        private static Reply Error(int status, string message) {
            return new Reply(status, new JObject { ["errorMessages"] = new JArray(message), ["errors"] = new JObject() });
        }

        private void Handle(HttpListenerContext context) {
            var request = context.Request;
            var response = context.Response;
            int status = 200;
            JToken body = null;
            string text = null;
            byte[] raw = null;
            try {
                string path = request.Url.AbsolutePath.TrimEnd('/');
                byte[] content;
                using (var memory = new MemoryStream()) {
                    request.InputStream.CopyTo(memory);
                    content = memory.ToArray();
                }
                lock (_lock) {
                    Requests.Add(request.HttpMethod + " " + request.Url.PathAndQuery);
                    if (path == "/plugins/servlet/oauth/request-token") {
                        text = RequestToken(request);
                    } else if (path == "/plugins/servlet/oauth/access-token") {
                        text = AccessToken(request);
                    } else if (path == "/oauth/token") {
                        body = OAuth2Token(Encoding.UTF8.GetString(content));
                    } else if (path == "/oauth/token/accessible-resources") {
                        Authenticate(request);
                        body = new JArray(new JObject { ["id"] = CloudId, ["url"] = Url, ["name"] = "Stand-in JIRA", ["scopes"] = new JArray("read:jira-work") });
                    } else if (path == "/rest/gadget/1.0/login") {
                        body = Login(Encoding.UTF8.GetString(content), response, out status);
                    } else if (path.StartsWith("/secure/attachment/")) {
                        Authenticate(request);
                        string id = path.Split('/')[3];
                        if (!AttachmentContent.TryGetValue(id, out raw)) {
                            throw Error(404, "Attachment not found.");
                        }
                    } else if (path.StartsWith("/rest/api/2/") || path.StartsWith("/rest/api/3/") || path.StartsWith("/rest/agile/1.0/")) {
                        if (!path.EndsWith("/serverInfo")) {
                            Authenticate(request);
                        }
                        string rest = Regex.Replace(path, "^/rest/(api/[23]|agile/1\\.0)/", "");
                        string json = Encoding.UTF8.GetString(content);
                        body = Route(request.HttpMethod, rest, request, json, content, out status);
                    } else {
                        throw Error(404, "No such address.");
                    }
                }
            } catch (Reply reply) {
                status = reply.Status;
                body = reply.Body;
            } catch (Exception ex) {
                status = 500;
                body = new JObject { ["errorMessages"] = new JArray(ex.Message) };
            }
            try {
                response.StatusCode = status;
                byte[] bytes = raw ?? Encoding.UTF8.GetBytes(text ?? (body == null ? "" : body.ToString(Newtonsoft.Json.Formatting.None)));
                response.ContentType = raw != null ? "application/octet-stream" : text != null ? "application/x-www-form-urlencoded" : "application/json";
                response.ContentLength64 = bytes.Length;
                response.OutputStream.Write(bytes, 0, bytes.Length);
                response.Close();
            } catch (Exception) {
            }
        }

        private void Authenticate(HttpListenerRequest request) {
            string auth = request.Headers["Authorization"];
            var session = request.Cookies["JSESSIONID"];
            if (session != null && _sessions.Contains(session.Value)) {
                return;
            }
            if (auth != null && auth.StartsWith("Basic ")) {
                string pair = Encoding.UTF8.GetString(Convert.FromBase64String(auth.Substring(6)));
                if (pair == User + ":" + Password) {
                    return;
                }
            }
            if (auth != null && auth.StartsWith("Bearer ") && _accessTokens.Contains(auth.Substring(7))) {
                return;
            }
            if (auth != null && auth.StartsWith("OAuth ")) {
                var parameters = OAuthParameters(auth);
                string token;
                if (parameters.TryGetValue("oauth_token", out token) && _accessTokens.Contains(token) && parameters.ContainsKey("oauth_signature")) {
                    CheckSignature(request, parameters);
                    return;
                }
            }
            throw Error(401, "Unauthorized (401): the credentials are missing or wrong.");
        }

        private JToken Login(string form, HttpListenerResponse response, out int status) {
            var values = Form(form);
            string user, password;
            values.TryGetValue("os_username", out user);
            values.TryGetValue("os_password", out password);
            if (user != User || password != Password) {
                throw Error(401, "Login failed.");
            }
            string session = Guid.NewGuid().ToString("N");
            _sessions.Add(session);
            response.Headers.Add("Set-Cookie", "JSESSIONID=" + session + "; Path=/");
            status = 200;
            return new JObject { ["user"] = user, ["loginSucceeded"] = true };
        }

        private static Dictionary<string, string> Form(string text) {
            var values = new Dictionary<string, string>(StringComparer.Ordinal);
            foreach (var pair in (text ?? "").Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries)) {
                int eq = pair.IndexOf('=');
                values[Uri.UnescapeDataString(eq < 0 ? pair : pair.Substring(0, eq))] = Uri.UnescapeDataString(eq < 0 ? "" : pair.Substring(eq + 1).Replace('+', ' '));
            }
            return values;
        }

        private static Dictionary<string, string> OAuthParameters(string header) {
            var values = new Dictionary<string, string>(StringComparer.Ordinal);
            foreach (Match m in Regex.Matches(header, "(\\w+)=\"([^\"]*)\"")) {
                values[m.Groups[1].Value] = Uri.UnescapeDataString(m.Groups[2].Value);
            }
            return values;
        }

        private Dictionary<string, string> SignedOAuth(HttpListenerRequest request) {
            string auth = request.Headers["Authorization"];
            if (auth == null || !auth.StartsWith("OAuth ")) {
                throw Error(401, "oauth_problem=parameter_absent");
            }
            var parameters = OAuthParameters(auth);
            string key;
            if (!parameters.TryGetValue("oauth_consumer_key", out key) || key != OAuthConsumerKey) {
                throw Error(401, "oauth_problem=consumer_key_unknown");
            }
            if (!parameters.ContainsKey("oauth_signature") || parameters["oauth_signature_method"] != "RSA-SHA1") {
                throw Error(401, "oauth_problem=signature_method_rejected");
            }
            CheckSignature(request, parameters);
            return parameters;
        }

        /// <summary>Checks the RSA-SHA1 signature over the request's base string (method, address, sorted parameters).</summary>
        private void CheckSignature(HttpListenerRequest request, Dictionary<string, string> parameters) {
            // With no certificate set, any oauth_signature is accepted. JIRA always checks the
            // signature against the consumer's registered key.
            if (OAuthConsumerCertificate == null) {
                return;
            }
            var all = new SortedDictionary<string, string>(StringComparer.Ordinal);
            foreach (var pair in parameters) {
                if (pair.Key.StartsWith("oauth_") && pair.Key != "oauth_signature") {
                    all[pair.Key] = pair.Value;
                }
            }
            // Only the header's oauth_ parameters and the query string go into the base string.
            // OAuth 1.0a also takes in form-encoded body parameters, so a signed form POST would
            // not verify here.
            foreach (string key in request.QueryString.AllKeys) {
                all[key] = request.QueryString[key];
            }
            string normalized = string.Join("&", all.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value)));
            string address = request.Url.GetLeftPart(UriPartial.Path);
            string baseString = request.HttpMethod + "&" + Uri.EscapeDataString(address) + "&" + Uri.EscapeDataString(normalized);
            var rsa = (System.Security.Cryptography.RSACryptoServiceProvider)OAuthConsumerCertificate.PublicKey.Key;
            if (!rsa.VerifyData(Encoding.ASCII.GetBytes(baseString), new System.Security.Cryptography.SHA1CryptoServiceProvider(), Convert.FromBase64String(parameters["oauth_signature"]))) {
                throw Error(401, "oauth_problem=signature_invalid");
            }
        }

        private string RequestToken(HttpListenerRequest request) {
            SignedOAuth(request);
            string token = "rt-" + NewId();
            string secret = "rs-" + NewId();
            _requestTokens[token] = secret;
            return "oauth_token=" + token + "&oauth_token_secret=" + secret;
        }

        private string AccessToken(HttpListenerRequest request) {
            var parameters = SignedOAuth(request);
            string token, verifier, handle;
            parameters.TryGetValue("oauth_token", out token);
            if (parameters.TryGetValue("oauth_session_handle", out handle)) {
                if (token == null || !_sessionHandles.ContainsKey(handle) || _sessionHandles[handle] != token) {
                    throw Error(401, "oauth_problem=token_rejected");
                }
                _accessTokens.Remove(token);
                _sessionHandles.Remove(handle);
            } else {
                if (token == null || !_verifiers.TryGetValue(token, out verifier) || !parameters.ContainsKey("oauth_verifier") || parameters["oauth_verifier"] != verifier) {
                    throw Error(401, "oauth_problem=token_rejected");
                }
                _verifiers.Remove(token);
                _requestTokens.Remove(token);
            }
            string access = "at-" + NewId();
            string newHandle = "sh-" + NewId();
            _accessTokens.Add(access);
            _sessionHandles[newHandle] = access;
            return "oauth_token=" + access + "&oauth_token_secret=as-" + NewId() + "&oauth_expires_in=157680000&oauth_session_handle=" + newHandle;
        }

        private JToken OAuth2Token(string form) {
            var values = Form(form);
            string grant;
            values.TryGetValue("grant_type", out grant);
            if (grant == "authorization_code") {
                string code;
                if (!values.TryGetValue("code", out code) || !_codes.Remove(code)) {
                    throw new Reply(400, new JObject { ["error"] = "invalid_grant" });
                }
            } else if (grant == "refresh_token") {
                string refresh, access;
                if (!values.TryGetValue("refresh_token", out refresh) || !_refreshTokens.TryGetValue(refresh, out access)) {
                    throw new Reply(400, new JObject { ["error"] = "invalid_grant" });
                }
                _refreshTokens.Remove(refresh);
                _accessTokens.Remove(access);
            } else {
                throw new Reply(400, new JObject { ["error"] = "unsupported_grant_type" });
            }
            string token = "bearer-" + NewId();
            string newRefresh = "refresh-" + NewId();
            _accessTokens.Add(token);
            _refreshTokens[newRefresh] = token;
            return new JObject { ["access_token"] = token, ["refresh_token"] = newRefresh, ["expires_in"] = 3600, ["token_type"] = "Bearer" };
        }

        private JToken Route(string method, string rest, HttpListenerRequest request, string json, byte[] content, out int status) {
            status = 200;
            var query = request.QueryString;
            string[] parts = rest.Split('/');
            if (rest == "serverInfo") {
                return new JObject { ["baseUrl"] = Url, ["version"] = "8.20.0", ["deploymentType"] = DeploymentType, ["serverTitle"] = "Stand-in JIRA" };
            }
            if (rest == "myself") {
                return Collections["user"].First(u => (string)u["name"] == User);
            }
            if (rest == "search") {
                if (method == "POST") {
                    var body = JObject.Parse(json);
                    return Search((string)body["jql"], (int?)body["startAt"] ?? 0, (int?)body["maxResults"] ?? 50);
                }
                var found = Search(query["jql"], Int(query["startAt"], 0), Int(query["maxResults"], 50));
                if ((query["expand"] ?? "").Split(',').Contains("transitions")) {
                    foreach (JObject issue in (JArray)found["issues"]) {
                        issue["transitions"] = Transitions();
                    }
                }
                return found;
            }
            if (parts[0] == "issue") {
                return IssueRoute(method, parts, json, content, request, out status);
            }
            if (parts[0] == "attachment" && parts.Length == 2) {
                var found = Collections["attachment"].FirstOrDefault(a => (string)a["id"] == parts[1]) ?? throw Error(404, "The attachment does not exist.");
                if (method == "DELETE") {
                    Collections["attachment"].Remove(found);
                    AttachmentContent.Remove(parts[1]);
                    foreach (var issue in Issues) {
                        ((JArray)issue["fields"]["attachment"]).Where(a => (string)a["id"] == parts[1]).ToList().ForEach(a => a.Remove());
                    }
                    status = 204;
                    return null;
                }
                return found;
            }
            if (rest == "configuration/timetracking") {
                if (method == "PUT") {
                    string key = (string)JObject.Parse(json)["key"];
                    var provider = Collections["timetracking"].FirstOrDefault(p => (string)p["key"] == key) ?? throw Error(400, "The time tracking provider '" + key + "' does not exist.");
                    TimeTracking = (JObject)provider.DeepClone();
                }
                return TimeTracking;
            }
            if (rest == "configuration/timetracking/list") {
                return new JArray(Collections["timetracking"]);
            }
            if (rest == "configuration/timetracking/options") {
                if (method == "PUT") {
                    var options = JObject.Parse(json);
                    foreach (var property in options.Properties()) {
                        TimeTrackingOptions[property.Name] = property.Value;
                    }
                }
                return TimeTrackingOptions;
            }
            if (rest == "user/search" || rest == "users/search") {
                string name = query["username"] ?? query["query"];
                var users = Collections["user"].Where(u => name == null || name == "." || ((string)u["name"]).IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0).ToList();
                return new JArray(users.Skip(Int(query["startAt"], 0)).Take(Int(query["maxResults"], 50)));
            }
            if (parts[0] == "project" && parts.Length >= 2 && parts[1] == "search") {
                return Page(Projects(query), Int(query["startAt"], 0), Int(query["maxResults"], 50));
            }
            if (parts[0] == "board" && parts.Length == 3 && parts[2] == "sprint") {
                var sprints = Collections["sprint"].Where(s => (string)s["originBoardId"] == parts[1] && (query["state"] == null || query["state"].Split(',').Contains((string)s["state"]))).ToList();
                return Page(sprints, Int(query["startAt"], 0), Int(query["maxResults"], 50));
            }
            if ((parts[0] == "board" || parts[0] == "sprint") && parts.Length == 3 && parts[2] == "issue") {
                string field = parts[0] == "board" ? "board" : "sprint";
                var matches = Issues.Where(i => (string)i["fields"][field] == parts[1]).ToList();
                var page = Search(query["jql"], Int(query["startAt"], 0), Int(query["maxResults"], 50), matches);
                return page;
            }
            if (parts[0] == "board" && parts.Length == 3 && parts[2] == "epic") {
                var epics = Collections["epic"].Where(e => (string)e["boardId"] == parts[1]).ToList();
                return Page(epics, Int(query["startAt"], 0), Int(query["maxResults"], 50));
            }
            if (parts[0] == "board" && parts.Length == 3 && parts[2] == "configuration") {
                var board = Collections["board"].FirstOrDefault(b => (string)b["id"] == parts[1]) ?? throw Error(404, "The board '" + parts[1] + "' does not exist.");
                return new JObject { ["id"] = board["id"], ["name"] = board["name"], ["type"] = board["type"], ["filter"] = new JObject { ["id"] = board["filterId"] } };
            }
            if (rest == "filter/search") {
                // The hosted edition's filter search: by filterName (a part of the name) and accountId (the owner).
                var filters = Collections["filter"].Where(f => (query["filterName"] == null || ((string)f["name"] ?? "").IndexOf(query["filterName"], StringComparison.OrdinalIgnoreCase) >= 0)
                    && (query["accountId"] == null || (string)f["owner"]?["accountId"] == query["accountId"])).ToList();
                return Page(filters, Int(query["startAt"], 0), Int(query["maxResults"], 50));
            }
            if (rest == "filter/favourite") {
                return new JArray(Collections["filter"].Where(f => (bool?)f["favourite"] == true));
            }
            if (rest == "dashboard") {
                // filter=favourite (the user's favourites) or my (the user's own), paged under "dashboards".
                var dashboards = Collections["dashboard"].Where(d => query["filter"] == null
                    || (query["filter"] == "favourite" && (bool?)d["isFavourite"] == true)
                    || (query["filter"] == "my" && (string)d["owner"]?["name"] == User)).ToList();
                var page = Page(dashboards, Int(query["startAt"], 0), Int(query["maxResults"], 20));
                page["dashboards"] = page["values"];
                page.Remove("values");
                page.Remove("isLast");
                return page;
            }
            if (rest == "groups/picker") {
                // query: a part of the name; exclude: names left out; at most maxResults groups.
                var excluded = query.GetValues("exclude") ?? new string[0];
                var groups = Collections["group"].Where(g => (query["query"] == null || ((string)g["name"]).IndexOf(query["query"], StringComparison.OrdinalIgnoreCase) >= 0) && !excluded.Contains((string)g["name"], StringComparer.OrdinalIgnoreCase)).ToList();
                var shown = groups.Take(Int(query["maxResults"], 20)).ToList();
                return new JObject { ["header"] = "Showing " + shown.Count + " of " + groups.Count + " matching groups", ["total"] = groups.Count, ["groups"] = new JArray(shown.Select(g => new JObject { ["name"] = g["name"], ["html"] = g["name"] })) };
            }
            if (rest == "auditing/record") {
                // Paged by offset and limit; filter: text in the summary, category or object.
                var records = Collections["audit"].Where(r => query["filter"] == null || r.ToString().IndexOf(query["filter"], StringComparison.OrdinalIgnoreCase) >= 0).ToList();
                int offset = Int(query["offset"], 0), limit = Int(query["limit"], 1000);
                return new JObject { ["offset"] = offset, ["limit"] = limit, ["total"] = records.Count, ["records"] = new JArray(records.Skip(offset).Take(limit)) };
            }
            if (rest == "permissions" || rest == "mypermissions") {
                // mypermissions: the user's (this stand-in's user holds them all), those named in "permissions" when it is sent.
                var keys = query["permissions"] == null ? null : query["permissions"].Split(',');
                var permissions = new JObject();
                foreach (var permission in PermissionList.Where(p => keys == null || rest == "permissions" || keys.Contains(p[0]))) {
                    var entry = new JObject { ["id"] = Array.IndexOf(PermissionList, permission) + 1, ["key"] = permission[0], ["name"] = permission[1], ["type"] = permission[2], ["description"] = permission[1] };
                    if (rest == "mypermissions") {
                        entry["havePermission"] = true;
                    }
                    permissions[permission[0]] = entry;
                }
                return new JObject { ["permissions"] = permissions };
            }
            if (parts[0] == "project" && parts.Length == 1 && method == "GET") {
                return new JArray(Projects(query));
            }
            if (parts[0] == "project" && parts.Length == 3 && parts[2] == "role") {
                // The roles of a project: each role's name and its address.
                var project = Collections["project"].FirstOrDefault(p => (string)p["id"] == parts[1] || (string)p["key"] == parts[1]) ?? throw Error(404, "No project could be found with key '" + parts[1] + "'.");
                var roles = new JObject();
                foreach (var role in Collections["role"]) {
                    roles[(string)role["name"]] = Url + "/rest/api/2/project/" + project["id"] + "/role/" + role["id"];
                }
                return roles;
            }
            if (rest == "configuration") {
                return Configuration;
            }
            if (rest == "settings/columns") {
                return new JArray(Collections["column"]);
            }
            if (rest == "application-properties/advanced-settings") {
                return new JArray(Collections["advancedsetting"]);
            }
            if (rest == "issueLinkType" || rest == "issuesecurityschemes") {
                return new JObject { [rest == "issueLinkType" ? "issueLinkTypes" : "issueSecuritySchemes"] = new JArray(Collections[rest].Select(r => { var copy = (JObject)r.DeepClone(); copy.Remove("levels"); return copy; })) };
            }
            if (parts[0] == "project" && parts.Length >= 2 && parts[1] == "type") {
                return parts.Length == 2 ? new JArray(Collections["projecttype"]) : (JToken)(Collections["projecttype"].FirstOrDefault(t => (string)t["key"] == parts[2]) ?? throw Error(404, "The project type '" + parts[2] + "' does not exist."));
            }
            if (parts[0] == "project" && parts.Length == 3 && (parts[2] == "version" || parts[2] == "components")) {
                var project = Collections["project"].FirstOrDefault(p => (string)p["id"] == parts[1] || (string)p["key"] == parts[1]) ?? throw Error(404, "No project could be found with key '" + parts[1] + "'.");
                return parts[2] == "version"
                    ? new JArray(Collections["version"].Where(v => (string)v["projectId"] == (string)project["id"]))
                    : new JArray(Collections["component"].Where(c => (string)c["project"] == (string)project["key"]));
            }
            if ((parts[0] == "version" || parts[0] == "component") && parts.Length == 1 && method == "POST") {
                // A new version or component names its project by key ("project") or id ("projectId").
                var record = JObject.Parse(json);
                var project = Collections["project"].FirstOrDefault(p => (string)p["key"] == (string)record["project"] || (string)p["id"] == (string)record["projectId"]) ?? throw Error(400, "project: The project is not specified.");
                record["id"] = NewId();
                record["projectId"] = project["id"];
                record["project"] = project["key"];
                if (record["leadUserName"] != null) {
                    record["lead"] = new JObject { ["name"] = record["leadUserName"] };
                    record.Remove("leadUserName");
                }
                Collections[parts[0]].Add(record);
                status = 201;
                return record;
            }
            if (parts[0] == "issuetype" && parts.Length == 1 && method == "POST") {
                var record = JObject.Parse(json);
                record["id"] = NewId();
                record["subtask"] = (string)record["type"] == "subtask";
                record.Remove("type");
                Collections["issuetype"].Add(record);
                status = 201;
                return record;
            }
            if (Collections.ContainsKey(parts[0])) {
                return Resource(method, parts, json, query, rest.StartsWith("board") || rest.StartsWith("sprint"), out status);
            }
            throw Error(404, "No resource at " + rest);
        }

        /// <summary>The projects, with the issue types of each when the request expands them.</summary>
        private List<JObject> Projects(System.Collections.Specialized.NameValueCollection query) {
            bool types = (query["expand"] ?? "").Split(',').Contains("issueTypes");
            return Collections["project"].Select(p => {
                var copy = (JObject)p.DeepClone();
                if (types) {
                    copy["issueTypes"] = new JArray(Collections["issuetype"]);
                }
                return copy;
            }).ToList();
        }

        /// <summary>A plain collection: list (paged under "values" for Agile), get, create, update (PUT, or POST on an item), delete.</summary>
        private JToken Resource(string method, string[] parts, string json, System.Collections.Specialized.NameValueCollection query, bool agile, out int status) {
            status = 200;
            var list = Collections[parts[0]];
            if (parts.Length == 1) {
                if (method == "POST") {
                    var record = JObject.Parse(json);
                    record["id"] = parts[0] == "field" ? "customfield_" + NewId() : NewId();
                    if (parts[0] == "field") {
                        record["key"] = record["id"];
                        record["custom"] = true;
                        record["schema"] = new JObject { ["type"] = "string", ["custom"] = (string)record["type"], ["customId"] = ((string)record["id"]).Substring(12) };
                    }
                    list.Add(record);
                    status = 201;
                    return record;
                }
                if (agile) {
                    // The Agile lists take their filters as parameters (name, type, state, projectKeyOrId).
                    var matches = list.Where(r => query.AllKeys.Where(k => k != null && k != "startAt" && k != "maxResults").All(k =>
                        k == "projectKeyOrId" ? (string)r["location"]?["projectKey"] == query[k] || (string)r["location"]?["projectId"] == query[k]
                        : string.Equals((string)r.Properties().FirstOrDefault(p => p.Name.Equals(k, StringComparison.OrdinalIgnoreCase))?.Value, query[k], StringComparison.OrdinalIgnoreCase))).ToList();
                    return Page(matches, Int(query["startAt"], 0), Int(query["maxResults"], 50));
                }
                return new JArray(list);
            }
            string name = Uri.UnescapeDataString(parts[1]);
            var found = list.FirstOrDefault(r => (string)r["id"] == name || (string)r["key"] == name || (string)r["name"] == name) ?? throw Error(404, "The " + parts[0] + " '" + parts[1] + "' does not exist.");
            if (method == "DELETE") {
                list.Remove(found);
                status = 204;
                return null;
            }
            if (method == "PUT" || method == "POST") {
                foreach (var property in JObject.Parse(json).Properties()) {
                    found[property.Name] = property.Value;
                }
            }
            return found;
        }

        private JToken IssueRoute(string method, string[] parts, string json, byte[] content, HttpListenerRequest request, out int status) {
            status = 200;
            if (parts.Length == 1 || (parts.Length == 2 && parts[1] == "bulk")) {
                if (method != "POST") {
                    throw Error(405, "Method not allowed.");
                }
                var updates = parts.Length == 2 ? (JArray)JObject.Parse(json)["issueUpdates"] : new JArray(JObject.Parse(json));
                var created = new JArray();
                foreach (JObject update in updates) {
                    var fields = (JObject)update["fields"] ?? new JObject();
                    string project = (string)fields["project"]?["key"] ?? throw Error(400, "project: Specify a valid project ID or key");
                    string summary = (string)fields["summary"] ?? throw Error(400, "summary: You must specify a summary of the issue.");
                    var issue = AddIssue(project, summary, (string)fields["issuetype"]?["name"] ?? "Task");
                    Merge((JObject)issue["fields"], fields, "summary", "project", "issuetype");
                    created.Add(new JObject { ["id"] = issue["id"], ["key"] = issue["key"], ["self"] = issue["self"] });
                }
                status = 201;
                return parts.Length == 2 ? (JToken)new JObject { ["issues"] = created, ["errors"] = new JArray() } : created[0];
            }
            var target = Issues.FirstOrDefault(i => (string)i["id"] == parts[1] || (string)i["key"] == parts[1]) ?? throw Error(404, "Issue does not exist or you do not have permission to see it.");
            if (parts.Length == 2) {
                if (method == "DELETE") {
                    Issues.Remove(target);
                    status = 204;
                    return null;
                }
                if (method == "PUT") {
                    Merge((JObject)target["fields"], (JObject)JObject.Parse(json)["fields"] ?? new JObject());
                    Touch(target);
                    status = 204;
                    return null;
                }
                return target;
            }
            switch (parts[2]) {
                case "comment":
                    return Child(method, target, "comment", "comments", parts, json, request.QueryString, out status);
                case "worklog":
                    return Child(method, target, "worklog", "worklogs", parts, json, request.QueryString, out status);
                case "attachments":
                    if (method != "POST") {
                        throw Error(405, "Method not allowed.");
                    }
                    if (request.Headers["X-Atlassian-Token"] != "nocheck") {
                        throw Error(403, "XSRF check failed");
                    }
                    var result = new JArray();
                    foreach (var file in Multipart(request.ContentType, content)) {
                        string id = NewId();
                        var attachment = new JObject { ["id"] = id, ["filename"] = file.Key, ["size"] = file.Value.Length, ["created"] = DateTime.UtcNow.ToString("o"), ["content"] = Url + "/secure/attachment/" + id + "/" + Uri.EscapeDataString(file.Key), ["self"] = Url + "/rest/api/2/attachment/" + id };
                        AttachmentContent[id] = file.Value;
                        Collections["attachment"].Add(attachment);
                        ((JArray)target["fields"]["attachment"]).Add(attachment);
                        result.Add(attachment);
                    }
                    return result;
                case "votes":
                    // The signed-in user votes (POST) or takes the vote back (DELETE).
                    List<string> voters;
                    if (!_voters.TryGetValue((string)target["id"], out voters)) {
                        _voters[(string)target["id"]] = voters = new List<string>();
                    }
                    if (method == "POST" || method == "DELETE") {
                        voters.Remove(User);
                        if (method == "POST") {
                            voters.Add(User);
                        }
                        status = 204;
                        return null;
                    }
                    return new JObject { ["votes"] = voters.Count, ["hasVoted"] = voters.Contains(User), ["voters"] = new JArray(voters.Select(v => Collections["user"].FirstOrDefault(u => (string)u["name"] == v) ?? new JObject { ["name"] = v })) };
                case "watchers":
                    // Watchers are added by user name (a JSON string) and removed by ?username=.
                    var watchers = Watchers(target);
                    if (method == "POST") {
                        string user = (string)JToken.Parse(json);
                        if (!watchers.Contains(user)) {
                            watchers.Add(user);
                        }
                        status = 204;
                        return null;
                    }
                    if (method == "DELETE") {
                        watchers.Remove(request.QueryString["username"]);
                        status = 204;
                        return null;
                    }
                    return new JObject { ["self"] = Url + "/rest/api/2/issue/" + target["key"] + "/watchers", ["isWatching"] = watchers.Contains(User), ["watchCount"] = watchers.Count, ["watchers"] = new JArray(watchers.Select(w => Collections["user"].FirstOrDefault(u => (string)u["name"] == w) ?? new JObject { ["name"] = w })) };
                case "transitions":
                    if (method == "POST") {
                        string transition = (string)JObject.Parse(json)["transition"]?["id"];
                        // Any transition id other than 21 or 31 sets the status to Open. JIRA
                        // rejects an id that is not a valid transition for the issue with 400.
                        target["fields"]["status"] = new JObject { ["name"] = transition == "31" ? "Done" : transition == "21" ? "In Progress" : "Open" };
                        status = 204;
                        return null;
                    }
                    return new JObject { ["transitions"] = Transitions() };
            }
            throw Error(404, "No resource at issue/" + string.Join("/", parts.Skip(2)));
        }

        private List<string> Watchers(JObject issue) {
            List<string> watchers;
            if (!_watchers.TryGetValue((string)issue["id"], out watchers)) {
                _watchers[(string)issue["id"]] = watchers = new List<string>();
            }
            return watchers;
        }

        private JToken Child(string method, JObject issue, string holder, string listName, string[] parts, string json, System.Collections.Specialized.NameValueCollection query, out int status) {
            status = 200;
            var container = (JObject)issue["fields"][holder];
            var list = (JArray)container[listName];
            if (parts.Length == 3) {
                if (method == "POST") {
                    var record = JObject.Parse(json);
                    record["id"] = NewId();
                    record["author"] = new JObject { ["name"] = User, ["displayName"] = "Administrator" };
                    record["created"] = DateTime.UtcNow.ToString("yyyy-MM-dd'T'HH:mm:ss.fff+0000", CultureInfo.InvariantCulture);
                    list.Add(record);
                    container["total"] = list.Count;
                    Touch(issue);
                    status = 201;
                    return record;
                }
                int startAt = Int(query["startAt"], 0), max = Int(query["maxResults"], 50);
                return new JObject { [listName] = new JArray(list.Skip(startAt).Take(max)), ["total"] = list.Count, ["startAt"] = startAt, ["maxResults"] = max };
            }
            var found = list.FirstOrDefault(r => (string)r["id"] == parts[3]) ?? throw Error(404, "The " + holder + " '" + parts[3] + "' does not exist.");
            if (method == "DELETE") {
                found.Remove();
                container["total"] = list.Count;
                status = 204;
                return null;
            }
            if (method == "PUT") {
                Merge((JObject)found, JObject.Parse(json));
            }
            return found;
        }

        private static void Merge(JObject target, JObject source, params string[] skip) {
            foreach (var property in source.Properties()) {
                if (!skip.Contains(property.Name)) {
                    target[property.Name] = property.Value.DeepClone();
                }
            }
        }

        private static void Touch(JObject issue) {
            issue["fields"]["updated"] = DateTime.UtcNow.ToString("yyyy-MM-dd'T'HH:mm:ss.fff+0000", CultureInfo.InvariantCulture);
        }

        private static JObject Page(List<JObject> list, int startAt, int max) {
            var values = list.Skip(startAt).Take(max).ToList();
            return new JObject { ["startAt"] = startAt, ["maxResults"] = max, ["total"] = list.Count, ["isLast"] = startAt + values.Count >= list.Count, ["values"] = new JArray(values) };
        }

        private static int Int(string value, int defaultValue) {
            int result;
            return int.TryParse(value, out result) ? result : defaultValue;
        }

        private JObject Search(string jql, int startAt, int max, List<JObject> within = null) {
            var query = Jql.Parse(jql);
            var matches = (within ?? Issues).Where(query.Matches).ToList();
            matches = query.Order(matches);
            var issues = new JArray(matches.Skip(startAt).Take(max).Select(i => i.DeepClone()));
            foreach (JObject issue in issues) {
                // An issue holds at most maxResults of its comments and worklogs; the rest are read from the issue itself.
                foreach (var holder in new[] { new[] { "comment", "comments" }, new[] { "worklog", "worklogs" } }) {
                    var container = issue["fields"][holder[0]] as JObject;
                    var list = container?[holder[1]] as JArray;
                    if (list != null && list.Count > ((int?)container["maxResults"] ?? 20)) {
                        container[holder[1]] = new JArray(list.Take((int)container["maxResults"]));
                        container["total"] = list.Count;
                    }
                }
            }
            return new JObject { ["startAt"] = startAt, ["maxResults"] = max, ["total"] = matches.Count, ["issues"] = issues };
        }

        /// <summary>The transitions an issue can take.</summary>
        private static JArray Transitions() {
            return new JArray(new JObject { ["id"] = "21", ["name"] = "Start", ["to"] = new JObject { ["name"] = "In Progress" } }, new JObject { ["id"] = "31", ["name"] = "Done", ["to"] = new JObject { ["name"] = "Done" } });
        }

        private static List<KeyValuePair<string, byte[]>> Multipart(string contentType, byte[] content) {
            var files = new List<KeyValuePair<string, byte[]>>();
            string boundary = "--" + contentType.Substring(contentType.IndexOf("boundary=", StringComparison.Ordinal) + 9).Trim('"');
            string text = Encoding.GetEncoding("ISO-8859-1").GetString(content);
            foreach (var section in text.Split(new[] { boundary }, StringSplitOptions.None)) {
                int headerEnd = section.IndexOf("\r\n\r\n", StringComparison.Ordinal);
                if (headerEnd < 0) {
                    continue;
                }
                var name = Regex.Match(section.Substring(0, headerEnd), "filename=\"([^\"]*)\"");
                if (!name.Success) {
                    continue;
                }
                string data = section.Substring(headerEnd + 4);
                if (data.EndsWith("\r\n")) {
                    data = data.Substring(0, data.Length - 2);
                }
                files.Add(new KeyValuePair<string, byte[]>(name.Groups[1].Value, Encoding.GetEncoding("ISO-8859-1").GetBytes(data)));
            }
            return files;
        }
    }

    /// <summary>
    /// The JQL the stand-in applies: comparisons (=, !=, &gt;, &gt;=, &lt;, &lt;=, ~, !~, IN, NOT IN,
    /// IS [NOT] EMPTY) joined by AND, OR and parentheses, then ORDER BY.
    /// </summary>
    internal sealed class Jql {
        private readonly List<string> _tokens;
        private int _pos;
        private Func<JObject, bool> _filter = _ => true;
        private readonly List<KeyValuePair<string, bool>> _order = new List<KeyValuePair<string, bool>>();

        private Jql(string text) {
            _tokens = Regex.Matches(text ?? "", "\"(?:[^\"\\\\]|\\\\.)*\"|!=|>=|<=|!~|[=<>~(),]|[^\\s=<>~!(),\"]+").Cast<Match>().Select(m => m.Value).ToList();
        }

        public static Jql Parse(string text) {
            var jql = new Jql(text);
            if (jql._tokens.Count > 0 && !jql.Is("ORDER")) {
                jql._filter = jql.Or();
            }
            if (jql.Is("ORDER")) {
                jql._pos += 2;
                do {
                    string field = jql.Next();
                    bool descending = false;
                    if (jql.Is("ASC") || jql.Is("DESC")) {
                        descending = jql.Next().Equals("DESC", StringComparison.OrdinalIgnoreCase);
                    }
                    jql._order.Add(new KeyValuePair<string, bool>(field, descending));
                } while (jql.Accept(","));
            }
            if (jql._pos < jql._tokens.Count) {
                throw new InvalidOperationException("Error in the JQL Query: unexpected '" + jql._tokens[jql._pos] + "'.");
            }
            return jql;
        }

        public bool Matches(JObject issue) { return _filter(issue); }

        public List<JObject> Order(List<JObject> issues) {
            IEnumerable<JObject> ordered = issues;
            foreach (var key in Enumerable.Reverse(_order)) {
                ordered = key.Value ? ordered.OrderByDescending(i => Value(i, key.Key), Comparer.Instance) : ordered.OrderBy(i => Value(i, key.Key), Comparer.Instance);
            }
            return ordered.ToList();
        }

        private bool Is(string word) { return _pos < _tokens.Count && _tokens[_pos].Equals(word, StringComparison.OrdinalIgnoreCase); }
        private bool Accept(string word) { if (Is(word)) { _pos++; return true; } return false; }
        private string Next() { if (_pos >= _tokens.Count) { throw new InvalidOperationException("Error in the JQL Query: the query ends too soon."); } return _tokens[_pos++]; }

        private Func<JObject, bool> Or() {
            var left = And();
            while (Accept("OR")) { var l = left; var r = And(); left = i => l(i) || r(i); }
            return left;
        }

        private Func<JObject, bool> And() {
            var left = Term();
            while (Accept("AND")) { var l = left; var r = Term(); left = i => l(i) && r(i); }
            return left;
        }

        private Func<JObject, bool> Term() {
            if (Accept("NOT")) { var inner = Term(); return i => !inner(i); }
            if (Accept("(")) { var inner = Or(); Next(); return inner; }
            string field = Next();
            string op = Next().ToUpperInvariant();
            if (op == "IS") {
                bool not = Accept("NOT");
                Next();
                return i => string.IsNullOrEmpty(Value(i, field)) != not;
            }
            if (op == "NOT" && Accept("IN")) { var list = List(); return i => !list.Contains(Value(i, field) ?? "", StringComparer.OrdinalIgnoreCase); }
            if (op == "IN") { var list = List(); return i => list.Contains(Value(i, field) ?? "", StringComparer.OrdinalIgnoreCase); }
            string value = Unquote(Next());
            switch (op) {
                case "=": return i => string.Equals(Value(i, field), value, StringComparison.OrdinalIgnoreCase);
                case "!=": return i => !string.Equals(Value(i, field), value, StringComparison.OrdinalIgnoreCase);
                // This is a plain substring test. JIRA's text search matches whole words, so a
                // fragment inside a word matches here but not there.
                case "~": return i => (Value(i, field) ?? "").IndexOf(value.Trim('*'), StringComparison.OrdinalIgnoreCase) >= 0;
                case "!~": return i => (Value(i, field) ?? "").IndexOf(value.Trim('*'), StringComparison.OrdinalIgnoreCase) < 0;
                // The value is compared as a number, an issue key or text. Relative dates such as
                // -1d and functions such as now(), which JIRA understands, are only compared as
                // text here.
                case ">": return i => Comparer.Instance.Compare(Value(i, field), value) > 0;
                case ">=": return i => Comparer.Instance.Compare(Value(i, field), value) >= 0;
                case "<": return i => Comparer.Instance.Compare(Value(i, field), value) < 0;
                case "<=": return i => Comparer.Instance.Compare(Value(i, field), value) <= 0;
            }
            throw new InvalidOperationException("Error in the JQL Query: the operator '" + op + "' is not supported.");
        }

        private List<string> List() {
            if (!Is("(")) {
                // A function: subtaskIssueTypes() lists the sub-task types.
                string function = Next();
                Next();
                Next();
                // Any other function, or one with arguments, gives an empty list here. JIRA
                // rejects an unknown function with 400.
                return function.Equals("subtaskIssueTypes", StringComparison.OrdinalIgnoreCase) ? new List<string> { "Sub-task" } : new List<string>();
            }
            Next();
            var values = new List<string>();
            do { values.Add(Unquote(Next())); } while (Accept(","));
            Next();
            return values;
        }

        private static string Unquote(string token) {
            return token.StartsWith("\"") ? token.Substring(1, token.Length - 2).Replace("\\\"", "\"").Replace("\\\\", "\\") : token;
        }

        /// <summary>An issue's value for a JQL field: id, key, project, status, type, attachments, timespent, dates, or a field by id.</summary>
        internal static string Value(JObject issue, string field) {
            var fields = (JObject)issue["fields"];
            switch (field.ToLowerInvariant()) {
                case "id": return (string)issue["id"];
                case "key": case "issuekey": return (string)issue["key"];
                case "project": return (string)fields["project"]?["key"];
                case "status": return (string)fields["status"]?["name"];
                case "issuetype": case "type": return (string)fields["issuetype"]?["name"];
                case "attachments": return ((JArray)fields["attachment"]).Count == 0 ? null : "yes";
                case "timespent": return ((JArray)fields["worklog"]["worklogs"]).Count == 0 ? null : "yes";
                case "fixversion": return Names(fields["fixVersions"]);
                case "affectedversion": return Names(fields["versions"]);
                case "component": return Names(fields["components"]);
                case "created": case "updated": return Date((string)fields[field.ToLowerInvariant()]);
            }
            var cf = Regex.Match(field, "^cf\\[(\\d+)\\]$");
            // A field that is not present reads as null, so the clause simply does not match. JIRA
            // rejects a field that does not exist with 400.
            var token = fields[cf.Success ? "customfield_" + cf.Groups[1].Value : field] ?? fields.Properties().FirstOrDefault(p => p.Name.Equals(field, StringComparison.OrdinalIgnoreCase))?.Value;
            if (token == null || token.Type == JTokenType.Null) {
                return null;
            }
            return token is JValue ? Convert.ToString(((JValue)token).Value, CultureInfo.InvariantCulture) : (string)token["value"] ?? (string)token["name"] ?? token.ToString();
        }

        /// <summary>The names of a list field, joined with commas; null when it is empty or missing.</summary>
        private static string Names(JToken list) {
            var names = (list as JArray ?? new JArray()).Select(t => (string)t["name"]).ToList();
            return names.Count == 0 ? null : string.Join(",", names);
        }

        private static string Date(string value) {
            DateTime date;
            return DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out date) ? date.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture) : value;
        }

        /// <summary>Numbers compare as numbers, issue keys by their number, the rest as text.</summary>
        private sealed class Comparer : IComparer<string> {
            public static readonly Comparer Instance = new Comparer();
            public int Compare(string x, string y) {
                if (x == null || y == null) { return x == null ? (y == null ? 0 : -1) : 1; }
                decimal a, b;
                if (decimal.TryParse(x, NumberStyles.Float, CultureInfo.InvariantCulture, out a) && decimal.TryParse(y, NumberStyles.Float, CultureInfo.InvariantCulture, out b)) { return a.CompareTo(b); }
                var kx = Regex.Match(x, "^([A-Z]+)-(\\d+)$"); var ky = Regex.Match(y, "^([A-Z]+)-(\\d+)$");
                if (kx.Success && ky.Success && kx.Groups[1].Value == ky.Groups[1].Value) { return int.Parse(kx.Groups[2].Value).CompareTo(int.Parse(ky.Groups[2].Value)); }
                return string.Compare(x, y, StringComparison.OrdinalIgnoreCase);
            }
        }
    }
}
