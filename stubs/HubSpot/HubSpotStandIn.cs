// Stand-in for the HubSpot REST API (api.hubapi.com), for 005_dho210N's tests and tries. Replaces: the remote v1/v2
// objects (contacts, companies, deals, tickets, engagements, forms, products, line items; the contacts of a list; a contact's additional emails), their v1/v2 property
// definitions (a new portal's standard properties to start with; listed, and read, changed or removed by name at
// .../named/{name}), their CRM v3 objects, properties and object
// schemas, the content-style listings (blogs, blog posts, pages, files, folders, blog authors, blog topics, comments,
// domains, templates, URL mappings, marketing emails: filters name=, name__contains=, name__in=, created__gt=...,
// limit and an offset index; replies with objects/total/limit/offset; one by id, changed by PUT, removed by DELETE), workflows (list, get, create, delete), email campaigns (listing with hasMore and the next offset, the
// whole campaign by id), settings, events, email events, subscription types and statuses, deal pipelines, social
// channels and broadcasts, form fields, calendar tasks, analytics views, e-commerce sync errors (Portal), a contact's form submissions and
// identity profiles, the scheduled tasks of engagements, a form's submissions, the analytics reports, deal associations and CRM associations, the property groups of contacts, companies, deals and tickets, the versions of the v1/v2 objects' properties (each value set, newest first: propertyMode=value_and_history, propertiesWithHistory=), and the OAuth token address /oauth/v1/token. The part names the fixed host, so this is the HTTP proxy
// that its ProxyServer/ProxyPort settings point at (the CONNECT handling and the TLS ending are
// Stubs.Tls.TlsEndingProxy's), and answers each request from records kept in memory: list with the paging sent (count/limit and
// vidOffset/offset/after), get by id, create, update, delete and batch delete. A call must carry hapikey=<ApiKey> or
// "Authorization: Bearer <a token this server issued>".
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Newtonsoft.Json.Linq;
using Stubs.Tls;

namespace Stubs.HubSpot
{
    public sealed class HubSpotStandIn : TlsEndingProxy
    {
        private readonly object _lock = new object();
        private long _nextId = 101;

        /// <summary>Records by object type (contacts, companies, ...): id and properties.</summary>
        private readonly Dictionary<string, List<Record>> _objects = new Dictionary<string, List<Record>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>CRM v3 properties by object type.</summary>
        private readonly Dictionary<string, List<JObject>> _properties = new Dictionary<string, List<JObject>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Custom object schemas (/crm-object-schemas/v3/schemas).</summary>
        private readonly List<JObject> _schemas = new List<JObject>();

        /// <summary>E-commerce import settings (importTriggerUri) by appId.</summary>
        private readonly Dictionary<string, string> _importTriggers = new Dictionary<string, string>();
        /// <summary>E-commerce settings (the whole settings object) by appId ("" when none is given).</summary>
        private readonly Dictionary<string, JObject> _ecommerceSettings = new Dictionary<string, JObject>();

        /// <summary>Workflows by id, each with the emails of the contacts enrolled.</summary>
        private readonly Dictionary<string, HashSet<string>> _workflows = new Dictionary<string, HashSet<string>>();

        /// <summary>E-commerce sync status by "objectType/externalObjectId".</summary>
        private readonly Dictionary<string, JObject> _syncStatus = new Dictionary<string, JObject>(StringComparer.OrdinalIgnoreCase);

        private readonly HashSet<string> _accessTokens = new HashSet<string>();
        private readonly Dictionary<string, string> _codes = new Dictionary<string, string>();
        private readonly HashSet<string> _refreshTokens = new HashSet<string>();

        /// <summary>Every request as "METHOD path?query", in order.</summary>
        public readonly ConcurrentQueue<string> Requests = new ConcurrentQueue<string>();

        public string ApiKey = "test-api-key";

        /// <summary>What a custom object's fully qualified name starts with.</summary>
        private const string PortalPrefix = "p_";
        public string ClientId = "client-1";
        public string ClientSecret = "secret-1";

        public HubSpotStandIn(X509Certificate2 certificate, int port = 0) : base(certificate, port)
        {
            // The properties a new portal has for its standard objects.
            AddProperty("contacts", "email", "string", "Email");
            AddProperty("contacts", "firstname", "string", "First Name");
            AddProperty("contacts", "lastname", "string", "Last Name");
            AddProperty("companies", "name", "string", "Name");
            AddProperty("companies", "domain", "string", "Company Domain Name");
            AddProperty("deals", "dealname", "string", "Deal Name");
            AddProperty("deals", "dealstage", "string", "Deal Stage");
            AddProperty("tickets", "subject", "string", "Ticket name");
            AddProperty("tickets", "content", "string", "Ticket description");
        }

        private sealed class Record
        {
            public string Id;
            public VersionedProperties Properties = new VersionedProperties();
        }

        private static long _clock = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();

        /// <summary>
        /// A record's properties, each keeping the values it took (newest first) with when it took them: the versions
        /// a reply gives with propertyMode=value_and_history or propertiesWithHistory.
        /// </summary>
        private sealed class VersionedProperties : Dictionary<string, string>
        {
            public readonly Dictionary<string, List<JObject>> Versions = new Dictionary<string, List<JObject>>(StringComparer.OrdinalIgnoreCase);

            public VersionedProperties() : base(StringComparer.OrdinalIgnoreCase) { }

            public new string this[string name]
            {
                get { return base[name]; }
                set
                {
                    base[name] = value;
                    List<JObject> versions;
                    if (!Versions.TryGetValue(name, out versions))
                        Versions[name] = versions = new List<JObject>();
                    foreach (var earlier in versions)
                        earlier["selected"] = false;
                    versions.Insert(0, new JObject { ["value"] = value, ["timestamp"] = System.Threading.Interlocked.Increment(ref _clock), ["source"] = "API", ["selected"] = true });
                }
            }
        }

        /// <summary>The v1/v2 properties of a record, those named (comma-separated) with their versions.</summary>
        private static JObject WithVersions(Record r, JObject properties, string named)
        {
            foreach (var name in (named ?? "").Split(',').Where(n => n.Length > 0))
            {
                List<JObject> versions;
                if (properties[name] is JObject && r.Properties.Versions.TryGetValue(name, out versions))
                    properties[name]["versions"] = new JArray(versions.Select(v => v.DeepClone()));
            }
            return properties;
        }

        /// <summary>Sets an application's e-commerce settings (JSON), as a PUT to /extensions/ecomm/v1/settings?appId= does.</summary>
        public void SetEcommerceSettings(string appId, string json)
        {
            lock (_lock)
            {
                _ecommerceSettings[appId] = JObject.Parse(json);
            }
        }

        /// <summary>Adds a record of an object type and returns its id.</summary>
        public string Add(string objectType, params string[] nameValues)
        {
            lock (_lock)
            {
                var record = new Record { Id = (_nextId++).ToString() };
                for (int i = 0; i + 1 < nameValues.Length; i += 2)
                {
                    record.Properties[nameValues[i]] = nameValues[i + 1];
                }
                List(objectType).Add(record);
                return record.Id;
            }
        }

        /// <summary>Adds a CRM v3 property of an object type.</summary>
        public void AddProperty(string objectType, string name, string type, string label)
        {
            lock (_lock)
            {
                Props(objectType).Add(new JObject { ["name"] = name, ["type"] = type, ["label"] = label });
            }
        }

        /// <summary>Adds a custom object schema (name, plural label) and returns its objectTypeId.</summary>
        public string AddSchema(string name, string plural)
        {
            lock (_lock)
            {
                string id = "2-" + (_nextId++);
                _schemas.Add(new JObject { ["name"] = name, ["objectTypeId"] = id, ["fullyQualifiedName"] = PortalPrefix + name, ["labels"] = new JObject { ["singular"] = name, ["plural"] = plural } });
                return id;
            }
        }

        /// <summary>A custom object schema by its objectTypeId, name or fully qualified name, or null.</summary>
        public JObject Schema(string objectType)
        {
            lock (_lock)
            {
                return _schemas.FirstOrDefault(x => (string)x["objectTypeId"] == objectType || (string)x["name"] == objectType || (string)x["fullyQualifiedName"] == objectType);
            }
        }

        /// <summary>A CRM v3 property of an object type by name, or null.</summary>
        public JObject Property(string objectType, string name)
        {
            lock (_lock)
            {
                return (JObject)Props(objectType).FirstOrDefault(p => (string)p["name"] == name)?.DeepClone();
            }
        }

        /// <summary>The properties of a record, or null when there is none with that id.</summary>
        public IDictionary<string, string> Get(string objectType, string id)
        {
            lock (_lock)
            {
                var record = List(objectType).FirstOrDefault(r => r.Id == id);
                return record == null ? null : new Dictionary<string, string>(record.Properties, StringComparer.OrdinalIgnoreCase);
            }
        }

        public int Count(string objectType)
        {
            lock (_lock)
            {
                return List(objectType).Count;
            }
        }

        /// <summary>An OAuth authorization code that /oauth/v1/token exchanges once.</summary>
        public string IssueCode()
        {
            lock (_lock)
            {
                string code = "code-" + Guid.NewGuid().ToString("N");
                _codes[code] = ClientId;
                return code;
            }
        }

        /// <summary>An access token the server accepts (as if issued by an earlier exchange).</summary>
        public string IssueAccessToken()
        {
            lock (_lock)
            {
                string token = "at-" + Guid.NewGuid().ToString("N");
                _accessTokens.Add(token);
                return token;
            }
        }

        /// <summary>Adds a workflow that contacts can be enrolled in.</summary>
        public void AddWorkflow(string id)
        {
            lock (_lock)
            {
                _workflows[id] = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            }
        }

        /// <summary>Ended imports as "importStartedAt/objectType:pageCount/itemCount".</summary>
        public readonly ConcurrentQueue<string> ImportsEnded = new ConcurrentQueue<string>();

        /// <summary>
        /// Applies one synced change: the record of the external object (created on first sight)
        /// takes the properties, or is removed on DELETE; its sync status is recorded.
        /// </summary>
        private void Sync(string objectType, string externalId, string action, JObject properties)
        {
            string store = objectType.ToLowerInvariant() + "s";
            string key = objectType + "/" + externalId;
            JObject known;
            Record record = _syncStatus.TryGetValue(key, out known) ? Find(store, (string)known["hubspotId"]) : null;
            if (string.Equals(action, "DELETE", StringComparison.OrdinalIgnoreCase))
            {
                if (record != null)
                {
                    List(store).Remove(record);
                }
                return;
            }
            if (record == null)
            {
                record = Create(store, null);
            }
            foreach (var p in (properties ?? new JObject()).Properties())
            {
                record.Properties[p.Name] = Text(p.Value);
            }
            AddSyncStatus(objectType, externalId, record.Id, 0);
        }

        /// <summary>Records that a synced object was processed into a HubSpot record.</summary>
        public void AddSyncStatus(string objectType, string externalObjectId, string hubspotId, int numErrors)
        {
            lock (_lock)
            {
                // lastProcessedAt is always this fixed value. HubSpot gives the time the object
                // was actually processed.
                _syncStatus[objectType + "/" + externalObjectId] = new JObject
                {
                    ["lastProcessedAt"] = 1600000000000L, ["numErrors"] = numErrors, ["hubspotId"] = long.Parse(hubspotId),
                    ["objectType"] = objectType, ["externalObjectId"] = externalObjectId
                };
            }
        }

        public bool IsEnrolled(string workflowId, string email)
        {
            lock (_lock)
            {
                HashSet<string> enrolled;
                return _workflows.TryGetValue(workflowId, out enrolled) && enrolled.Contains(email);
            }
        }

        private List<Record> List(string objectType)
        {
            // A custom object's records, too, are found by its objectTypeId, its name or its fully qualified name.
            var schema = _schemas.FirstOrDefault(x => (string)x["name"] == objectType || (string)x["fullyQualifiedName"] == objectType);
            if (schema != null)
            {
                objectType = (string)schema["objectTypeId"];
            }
            List<Record> list;
            if (!_objects.TryGetValue(objectType, out list))
            {
                _objects[objectType] = list = new List<Record>();
            }
            return list;
        }

        private List<JObject> Props(string objectType)
        {
            // A custom object is named by its objectTypeId, its name or its fully qualified name.
            var schema = _schemas.FirstOrDefault(x => (string)x["name"] == objectType || (string)x["fullyQualifiedName"] == objectType);
            if (schema != null)
            {
                objectType = (string)schema["objectTypeId"];
            }
            List<JObject> list;
            if (!_properties.TryGetValue(objectType, out list))
            {
                _properties[objectType] = list = new List<JObject>();
            }
            return list;
        }

        // ---- transport ----

        protected override Reply Refuse(string authority)
        {
            return authority.StartsWith("api.hubapi.com:", StringComparison.OrdinalIgnoreCase) ? null : new Reply(502, "application/json", "{\"message\":\"unknown host\"}");
        }

        protected override bool KeepAlive
        {
            get { return true; }
        }

        protected override Reply Answer(Request request)
        {
            string target = request.Target;
            int q = target.IndexOf('?');
            string path = q < 0 ? target : target.Substring(0, q);
            var query = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            if (q >= 0)
            {
                foreach (string pair in target.Substring(q + 1).Split('&').Where(p => p.Length > 0))
                {
                    int eq = pair.IndexOf('=');
                    string name = Uri.UnescapeDataString(eq < 0 ? pair : pair.Substring(0, eq));
                    string value = eq < 0 ? "" : Uri.UnescapeDataString(pair.Substring(eq + 1).Replace('+', ' '));
                    // The batch reads repeat their key (vid=1&vid=2, email=a&email=b, listId=1&listId=2): kept as one comma list.
                    string earlier;
                    query[name] = (name == "vid" || name == "email" || name == "listId" || name == "propertiesWithHistory") && query.TryGetValue(name, out earlier) ? earlier + "," + value : value;
                }
            }
            Requests.Enqueue(request.Method + " " + target);
            string text = Encoding.UTF8.GetString(request.Body);
            int status;
            JToken reply;
            lock (_lock)
            {
                try
                {
                    reply = Route(request.Method, path, query, request.Headers, text, out status);
                }
                catch (Exception ex)
                {
                    status = 500;
                    reply = Error(ex.Message);
                }
            }
            return new Reply(status, "application/json", reply == null ? "" : reply.ToString(Newtonsoft.Json.Formatting.None));
        }

        // ---- the API ----

        private static JObject Error(string message)
        {
            return new JObject { ["status"] = "error", ["message"] = message };
        }

        private JToken Route(string method, string path, Dictionary<string, string> query, Dictionary<string, string> headers, string body, out int status)
        {
            status = 200;
            if (path == "/oauth/v1/token" && method == "POST")
            {
                return Token(body, out status);
            }
            string key;
            string authorization;
            bool keyOk = query.TryGetValue("hapikey", out key) && key == ApiKey;
            bool tokenOk = headers.TryGetValue("Authorization", out authorization) && authorization.StartsWith("Bearer ") && _accessTokens.Contains(authorization.Substring(7));
            if (!keyOk && !tokenOk)
            {
                status = 401;
                return Error("Authentication credentials not found.");
            }
            string[] s = path.Trim('/').Split('/');
            string trimmed = body.TrimStart();
            JToken parsed = trimmed.StartsWith("{") || trimmed.StartsWith("[") ? JToken.Parse(body) : null;

            // CRM v3
            if (s.Length == 4 && path.StartsWith("/crm-object-schemas/v3/schemas/"))
            {
                var schema = _schemas.FirstOrDefault(x => (string)x["objectTypeId"] == s[3] || (string)x["name"] == s[3] || (string)x["fullyQualifiedName"] == s[3]);
                if (schema == null)
                {
                    status = 404;
                    return Error("Unable to infer object type from: " + s[3]);
                }
                if (method == "PATCH")
                {
                    foreach (var change in ((JObject)parsed).Properties())
                    {
                        schema[change.Name] = change.Value;
                    }
                    return schema;
                }
                if (method == "DELETE")
                {
                    _schemas.Remove(schema);
                    status = 204;
                    return null;
                }
                return schema;
            }
            if (path == "/crm-object-schemas/v3/schemas")
            {
                if (method == "POST")
                {
                    var created = (JObject)parsed;
                    created["objectTypeId"] = "2-" + (_nextId++);
                    created["fullyQualifiedName"] = PortalPrefix + (string)created["name"];
                    _schemas.Add(created);
                    foreach (JObject property in (JArray)created["properties"] ?? new JArray())
                    {
                        Props((string)created["objectTypeId"]).Add(property);
                    }
                    status = 201;
                    return created;
                }
                return new JObject { ["results"] = new JArray(_schemas) };
            }
            if (s.Length >= 4 && s[0] == "crm" && s[1] == "v3" && s[2] == "properties")
            {
                if (s.Length == 4 && method == "POST")
                {
                    if (Props(s[3]).Any(p => (string)p["name"] == (string)parsed["name"]))
                    {
                        status = 409;
                        return Error("Property already exists: " + (string)parsed["name"]);
                    }
                    // The property is stored as posted, and only a duplicate name is checked.
                    // HubSpot refuses a create that lacks label, type, fieldType or groupName.
                    Props(s[3]).Add((JObject)parsed);
                    status = 201;
                    return parsed;
                }
                if (s.Length == 4)
                {
                    return new JObject { ["results"] = new JArray(Props(s[3])) };
                }
                var property = Props(s[3]).FirstOrDefault(p => (string)p["name"] == s[4]);
                if (property == null)
                {
                    status = 404;
                    return Error("Couldn't find a Property with the given name '" + s[4] + "'");
                }
                if (method == "PATCH")
                {
                    foreach (var change in ((JObject)parsed).Properties())
                    {
                        property[change.Name] = change.Value;
                    }
                    return property;
                }
                if (method == "DELETE")
                {
                    Props(s[3]).Remove(property);
                    status = 204;
                    return null;
                }
                return property;
            }
            if (s.Length >= 4 && s[0] == "crm" && s[1] == "v3" && s[2] == "objects")
            {
                return V3Objects(method, s, query, parsed, out status);
            }

            // e-commerce import settings: /extensions/ecomm/v1/import-settings?appId=
            if (path == "/extensions/ecomm/v1/import-settings")
            {
                string appId;
                if (!query.TryGetValue("appId", out appId) || appId.Length == 0)
                {
                    status = 400;
                    return Error("appId is required");
                }
                if (method == "PUT")
                {
                    _importTriggers[appId] = (string)parsed?["importTriggerUri"];
                }
                string uri;
                if (!_importTriggers.TryGetValue(appId, out uri))
                {
                    status = 404;
                    return Error("No import settings for app " + appId);
                }
                return new JObject { ["importTriggerUri"] = uri };
            }
            // e-commerce settings: /extensions/ecomm/v1/settings[?appId=]: GET the settings, PUT replaces them (the reply is the settings)
            if (path == "/extensions/ecomm/v1/settings" && (method == "GET" || method == "PUT"))
            {
                string appId;
                query.TryGetValue("appId", out appId);
                appId = appId ?? "";
                if (method == "PUT")
                {
                    if (!(parsed is JObject))
                    {
                        status = 400;
                        return Error("The settings are required");
                    }
                    _ecommerceSettings[appId] = (JObject)parsed;
                }
                JObject settings;
                if (!_ecommerceSettings.TryGetValue(appId, out settings))
                {
                    status = 404;
                    return Error("No e-commerce settings for app " + appId);
                }
                return settings;
            }
            // sync messages: PUT /extensions/ecomm/v1/sync-messages/{objectType} with [{integratorObjectId, action, propertyNameToValues}]
            if (s.Length == 5 && path.StartsWith("/extensions/ecomm/v1/sync-messages/") && method == "PUT")
            {
                // Each message is applied before the 204 goes back, so a read right after the PUT
                // sees it. HubSpot queues sync messages and processes them later.
                foreach (JObject message in (JArray)parsed)
                {
                    Sync(s[4], (string)message["integratorObjectId"], (string)message["action"], (JObject)message["propertyNameToValues"]);
                }
                status = 204;
                return null;
            }
            // import pages: PUT /import-pages/{importStartedAt}/{objectType}/{pageNumber|end}
            if (s.Length == 4 && s[0] == "import-pages" && method == "PUT")
            {
                if (s[3] == "end")
                {
                    ImportsEnded.Enqueue(s[1] + "/" + s[2] + ":" + (string)parsed["pageCount"] + "/" + (string)parsed["itemCount"]);
                }
                else
                {
                    foreach (JObject item in (JArray)parsed)
                    {
                        Sync(s[2], (string)item["integratorObjectId"], "UPSERT", (JObject)item["propertyNameToValues"]);
                    }
                }
                status = 204;
                return null;
            }
            // sync status: /extensions/ecomm/v1/sync-status/{objectType}/{externalObjectId}
            if (s.Length == 6 && path.StartsWith("/extensions/ecomm/v1/sync-status/") && method == "GET")
            {
                JObject found;
                if (!_syncStatus.TryGetValue(s[4] + "/" + s[5], out found))
                {
                    status = 404;
                    return Error("No sync status for " + s[4] + " " + s[5]);
                }
                return found;
            }
            // file upload: multipart POST /filemanager/api/v3/files/upload (file part, options JSON)
            if (path == "/filemanager/api/v3/files/upload" && method == "POST")
            {
                int nameAt = body.IndexOf("filename=\"", StringComparison.Ordinal);
                if (nameAt < 0)
                {
                    status = 400;
                    return Error("No file part in the upload");
                }
                string fileName = body.Substring(nameAt + 10, body.IndexOf('"', nameAt + 10) - nameAt - 10);
                int start = body.IndexOf("\r\n\r\n", nameAt, StringComparison.Ordinal) + 4;
                int end = body.IndexOf("\r\n------", start, StringComparison.Ordinal);
                string content = end < 0 ? body.Substring(start) : body.Substring(start, end - start);
                var file = Create("files", null);
                file.Properties["name"] = fileName;
                file.Properties["extension"] = Path.GetExtension(fileName).TrimStart('.');
                file.Properties["content"] = content;
                int optionsAt = body.IndexOf("name=\"options\"", StringComparison.Ordinal);
                if (optionsAt >= 0)
                {
                    int from = body.IndexOf("\r\n\r\n", optionsAt, StringComparison.Ordinal) + 4;
                    int to = body.IndexOf("\r\n------", from, StringComparison.Ordinal);
                    file.Properties["access"] = (string)JObject.Parse(to < 0 ? body.Substring(from) : body.Substring(from, to - from))["access"];
                }
                return new JObject { ["objects"] = new JArray(new JObject { ["id"] = long.Parse(file.Id), ["name"] = fileName }) };
            }
            // file deletion: /files/v3/files/{id}/gdpr-delete
            if (s.Length == 5 && s[0] == "files" && s[1] == "v3" && s[2] == "files" && s[4] == "gdpr-delete" && method == "DELETE")
            {
                var file = Find("files", s[3]);
                if (file == null)
                {
                    status = 404;
                    return Error("File " + s[3] + " does not exist");
                }
                List("files").Remove(file);
                status = 204;
                return null;
            }
            // content, file-manager, blog, comment, domain, template, URL-mapping and marketing-email listings and records
            foreach (var listing in ContentListings)
            {
                if (path == listing.Key || (path.StartsWith(listing.Key + "/") && path.IndexOf('/', listing.Key.Length + 1) < 0))
                {
                    return Content(method, listing.Value, path == listing.Key ? null : path.Substring(listing.Key.Length + 1), query, parsed, out status);
                }
            }
            // workflows: /automation/v2/workflows[/{id}]
            if (s.Length >= 3 && s.Length <= 4 && s[0] == "automation" && s[1] == "v2" && s[2] == "workflows")
            {
                return Workflows(method, s, parsed, out status);
            }
            // email campaigns: /email/public/v1/campaigns[/{id}]
            if (method == "GET" && s.Length >= 4 && s.Length <= 5 && s[0] == "email" && s[1] == "public" && s[2] == "v1" && s[3] == "campaigns")
            {
                return Campaigns(s, query, out status);
            }
            // workflow enrollment: /automation/v2/workflows/{id}/enrollments/contacts/{email}
            if (s.Length == 7 && s[0] == "automation" && s[1] == "v2" && s[2] == "workflows" && s[4] == "enrollments" && s[5] == "contacts")
            {
                HashSet<string> enrolled;
                if (!_workflows.TryGetValue(s[3], out enrolled))
                {
                    status = 404;
                    return Error("workflow " + s[3] + " does not exist");
                }
                string email = Uri.UnescapeDataString(s[6]);
                if (method == "POST")
                {
                    enrolled.Add(email);
                }
                else if (method == "DELETE")
                {
                    enrolled.Remove(email);
                }
                status = 204;
                return null;
            }

            // v1/v2 property definitions (/properties/v1/contacts/properties, /companies/v2/properties,
            // /properties/v1/deals/properties, /properties/v2/tickets/properties): the object's properties as an array.
            // POST there creates one.
            if ((s.Length == 4 && s[0] == "properties" && s[3] == "properties") || (s.Length == 3 && s[0] == "companies" && s[2] == "properties"))
            {
                string objectType = s[0] == "companies" ? "companies" : s[2];
                if (method == "POST" && parsed is JObject)
                {
                    if (Props(objectType).Any(x => (string)x["name"] == (string)parsed["name"]))
                    {
                        status = 409;
                        return Error("A property named '" + (string)parsed["name"] + "' already exists.");
                    }
                    Props(objectType).Add((JObject)parsed.DeepClone());
                    return LegacyProperty((JObject)parsed);
                }
                return new JArray(Props(objectType).Select(LegacyProperty));
            }
            // one v1/v2 property definition by name (/properties/v1/contacts/properties/named/{name},
            // /companies/v2/properties/named/{name}, ...): read it, change it (PUT, PATCH) or remove it (DELETE).
            if ((s.Length == 6 && s[0] == "properties" && s[3] == "properties" && s[4] == "named") || (s.Length == 5 && s[0] == "companies" && s[2] == "properties" && s[3] == "named"))
            {
                string objectType = s[0] == "companies" ? "companies" : s[2];
                string name = Uri.UnescapeDataString(s[s.Length - 1]);
                var property = Props(objectType).FirstOrDefault(x => (string)x["name"] == name);
                if (property == null)
                {
                    status = 404;
                    return Error("property " + name + " does not exist");
                }
                if (method == "DELETE")
                {
                    Props(objectType).Remove(property);
                    status = 204;
                    return null;
                }
                if (method == "PUT" || method == "PATCH")
                {
                    foreach (var p in ((JObject)parsed ?? new JObject()).Properties().Where(x => x.Name != "name"))
                    {
                        property[p.Name] = p.Value;
                    }
                }
                return LegacyProperty(property);
            }

            // v1/v2 addresses: the object type and the flavour of its replies.
            JToken reply;
            if (PropertyGroups(method, path, parsed, out reply, out status))
            {
                return reply;
            }
            if (path.StartsWith("/contacts/v1/"))
            {
                return Contacts(method, s, query, parsed, out status);
            }
            if (path.StartsWith("/companies/v2/companies"))
            {
                return Legacy(method, s, 3, "companies", "companies", "companyId", "has-more", query, parsed, out status);
            }
            // /deals/v1/deal/{dealId}/associations/{TYPE}?id=...: PUT associates the ids with the deal, DELETE removes them (204)
            if (s.Length == 6 && path.StartsWith("/deals/v1/deal/") && s[4] == "associations" && (method == "PUT" || method == "DELETE"))
            {
                return Associate(method, "deal-associations", s[3], s[5], null, ((query.ContainsKey("id") ? query["id"] : "")).Split(','), out status);
            }
            // /crm-associations/v1/associations (PUT: create) and .../delete (PUT: remove), the body {fromObjectId, toObjectId,
            // category, definitionId}; GET .../{fromObjectId}/HUBSPOT_DEFINED/{definitionId}: the ids associated (limit/offset, hasMore)
            if (path.StartsWith("/crm-associations/v1/associations"))
            {
                if (method == "PUT" && body != null && (s.Length == 3 || (s.Length == 4 && s[3] == "delete")))
                {
                    return Associate(s.Length == 3 ? "PUT" : "DELETE", "crm-associations", (string)parsed["fromObjectId"], (string)parsed["definitionId"], (string)parsed["category"], new[] { (string)parsed["toObjectId"] }, out status);
                }
                if (method == "GET" && s.Length == 6 && s[4] == "HUBSPOT_DEFINED")
                {
                    bool more;
                    var page = Page(List("crm-associations").Where(a => a.Properties["from"] == s[3] && a.Properties["type"] == s[5]).ToList(), query, "offset", out more);
                    status = 200;
                    return new JObject { ["results"] = new JArray(page.Select(a => long.Parse(a.Properties["to"]))), ["hasMore"] = more, ["offset"] = page.Count == 0 ? 0 : long.Parse(page.Last().Id) };
                }
            }
            // /analytics/v2/reports/{dimension}/total?start=&end= (yyyyMMdd): the measures of the records of "analytics" (date, dimension,
            // breakdown, measures) of that dimension between the days, a breakdown a row, summed, sorted by sort= (sortDir=ASC, else
            // descending); limit (20 when none is sent) from the index offset, with the total
            if (s.Length == 5 && path.StartsWith("/analytics/v2/reports/") && AnalyticsDimensions.Contains(s[3]) && s[4] == "total" && method == "GET")
            {
                string from, to, offsetText, limitText;
                query.TryGetValue("start", out from);
                query.TryGetValue("end", out to);
                var breakdowns = List("analytics")
                    .Where(r => r.Properties["dimension"] == s[3] && string.CompareOrdinal(r.Properties["date"], from ?? "") >= 0 && string.CompareOrdinal(r.Properties["date"], to ?? "99999999") <= 0)
                    .GroupBy(r => r.Properties["breakdown"])
                    .Select(g =>
                    {
                        var o = new JObject { ["breakdown"] = g.Key };
                        foreach (var p in g.SelectMany(r => r.Properties).Where(p => p.Key != "date" && p.Key != "dimension" && p.Key != "breakdown"))
                            o[p.Key] = (o[p.Key] == null ? 0L : (long)o[p.Key]) + long.Parse(p.Value);
                        return o;
                    }).ToList();
                int offset = query.TryGetValue("offset", out offsetText) ? int.Parse(offsetText) : 0;
                int limit = query.TryGetValue("limit", out limitText) ? int.Parse(limitText) : 20;
                string sort, sortDir;
                if (query.TryGetValue("sort", out sort))
                    breakdowns = (query.TryGetValue("sortDir", out sortDir) && sortDir == "ASC" ? breakdowns.OrderBy(o => (JValue)o[sort]) : breakdowns.OrderByDescending(o => (JValue)o[sort])).ToList();
                status = 200;
                return new JObject { ["breakdowns"] = new JArray(breakdowns.Skip(offset).Take(limit)), ["total"] = breakdowns.Count, ["offset"] = offset };
            }
            // /analytics/v2/reports/{dimension}/summarize/{daily|weekly|monthly}?start=&end=: the measures of that dimension's records
            // between the days, summed by period, a member a period (named by its first day, yyyyMMdd).
            if (s.Length == 6 && path.StartsWith("/analytics/v2/reports/") && AnalyticsDimensions.Contains(s[3]) && s[4] == "summarize" && new[] { "daily", "weekly", "monthly" }.Contains(s[5]) && method == "GET")
            {
                string from, to;
                query.TryGetValue("start", out from);
                query.TryGetValue("end", out to);
                Func<string, string> period = d =>
                {
                    var day = DateTime.ParseExact(d, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                    day = s[5] == "monthly" ? day.AddDays(1 - day.Day) : s[5] == "weekly" ? day.AddDays(-(((int)day.DayOfWeek + 6) % 7)) : day;
                    return day.ToString("yyyyMMdd");
                };
                var periods = new JObject();
                foreach (var g in List("analytics")
                    .Where(r => r.Properties["dimension"] == s[3] && string.CompareOrdinal(r.Properties["date"], from ?? "") >= 0 && string.CompareOrdinal(r.Properties["date"], to ?? "99999999") <= 0)
                    .GroupBy(r => period(r.Properties["date"])).OrderBy(g => g.Key))
                {
                    var o = new JObject();
                    foreach (var p in g.SelectMany(r => r.Properties).Where(p => p.Key != "date" && p.Key != "dimension" && p.Key != "breakdown"))
                        o[p.Key] = (o[p.Key] == null ? 0L : (long)o[p.Key]) + long.Parse(p.Value);
                    periods[g.Key] = o;
                }
                status = 200;
                return periods;
            }
            // /form-integrations/v1/submissions/forms/{guid}: a form's submissions (records of "submissions": formGuid, submittedAt,
            // pageUrl, values as JSON), "limit" of them (20 when none is sent) after the id "after"; paging.next.after while more follow
            if (s.Length == 5 && path.StartsWith("/form-integrations/v1/submissions/forms/") && method == "GET")
            {
                bool more;
                var page = Page(List("submissions").Where(r => r.Properties["formGuid"] == s[4]).ToList(), new Dictionary<string, string>(query) { ["limit"] = query.ContainsKey("limit") ? query["limit"] : "20" }, "after", out more);
                var submitted = new JObject { ["results"] = new JArray(page.Select(r => new JObject { ["submittedAt"] = long.Parse(r.Properties["submittedAt"]), ["pageUrl"] = r.Properties["pageUrl"], ["values"] = JArray.Parse(r.Properties["values"]) })) };
                if (more)
                {
                    submitted["paging"] = new JObject { ["next"] = new JObject { ["after"] = page.Last().Id, ["link"] = "https://api.hubapi.com" + path + "?after=" + page.Last().Id } };
                }
                status = 200;
                return submitted;
            }
            if (path.StartsWith("/deals/v1/deal"))
            {
                return Legacy(method, s, 3, "deals", "deals", "dealId", "hasMore", query, parsed, out status);
            }
            if (path.StartsWith("/crm-objects/v1/objects/"))
            {
                return Legacy(method, s, 4, s[3], "objects", "objectId", "hasMore", query, parsed, out status);
            }
            if (path.StartsWith("/engagements/v1/engagements"))
            {
                return Engagements(method, s, query, parsed, out status);
            }
            if (path.StartsWith("/forms/v2/forms"))
            {
                return Forms(method, s, parsed, out status);
            }
            // /owners/v2/owners[?email=...]: the owners (a bare array), those with that email when one is sent.
            if (path == "/owners/v2/owners" && method == "GET")
            {
                string email;
                var owners = List("owners").Where(r => !query.TryGetValue("email", out email) || (r.Properties.ContainsKey("email") && r.Properties["email"] == email));
                return new JArray(owners.Select(r =>
                {
                    // portalId is the same fixed number for every owner (lists use it too).
                    // HubSpot gives the id of the account the call was made to.
                    var owner = new JObject { ["ownerId"] = long.Parse(r.Id), ["portalId"] = 62515, ["type"] = "PERSON", ["isActive"] = true };
                    foreach (var p in r.Properties)
                    {
                        owner[p.Key] = p.Value;
                    }
                    return owner;
                }));
            }
            if (Portal(method, s, query, parsed, out reply, out status))
            {
                return reply;
            }
            status = 404;
            return Error("No such address: " + path);
        }

        /// <summary>The analytics reports' dimensions (any other is not found).</summary>
        private static readonly string[] AnalyticsDimensions = { "landing-pages", "standard-pages", "blog-posts", "listing-pages", "knowledge-articles", "pages",
            "totals", "sources", "geolocation", "utm-campaigns", "utm-contents", "utm-mediums", "utm-sources", "utm-terms", "sessions", "event-completions", "forms", "social-assists" };

        /// <summary>A posted value as the service keeps it: a string as it is, true or false, a number's digits, an object or a list as its JSON.</summary>
        private static string Text(JToken value)
        {
            return value.Type == JTokenType.Boolean ? ((bool)value ? "true" : "false") : value is JContainer ? value.ToString(Newtonsoft.Json.Formatting.None) : (string)value;
        }

        /// <summary>The property-group addresses the part names, and the object type of each.</summary>
        private static readonly Dictionary<string, string> GroupAddresses = new Dictionary<string, string>
        {
            { "/contacts/v1/groups", "contacts" }, { "/properties/v2/companies/groups", "companies" }, { "/deals/v1/groups", "deals" },
            { "/properties/v1/deals/groups", "deals" }, { "/properties/v1/deals/v1/groups", "deals" }, { "/properties/v2/tickets/groups", "tickets" },
        };

        /// <summary>
        /// Property groups (GroupAddresses): the object's groups (GET), a new one (POST); one by name at /{name} (contacts)
        /// or /named/{name} (the others): read (GET), made or changed (PUT, POST, PATCH), removed (DELETE). False for other addresses.
        /// </summary>
        private bool PropertyGroups(string method, string path, JToken body, out JToken reply, out int status)
        {
            status = 200;
            reply = null;
            var address = GroupAddresses.Where(g => path == g.Key || path.StartsWith(g.Key + "/")).OrderByDescending(g => g.Key.Length).FirstOrDefault();
            if (address.Key == null)
            {
                return false;
            }
            var groups = List("groups-" + address.Value);
            string rest = path.Substring(address.Key.Length).Trim('/');
            Func<Record, JObject> group = r => new JObject { ["name"] = r.Properties["name"], ["displayName"] = r.Properties.ContainsKey("displayName") ? r.Properties["displayName"] : null, ["displayOrder"] = r.Properties.ContainsKey("displayOrder") ? (JToken)int.Parse(r.Properties["displayOrder"]) : null };
            string name = rest.StartsWith("named/") ? rest.Substring(6) : rest;
            // one group by name: /contacts/v1/groups/{name}; the others' at .../groups/named/{name} (HubSpotApi's addresses)
            if (rest.Length > 0 && rest.StartsWith("named/") == (address.Key == "/contacts/v1/groups"))
            {
                status = 404;
                reply = Error("No such address: " + path);
                return true;
            }
            if (rest.Length == 0 && method == "GET")
            {
                reply = new JArray(groups.Select(group));
                return true;
            }
            if (rest.Length == 0 && method != "POST")
            {
                status = 405;
                reply = Error("Method not allowed");
                return true;
            }
            if (rest.Length == 0)
            {
                name = (string)body?["name"];
            }
            name = Uri.UnescapeDataString(name ?? "");
            var found = groups.FirstOrDefault(r => r.Properties["name"] == name);
            if (method == "DELETE" || method == "GET")
            {
                if (found == null)
                {
                    status = 404;
                    reply = Error("group " + name + " does not exist");
                }
                else if (method == "DELETE")
                {
                    groups.Remove(found);
                    status = 204;
                }
                else
                {
                    reply = group(found);
                }
                return true;
            }
            if (found == null)
            {
                found = Create("groups-" + address.Value, null);
                found.Properties["name"] = name;
            }
            foreach (var p in ((JObject)body ?? new JObject()).Properties().Where(x => x.Name != "name"))
            {
                found.Properties[p.Name] = Text(p.Value);
            }
            reply = group(found);
            return true;
        }

        /// <summary>
        /// The portal's other listings: settings (/settings/v1/settings: the list; POST/PUT ?name=&amp;value= set one,
        /// DELETE ?name= removes it), events (/reports/v2/events), email events (/email/public/v1/events: recipient,
        /// appId, campaignId, eventType, startTimestamp/endTimestamp on the time, "limit" from the offset, with hasMore
        /// and the next offset), subscription types (/email/public/v1/subscriptions) and a contact's subscription
        /// statuses (/{email}: GET, PUT), deal pipelines (/deals/v1/pipelines), social channels (/broadcast/v1/channels)
        /// and broadcasts (/broadcast/v1/broadcasts: status, channelGuid, since on triggerAt, count from the index
        /// offset; POST creates one; /{guid}: GET, DELETE), a form's fields (/forms/v2/fields/{guid}), calendar tasks
        /// (/calendar/v1/events/task: eventDate from startDate to endDate, the other filters, "limit" of them), analytics
        /// views (/analytics/v2/views) and e-commerce sync errors (/extensions/ecomm/v1/sync-errors[/app/{appId}]:
        /// "limit" from the offset, with hasMore and the next offset). False when the address is none of these.
        /// </summary>
        private bool Portal(string method, string[] s, Dictionary<string, string> query, JToken body, out JToken reply, out int status)
        {
            status = 200;
            reply = null;
            string at = string.Join("/", s);
            string value;
            if (at == "settings/v1/settings")
            {
                query.TryGetValue("name", out value);
                var setting = List("settings").FirstOrDefault(r => r.Properties["name"] == value);
                if (method == "GET")
                {
                    reply = new JArray(List("settings").Select(r => new JObject { ["name"] = r.Properties["name"], ["value"] = r.Properties["value"] }));
                }
                else if ((method == "POST" || method == "PUT") && !string.IsNullOrEmpty(value))
                {
                    if (setting == null)
                    {
                        setting = Create("settings", null);
                    }
                    setting.Properties["name"] = value;
                    setting.Properties["value"] = query.TryGetValue("value", out value) ? value : "";
                    status = 204;
                }
                else if (method == "DELETE" && setting != null)
                {
                    List("settings").Remove(setting);
                    status = 204;
                }
                else
                {
                    status = 404;
                    reply = Error("No such setting");
                }
                return true;
            }
            if (s.Length == 4 && at.StartsWith("forms/v2/fields/") && method == "GET")
            {
                reply = new JArray(List("form-fields").Where(r => r.Properties["formGuid"] == s[3]).Select(r => { var o = Flat(r); o.Remove("id"); o.Remove("formGuid"); return o; }));
                return true;
            }
            if (at == "calendar/v1/events/task" && method == "GET")
            {
                long from = query.TryGetValue("startDate", out value) ? long.Parse(value) : long.MinValue;
                long to = query.TryGetValue("endDate", out value) ? long.Parse(value) : long.MaxValue;
                var tasks = List("tasks").Where(r => long.Parse(r.Properties["eventDate"]) >= from && long.Parse(r.Properties["eventDate"]) <= to
                    && query.All(p => p.Key == "hapikey" || p.Key == "limit" || p.Key == "startDate" || p.Key == "endDate" || Filter(r, p.Key, p.Value)));
                reply = new JArray(tasks.Take(query.TryGetValue("limit", out value) ? int.Parse(value) : 100).Select(Flat));
                return true;
            }
            if (at == "analytics/v2/views" && method == "GET")
            {
                reply = new JArray(List("views").Select(Flat));
                return true;
            }
            if ((at == "extensions/ecomm/v1/sync-errors" || (s.Length == 6 && at.StartsWith("extensions/ecomm/v1/sync-errors/app/"))) && method == "GET")
            {
                bool more;
                var errors = List("sync-errors").Where(r => s.Length < 6 || r.Properties["appId"] == s[5]).ToList();
                var page = Page(errors, query, "offset", out more);
                reply = new JObject { ["results"] = new JArray(page.Select(r => { var o = Flat(r); o.Remove("id"); o.Remove("appId"); return o; })), ["hasMore"] = more, ["offset"] = page.Count == 0 ? "" : page.Last().Id };
                return true;
            }
            if (at == "reports/v2/events" && method == "GET")
            {
                reply = new JArray(List("events").Select(Flat));
                return true;
            }
            if (at == "email/public/v1/events" && method == "GET")
            {
                var names = new Dictionary<string, string> { { "recipient", "recipient" }, { "appId", "appId" }, { "campaignId", "emailCampaignId" }, { "eventType", "type" } };
                var matches = List("email-events").Where(r => names.All(n => !query.TryGetValue(n.Key, out value) || (r.Properties.ContainsKey(n.Value) && r.Properties[n.Value] == value))
                    && (!query.TryGetValue("startTimestamp", out value) || long.Parse(r.Properties["created"]) >= long.Parse(value))
                    && (!query.TryGetValue("endTimestamp", out value) || long.Parse(r.Properties["created"]) <= long.Parse(value))).ToList();
                bool more;
                var page = Page(matches, query, "offset", out more);
                reply = new JObject { ["events"] = new JArray(page.Select(Flat)), ["hasMore"] = more, ["offset"] = page.Count == 0 ? "" : page.Last().Id };
                return true;
            }
            if (at == "email/public/v1/subscriptions" && method == "GET")
            {
                reply = new JObject { ["subscriptionDefinitions"] = new JArray(List("subscription-types").Select(Flat)) };
                return true;
            }
            if (s.Length == 5 && at.StartsWith("email/public/v1/subscriptions/"))
            {
                string email = Uri.UnescapeDataString(s[4]);
                var statuses = List("subscription-statuses").Where(r => r.Properties["email"] == email).ToList();
                if (method == "PUT")
                {
                    foreach (JObject change in (JArray)body["subscriptionStatuses"])
                    {
                        string id = (string)change["id"];
                        var status1 = statuses.FirstOrDefault(r => r.Properties["typeId"] == id);
                        if (status1 == null)
                        {
                            status1 = Create("subscription-statuses", null);
                            status1.Properties["email"] = email;
                            status1.Properties["typeId"] = id;
                        }
                        foreach (var p in change.Properties().Where(x => x.Name != "id"))
                        {
                            status1.Properties[p.Name] = Text(p.Value);
                        }
                    }
                    status = 204;
                    return true;
                }
                reply = new JObject
                {
                    ["subscriptionStatuses"] = new JArray(statuses.Select(r =>
                    {
                        var o = new JObject { ["id"] = long.Parse(r.Properties["typeId"]) };
                        foreach (var p in r.Properties.Where(x => x.Key != "email" && x.Key != "typeId"))
                        {
                            o[p.Key] = p.Value;
                        }
                        return o;
                    }))
                };
                return true;
            }
            if (at == "deals/v1/pipelines" && method == "GET")
            {
                reply = new JArray(List("pipelines").Select(r => { var o = Flat(r); o.Remove("id"); o["pipelineId"] = r.Id; return o; }));
                return true;
            }
            if (at == "broadcast/v1/channels" && method == "GET")
            {
                reply = new JArray(List("channels").Select(r => { var o = Flat(r); o.Remove("id"); o["channelGuid"] = r.Id; return o; }));
                return true;
            }
            if (s.Length >= 3 && s.Length <= 4 && at.StartsWith("broadcast/v1/broadcasts"))
            {
                Func<Record, JObject> broadcast = r => new JObject
                {
                    ["broadcastGuid"] = r.Id, ["channelGuid"] = r.Properties["channelGuid"], ["status"] = r.Properties["status"],
                    ["triggerAt"] = long.Parse(r.Properties["triggerAt"]), ["content"] = new JObject { ["body"] = r.Properties["body"] },
                };
                if (s.Length == 3 && method == "GET")
                {
                    var matches = List("broadcasts").Where(r => (!query.TryGetValue("status", out value) || r.Properties["status"] == value)
                        && (!query.TryGetValue("channelGuid", out value) || r.Properties["channelGuid"] == value)
                        && (!query.TryGetValue("since", out value) || long.Parse(r.Properties["triggerAt"]) >= long.Parse(value)));
                    int count = query.TryGetValue("count", out value) ? int.Parse(value) : 100;
                    int offset = query.TryGetValue("offset", out value) && value.Length > 0 ? int.Parse(value) : 0;
                    reply = new JArray(matches.Skip(offset).Take(count).Select(broadcast));
                    return true;
                }
                if (s.Length == 3 && method == "POST" && body is JObject)
                {
                    var created = Create("broadcasts", null);
                    created.Properties["channelGuid"] = (string)body["channelGuid"];
                    created.Properties["body"] = (string)body.SelectToken("content.body");
                    created.Properties["triggerAt"] = (string)body["triggerAt"] ?? "0";
                    created.Properties["status"] = "WAITING";
                    reply = broadcast(created);
                    return true;
                }
                var found = s.Length == 4 ? Find("broadcasts", s[3]) : null;
                if (found == null)
                {
                    status = 404;
                    reply = Error("broadcast does not exist");
                }
                else if (method == "DELETE")
                {
                    List("broadcasts").Remove(found);
                    status = 204;
                }
                else
                {
                    reply = broadcast(found);
                }
                return true;
            }
            return false;
        }

        private JToken Token(string body, out int status)
        {
            var form = body.Split('&').Where(p => p.Contains("=")).ToDictionary(p => Uri.UnescapeDataString(p.Substring(0, p.IndexOf('='))), p => Uri.UnescapeDataString(p.Substring(p.IndexOf('=') + 1).Replace('+', ' ')));
            string value;
            status = 400;
            if (!form.TryGetValue("client_id", out value) || value != ClientId || !form.TryGetValue("client_secret", out value) || value != ClientSecret)
            {
                return Error("BAD_CLIENT_ID");
            }
            form.TryGetValue("grant_type", out value);
            // This stub never reads redirect_uri. HubSpot requires it on the authorization_code
            // exchange and refuses a value that differs from the registered one.
            if (value == "authorization_code")
            {
                string code;
                if (!form.TryGetValue("code", out code) || !_codes.Remove(code))
                {
                    return Error("BAD_AUTH_CODE");
                }
            }
            else if (value == "refresh_token")
            {
                string refresh;
                // Here a refresh token works once, and each exchange gives a new one. HubSpot
                // keeps a refresh token valid across refreshes, so a caller that reuses its first
                // one works there but gets BAD_REFRESH_TOKEN here.
                if (!form.TryGetValue("refresh_token", out refresh) || !_refreshTokens.Remove(refresh))
                {
                    return Error("BAD_REFRESH_TOKEN");
                }
            }
            else
            {
                return Error("unsupported grant_type");
            }
            status = 200;
            string access = "at-" + Guid.NewGuid().ToString("N");
            string next = "rt-" + Guid.NewGuid().ToString("N");
            // An access token is accepted for as long as this server runs, whatever expires_in
            // says. HubSpot refuses one after those seconds, so a test here never sees a call fail
            // because its token expired.
            _accessTokens.Add(access);
            _refreshTokens.Add(next);
            return new JObject { ["access_token"] = access, ["refresh_token"] = next, ["expires_in"] = 21600, ["token_type"] = "bearer" };
        }

        /// <summary>Offset paging: records after the offset id, at most the count/limit sent (default 100).</summary>
        private static List<Record> Page(List<Record> all, Dictionary<string, string> query, string offsetName, out bool more)
        {
            string value;
            int size = query.TryGetValue("count", out value) || query.TryGetValue("limit", out value) ? int.Parse(value) : 100;
            int start = 0;
            if (query.TryGetValue(offsetName, out value) && value.Length > 0)
            {
                start = all.FindIndex(r => r.Id == value) + 1;
            }
            var page = all.Skip(start).Take(size).ToList();
            more = start + page.Count < all.Count;
            return page;
        }

        /// <summary>A property definition as the v1/v2 addresses give it.</summary>
        private static JObject LegacyProperty(JObject x)
        {
            return new JObject { ["name"] = x["name"], ["label"] = x["label"], ["type"] = x["type"], ["fieldType"] = x["fieldType"] ?? ((string)x["type"] == "number" ? "number" : "text"), ["description"] = x["description"] ?? x["label"], ["groupName"] = x["groupName"] };
        }

        /// <summary>v1/v2 property form: {"name": {"value": "..."}}.</summary>
        private static JObject LegacyProperties(Record r)
        {
            var props = new JObject();
            foreach (var p in r.Properties)
            {
                props[p.Key] = new JObject { ["value"] = p.Value };
            }
            return props;
        }

        /// <summary>Reads [{"property"|"name": k, "value": v}] (bare or under "properties").</summary>
        private static void Assign(Record r, JToken body)
        {
            JToken list = body is JArray ? body : body?["properties"];
            if (list is JArray)
            {
                foreach (JObject p in (JArray)list)
                {
                    r.Properties[(string)(p["property"] ?? p["name"])] = (string)p["value"];
                }
            }
            else if (list is JObject)
            {
                foreach (var p in ((JObject)list).Properties())
                {
                    r.Properties[p.Name] = Text(p.Value);
                }
            }
        }

        private Record Find(string objectType, string id)
        {
            return List(objectType).FirstOrDefault(r => r.Id == id);
        }

        private Record Create(string objectType, JToken body)
        {
            var record = new Record { Id = (_nextId++).ToString() };
            Assign(record, body);
            List(objectType).Add(record);
            return record;
        }

        private JToken Lists(string method, string[] s, Dictionary<string, string> query, JToken body, out int status)
        {
            status = 200;
            Func<Record, JObject> render = r => new JObject
            {
                ["listId"] = long.Parse(r.Id), ["portalId"] = 62515, ["name"] = r.Properties.ContainsKey("name") ? r.Properties["name"] : null,
                ["dynamic"] = r.Properties.ContainsKey("dynamic") && r.Properties["dynamic"] == "true"
            };
            if (s.Length == 3 && method == "POST")
            {
                var record = new Record { Id = (_nextId++).ToString() };
                foreach (var p in ((JObject)body).Properties())
                {
                    record.Properties[p.Name] = Text(p.Value);
                }
                List("lists").Add(record);
                return render(record);
            }
            if (s.Length == 4 && s[3] == "batch" && method == "GET")
            {
                string wanted;
                query.TryGetValue("listId", out wanted);
                var ids = (wanted ?? "").Split(',');
                return new JObject { ["lists"] = new JArray(List("lists").Where(r => ids.Contains(r.Id)).Select(render)) };
            }
            if (method == "GET")
            {
                var lists = List("lists").Where(r => s.Length == 3 || (r.Properties.ContainsKey("dynamic") && r.Properties["dynamic"] == "true") == (s[3] == "dynamic")).ToList();
                bool more;
                var page = Page(lists, query, "offset", out more);
                return new JObject { ["lists"] = new JArray(page.Select(render)), ["has-more"] = more, ["offset"] = page.Count == 0 ? 0 : long.Parse(page.Last().Id) };
            }
            if (method == "DELETE")
            {
                var found = Find("lists", s[3]);
                if (found == null)
                {
                    status = 404;
                    return Error("list not found");
                }
                List("lists").Remove(found);
                status = 204;
                return null;
            }
            if (s.Length == 4 && method == "POST")
            {
                var found = Find("lists", s[3]);
                if (found == null)
                {
                    status = 404;
                    return Error("list not found");
                }
                foreach (var p in ((JObject)body).Properties())
                {
                    found.Properties[p.Name] = Text(p.Value);
                }
                return render(found);
            }
            status = 404;
            return Error("No such address");
        }

        private JToken Contacts(string method, string[] s, Dictionary<string, string> query, JToken body, out int status)
        {
            status = 200;
            // propertyMode=value_and_history: every property with its versions.
            string mode;
            query.TryGetValue("propertyMode", out mode);
            Func<Record, JObject> render = r => new JObject { ["vid"] = long.Parse(r.Id), ["properties"] = mode == "value_and_history" ? WithVersions(r, LegacyProperties(r), string.Join(",", r.Properties.Keys)) : LegacyProperties(r) };
            // Contact lists: /contacts/v1/lists (count/offset paging), /lists/dynamic and /lists/static,
            // /lists/batch?listId=..., create, change (POST /lists/{id}) and delete.
            if (s.Length >= 3 && s[2] == "lists" && (s.Length == 3 || s[3] == "dynamic" || s[3] == "static" || s[3] == "batch" || (s.Length == 4 && (method == "DELETE" || method == "POST"))))
            {
                return Lists(method, s, query, body, out status);
            }
            // a list's contacts: /contacts/v1/lists/{id}/contacts/all (vidOffset paging), /{id}/add and /{id}/remove ({"vids": [...]})
            if (s.Length >= 5 && s[2] == "lists" && s[3] != "all" && (s.Length == 6 ? s[4] == "contacts" && s[5] == "all" && method == "GET" : (s[4] == "add" || s[4] == "remove") && method == "POST"))
            {
                if (Find("lists", s[3]) == null)
                {
                    status = 404;
                    return Error("list " + s[3] + " does not exist");
                }
                var members = List("list-members");
                if (s.Length == 5)
                {
                    var changed = new JArray();
                    foreach (string vid in ((JArray)body["vids"]).Select(v => (string)v))
                    {
                        var member = members.FirstOrDefault(r => r.Properties["listId"] == s[3] && r.Properties["vid"] == vid);
                        if (s[4] == "add" && member == null && Find("contacts", vid) != null)
                        {
                            var added = Create("list-members", null);
                            added.Properties["listId"] = s[3];
                            added.Properties["vid"] = vid;
                            changed.Add(long.Parse(vid));
                        }
                        else if (s[4] == "remove" && member != null)
                        {
                            members.Remove(member);
                            changed.Add(long.Parse(vid));
                        }
                    }
                    return new JObject { ["updated"] = changed, ["discarded"] = new JArray() };
                }
                var inList = List("contacts").Where(c => members.Any(r => r.Properties["listId"] == s[3] && r.Properties["vid"] == c.Id)).ToList();
                bool more;
                var page = Page(inList, query, "vidOffset", out more);
                return new JObject { ["contacts"] = new JArray(page.Select(render)), ["has-more"] = more, ["vid-offset"] = page.Count == 0 ? 0 : long.Parse(page.Last().Id) };
            }
            // /contacts/v1/lists/all/contacts/all: the contacts with their form submissions (formSubmissionMode) and identity profiles
            if (s.Length == 6 && s[2] == "lists" && s[3] == "all" && method == "GET")
            {
                bool more;
                // With no count sent, this stub returns up to 100 contacts a page, as Page does
                // everywhere. HubSpot's default page here is 20 contacts.
                var page = Page(List("contacts"), query, "vidOffset", out more);
                return new JObject { ["contacts"] = new JArray(page.Select(r => ProfileParts(render(r), r, query))), ["has-more"] = more, ["vid-offset"] = page.Count == 0 ? 0 : long.Parse(page.Last().Id) };
            }
            // /contacts/v1/search/query?q= : contacts with a property value containing q
            if (s.Length == 4 && s[2] == "search" && s[3] == "query" && method == "GET")
            {
                string q;
                query.TryGetValue("q", out q);
                var found = List("contacts").Where(r => r.Properties.Values.Any(v => v != null && v.IndexOf(q ?? "", StringComparison.OrdinalIgnoreCase) >= 0)).ToList();
                bool more;
                var page = Page(found, query, "vidOffset", out more);
                return new JObject { ["contacts"] = new JArray(page.Select(render)), ["has-more"] = more, ["vid-offset"] = page.Count == 0 ? 0 : long.Parse(page.Last().Id), ["total"] = found.Count };
            }
            // /contacts/v1/contact/emails/batch?email=... and /contacts/v1/contact/vids/batch?vid=...:
            // the contacts found, keyed by vid.
            if (s.Length == 5 && s[2] == "contact" && (s[3] == "emails" || s[3] == "vids") && s[4] == "batch" && method == "GET")
            {
                string wanted;
                query.TryGetValue(s[3] == "emails" ? "email" : "vid", out wanted);
                var keys = (wanted ?? "").Split(',').Where(k => k.Length > 0).ToList();
                var reply = new JObject();
                foreach (var r in List("contacts"))
                {
                    string email;
                    r.Properties.TryGetValue("email", out email);
                    if (s[3] == "vids" ? keys.Contains(r.Id) : keys.Any(k => string.Equals(k, email, StringComparison.OrdinalIgnoreCase)))
                    {
                        reply[r.Id] = render(r);
                    }
                }
                return reply;
            }
            // /contacts/v1/contact
            if (s.Length == 3 && s[2] == "contact" && method == "POST")
            {
                status = 200;
                // A new contact is created even when another already has the same email. HubSpot
                // answers 409 Conflict to such a create.
                return render(Create("contacts", body));
            }
            // /contacts/v1/contact/vid/{id}[/profile]
            if (s.Length >= 5 && s[2] == "contact" && s[3] == "vid")
            {
                var record = Find("contacts", s[4]);
                if (record == null)
                {
                    status = 404;
                    return Error("contact does not exist");
                }
                if (method == "GET" && s.Length == 6 && s[5] == "profile")
                {
                    // the profile also gives the lists the contact is in
                    var profile = ProfileParts(render(record), record, query);
                    profile["list-memberships"] = new JArray(List("list-members").Where(m => m.Properties["vid"] == record.Id).Select(m => new JObject
                    {
                        ["static-list-id"] = long.Parse(m.Properties["listId"]), ["internal-list-id"] = long.Parse(m.Properties["listId"]),
                        ["timestamp"] = long.Parse(m.Id), ["vid"] = long.Parse(record.Id), ["is-member"] = true,
                    }));
                    return profile;
                }
                if (method == "GET")
                {
                    return render(record);
                }
                if (method == "POST")
                {
                    Assign(record, body);
                    status = 204;
                    return null;
                }
                if (method == "DELETE")
                {
                    List("contacts").Remove(record);
                    return new JObject { ["vid"] = long.Parse(record.Id), ["deleted"] = true };
                }
            }
            // /contacts/v1/secondary-email/{vid}/email/{email}: PUT adds the address to the contact's additional emails
            // (hs_additional_emails, ";" between them), DELETE removes it
            if (s.Length == 6 && s[2] == "secondary-email" && s[4] == "email" && (method == "PUT" || method == "DELETE"))
            {
                var record = Find("contacts", s[3]);
                if (record == null)
                {
                    status = 404;
                    return Error("contact does not exist");
                }
                string email = Uri.UnescapeDataString(s[5]), have;
                record.Properties.TryGetValue("hs_additional_emails", out have);
                var emails = (have ?? "").Split(';').Where(e => e.Length > 0 && !string.Equals(e, email, StringComparison.OrdinalIgnoreCase)).ToList();
                if (method == "PUT")
                {
                    emails.Add(email);
                }
                record.Properties["hs_additional_emails"] = string.Join(";", emails);
                return new JObject { ["vid"] = long.Parse(record.Id), ["secondaryEmails"] = new JArray(emails) };
            }
            status = 404;
            return Error("No such contacts address");
        }

        /// <summary>Companies (v2), deals (v1) and CRM objects (v1): /base[/paged|/{id}|/batch-delete].</summary>
        private JToken Legacy(string method, string[] s, int depth, string objectType, string listName, string idName, string moreName, Dictionary<string, string> query, JToken body, out int status)
        {
            status = 200;
            Func<Record, JObject> render = r => new JObject { [idName] = long.Parse(r.Id), ["properties"] = LegacyProperties(r) };
            string tail = s.Length > depth ? s[depth] : null;
            // A deal read by its id, or listed with includeAssociations=true, comes with the ids associated with it by type.
            string include;
            if (objectType == "deals" && ((tail != null && tail != "paged" && tail != "recent") || (query.TryGetValue("includeAssociations", out include) && include == "true")))
            {
                var plain = render;
                render = r =>
                {
                    var o = plain(r);
                    Func<string, JArray> ids = type => new JArray(List("deal-associations").Where(a => a.Properties["from"] == r.Id && a.Properties["type"] == type).Select(a => long.Parse(a.Properties["to"])));
                    o["associations"] = new JObject { ["associatedVids"] = ids("CONTACT"), ["associatedCompanyIds"] = ids("COMPANY"), ["associatedDealIds"] = ids("DEAL") };
                    return o;
                };
            }
            // A listing with propertiesWithHistory=... gives those properties with their versions.
            string withHistory;
            if (query.TryGetValue("propertiesWithHistory", out withHistory))
            {
                var plain = render;
                render = r =>
                {
                    var o = plain(r);
                    WithVersions(r, (JObject)o["properties"], withHistory);
                    return o;
                };
            }
            // A deal listing with property=... gives those properties only, with their versions when propertiesWithHistory names them.
            string only;
            if (objectType == "deals" && query.TryGetValue("property", out only))
            {
                var full = render;
                string history;
                query.TryGetValue("propertiesWithHistory", out history);
                render = r =>
                {
                    var o = full(r);
                    var kept = new JObject();
                    foreach (var p in ((JObject)o["properties"]).Properties().Where(p => p.Name == only))
                    {
                        var value = (JObject)p.Value.DeepClone();
                        kept[p.Name] = value;
                        if (history == only)
                            WithVersions(r, kept, only);
                    }
                    o["properties"] = kept;
                    return o;
                };
            }
            if (tail == null && method == "POST")
            {
                return render(Create(objectType, body));
            }
            if (tail == "paged" && method == "GET")
            {
                bool more;
                var page = Page(List(objectType), query, "offset", out more);
                return new JObject { [listName] = new JArray(page.Select(render)), [moreName] = more, ["offset"] = page.Count == 0 ? 0 : long.Parse(page.Last().Id) };
            }
            if (tail == "recent" && method == "GET")
            {
                bool more;
                var page = Page(List(objectType), query, "offset", out more);
                return new JObject { ["results"] = new JArray(page.Select(render)), ["hasMore"] = more, ["offset"] = page.Count == 0 ? 0 : long.Parse(page.Last().Id), ["total"] = List(objectType).Count };
            }
            if (tail == "batch-delete" && method == "POST")
            {
                var ids = ((JArray)body["ids"]).Select(i => (string)i).ToList();
                List(objectType).RemoveAll(r => ids.Contains(r.Id));
                status = 204;
                return null;
            }
            if (tail != null)
            {
                var record = Find(objectType, tail);
                if (record == null)
                {
                    status = 404;
                    return Error("resource not found");
                }
                if (method == "GET")
                {
                    return render(record);
                }
                if (method == "PUT")
                {
                    Assign(record, body);
                    return render(record);
                }
                if (method == "DELETE")
                {
                    List(objectType).Remove(record);
                    status = 204;
                    return null;
                }
            }
            status = 404;
            return Error("No such address");
        }

        private JToken Engagements(string method, string[] s, Dictionary<string, string> query, JToken body, out int status)
        {
            status = 200;
            Func<Record, JObject> render = r =>
            {
                var engagement = new JObject { ["id"] = long.Parse(r.Id) };
                var metadata = new JObject();
                foreach (var p in r.Properties)
                {
                    if (p.Key == "type" || p.Key == "timestamp" || p.Key == "ownerId")
                    {
                        engagement[p.Key] = p.Value;
                    }
                    else
                    {
                        metadata[p.Key] = p.Value;
                    }
                }
                return new JObject { ["engagement"] = engagement, ["metadata"] = metadata };
            };
            string tail = s.Length > 3 ? s[3] : null;
            // An engagement (listed, or read by its id) with its scheduled tasks (records of "scheduled-tasks" by engagementId).
            Func<Record, JObject> withTasks = r =>
            {
                var o = render(r);
                o["scheduledTasks"] = new JArray(List("scheduled-tasks").Where(t => t.Properties["engagementId"] == r.Id).Select(t => { var x = Flat(t); x.Remove("id"); x["engagementId"] = long.Parse(r.Id); return x; }));
                return o;
            };
            if (tail == "paged" && method == "GET")
            {
                bool more;
                var page = Page(List("engagements"), query, "offset", out more);
                return new JObject { ["results"] = new JArray(page.Select(withTasks)), ["hasMore"] = more, ["offset"] = page.Count == 0 ? 0 : long.Parse(page.Last().Id) };
            }
            if (tail == null && method == "POST")
            {
                var record = new Record { Id = (_nextId++).ToString() };
                foreach (var p in ((JObject)body["engagement"] ?? new JObject()).Properties())
                {
                    record.Properties[p.Name] = Text(p.Value);
                }
                foreach (var p in ((JObject)body["metadata"] ?? new JObject()).Properties())
                {
                    record.Properties[p.Name] = Text(p.Value);
                }
                List("engagements").Add(record);
                return render(record);
            }
            if (tail != null)
            {
                var record = Find("engagements", tail);
                if (record == null)
                {
                    status = 404;
                    return Error("engagement not found");
                }
                if (method == "GET")
                {
                    return withTasks(record);
                }
                if (method == "PUT" || method == "PATCH")
                {
                    foreach (var part in new[] { "engagement", "metadata" })
                    {
                        foreach (var p in ((JObject)body?[part] ?? new JObject()).Properties())
                        {
                            record.Properties[p.Name] = Text(p.Value);
                        }
                    }
                    return render(record);
                }
                if (method == "DELETE")
                {
                    List("engagements").Remove(record);
                    status = 204;
                    return null;
                }
            }
            status = 404;
            return Error("No such address");
        }

        /// <summary>A record as the content, file-manager, workflow and campaign addresses give it: its id and its values.</summary>
        /// <summary>
        /// A contact's form submissions (records of "form-submissions" whose vid is the contact's; formSubmissionMode all,
        /// none, newest or oldest, all when not sent) and identity profile (its email) as its profile gives them.
        /// </summary>
        private JObject ProfileParts(JObject contact, Record record, Dictionary<string, string> query)
        {
            string mode;
            query.TryGetValue("formSubmissionMode", out mode);
            var submissions = List("form-submissions").Where(f => f.Properties["vid"] == record.Id)
                .Select(f => { var o = Flat(f); o.Remove("id"); o.Remove("vid"); o["conversion-id"] = f.Id; return o; }).ToList();
            if (mode == "none")
                submissions.Clear();
            else if ((mode == "newest" || mode == "oldest") && submissions.Count > 0)
                submissions = new List<JObject> { mode == "newest" ? submissions.Last() : submissions.First() };
            contact["form-submissions"] = new JArray(submissions);
            string email;
            record.Properties.TryGetValue("email", out email);
            var identities = new JArray();
            if (email != null)
                identities.Add(new JObject { ["type"] = "EMAIL", ["value"] = email });
            contact["identity-profiles"] = new JArray(new JObject { ["vid"] = long.Parse(record.Id), ["identities"] = identities });
            return contact;
        }

        /// <summary>
        /// Adds (PUT) or removes (DELETE) the associations of one object with others in a store of associations
        /// (records from, type, to and category); a missing id or type is refused (400). 204 when done.
        /// </summary>
        private JToken Associate(string method, string store, string from, string type, string category, string[] to, out int status)
        {
            if (string.IsNullOrEmpty(from) || string.IsNullOrEmpty(type) || to.Any(string.IsNullOrEmpty))
            {
                status = 400;
                return Error("The ids and the association type are required.");
            }
            var associations = List(store);
            foreach (string id in to)
            {
                var found = associations.FirstOrDefault(a => a.Properties["from"] == from && a.Properties["type"] == type && a.Properties["to"] == id);
                if (method == "PUT" && found == null)
                {
                    var added = new Record { Id = (_nextId++).ToString() };
                    added.Properties["from"] = from;
                    added.Properties["type"] = type;
                    added.Properties["to"] = id;
                    added.Properties["category"] = category ?? "";
                    associations.Add(added);
                }
                else if (method == "DELETE" && found != null)
                {
                    associations.Remove(found);
                }
            }
            status = 204;
            return null;
        }

        private static JObject Flat(Record r)
        {
            var o = new JObject { ["id"] = long.Parse(r.Id) };
            foreach (var p in r.Properties)
            {
                o[p.Key] = p.Value;
            }
            return o;
        }

        /// <summary>The listing addresses that answer as the content API does, and the store of each.</summary>
        private static readonly Dictionary<string, string> ContentListings = new Dictionary<string, string>
        {
            { "/content/api/v2/blogs", "blogs" }, { "/content/api/v2/blog-posts", "blog-posts" }, { "/content/api/v2/pages", "pages" },
            { "/filemanager/api/v2/files", "files" }, { "/filemanager/api/v2/folders", "folders" },
            { "/blogs/v3/blog-authors", "blog-authors" }, { "/blogs/v3/topics", "topics" }, { "/comments/v3/comments", "comments" },
            { "/cos-domains/v1/domains", "domains" }, { "/content/api/v2/templates", "templates" },
            { "/url-mappings/v3/url-mappings", "url-mappings" }, { "/marketing-emails/v1/emails", "marketing-emails" },
        };

        /// <summary>
        /// The content-style addresses (ContentListings) [/{id}]: a new record (POST at the listing), one record (GET; PUT
        /// changes the values sent; DELETE removes it), or those matching every filter sent (name=, name__ne=, name__contains=, name__in=a,b,
        /// created__gt/gte/lt/lte=; query= for text in a comment), "limit" of them (20 when none is sent) from the index
        /// "offset", with the total that match.
        /// </summary>
        private JToken Content(string method, string store, string id, Dictionary<string, string> query, JToken body, out int status)
        {
            status = 200;
            if (id != null)
            {
                var record = Find(store, id);
                if (record == null)
                {
                    status = 404;
                    return Error("The " + store + " object " + id + " does not exist");
                }
                if (method == "PUT")
                {
                    foreach (var p in ((JObject)body ?? new JObject()).Properties())
                    {
                        record.Properties[p.Name] = Text(p.Value);
                    }
                }
                else if (method == "DELETE")
                {
                    List(store).Remove(record);
                    status = 204;
                    return null;
                }
                return Flat(record);
            }
            if (method == "POST")
            {
                var created = Create(store, null);
                foreach (var p in ((JObject)body ?? new JObject()).Properties())
                {
                    created.Properties[p.Name] = Text(p.Value);
                }
                return Flat(created);
            }
            if (method != "GET")
            {
                status = 405;
                return Error("Method not allowed");
            }
            var matches = List(store).Where(r => query.All(p => p.Key == "hapikey" || p.Key == "limit" || p.Key == "offset" || Filter(r, p.Key, p.Value))).ToList();
            string value;
            int limit = query.TryGetValue("limit", out value) ? int.Parse(value) : 20;
            int offset = query.TryGetValue("offset", out value) && value.Length > 0 ? int.Parse(value) : 0;
            return new JObject { ["objects"] = new JArray(matches.Skip(offset).Take(limit).Select(Flat)), ["total"] = matches.Count, ["limit"] = limit, ["offset"] = offset };
        }

        /// <summary>Whether a record holds for one content filter (name[__op]=value); values compare as numbers when both are.</summary>
        private static bool Filter(Record r, string key, string value)
        {
            int at = key.IndexOf("__", StringComparison.Ordinal);
            string name = at < 0 ? key : key.Substring(0, at);
            string op = at < 0 ? "" : key.Substring(at + 2);
            string have;
            if (key == "query")
            {
                name = "comment";
                op = "contains";
            }
            if (name == "id")
            {
                have = r.Id;
            }
            else
            {
                r.Properties.TryGetValue(name, out have);
            }
            if (op == "contains")
            {
                return have != null && have.IndexOf(value, StringComparison.OrdinalIgnoreCase) >= 0;
            }
            if (op == "in")
            {
                return value.Split(',').Contains(have);
            }
            if (have == null)
            {
                return op == "ne";
            }
            double a, b;
            int cmp = double.TryParse(have, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out a)
                && double.TryParse(value, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out b)
                ? a.CompareTo(b) : string.CompareOrdinal(have, value);
            switch (op)
            {
                case "": return cmp == 0;
                case "ne": return cmp != 0;
                case "gt": return cmp > 0;
                case "gte": return cmp >= 0;
                case "lt": return cmp < 0;
                case "lte": return cmp <= 0;
                default: return false;
            }
        }

        /// <summary>/automation/v2/workflows: the list ({"workflows": [...]}) and create; /{id}: get and delete. A workflow created here is open to enrolment.</summary>
        private JToken Workflows(string method, string[] s, JToken body, out int status)
        {
            status = 200;
            if (s.Length == 3 && method == "GET")
            {
                return new JObject { ["workflows"] = new JArray(List("workflows").Select(Flat)) };
            }
            if (s.Length == 3 && method == "POST")
            {
                var record = new Record { Id = (_nextId++).ToString() };
                foreach (var p in ((JObject)body ?? new JObject()).Properties())
                {
                    record.Properties[p.Name] = Text(p.Value);
                }
                List("workflows").Add(record);
                _workflows[record.Id] = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                return Flat(record);
            }
            var found = s.Length == 4 ? Find("workflows", s[3]) : null;
            if (found == null)
            {
                status = 404;
                return Error("workflow " + (s.Length == 4 ? s[3] : "") + " does not exist");
            }
            if (method == "GET")
            {
                return Flat(found);
            }
            if (method == "DELETE")
            {
                List("workflows").Remove(found);
                _workflows.Remove(found.Id);
                status = 204;
                return null;
            }
            status = 404;
            return Error("No such address");
        }

        /// <summary>
        /// /email/public/v1/campaigns: the campaigns' ids, appId, appName and lastUpdatedTime, most recently updated first,
        /// "limit" at a time from the offset (the last id of the page before), with hasMore and the next offset; /{id}: the whole campaign.
        /// </summary>
        private JToken Campaigns(string[] s, Dictionary<string, string> query, out int status)
        {
            status = 200;
            if (s.Length == 5)
            {
                var record = Find("campaigns", s[4]);
                if (record == null)
                {
                    status = 404;
                    return Error("campaign " + s[4] + " does not exist");
                }
                return Flat(record);
            }
            bool more;
            var page = Page(List("campaigns").OrderByDescending(r => { string t; long v; return r.Properties.TryGetValue("lastUpdatedTime", out t) && long.TryParse(t, out v) ? v : long.MinValue; }).ToList(), query, "offset", out more);
            var listed = new JArray(page.Select(r =>
            {
                var o = new JObject { ["id"] = long.Parse(r.Id) };
                foreach (var name in new[] { "appId", "appName", "lastUpdatedTime" })
                {
                    string value;
                    if (r.Properties.TryGetValue(name, out value))
                    {
                        o[name] = value;
                    }
                }
                return o;
            }));
            return new JObject { ["campaigns"] = listed, ["hasMore"] = more, ["offset"] = page.Count == 0 ? "" : page.Last().Id };
        }

        private JToken Forms(string method, string[] s, JToken body, out int status)
        {
            status = 200;
            Func<Record, JObject> render = r =>
            {
                var form = new JObject { ["guid"] = r.Id };
                foreach (var p in r.Properties)
                {
                    form[p.Key] = p.Value;
                }
                return form;
            };
            string tail = s.Length > 3 ? s[3] : null;
            if (tail == null && method == "GET")
            {
                return new JArray(List("forms").Select(render));
            }
            if (tail == null && method == "POST")
            {
                var record = new Record { Id = Guid.NewGuid().ToString() };
                foreach (var p in ((JObject)body).Properties())
                {
                    record.Properties[p.Name] = Text(p.Value);
                }
                List("forms").Add(record);
                return render(record);
            }
            var found = tail == null ? null : Find("forms", tail);
            if (found == null)
            {
                status = 404;
                return Error("form not found");
            }
            if (method == "GET")
            {
                return render(found);
            }
            if (method == "POST")
            {
                foreach (var p in ((JObject)body).Properties())
                {
                    found.Properties[p.Name] = Text(p.Value);
                }
                return render(found);
            }
            if (method == "DELETE")
            {
                List("forms").Remove(found);
                status = 204;
                return null;
            }
            status = 404;
            return Error("No such address");
        }

        /// <summary>/crm/v3/objects/{type}[/{id}] with limit and the after cursor.</summary>
        /// <summary>Whether a search filter (propertyName, operator, value) holds for a record ("hs_object_id" is its id).</summary>
        private static bool Holds(Record r, JToken filter)
        {
            string name = (string)filter["propertyName"];
            string have;
            if (name == "hs_object_id")
            {
                have = r.Id;
            }
            else if (!r.Properties.TryGetValue(name, out have))
            {
                return (string)filter["operator"] == "NEQ";
            }
            string want = (string)filter["value"];
            double a, b;
            int cmp = double.TryParse(have, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out a)
                && double.TryParse(want, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out b)
                ? a.CompareTo(b) : string.CompareOrdinal(have, want);
            switch ((string)filter["operator"])
            {
                case "EQ": return cmp == 0;
                case "NEQ": return cmp != 0;
                case "GT": return cmp > 0;
                case "GTE": return cmp >= 0;
                case "LT": return cmp < 0;
                case "LTE": return cmp <= 0;
                default: return false;
            }
        }

        private JToken V3Objects(string method, string[] s, Dictionary<string, string> query, JToken body, out int status)
        {
            status = 200;
            Func<Record, JObject> render = r => new JObject { ["id"] = r.Id, ["properties"] = new JObject(r.Properties.Select(p => new JProperty(p.Key, p.Value))) };
            string objectType = s[3];
            if (s.Length == 4 && method == "GET")
            {
                bool more;
                // With no limit sent, this page holds up to 100 records. HubSpot's default is 10.
                // Also, paging.next carries only "after", while HubSpot also gives a "link".
                var page = Page(List(objectType), query, "after", out more);
                var reply = new JObject { ["results"] = new JArray(page.Select(render)) };
                if (more)
                {
                    reply["paging"] = new JObject { ["next"] = new JObject { ["after"] = page.Last().Id } };
                }
                return reply;
            }
            if (s.Length == 4 && method == "POST")
            {
                status = 201;
                return render(Create(objectType, body));
            }
            if (s.Length == 5 && s[4] == "search" && method == "POST")
            {
                // A record matches when every filter of one of the filter groups holds (EQ, NEQ,
                // GT, GTE, LT, LTE on the property's value, compared as numbers when both are);
                // the matches come "limit" at a time (10 when none is sent) from the offset "after".
                var groups = ((JArray)body?["filterGroups"] ?? new JArray()).Select(g => (JArray)g["filters"] ?? new JArray()).ToList();
                var matches = List(objectType).Where(r => groups.Count == 0 || groups.Any(g => g.All(f => Holds(r, f)))).ToList();
                int offset, limit;
                int.TryParse((string)body?["after"], out offset);
                if (!int.TryParse((string)body?["limit"], out limit) || limit <= 0)
                {
                    limit = 10;
                }
                var page = matches.Skip(offset).Take(limit).ToList();
                var reply = new JObject { ["total"] = matches.Count, ["results"] = new JArray(page.Select(render)) };
                if (offset + page.Count < matches.Count)
                {
                    reply["paging"] = new JObject { ["next"] = new JObject { ["after"] = (offset + page.Count).ToString() } };
                }
                return reply;
            }
            var record = s.Length > 4 ? Find(objectType, s[4]) : null;
            if (record == null)
            {
                status = 404;
                return Error("Object not found");
            }
            if (method == "GET")
            {
                return render(record);
            }
            if (method == "PATCH")
            {
                Assign(record, body);
                return render(record);
            }
            if (method == "DELETE")
            {
                // The record is removed outright. HubSpot archives it instead, so there it can
                // still be listed with archived=true and restored.
                List(objectType).Remove(record);
                status = 204;
                return null;
            }
            status = 404;
            return Error("No such address");
        }
    }
}
