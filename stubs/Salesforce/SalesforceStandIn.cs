// Stand-in for the Salesforce service (tests only): one HTTPS server on 127.0.0.1 that keeps its
// objects and records in memory and answers the calls the part makes: the SOAP API (login, query,
// queryMore, create, update, upsert, delete, undelete, getDeleted, getUpdated, describeGlobal,
// describeSObject, convertLead, merge, getUserInfo), the Metadata API (create/update/delete
// metadata, deploy, checkDeployStatus, retrieve, checkRetrieveStatus), the REST describe, the
// Bulk API v1 job addresses and v2 ingest/query jobs, the Analytics API reports (describe, and a run
// with the filters, boolean filter and sort posted), and the OAuth token and userinfo addresses.
// It replaces login.salesforce.com and the instance servers; the part reaches it through its
// LoginURL (SOAP login) or OAuthServerURL/OAuthAccessTokenURL settings with SSLServerCert=*.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security;
using System.Text;
using System.Text.RegularExpressions;
using System.Web.Script.Serialization;
using System.Xml;

namespace Stubs.Salesforce
{
    public sealed class SalesforceStandIn : IDisposable
    {
        public const string ApiVersion = "50.0";
        private readonly TlsHttpServer server;
        private readonly object sync = new object();
        private readonly Dictionary<string, List<FieldDef>> objects = new Dictionary<string, List<FieldDef>>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, List<Dictionary<string, string>>> records = new Dictionary<string, List<Dictionary<string, string>>>(StringComparer.OrdinalIgnoreCase);
        private readonly List<Dictionary<string, string>> deleted = new List<Dictionary<string, string>>();
        private readonly HashSet<string> sessions = new HashSet<string>();
        private readonly Dictionary<string, List<Dictionary<string, string>>> locators = new Dictionary<string, List<Dictionary<string, string>>>();
        private readonly Dictionary<string, Dictionary<string, string>> jobs = new Dictionary<string, Dictionary<string, string>>();
        private readonly Dictionary<string, Dictionary<string, string>> batches = new Dictionary<string, Dictionary<string, string>>();
        private readonly Dictionary<string, string> results = new Dictionary<string, string>();
        /// <summary>Deployments by id: the names of the files in the zip each was sent.</summary>
        private readonly Dictionary<string, List<string>> deployments = new Dictionary<string, List<string>>();
        /// <summary>Retrievals by id: the manifest types (name, members) each asked for.</summary>
        private readonly Dictionary<string, List<KeyValuePair<string, List<string>>>> retrievals = new Dictionary<string, List<KeyValuePair<string, List<string>>>>();
        /// <summary>Authorization codes handed out by a sign-in (IssueAuthorizationCode), each good for one token.</summary>
        private readonly HashSet<string> codes = new HashSet<string>();
        private int nextId = 1;
        private int apiCalls;

        public string User = "user@example.com";
        public string Password = "secret";
        public string SecurityToken = "TOKEN";
        public string ClientId = "client";
        public string ClientSecret = "clientsecret";
        public string RefreshToken = "refresh-1";
        public string OrganizationName = "Example Org";
        public readonly List<string> SoapMethods = new List<string>();
        /// <summary>The SOQL text of each query call, in order.</summary>
        public readonly List<string> Queries = new List<string>();

        private sealed class FieldDef
        {
            public string Name, Type, SoapType, Label;
            public int Length;
            public bool Updateable = true, Nillable = true, Unique, ExternalId;
            /// <summary>Long text areas cannot be filtered in a query, as on the service.</summary>
            public bool Filterable { get { return Type != "textarea"; } }
            public string ReferenceTo;
        }

        public SalesforceStandIn(int port = 0)
        {
            AddObject("Account", F("Name", "string", 255), F("Industry", "picklist", 40), F("AnnualRevenue", "currency", 0), F("NumberOfEmployees", "int", 0), F("AccountNumber__c", "string", 40, externalId: true), F("Description", "textarea", 32000));
            AddObject("Contact", F("FirstName", "string", 40), F("LastName", "string", 80), F("Email", "email", 80), F("AccountId", "reference", 18, reference: "Account"));
            AddObject("Lead", F("LastName", "string", 80), F("Company", "string", 255), F("Status", "picklist", 40), F("IsConverted", "boolean", 0));
            AddObject("Opportunity", F("Name", "string", 120), F("StageName", "picklist", 40), F("AccountId", "reference", 18, reference: "Account"));
            AddObject("Attachment", F("Name", "string", 255), F("Body", "base64", 0), F("ParentId", "reference", 18, reference: "Account"), F("ContentType", "string", 120));
            AddObject("Document", F("Name", "string", 255), F("Body", "base64", 0), F("FolderId", "reference", 18, reference: "Folder"), F("Type", "string", 40), F("ContentType", "string", 120), F("Description", "string", 255));
            AddObject("ContentVersion", F("Title", "string", 255), F("PathOnClient", "string", 500), F("VersionData", "base64", 0), F("FileExtension", "string", 40), F("ContentDocumentId", "reference", 18, reference: "ContentDocument"), F("FirstPublishLocationId", "reference", 18, reference: "Account"));
            server = new TlsHttpServer(Handle, port);
        }

        public int Port { get { return server.Port; } }

        public string BaseUrl { get { return "https://127.0.0.1:" + server.Port; } }

        /// <summary>The LoginURL setting that points the part's SOAP login here.</summary>
        public string LoginUrl { get { return "127.0.0.1:" + server.Port + "/services/Soap/c/" + ApiVersion; } }

        public string IssueSession()
        {
            string session = "00D000000000001!" + Guid.NewGuid().ToString("N");
            lock (sync) sessions.Add(session);
            return session;
        }

        /// <summary>What a user's sign-in at the authorize address gives the callback: a code for one token request.</summary>
        public string IssueAuthorizationCode()
        {
            string code = Guid.NewGuid().ToString("N");
            lock (sync) codes.Add(code);
            return code;
        }

        private static FieldDef F(string name, string type, int length, bool externalId = false, string reference = null)
        {
            string soap = type == "int" ? "xsd:int" : type == "currency" || type == "double" ? "xsd:double" : type == "boolean" ? "xsd:boolean" : type == "datetime" ? "xsd:dateTime" : type == "base64" ? "xsd:base64Binary" : type == "reference" || type == "id" ? "tns:ID" : "xsd:string";
            return new FieldDef { Name = name, Type = type, SoapType = soap, Length = length, Label = name, ExternalId = externalId, Unique = externalId, ReferenceTo = reference };
        }

        private void AddObject(string name, params FieldDef[] fields)
        {
            List<FieldDef> list = new List<FieldDef> { new FieldDef { Name = "Id", Type = "id", SoapType = "tns:ID", Length = 18, Label = name + " ID", Updateable = false, Nillable = false, Unique = true } };
            list.AddRange(fields);
            // A content version also carries whether it is its document's latest (Insert sets it).
            if (name == "ContentVersion") list.Add(F("IsLatest", "boolean", 0));
            list.Add(new FieldDef { Name = "CreatedDate", Type = "datetime", SoapType = "xsd:dateTime", Label = "Created Date", Updateable = false, Nillable = false });
            list.Add(new FieldDef { Name = "LastModifiedDate", Type = "datetime", SoapType = "xsd:dateTime", Label = "Last Modified Date", Updateable = false, Nillable = false });
            objects[name] = list;
            records[name] = new List<Dictionary<string, string>>();
        }

        /// <summary>Adds a record directly (test set-up); returns its id.</summary>
        public string Seed(string objectName, params string[] namesAndValues)
        {
            Dictionary<string, string> record = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i + 1 < namesAndValues.Length; i += 2) record[namesAndValues[i]] = namesAndValues[i + 1];
            lock (sync) return Insert(objectName, record);
        }

        public List<Dictionary<string, string>> Records(string objectName)
        {
            lock (sync) return records.ContainsKey(objectName) ? records[objectName].Select(r => new Dictionary<string, string>(r, StringComparer.OrdinalIgnoreCase)).ToList() : null;
        }

        public bool HasObject(string name) { lock (sync) return objects.ContainsKey(name); }

        public bool HasField(string objectName, string field) { lock (sync) return objects.ContainsKey(objectName) && objects[objectName].Any(f => f.Name.Equals(field, StringComparison.OrdinalIgnoreCase)); }

        private string NewId(string objectName)
        {
            string prefix = objectName.Length >= 3 ? objectName.Substring(0, 3) : objectName.PadRight(3, 'x');
            // Ids here are the object's first three letters and a counter, with no checksum. On
            // the service, ids start with a key prefix fixed for each object type, and their
            // 18-character form ends in three case-checksum characters.
            return (prefix + (nextId++).ToString("D15")).Substring(0, 18);
        }

        private string Insert(string objectName, Dictionary<string, string> record)
        {
            string now = DateTime.UtcNow.ToString("yyyy-MM-dd'T'HH:mm:ss.fff'Z'");
            record["Id"] = NewId(objectName);
            record["CreatedDate"] = now;
            record["LastModifiedDate"] = now;
            if (objectName.Equals("ContentVersion", StringComparison.OrdinalIgnoreCase))
            {
                // A new version is its document's latest (a new document's, without ContentDocumentId),
                // with the extension of its client path.
                if (SoqlEvaluator.Get(record, "ContentDocumentId") == null) record["ContentDocumentId"] = NewId("ContentDocument");
                foreach (var older in records[objectName].Where(r => SoqlEvaluator.Get(r, "ContentDocumentId") == record["ContentDocumentId"])) older["IsLatest"] = "false";
                record["IsLatest"] = "true";
                if (SoqlEvaluator.Get(record, "FileExtension") == null) record["FileExtension"] = Path.GetExtension(SoqlEvaluator.Get(record, "PathOnClient") ?? "").TrimStart('.');
            }
            records[objectName].Add(record);
            return record["Id"];
        }

        private TlsHttpResponse Handle(TlsHttpRequest request)
        {
            lock (sync)
            {
                apiCalls++;
                string path = request.Path;
                if (path.StartsWith("/services/Soap/c/") || path.StartsWith("/services/Soap/u/")) return Soap(request, false);
                if (path.StartsWith("/services/Soap/m/")) return Soap(request, true);
                if (path.StartsWith("/services/async/")) return BulkV1(request);
                if (path.StartsWith("/services/oauth2/token")) return Token(request);
                if (path.StartsWith("/services/oauth2/userinfo")) return UserInfo(request);
                if (path.StartsWith("/services/data/")) return Rest(request);
                return new TlsHttpResponse { Status = 404, ContentType = "text/plain", Body = "Not found: " + path };
            }
        }

        // ---------------------------------------------------------------- SOAP

        private static string E(string value) { return SecurityElement.Escape(value ?? ""); }

        private TlsHttpResponse Envelope(string body)
        {
            string header = "<soapenv:Header><LimitInfoHeader><limitInfo><current>" + apiCalls + "</current><limit>15000</limit><type>API REQUESTS</type></limitInfo></LimitInfoHeader></soapenv:Header>";
            return new TlsHttpResponse { Body = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><soapenv:Envelope xmlns:soapenv=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns=\"urn:enterprise.soap.sforce.com\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:sf=\"urn:sobject.enterprise.soap.sforce.com\">" + header + "<soapenv:Body>" + body + "</soapenv:Body></soapenv:Envelope>" };
        }

        private TlsHttpResponse Fault(string code, string message)
        {
            TlsHttpResponse response = Envelope("<soapenv:Fault><faultcode>sf:" + code + "</faultcode><faultstring>" + E(code + ": " + message) + "</faultstring></soapenv:Fault>");
            response.Status = 500;
            return response;
        }

        private static IEnumerable<XmlElement> Children(XmlElement element, string name = null)
        {
            foreach (XmlNode node in element.ChildNodes)
            {
                XmlElement child = node as XmlElement;
                if (child != null && (name == null || child.LocalName == name)) yield return child;
            }
        }

        private static string Text(XmlElement element, string name)
        {
            XmlElement child = Children(element, name).FirstOrDefault();
            return child == null ? null : child.InnerText;
        }

        private TlsHttpResponse Soap(TlsHttpRequest request, bool metadata)
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml(request.Body);
            XmlElement envelope = document.DocumentElement;
            XmlElement headerElement = Children(envelope, "Header").FirstOrDefault();
            XmlElement body = Children(envelope, "Body").First();
            XmlElement call = Children(body).First();
            string method = call.LocalName;
            SoapMethods.Add(method);
            if (method == "login") return Login(call);
            string session = headerElement == null ? null : Children(headerElement, "SessionHeader").Select(h => Text(h, "sessionId")).FirstOrDefault();
            if (session == null || !sessions.Contains(session)) return Fault("INVALID_SESSION_ID", "Invalid Session ID found in SessionHeader");
            int batchSize = 500;
            if (headerElement != null)
            {
                XmlElement options = Children(headerElement, "QueryOptions").FirstOrDefault();
                // Any batch size is used exactly as sent here. The service treats batchSize as a
                // hint between 200 and 2000.
                if (options != null) batchSize = int.Parse(Text(options, "batchSize"), CultureInfo.InvariantCulture);
            }
            try
            {
                switch (method)
                {
                    case "query": return Query(Text(call, "queryString"), batchSize);
                    case "queryMore": return QueryMore(Text(call, "queryLocator"), batchSize);
                    case "create": return Save(call, "create");
                    case "update": return Save(call, "update");
                    case "upsert": return Save(call, "upsert");
                    case "delete": return Delete(call, false);
                    case "undelete": return Delete(call, true);
                    case "getDeleted": return GetDeleted(call);
                    case "getUpdated": return GetUpdated(call);
                    case "describeGlobal": return DescribeGlobal();
                    case "describeSObject": return DescribeSObject(Text(call, "sObjectType"));
                    case "convertLead": return ConvertLead(call);
                    case "merge": return Merge(call);
                    case "getUserInfo": return Envelope("<getUserInfoResponse><result><userId>005000000000001AAA</userId><userName>" + E(User) + "</userName><userEmail>" + E(User) + "</userEmail><organizationId>00D000000000001AAA</organizationId><organizationName>" + E(OrganizationName) + "</organizationName></result></getUserInfoResponse>");
                    case "createMetadata": return MetadataChange(call, "create");
                    case "updateMetadata": return MetadataChange(call, "update");
                    case "deleteMetadata": return MetadataChange(call, "delete");
                    case "deploy": return Deploy(call);
                    case "checkDeployStatus": return CheckDeployStatus(Text(call, "asyncProcessId"));
                    case "retrieve": return Retrieve(call);
                    case "checkRetrieveStatus": return CheckRetrieveStatus(Text(call, "asyncProcessId"));
                    default: return Fault("INVALID_OPERATION", "Unknown method " + method);
                }
            }
            catch (StandInError ex)
            {
                return Fault(ex.Code, ex.Message);
            }
        }

        private sealed class StandInError : Exception
        {
            public readonly string Code;
            public StandInError(string code, string message) : base(message) { Code = code; }
        }

        private TlsHttpResponse Login(XmlElement call)
        {
            string user = Text(call, "username");
            string password = Text(call, "password");
            if (user != User || password != Password + SecurityToken)
            {
                return Fault("INVALID_LOGIN", "Invalid username, password, security token; or user locked out.");
            }
            string session = IssueSession();
            return Envelope("<loginResponse><result><metadataServerUrl>" + BaseUrl + "/services/Soap/m/" + ApiVersion + "/00D000000000001</metadataServerUrl><passwordExpired>false</passwordExpired><serverUrl>" + BaseUrl + "/services/Soap/c/" + ApiVersion + "/00D000000000001</serverUrl><sessionId>" + session + "</sessionId><userId>005000000000001AAA</userId></result></loginResponse>");
        }

        private List<Dictionary<string, string>> Table(string name)
        {
            List<Dictionary<string, string>> table;
            if (!records.TryGetValue(name, out table)) throw new StandInError("INVALID_TYPE", "sObject type '" + name + "' is not supported.");
            return table;
        }

        private TlsHttpResponse Query(string soql, int batchSize)
        {
            SoqlQuery query;
            Queries.Add(soql);
            try { query = SoqlEvaluator.Parse(soql, Table); }
            catch (FormatException ex) { throw new StandInError("MALFORMED_QUERY", ex.Message); }
            List<Dictionary<string, string>> table = Table(query.Object);
            foreach (string field in query.Fields.Concat(query.WhereFields).Concat(query.Aggregates.Select(a => a.Field)))
            {
                if (!field.Contains(".") && !objects[query.Object].Any(f => f.Name.Equals(field, StringComparison.OrdinalIgnoreCase)))
                {
                    throw new StandInError("INVALID_FIELD", "No such column '" + field + "' on entity '" + query.Object + "'.");
                }
            }
            foreach (string field in query.WhereFields)
            {
                if (objects[query.Object].Any(f => f.Name.Equals(field, StringComparison.OrdinalIgnoreCase) && !f.Filterable))
                {
                    throw new StandInError("INVALID_FIELD", "field '" + field + "' can not be filtered in a query call");
                }
            }
            List<Dictionary<string, string>> rows = SoqlEvaluator.Run(query, table);
            if (query.CountOnly)
            {
                return Envelope("<queryResponse><result><done>true</done><queryLocator xsi:nil=\"true\"/><size>" + rows.Count + "</size></result></queryResponse>");
            }
            if (query.Aggregates.Count > 0)
            {
                // Aggregates: one AggregateResult record a group, its GROUP BY fields and aggregates.
                return Page("queryResponse", "AggregateResult", rows, 0, batchSize);
            }
            List<Dictionary<string, string>> projected = rows.Select(r => Project(query, r)).ToList();
            return Page("queryResponse", query.Object, projected, 0, batchSize);
        }

        private static Dictionary<string, string> Project(SoqlQuery query, Dictionary<string, string> record)
        {
            Dictionary<string, string> row = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            row["__type"] = query.Object;
            foreach (string field in query.Fields) row[field] = SoqlEvaluator.Get(record, field);
            return row;
        }

        private TlsHttpResponse Page(string response, string objectName, List<Dictionary<string, string>> rows, int start, int batchSize)
        {
            StringBuilder xml = new StringBuilder("<" + response + "><result>");
            int end = Math.Min(rows.Count, start + batchSize);
            bool done = end >= rows.Count;
            xml.Append("<done>").Append(done ? "true" : "false").Append("</done>");
            if (done) xml.Append("<queryLocator xsi:nil=\"true\"/>");
            else
            {
                string locator = "01g" + Guid.NewGuid().ToString("N").Substring(0, 15) + "-" + end;
                locators[locator] = rows;
                xml.Append("<queryLocator>").Append(locator).Append("</queryLocator>");
            }
            for (int i = start; i < end; i++)
            {
                xml.Append("<records xsi:type=\"sf:").Append(objectName).Append("\">");
                foreach (var field in rows[i])
                {
                    if (field.Key == "__type") continue;
                    if (field.Value == null) xml.Append("<sf:").Append(field.Key).Append(" xsi:nil=\"true\"/>");
                    else xml.Append("<sf:").Append(field.Key).Append('>').Append(E(field.Value)).Append("</sf:").Append(field.Key).Append('>');
                }
                xml.Append("</records>");
            }
            xml.Append("<size>").Append(rows.Count).Append("</size></result></").Append(response).Append('>');
            return Envelope(xml.ToString());
        }

        private TlsHttpResponse QueryMore(string locator, int batchSize)
        {
            List<Dictionary<string, string>> rows;
            if (locator == null || !locators.TryGetValue(locator, out rows)) throw new StandInError("INVALID_QUERY_LOCATOR", "invalid query locator");
            locators.Remove(locator);
            int start = int.Parse(locator.Substring(locator.LastIndexOf('-') + 1), CultureInfo.InvariantCulture);
            string objectName = rows.Count > 0 ? rows[0]["__type"] : "";
            return Page("queryMoreResponse", objectName, rows, start, batchSize);
        }

        private static string TypeOf(XmlElement sObject)
        {
            string type = sObject.GetAttribute("type", "http://www.w3.org/2001/XMLSchema-instance");
            return type.Substring(type.IndexOf(':') + 1);
        }

        private TlsHttpResponse Save(XmlElement call, string action)
        {
            string externalId = Text(call, "externalIDFieldName");
            StringBuilder xml = new StringBuilder("<" + action + "Response>");
            // There is no cap on the records in a call here. The service takes at most 200
            // sObjects in one create, update, upsert or delete call.
            foreach (XmlElement sObject in Children(call, "sObjects"))
            {
                string objectName = TypeOf(sObject);
                List<Dictionary<string, string>> table = Table(objectName);
                Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                List<string> toNull = new List<string>();
                foreach (XmlElement field in Children(sObject))
                {
                    if (field.LocalName == "fieldsToNull") toNull.Add(field.InnerText);
                    else values[field.LocalName] = field.InnerText;
                }
                string error = null;
                foreach (string name in values.Keys.Concat(toNull))
                {
                    // Only the column's existence is checked here. The service also refuses values
                    // for fields that are not createable or updateable, and a create that lacks a
                    // required field.
                    if (!objects[objectName].Any(f => f.Name.Equals(name, StringComparison.OrdinalIgnoreCase))) error = "No such column '" + name + "' on sobject of type " + objectName;
                }
                Dictionary<string, string> target = null;
                bool created = false;
                if (error == null)
                {
                    if (action == "create")
                    {
                        target = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                        foreach (var v in values) target[v.Key] = v.Value;
                        Insert(objectName, target);
                        created = true;
                    }
                    else
                    {
                        string keyField = action == "upsert" ? externalId : "Id";
                        string key = SoqlEvaluator.Get(values, keyField);
                        // When several records share the external id, this takes the first. The
                        // service fails such an upsert as a duplicate external id.
                        target = table.FirstOrDefault(r => string.Equals(SoqlEvaluator.Get(r, keyField), key, StringComparison.OrdinalIgnoreCase));
                        if (target == null && action == "upsert")
                        {
                            target = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                            Insert(objectName, target);
                            created = true;
                        }
                        if (target == null) error = "entity is deleted or does not exist: " + key;
                        else
                        {
                            foreach (var v in values) if (!v.Key.Equals("Id", StringComparison.OrdinalIgnoreCase)) target[v.Key] = v.Value;
                            foreach (string name in toNull) target.Remove(name);
                            target["LastModifiedDate"] = DateTime.UtcNow.ToString("yyyy-MM-dd'T'HH:mm:ss.fff'Z'");
                        }
                    }
                }
                xml.Append("<result>");
                if (error != null) xml.Append("<errors><message>").Append(E(error)).Append("</message><statusCode>INVALID_FIELD</statusCode></errors><id xsi:nil=\"true\"/><success>false</success>");
                else
                {
                    if (action == "upsert") xml.Append("<created>").Append(created ? "true" : "false").Append("</created>");
                    xml.Append("<id>").Append(target["Id"]).Append("</id><success>true</success>");
                }
                xml.Append("</result>");
            }
            return Envelope(xml.Append("</" + action + "Response>").ToString());
        }

        private TlsHttpResponse Delete(XmlElement call, bool undelete)
        {
            string response = undelete ? "undeleteResponse" : "deleteResponse";
            StringBuilder xml = new StringBuilder("<" + response + ">");
            foreach (XmlElement idElement in Children(call, "ids"))
            {
                string id = idElement.InnerText;
                bool found = false;
                if (undelete)
                {
                    Dictionary<string, string> record = deleted.FirstOrDefault(r => r["Id"] == id);
                    if (record != null)
                    {
                        deleted.Remove(record);
                        string objectName = record["__object"];
                        record.Remove("__object");
                        record.Remove("DeletedDate");
                        records[objectName].Add(record);
                        found = true;
                    }
                }
                else
                {
                    foreach (var table in records)
                    {
                        Dictionary<string, string> record = table.Value.FirstOrDefault(r => r["Id"] == id);
                        if (record == null) continue;
                        table.Value.Remove(record);
                        record["__object"] = table.Key;
                        record["DeletedDate"] = DateTime.UtcNow.ToString("yyyy-MM-dd'T'HH:mm:ss'Z'");
                        deleted.Add(record);
                        found = true;
                        break;
                    }
                }
                xml.Append("<result>");
                if (found) xml.Append("<id>").Append(E(id)).Append("</id><success>true</success>");
                else xml.Append("<errors><message>entity is deleted or does not exist</message><statusCode>ENTITY_IS_DELETED</statusCode></errors><id>").Append(E(id)).Append("</id><success>false</success>");
                xml.Append("</result>");
            }
            return Envelope(xml.Append("</" + response + ">").ToString());
        }

        private TlsHttpResponse GetDeleted(XmlElement call)
        {
            string objectName = Text(call, "sObjectType");
            Table(objectName);
            StringBuilder xml = new StringBuilder("<getDeletedResponse><result>");
            // Every deleted record of the type is listed here, whatever the start and end dates.
            // The service lists only records deleted within the range.
            foreach (var record in deleted.Where(r => string.Equals(r["__object"], objectName, StringComparison.OrdinalIgnoreCase)))
            {
                xml.Append("<deletedRecords><deletedDate>").Append(record["DeletedDate"]).Append("</deletedDate><id>").Append(record["Id"]).Append("</id></deletedRecords>");
            }
            xml.Append("<earliestDateAvailable>2020-01-01T00:00:00.000Z</earliestDateAvailable><latestDateCovered>").Append(E(Text(call, "endDate"))).Append("</latestDateCovered></result></getDeletedResponse>");
            return Envelope(xml.ToString());
        }

        private TlsHttpResponse GetUpdated(XmlElement call)
        {
            string objectName = Text(call, "sObjectType");
            DateTime start = DateTime.Parse(Text(call, "startDate"), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal);
            DateTime end = DateTime.Parse(Text(call, "endDate"), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal);
            StringBuilder xml = new StringBuilder("<getUpdatedResponse><result>");
            foreach (var record in Table(objectName))
            {
                DateTime modified = DateTime.Parse(record["LastModifiedDate"], CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal);
                if (modified >= start && modified <= end) xml.Append("<ids>").Append(record["Id"]).Append("</ids>");
            }
            xml.Append("<latestDateCovered>").Append(E(Text(call, "endDate"))).Append("</latestDateCovered></result></getUpdatedResponse>");
            return Envelope(xml.ToString());
        }

        private TlsHttpResponse DescribeGlobal()
        {
            StringBuilder xml = new StringBuilder("<describeGlobalResponse><result><encoding>UTF-8</encoding><maxBatchSize>200</maxBatchSize>");
            foreach (var name in objects.Keys)
            {
                xml.Append("<sobjects><createable>true</createable><custom>").Append(name.EndsWith("__c") ? "true" : "false").Append("</custom><deletable>true</deletable><label>").Append(E(name)).Append("</label><labelPlural>").Append(E(name)).Append("s</labelPlural><name>").Append(E(name)).Append("</name><queryable>true</queryable><updateable>true</updateable></sobjects>");
            }
            return Envelope(xml.Append("</result></describeGlobalResponse>").ToString());
        }

        private TlsHttpResponse DescribeSObject(string name)
        {
            List<FieldDef> fields;
            if (name == null || !objects.TryGetValue(name, out fields)) throw new StandInError("INVALID_TYPE", "sObject type '" + name + "' is not supported.");
            StringBuilder xml = new StringBuilder("<describeSObjectResponse><result>");
            foreach (var child in objects.Where(o => o.Value.Any(f => string.Equals(f.ReferenceTo, name, StringComparison.OrdinalIgnoreCase))))
            {
                foreach (var field in child.Value.Where(f => string.Equals(f.ReferenceTo, name, StringComparison.OrdinalIgnoreCase)))
                {
                    xml.Append("<childRelationships><cascadeDelete>false</cascadeDelete><childSObject>").Append(child.Key).Append("</childSObject><deprecatedAndHidden>false</deprecatedAndHidden><field>").Append(field.Name).Append("</field><relationshipName>").Append(child.Key).Append("s</relationshipName></childRelationships>");
                }
            }
            xml.Append("<createable>true</createable><custom>").Append(name.EndsWith("__c") ? "true" : "false").Append("</custom>");
            foreach (FieldDef field in fields)
            {
                xml.Append("<fields><aggregatable>true</aggregatable><autoNumber>false</autoNumber><calculated>false</calculated><createable>").Append(field.Updateable ? "true" : "false")
                   .Append("</createable><defaultedOnCreate>").Append(field.Updateable ? "false" : "true").Append("</defaultedOnCreate><digits>").Append(field.Type == "int" ? "9" : "0")
                   .Append("</digits><externalId>").Append(field.ExternalId ? "true" : "false").Append("</externalId><filterable>").Append(field.Filterable ? "true" : "false").Append("</filterable><groupable>true</groupable><idLookup>").Append(field.Name == "Id" || field.ExternalId ? "true" : "false")
                   .Append("</idLookup><label>").Append(E(field.Label)).Append("</label><length>").Append(field.Length).Append("</length><name>").Append(E(field.Name)).Append("</name><nameField>").Append(field.Name == "Name" ? "true" : "false")
                   .Append("</nameField><namePointing>false</namePointing><nillable>").Append(field.Nillable ? "true" : "false").Append("</nillable><precision>").Append(field.Type == "currency" ? "18" : "0").Append("</precision>");
                if (field.ReferenceTo != null) xml.Append("<referenceTo>").Append(field.ReferenceTo).Append("</referenceTo><relationshipName>").Append(field.Name.EndsWith("Id") ? field.Name.Substring(0, field.Name.Length - 2) : field.Name).Append("</relationshipName>");
                xml.Append("<scale>").Append(field.Type == "currency" ? "2" : "0").Append("</scale><soapType>").Append(field.SoapType).Append("</soapType><sortable>true</sortable><type>").Append(field.Type)
                   .Append("</type><unique>").Append(field.Unique ? "true" : "false").Append("</unique><updateable>").Append(field.Updateable ? "true" : "false").Append("</updateable></fields>");
            }
            xml.Append("<label>").Append(E(name)).Append("</label><name>").Append(E(name)).Append("</name><queryable>true</queryable></result></describeSObjectResponse>");
            return Envelope(xml.ToString());
        }

        private TlsHttpResponse ConvertLead(XmlElement call)
        {
            StringBuilder xml = new StringBuilder("<convertLeadResponse>");
            foreach (XmlElement convert in Children(call, "leadConverts"))
            {
                string leadId = Text(convert, "leadId");
                Dictionary<string, string> lead = Table("Lead").FirstOrDefault(r => r["Id"] == leadId);
                if (lead == null) throw new StandInError("INVALID_CROSS_REFERENCE_KEY", "invalid cross reference id: " + leadId);
                // A lead that is already converted is converted again here, and a missing
                // convertedStatus falls back to a fixed value. The service refuses both.
                lead["IsConverted"] = "true";
                lead["Status"] = StringUtil(Text(convert, "convertedStatus"), "Closed - Converted");
                string accountId = Text(convert, "accountId") ?? Insert("Account", new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) { { "Name", SoqlEvaluator.Get(lead, "Company") } });
                string contactId = Text(convert, "contactId") ?? Insert("Contact", new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) { { "LastName", SoqlEvaluator.Get(lead, "LastName") }, { "AccountId", accountId } });
                string opportunityId = "true".Equals(Text(convert, "doNotCreateOpportunity"), StringComparison.OrdinalIgnoreCase) ? null
                    : Insert("Opportunity", new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) { { "Name", Text(convert, "opportunityName") ?? SoqlEvaluator.Get(lead, "Company") }, { "StageName", "Prospecting" }, { "AccountId", accountId } });
                xml.Append("<result><accountId>").Append(accountId).Append("</accountId><contactId>").Append(contactId).Append("</contactId><leadId>").Append(leadId).Append("</leadId>")
                   .Append(opportunityId == null ? "<opportunityId xsi:nil=\"true\"/>" : "<opportunityId>" + opportunityId + "</opportunityId>").Append("<success>true</success></result>");
            }
            return Envelope(xml.Append("</convertLeadResponse>").ToString());
        }

        private static string StringUtil(string value, string fallback) { return string.IsNullOrEmpty(value) ? fallback : value; }

        private TlsHttpResponse Merge(XmlElement call)
        {
            XmlElement request = Children(call, "request").First();
            XmlElement master = Children(request, "masterRecord").First();
            string objectName = TypeOf(master);
            string masterId = Text(master, "Id");
            List<Dictionary<string, string>> table = Table(objectName);
            if (!table.Any(r => r["Id"] == masterId)) throw new StandInError("INVALID_CROSS_REFERENCE_KEY", "invalid cross reference id: " + masterId);
            StringBuilder merged = new StringBuilder();
            // Any number of ids is merged here, and unknown ids are skipped. The service merges at
            // most two records into the master and moves their child records to it, which this
            // does not do.
            foreach (XmlElement id in Children(request, "recordToMergeIds"))
            {
                Dictionary<string, string> record = table.FirstOrDefault(r => r["Id"] == id.InnerText);
                if (record == null) continue;
                table.Remove(record);
                record["__object"] = objectName;
                record["DeletedDate"] = DateTime.UtcNow.ToString("yyyy-MM-dd'T'HH:mm:ss'Z'");
                deleted.Add(record);
                merged.Append("<mergedRecordIds>").Append(id.InnerText).Append("</mergedRecordIds>");
            }
            return Envelope("<mergeResponse><result><id>" + masterId + "</id>" + merged + "<success>true</success></result></mergeResponse>");
        }

        /// <summary>The stand-in's type of a CustomField's metadata type (Number, Checkbox, DateTime, else text).</summary>
        private static string FieldType(XmlElement item)
        {
            string type = (Text(item, "type") ?? "Text").ToLowerInvariant();
            return type == "number" ? "double" : type == "checkbox" ? "boolean" : type == "datetime" ? "datetime" : "string";
        }

        /// <summary>The field of an Object.Field name, or null.</summary>
        private FieldDef FindField(string fullName)
        {
            string[] parts = (fullName ?? "").Split('.');
            string key = objects.Keys.FirstOrDefault(k => k.Equals(parts[0], StringComparison.OrdinalIgnoreCase));
            return key == null || parts.Length != 2 ? null : objects[key].FirstOrDefault(f => f.Name.Equals(parts[1], StringComparison.OrdinalIgnoreCase));
        }

        private TlsHttpResponse MetadataChange(XmlElement call, string action)
        {
            StringBuilder xml = new StringBuilder("<" + action + "MetadataResponse>");
            if (action == "delete")
            {
                string type = Text(call, "type");
                foreach (XmlElement fullName in Children(call, "fullName"))
                {
                    string name = fullName.InnerText;
                    bool ok;
                    if (type == "CustomObject")
                    {
                        string key = objects.Keys.FirstOrDefault(k => k.Equals(name, StringComparison.OrdinalIgnoreCase));
                        ok = key != null && objects.Remove(key) && records.Remove(key);
                    }
                    else
                    {
                        string[] parts = name.Split('.');
                        string key = objects.Keys.FirstOrDefault(k => k.Equals(parts[0], StringComparison.OrdinalIgnoreCase));
                        ok = key != null && objects[key].RemoveAll(f => f.Name.Equals(parts[1], StringComparison.OrdinalIgnoreCase)) > 0;
                    }
                    xml.Append("<result><fullName>").Append(E(name)).Append("</fullName><success>").Append(ok ? "true" : "false").Append("</success>");
                    if (!ok) xml.Append("<errors><message>").Append(E(name + " not found")).Append("</message><statusCode>INVALID_CROSS_REFERENCE_KEY</statusCode></errors>");
                    xml.Append("</result>");
                }
            }
            else
            {
                foreach (XmlElement item in Children(call, "metadata"))
                {
                    string type = item.GetAttribute("type", "http://www.w3.org/2001/XMLSchema-instance");
                    string fullName = Text(item, "fullName");
                    if (action == "create" && type == "CustomObject")
                    {
                        string name = fullName;
                        if (!objects.ContainsKey(name)) AddObject(name, F("Name", "string", 80));
                    }
                    else if (action == "create" && type == "CustomField")
                    {
                        string[] parts = fullName.Split('.');
                        string key = objects.Keys.FirstOrDefault(k => k.Equals(parts[0], StringComparison.OrdinalIgnoreCase));
                        if (key == null) throw new StandInError("INVALID_CROSS_REFERENCE_KEY", "no object " + parts[0]);
                        objects[key].Add(F(parts[1], FieldType(item), int.Parse(Text(item, "length") ?? "255", CultureInfo.InvariantCulture)));
                    }
                    string missing = null;
                    if (action == "update" && type == "CustomField")
                    {
                        // The field takes the type, length and label sent.
                        FieldDef field = FindField(fullName);
                        if (field == null) missing = fullName;
                        else
                        {
                            FieldDef changed = F(field.Name, FieldType(item), int.Parse(Text(item, "length") ?? field.Length.ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture));
                            field.Type = changed.Type; field.SoapType = changed.SoapType; field.Length = changed.Length; field.Label = Text(item, "label") ?? field.Label;
                        }
                    }
                    else if (action == "update" && type == "Profile")
                    {
                        // The profile's field permissions: a field it may not edit is read-only.
                        foreach (XmlElement permission in Children(item, "fieldPermissions"))
                        {
                            FieldDef field = FindField(Text(permission, "field"));
                            if (field == null) missing = Text(permission, "field");
                            else field.Updateable = Text(permission, "editable") == "true";
                        }
                    }
                    else if (action == "update" && type == "CustomObject" && FindField(fullName + ".Id") == null) missing = fullName;
                    xml.Append("<result><fullName>").Append(E(fullName)).Append("</fullName><success>").Append(missing == null ? "true" : "false").Append("</success>");
                    if (missing != null) xml.Append("<errors><message>").Append(E(missing + " not found")).Append("</message><statusCode>INVALID_CROSS_REFERENCE_KEY</statusCode></errors>");
                    xml.Append("</result>");
                }
            }
            return Envelope(xml.Append("</" + action + "MetadataResponse>").ToString());
        }

        private TlsHttpResponse Deploy(XmlElement call)
        {
            List<string> files = new List<string>();
            using (ZipArchive zip = new ZipArchive(new MemoryStream(Convert.FromBase64String(Text(call, "ZipFile") ?? ""))))
            {
                files.AddRange(zip.Entries.Where(e => e.Length > 0 || !e.FullName.EndsWith("/")).Select(e => e.FullName));
            }
            string id = "0Af" + (nextId++).ToString("D15", CultureInfo.InvariantCulture);
            deployments[id] = files;
            return Envelope("<deployResponse><result><id>" + id + "</id><done>false</done><state>Queued</state></result></deployResponse>");
        }

        private TlsHttpResponse CheckDeployStatus(string id)
        {
            List<string> files;
            if (id == null || !deployments.TryGetValue(id, out files)) throw new StandInError("INVALID_ID_FIELD", "invalid deploy id: " + id);
            StringBuilder details = new StringBuilder();
            foreach (string file in files) details.Append("<componentSuccesses><fullName>").Append(E(file)).Append("</fullName><success>true</success></componentSuccesses>");
            // Every deployment succeeds here, with each zip entry's name reported as a component.
            // The service validates and deploys the components themselves and can report failures.
            return Envelope("<checkDeployStatusResponse><result><id>" + E(id) + "</id><done>true</done><status>Succeeded</status><success>true</success><ignoreWarnings>false</ignoreWarnings><numberComponentErrors>0</numberComponentErrors><numberComponentsDeployed>" + files.Count + "</numberComponentsDeployed><numberComponentsTotal>" + files.Count + "</numberComponentsTotal><numberTestErrors>0</numberTestErrors><numberTestsCompleted>0</numberTestsCompleted><numberTestsTotal>0</numberTestsTotal><details>" + details + "</details></result></checkDeployStatusResponse>");
        }

        private TlsHttpResponse Retrieve(XmlElement call)
        {
            List<KeyValuePair<string, List<string>>> types = new List<KeyValuePair<string, List<string>>>();
            foreach (XmlElement type in call.GetElementsByTagName("types").OfType<XmlElement>())
            {
                types.Add(new KeyValuePair<string, List<string>>(Text(type, "name"), Children(type, "members").Select(m => m.InnerText).ToList()));
            }
            string id = "09S" + (nextId++).ToString("D15", CultureInfo.InvariantCulture);
            retrievals[id] = types;
            return Envelope("<retrieveResponse><result><id>" + id + "</id><done>false</done><state>Queued</state></result></retrieveResponse>");
        }

        /// <summary>
        /// The zip of a retrieval: its package.xml, and for the CustomObject members asked for ("*" is every object)
        /// the object's file with its fields, as the objects stand now.
        /// </summary>
        private TlsHttpResponse CheckRetrieveStatus(string id)
        {
            List<KeyValuePair<string, List<string>>> types;
            if (id == null || !retrievals.TryGetValue(id, out types)) throw new StandInError("INVALID_ID_FIELD", "invalid retrieve id: " + id);
            using (MemoryStream stream = new MemoryStream())
            {
                using (ZipArchive zip = new ZipArchive(stream, ZipArchiveMode.Create, true))
                {
                    StringBuilder package = new StringBuilder("<?xml version=\"1.0\" encoding=\"UTF-8\"?><Package xmlns=\"http://soap.sforce.com/2006/04/metadata\">");
                    foreach (KeyValuePair<string, List<string>> type in types)
                    {
                        package.Append("<types>");
                        foreach (string member in type.Value) package.Append("<members>").Append(E(member)).Append("</members>");
                        package.Append("<name>").Append(E(type.Key)).Append("</name></types>");
                        if (type.Key != "CustomObject") continue;
                        foreach (string name in objects.Keys.Where(k => type.Value.Contains("*") || type.Value.Contains(k, StringComparer.OrdinalIgnoreCase)))
                        {
                            using (StreamWriter writer = new StreamWriter(zip.CreateEntry("unpackaged/objects/" + name + ".object").Open()))
                            {
                                writer.Write("<?xml version=\"1.0\" encoding=\"UTF-8\"?><CustomObject xmlns=\"http://soap.sforce.com/2006/04/metadata\">");
                                foreach (FieldDef field in objects[name]) writer.Write("<fields><fullName>" + E(field.Name) + "</fullName><label>" + E(field.Label) + "</label><type>" + E(field.Type) + "</type></fields>");
                                writer.Write("</CustomObject>");
                            }
                        }
                    }
                    using (StreamWriter writer = new StreamWriter(zip.CreateEntry("unpackaged/package.xml").Open()))
                    {
                        writer.Write(package.Append("<version>" + ApiVersion + "</version></Package>").ToString());
                    }
                }
                return Envelope("<checkRetrieveStatusResponse><result><id>" + E(id) + "</id><done>true</done><status>Succeeded</status><success>true</success><zipFile>" + Convert.ToBase64String(stream.ToArray()) + "</zipFile></result></checkRetrieveStatusResponse>");
            }
        }

        // ---------------------------------------------------------------- REST, OAuth, Bulk

        private bool Authorized(TlsHttpRequest request)
        {
            string auth;
            if (request.Headers.TryGetValue("Authorization", out auth) && auth.StartsWith("Bearer ")) return sessions.Contains(auth.Substring(7));
            string session;
            return request.Headers.TryGetValue("X-SFDC-Session", out session) && sessions.Contains(session);
        }

        private static TlsHttpResponse Json(object value, int status = 200)
        {
            return new TlsHttpResponse { Status = status, ContentType = "application/json", Body = new JavaScriptSerializer().Serialize(value) };
        }

        private TlsHttpResponse Token(TlsHttpRequest request)
        {
            Dictionary<string, string> form = request.Body.Split('&').Where(p => p.Contains("=")).ToDictionary(p => Uri.UnescapeDataString(p.Substring(0, p.IndexOf('='))), p => Uri.UnescapeDataString(p.Substring(p.IndexOf('=') + 1).Replace('+', ' ')));
            string grant;
            form.TryGetValue("grant_type", out grant);
            // The client secret is never checked here. The service requires it for the password
            // grant.
            bool ok = form.ContainsKey("client_id") && form["client_id"] == ClientId;
            if (grant == "password") ok = ok && form.ContainsKey("username") && form["username"] == User && form["password"] == Password + SecurityToken;
            else if (grant == "refresh_token") ok = ok && form.ContainsKey("refresh_token") && form["refresh_token"] == RefreshToken;
            else if (grant == "authorization_code") ok = ok && form.ContainsKey("code") && codes.Remove(form["code"]);
            else ok = false;
            if (!ok) return Json(new Dictionary<string, object> { { "error", "invalid_grant" }, { "error_description", "authentication failure" } }, 400);
            // The issued_at value is fixed here, and there is no id or signature. The service
            // gives the issue time, an identity URL and a signature.
            return Json(new Dictionary<string, object> { { "access_token", IssueSession() }, { "refresh_token", RefreshToken }, { "instance_url", BaseUrl }, { "token_type", "Bearer" }, { "issued_at", "0" } });
        }

        private TlsHttpResponse UserInfo(TlsHttpRequest request)
        {
            if (!Authorized(request)) return Json(new Dictionary<string, object> { { "error", "Bad_OAuth_Token" } }, 403);
            return Json(new Dictionary<string, object> { { "user_id", "005000000000001AAA" }, { "preferred_username", User }, { "urls", new Dictionary<string, object> { { "partner", BaseUrl + "/services/Soap/u/{version}/00D000000000001" } } } });
        }

        private TlsHttpResponse Rest(TlsHttpRequest request)
        {
            if (!Authorized(request)) return Json(new object[] { new Dictionary<string, object> { { "errorCode", "INVALID_SESSION_ID" }, { "message", "Session expired or invalid" } } }, 401);
            string[] parts = request.Path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            // services, data, vNN.N, ...
            if (parts.Length >= 6 && parts[3] == "sobjects" && parts[5] == "describe")
            {
                List<FieldDef> fields;
                if (!objects.TryGetValue(parts[4], out fields)) return Json(new object[] { new Dictionary<string, object> { { "errorCode", "NOT_FOUND" }, { "message", "The requested resource does not exist" } } }, 404);
                return Json(new Dictionary<string, object> { { "name", parts[4] }, { "fields", fields.Select(f => new Dictionary<string, object> { { "name", f.Name }, { "type", f.Type }, { "soapType", f.SoapType }, { "length", f.Length }, { "precision", 0 }, { "scale", 0 }, { "digits", 0 }, { "updateable", f.Updateable }, { "createable", f.Updateable }, { "label", f.Label }, { "nillable", f.Nillable }, { "filterable", f.Filterable } }).ToArray() } });
            }
            if (parts.Length >= 5 && parts[3] == "jobs") return BulkV2(request, parts);
            if (parts.Length >= 6 && parts[3] == "analytics" && parts[4] == "reports") return Report(request, parts);
            return Json(new object[] { new Dictionary<string, object> { { "errorCode", "NOT_FOUND" }, { "message", "The requested resource does not exist" } } }, 404);
        }

        // ---------------------------------------------------------------- Analytics API reports

        private sealed class ReportDef
        {
            public string Id, Name, Object;
            /// <summary>Report column name (e.g. ACCOUNT.NAME) to the object's field.</summary>
            public List<KeyValuePair<string, string>> Columns = new List<KeyValuePair<string, string>>();
        }

        private readonly Dictionary<string, ReportDef> reports = new Dictionary<string, ReportDef>();

        /// <summary>Adds a tabular report over an object (test set-up): column names and fields in pairs; returns its id.</summary>
        public string AddReport(string name, string objectName, params string[] columnsAndFields)
        {
            lock (sync)
            {
                ReportDef report = new ReportDef { Id = ("00O" + (nextId++).ToString("D15")).Substring(0, 18), Name = name, Object = objectName };
                for (int i = 0; i + 1 < columnsAndFields.Length; i += 2) report.Columns.Add(new KeyValuePair<string, string>(columnsAndFields[i], columnsAndFields[i + 1]));
                reports[report.Id] = report;
                return report.Id;
            }
        }

        private Dictionary<string, object> ReportDescription(ReportDef report)
        {
            Dictionary<string, object> info = new Dictionary<string, object>();
            foreach (var column in report.Columns)
            {
                FieldDef field = objects[report.Object].First(f => f.Name.Equals(column.Value, StringComparison.OrdinalIgnoreCase));
                info[column.Key] = new Dictionary<string, object> { { "label", field.Label }, { "dataType", field.Type == "int" || field.Type == "double" || field.Type == "currency" ? "double" : field.Type == "datetime" ? "datetime" : "string" } };
            }
            return new Dictionary<string, object>
            {
                { "reportMetadata", new Dictionary<string, object> { { "id", report.Id }, { "name", report.Name }, { "reportFormat", "TABULAR" }, { "detailColumns", report.Columns.Select(c => c.Key).ToArray() }, { "reportFilters", new object[0] } } },
                { "reportExtendedMetadata", new Dictionary<string, object> { { "detailColumnInfo", info } } }
            };
        }

        /// <summary>GET .../analytics/reports/{id}/describe; GET or POST .../analytics/reports/{id}: the run, with the posted reportMetadata's filters and sort.</summary>
        private TlsHttpResponse Report(TlsHttpRequest request, string[] parts)
        {
            ReportDef report;
            if (!reports.TryGetValue(parts[5], out report)) return Json(new object[] { new Dictionary<string, object> { { "errorCode", "NOT_FOUND" }, { "message", "The requested resource does not exist" } } }, 404);
            Dictionary<string, object> result = ReportDescription(report);
            if (parts.Length >= 7 && parts[6] == "describe") return Json(result);
            Dictionary<string, object> metadata = null;
            if (request.Method == "POST" && !string.IsNullOrEmpty(request.Body))
            {
                object posted;
                if (((Dictionary<string, object>)new JavaScriptSerializer().DeserializeObject(request.Body)).TryGetValue("reportMetadata", out posted)) metadata = (Dictionary<string, object>)posted;
            }
            IEnumerable<Dictionary<string, string>> rows = Table(report.Object);
            object value;
            if (metadata != null && metadata.TryGetValue("reportFilters", out value) && value is object[] && ((object[])value).Length > 0)
            {
                object[] filters = (object[])value;
                string logic = metadata.TryGetValue("reportBooleanFilter", out value) && !string.IsNullOrEmpty(value as string) ? (string)value : string.Join(" AND ", Enumerable.Range(1, filters.Length));
                foreach (object filter in filters)
                {
                    string column = (string)((Dictionary<string, object>)filter)["column"];
                    if (!report.Columns.Any(c => c.Key.Equals(column, StringComparison.OrdinalIgnoreCase))) return Json(new object[] { new Dictionary<string, object> { { "errorCode", "BAD_REQUEST" }, { "message", "The column " + column + " is not valid in this report." } } }, 400);
                }
                rows = rows.Where(r => Holds(report, filters, logic, r)).ToList();
            }
            if (metadata != null && metadata.TryGetValue("sortBy", out value) && value is object[] && ((object[])value).Length > 0)
            {
                Dictionary<string, object> sort = (Dictionary<string, object>)((object[])value)[0];
                if (!"Asc".Equals(sort["sortOrder"]) && !"Desc".Equals(sort["sortOrder"])) return Json(new object[] { new Dictionary<string, object> { { "errorCode", "BAD_REQUEST" }, { "message", "Invalid sortOrder " + sort["sortOrder"] } } }, 400);
                string field = report.Columns.FirstOrDefault(c => c.Key.Equals((string)sort["sortColumn"], StringComparison.OrdinalIgnoreCase)).Value;
                if (field == null) return Json(new object[] { new Dictionary<string, object> { { "errorCode", "BAD_REQUEST" }, { "message", "The column " + sort["sortColumn"] + " is not valid in this report." } } }, 400);
                Comparer<string> comparer = Comparer<string>.Create(SoqlEvaluator.Compare);
                rows = "Desc".Equals(sort["sortOrder"]) ? rows.OrderByDescending(r => SoqlEvaluator.Get(r, field), comparer) : rows.OrderBy(r => SoqlEvaluator.Get(r, field), comparer);
            }
            // Every matching row is returned here, and allData is always true. The service's
            // synchronous run returns at most 2000 detail rows.
            List<object> detail = rows.Select(r => (object)new Dictionary<string, object> { { "dataCells", report.Columns.Select(c => (object)new Dictionary<string, object> { { "label", SoqlEvaluator.Get(r, c.Value) ?? "-" }, { "value", SoqlEvaluator.Get(r, c.Value) } }).ToArray() } }).ToList();
            result["factMap"] = new Dictionary<string, object> { { "T!T", new Dictionary<string, object> { { "rows", detail.ToArray() }, { "aggregates", new object[] { new Dictionary<string, object> { { "label", detail.Count.ToString(CultureInfo.InvariantCulture) }, { "value", detail.Count } } } } } } };
            result["allData"] = true;
            result["hasDetailRows"] = true;
            return Json(result);
        }

        /// <summary>The boolean filter ("(1 AND 2)") with each numbered filter's outcome on the record.</summary>
        private bool Holds(ReportDef report, object[] filters, string logic, Dictionary<string, string> record)
        {
            string expression = Regex.Replace(logic, @"\d+", m =>
            {
                Dictionary<string, object> filter = (Dictionary<string, object>)filters[int.Parse(m.Value, CultureInfo.InvariantCulture) - 1];
                string field = report.Columns.First(c => c.Key.Equals((string)filter["column"], StringComparison.OrdinalIgnoreCase)).Value;
                string actual = SoqlEvaluator.Get(record, field), wanted = filter["value"] as string;
                int c2 = SoqlEvaluator.Compare(actual, wanted);
                bool ok;
                switch ((string)filter["operator"])
                {
                    case "equals": ok = c2 == 0; break;
                    case "notEqual": ok = c2 != 0; break;
                    case "lessThan": ok = actual != null && c2 < 0; break;
                    case "greaterThan": ok = actual != null && c2 > 0; break;
                    case "lessOrEqual": ok = actual != null && c2 <= 0; break;
                    case "greaterOrEqual": ok = actual != null && c2 >= 0; break;
                    case "contains": ok = actual != null && actual.IndexOf(wanted ?? "", StringComparison.OrdinalIgnoreCase) >= 0; break;
                    case "notContain": ok = actual == null || actual.IndexOf(wanted ?? "", StringComparison.OrdinalIgnoreCase) < 0; break;
                    case "startsWith": ok = actual != null && actual.StartsWith(wanted ?? "", StringComparison.OrdinalIgnoreCase); break;
                    default: throw new StandInError("BAD_REQUEST", "Unknown filter operator " + filter["operator"]);
                }
                return ok ? "true" : "false";
            });
            return (bool)new System.Data.DataTable().Compute(expression, null);
        }

        private static string Csv(IEnumerable<string> values)
        {
            return string.Join(",", values.Select(v => "\"" + (v ?? "").Replace("\"", "\"\"") + "\""));
        }

        private static List<Dictionary<string, string>> ParseCsv(string csv)
        {
            List<Dictionary<string, string>> rows = new List<Dictionary<string, string>>();
            List<List<string>> lines = new List<List<string>>();
            List<string> line = new List<string>();
            StringBuilder field = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < csv.Length; i++)
            {
                char c = csv[i];
                if (quoted) { if (c == '"' && i + 1 < csv.Length && csv[i + 1] == '"') { field.Append('"'); i++; } else if (c == '"') quoted = false; else field.Append(c); }
                else if (c == '"') quoted = true;
                else if (c == ',') { line.Add(field.ToString()); field.Length = 0; }
                else if (c == '\n' || c == '\r') { if (c == '\r' && i + 1 < csv.Length && csv[i + 1] == '\n') i++; line.Add(field.ToString()); field.Length = 0; lines.Add(line); line = new List<string>(); }
                else field.Append(c);
            }
            if (field.Length > 0 || line.Count > 0) { line.Add(field.ToString()); lines.Add(line); }
            lines.RemoveAll(l => l.Count == 1 && l[0] == "");
            for (int r = 1; r < lines.Count; r++)
            {
                Dictionary<string, string> row = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                for (int c = 0; c < lines[0].Count && c < lines[r].Count; c++) row[lines[0][c]] = lines[r][c];
                rows.Add(row);
            }
            return rows;
        }

        /// <summary>Runs the rows of a data job; returns the result CSV (sf__Id, sf__Created, sf__Error).</summary>
        private string RunDml(string objectName, string operation, string externalId, List<Dictionary<string, string>> rows)
        {
            StringBuilder result = new StringBuilder("\"Id\",\"Success\",\"Created\",\"Error\"\n");
            List<Dictionary<string, string>> table = Table(objectName);
            foreach (var row in rows)
            {
                string id = null, error = null;
                bool created = false;
                if (operation == "insert")
                {
                    Dictionary<string, string> record = new Dictionary<string, string>(row, StringComparer.OrdinalIgnoreCase);
                    id = Insert(objectName, record);
                    created = true;
                }
                else
                {
                    string keyField = operation == "upsert" ? externalId : "Id";
                    Dictionary<string, string> record = table.FirstOrDefault(r => string.Equals(SoqlEvaluator.Get(r, keyField), SoqlEvaluator.Get(row, keyField), StringComparison.OrdinalIgnoreCase));
                    if (record == null && operation == "upsert") { record = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase); Insert(objectName, record); created = true; }
                    // A bulk delete here drops the record without keeping it for undelete or
                    // getDeleted. The service puts it in the recycle bin, as the SOAP delete does.
                    if (record == null) error = "ENTITY_IS_DELETED:entity is deleted";
                    else if (operation == "delete") { table.Remove(record); id = record["Id"]; }
                    else { foreach (var v in row) if (!v.Key.Equals("Id", StringComparison.OrdinalIgnoreCase)) record[v.Key] = v.Value; id = record["Id"]; }
                }
                result.Append(Csv(new[] { id ?? "", error == null ? "true" : "false", created ? "true" : "false", error ?? "" })).Append('\n');
            }
            return result.ToString();
        }

        /// <summary>The rows of a result CSV (RunDml's) that succeeded, or failed, under its header.</summary>
        private static string ResultRows(string csv, bool success)
        {
            StringBuilder rows = new StringBuilder(csv.Substring(0, csv.IndexOf('\n') + 1));
            foreach (var row in ParseCsv(csv).Where(r => SoqlEvaluator.Get(r, "Success") == (success ? "true" : "false"))) rows.Append(Csv(new[] { row["Id"], row["Success"], row["Created"], row["Error"] })).Append('\n');
            return rows.ToString();
        }

        private string QueryCsv(string soql)
        {
            SoqlQuery query = SoqlEvaluator.Parse(soql);
            List<Dictionary<string, string>> rows = SoqlEvaluator.Run(query, Table(query.Object));
            StringBuilder csv = new StringBuilder(Csv(query.Fields)).Append('\n');
            foreach (var row in rows) csv.Append(Csv(query.Fields.Select(f => SoqlEvaluator.Get(row, f)))).Append('\n');
            return csv.ToString();
        }

        private static string JobXml(Dictionary<string, string> job, string element)
        {
            StringBuilder xml = new StringBuilder("<?xml version=\"1.0\" encoding=\"UTF-8\"?><" + element + " xmlns=\"http://www.force.com/2009/06/asyncapi/dataload\">");
            foreach (var v in job) if (!v.Key.StartsWith("_")) xml.Append('<').Append(v.Key).Append('>').Append(E(v.Value)).Append("</").Append(v.Key).Append('>');
            return xml.Append("</" + element + ">").ToString();
        }

        private TlsHttpResponse BulkV1(TlsHttpRequest request)
        {
            if (!Authorized(request)) return new TlsHttpResponse { Status = 400, Body = "<error xmlns=\"http://www.force.com/2009/06/asyncapi/dataload\"><exceptionCode>InvalidSessionId</exceptionCode><exceptionMessage>Invalid session id</exceptionMessage></error>" };
            string[] parts = request.Path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            // services, async, ver, job, [id, [batch, [bid, [result, [rid]]]]]
            if (parts.Length == 4 && request.Method == "POST")
            {
                XmlDocument info = new XmlDocument();
                info.LoadXml(request.Body);
                Dictionary<string, string> job = new Dictionary<string, string>
                {
                    { "id", "750" + (nextId++).ToString("D15") }, { "operation", Text(info.DocumentElement, "operation") }, { "object", Text(info.DocumentElement, "object") },
                    { "state", "Open" }, { "concurrencyMode", Text(info.DocumentElement, "concurrencyMode") ?? "Parallel" }, { "contentType", Text(info.DocumentElement, "contentType") ?? "XML" },
                    { "numberBatchesTotal", "0" }, { "numberRecordsProcessed", "0" }
                };
                if (Text(info.DocumentElement, "externalIdFieldName") != null) job["externalIdFieldName"] = Text(info.DocumentElement, "externalIdFieldName");
                Table(job["object"]);
                jobs[job["id"]] = job;
                return new TlsHttpResponse { Status = 201, ContentType = "application/xml", Body = JobXml(job, "jobInfo") };
            }
            Dictionary<string, string> current;
            if (parts.Length < 5 || !jobs.TryGetValue(parts[4], out current)) return new TlsHttpResponse { Status = 400, Body = "<error><exceptionCode>InvalidJob</exceptionCode><exceptionMessage>Invalid job id</exceptionMessage></error>" };
            if (parts.Length == 5)
            {
                if (request.Method == "POST")
                {
                    XmlDocument info = new XmlDocument();
                    info.LoadXml(request.Body);
                    current["state"] = Text(info.DocumentElement, "state");
                }
                return new TlsHttpResponse { ContentType = "application/xml", Body = JobXml(current, "jobInfo") };
            }
            if (parts.Length == 6 && request.Method == "POST")
            {
                if (current["state"] != "Open") return new TlsHttpResponse { Status = 400, Body = "<error><exceptionCode>InvalidJobState</exceptionCode><exceptionMessage>Job is not open</exceptionMessage></error>" };
                string batchId = "751" + (nextId++).ToString("D15");
                // Each batch runs at once and is Completed as soon as it is created. The service
                // queues batches and processes them later.
                string result = current["operation"] == "query" ? QueryCsv(request.Body) : RunDml(current["object"], current["operation"], current.ContainsKey("externalIdFieldName") ? current["externalIdFieldName"] : null, ParseCsv(request.Body));
                results[batchId] = result;
                List<Dictionary<string, string>> processed = ParseCsv(result);
                int failed = processed.Count(r => SoqlEvaluator.Get(r, "Success") == "false");
                Dictionary<string, string> batch = new Dictionary<string, string> { { "id", batchId }, { "jobId", current["id"] }, { "state", "Completed" }, { "numberRecordsProcessed", processed.Count.ToString(CultureInfo.InvariantCulture) }, { "numberRecordsFailed", failed.ToString(CultureInfo.InvariantCulture) } };
                batches[batchId] = batch;
                current["numberBatchesTotal"] = (int.Parse(current["numberBatchesTotal"]) + 1).ToString(CultureInfo.InvariantCulture);
                current["numberRecordsProcessed"] = (int.Parse(current["numberRecordsProcessed"]) + processed.Count).ToString(CultureInfo.InvariantCulture);
                return new TlsHttpResponse { Status = 201, ContentType = "application/xml", Body = JobXml(batch, "batchInfo") };
            }
            if (parts.Length == 6)
            {
                StringBuilder list = new StringBuilder("<?xml version=\"1.0\" encoding=\"UTF-8\"?><batchInfoList xmlns=\"http://www.force.com/2009/06/asyncapi/dataload\">");
                foreach (var batch in batches.Values.Where(b => b["jobId"] == current["id"])) list.Append(JobXml(batch, "batchInfo").Substring(38));
                return new TlsHttpResponse { ContentType = "application/xml", Body = list.Append("</batchInfoList>").ToString() };
            }
            Dictionary<string, string> info2;
            if (!batches.TryGetValue(parts[6], out info2)) return new TlsHttpResponse { Status = 400, Body = "<error><exceptionCode>InvalidBatch</exceptionCode><exceptionMessage>Invalid batch id</exceptionMessage></error>" };
            if (parts.Length == 7) return new TlsHttpResponse { ContentType = "application/xml", Body = JobXml(info2, "batchInfo") };
            if (parts.Length == 8)
            {
                if (current["operation"] == "query") return new TlsHttpResponse { ContentType = "application/xml", Body = "<result-list xmlns=\"http://www.force.com/2009/06/asyncapi/dataload\"><result>" + parts[6] + "R</result></result-list>" };
                return new TlsHttpResponse { ContentType = "text/csv", Body = results[parts[6]] };
            }
            return new TlsHttpResponse { ContentType = "text/csv", Body = results[parts[6]] };
        }

        private TlsHttpResponse BulkV2(TlsHttpRequest request, string[] parts)
        {
            // services, data, vNN, jobs, ingest|query, [id, [batches|successfulResults|failedResults|unprocessedrecords|results]]
            bool ingest = parts[4] == "ingest";
            if (parts.Length == 5 && request.Method == "POST")
            {
                Dictionary<string, object> body = (Dictionary<string, object>)new JavaScriptSerializer().DeserializeObject(request.Body);
                // A query job here runs when it is created, comes back complete, and returns all
                // its rows in one result. The service starts it as UploadComplete, runs it later
                // and pages the results.
                Dictionary<string, string> job = new Dictionary<string, string> { { "id", "750" + (nextId++).ToString("D15") }, { "state", ingest ? "Open" : "JobComplete" }, { "operation", Convert.ToString(body["operation"]) } };
                if (ingest) { job["object"] = Convert.ToString(body["object"]); Table(job["object"]); if (body.ContainsKey("externalIdFieldName")) job["externalIdFieldName"] = Convert.ToString(body["externalIdFieldName"]); job["_data"] = ""; }
                else job["_results"] = QueryCsv(Convert.ToString(body["query"]));
                jobs[job["id"]] = job;
                return Json(job.Where(v => !v.Key.StartsWith("_")).ToDictionary(v => v.Key, v => (object)v.Value));
            }
            Dictionary<string, string> current;
            if (parts.Length < 6 || !jobs.TryGetValue(parts[5], out current)) return Json(new object[] { new Dictionary<string, object> { { "errorCode", "NOT_FOUND" }, { "message", "Job not found" } } }, 404);
            if (parts.Length == 6)
            {
                if (request.Method == "DELETE") { jobs.Remove(parts[5]); return new TlsHttpResponse { Status = 204, ContentType = "text/plain", Body = "" }; }
                if (request.Method == "PATCH")
                {
                    Dictionary<string, object> body = (Dictionary<string, object>)new JavaScriptSerializer().DeserializeObject(request.Body);
                    string state = Convert.ToString(body["state"]);
                    if (state == "UploadComplete")
                    {
                        current["_results"] = RunDml(current["object"], current["operation"], current.ContainsKey("externalIdFieldName") ? current["externalIdFieldName"] : null, ParseCsv(current["_data"]));
                        current["state"] = "JobComplete";
                    }
                    else current["state"] = state;
                }
                return Json(current.Where(v => !v.Key.StartsWith("_")).ToDictionary(v => v.Key, v => (object)v.Value));
            }
            string part = parts[6];
            if (part == "batches" && request.Method == "PUT") { current["_data"] += request.Body; return new TlsHttpResponse { Status = 201, ContentType = "text/plain", Body = "" }; }
            string results = current.ContainsKey("_results") ? current["_results"] : "";
            if (part == "results") return new TlsHttpResponse { ContentType = "text/csv", Body = results };
            // Successful and failed results share the columns Id, Success, Created and Error here.
            // The service gives sf__Id and sf__Created, or sf__Id and sf__Error, followed by the
            // uploaded columns.
            if (part == "successfulResults" || part == "failedResults") return new TlsHttpResponse { ContentType = "text/csv", Body = ResultRows(results, part == "successfulResults") };
            // The records uploaded that no run took: all of them until the job completes.
            string data = current.ContainsKey("_data") ? current["_data"] : "";
            if (part == "unprocessedrecords") return new TlsHttpResponse { ContentType = "text/csv", Body = current["state"] == "JobComplete" ? data.Substring(0, data.IndexOf('\n') + 1) : data };
            return Json(new object[] { new Dictionary<string, object> { { "errorCode", "NOT_FOUND" }, { "message", "The requested resource does not exist" } } }, 404);
        }

        public void Dispose()
        {
            server.Dispose();
        }
    }
}
