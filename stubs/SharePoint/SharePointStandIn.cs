// Stand-in for a SharePoint site, used by the tests of 012_SharePointDataProvider. It replaces the
// SharePoint server that the part's URL setting points at: a small HttpListener on 127.0.0.1 (a free
// port chosen at run time) that keeps its document libraries, folders and list-item attachments in
// memory and answers the REST calls the part makes under <site>/_api: the site itself (test
// connection), web/currentuser, the sets web/lists (its lists), web/SiteUsers, web/SiteGroups, a group's Users, web/RoleDefinitions, files and a list item's AttachmentFiles (Atom feeds with $filter, $orderby and $top), $metadata (an entity type a list, and those sets with their types), a list's Items (an Atom feed with $filter, $orderby, $top and paging; POST adds an item, POST Items(id) with X-HTTP-Method MERGE or DELETE changes or removes one), GetFileByServerRelativeUrl(...) with CheckIn, CheckOut, UndoCheckOut, copyTo and DELETE,
// web/folders, a folder's Files/add (upload), list items' AttachmentFiles add and delete, and a list's roleassignments; and the SOAP web services under
// <site>/_vti_bin/ (SharePointStandIn.Soap.cs): Lists, Copy, Versions, UserGroup and Views, on the
// same lists, items and files. Other paths answer 404.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web.Script.Serialization;

namespace Stubs.SharePoint
{
    public sealed partial class SharePointStandIn : IDisposable
    {
        private sealed class StoredFile
        {
            public byte[] Content;
            public bool CheckedOut;
            public string CheckInComment;
            public int Version = 1;
            /// <summary>When each version was made (the first when the file was stored), and by whom.</summary>
            public readonly List<KeyValuePair<DateTime, string>> Made = new List<KeyValuePair<DateTime, string>> { new KeyValuePair<DateTime, string>(DateTime.UtcNow, "") };
        }

        private readonly HttpListener listener = new HttpListener();
        private readonly Thread worker;
        private readonly object sync = new object();
        private readonly Dictionary<string, StoredFile> files = new Dictionary<string, StoredFile>(StringComparer.OrdinalIgnoreCase);
        private readonly HashSet<string> folders = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, byte[]> attachments = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
        private readonly List<string> requests = new List<string>();
        private readonly List<string[]> lists = new List<string[]>();
        private readonly Dictionary<string, object> currentUser = new Dictionary<string, object>();

        /// <summary>Sets the user the site reports as signed in (web/currentuser).</summary>
        private string CurrentUserTitle()
        {
            object title;
            return currentUser.TryGetValue("Title", out title) ? (string)title : "";
        }

        public void SetCurrentUser(int id, string title, string email, bool isSiteAdmin)
        {
            lock (sync)
            {
                currentUser["Id"] = id;
                currentUser["Title"] = title;
                currentUser["Email"] = email;
                currentUser["IsSiteAdmin"] = isSiteAdmin;
                currentUser["LoginName"] = "i:0#.w|" + title;
            }
        }

        public SharePointStandIn(int port = 0)
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, port);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port + "/sites/test";
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            worker = new Thread(Serve) { IsBackground = true };
            worker.Start();
        }

        /// <summary>The site URL (no closing "/").</summary>
        public string Url { get; private set; }

        /// <summary>The site's title, as the web address answers it.</summary>
        public string Title = "Team Site";

        /// <summary>The requests answered, as "METHOD path".</summary>
        public List<string> Requests
        {
            get { lock (sync) { return new List<string>(requests); } }
        }

        /// <summary>Adds a list: its title, entity type name and item count.</summary>
        public void AddList(string title, string entityTypeName, int itemCount)
        {
            lock (sync)
            {
                lists.Add(new[] { title, entityTypeName, itemCount.ToString(), Guid.NewGuid().ToString() });
            }
        }

        public void AddFile(string serverRelativeUrl, string content)
        {
            lock (sync)
            {
                files[Normalize(serverRelativeUrl)] = new StoredFile { Content = Encoding.UTF8.GetBytes(content) };
            }
        }

        public bool HasFile(string serverRelativeUrl)
        {
            lock (sync) { return files.ContainsKey(Normalize(serverRelativeUrl)); }
        }

        public bool IsCheckedOut(string serverRelativeUrl)
        {
            lock (sync) { return files[Normalize(serverRelativeUrl)].CheckedOut; }
        }

        public string CheckInComment(string serverRelativeUrl)
        {
            lock (sync) { return files[Normalize(serverRelativeUrl)].CheckInComment; }
        }

        public bool HasFolder(string serverRelativeUrl)
        {
            lock (sync) { return folders.Contains(Normalize(serverRelativeUrl)); }
        }

        public bool HasAttachment(string list, string itemId, string fileName)
        {
            lock (sync) { return attachments.ContainsKey(list + "|" + itemId + "|" + fileName); }
        }

        private static string Normalize(string path)
        {
            path = Uri.UnescapeDataString(path.Replace("+", " "));
            return "/" + path.Trim('/');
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
                    Write(context.Response, 500, "{\"error\":{\"message\":{\"value\":" + new JavaScriptSerializer().Serialize(ex.Message) + "}}}");
                }
            }
        }

        private void Answer(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string raw = request.RawUrl;
            string body;
            using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }
            string site = new Uri(Url).AbsolutePath;
            string path = Uri.UnescapeDataString(raw);
            lock (sync)
            {
                requests.Add(request.HttpMethod + " " + path);
            }
            if (path.StartsWith(site + "/_vti_bin/", StringComparison.OrdinalIgnoreCase) && request.HttpMethod == "POST")
            {
                lock (sync)
                {
                    AnswerSoap(context.Response, path.Substring(site.Length + "/_vti_bin/".Length), body);
                }
                return;
            }
            if (!path.StartsWith(site + "/_api", StringComparison.OrdinalIgnoreCase))
            {
                Write(context.Response, 404, "{}");
                return;
            }
            string api = path.Substring(site.Length + "/_api".Length);
            Match file = Regex.Match(api, @"^/web/GetFileByServerRelativeUrl\('(?<path>(?:[^']|'')*)'\)(?<action>/.*)?$", RegexOptions.IgnoreCase);
            Match items = Regex.Match(api.Split('?')[0], @"^/Web/Lists\(guid'(?<guid>[^']+)'\)/Items$", RegexOptions.IgnoreCase);
            Match item = Regex.Match(api, @"^/Web/Lists\(guid'(?<guid>[^']+)'\)/Items\((?<id>\d+)\)$", RegexOptions.IgnoreCase);
            Match upload = Regex.Match(api, @"^/web/GetFolderByServerRelativeUrl\('(?<folder>(?:[^']|'')*)'\)/Files/add\(url='(?<name>(?:[^']|'')*)',overwrite=(?<overwrite>true|false)\)$", RegexOptions.IgnoreCase);
            Match attachment = Regex.Match(api, @"^/web/lists/GetByTitle\('(?<list>(?:[^']|'')*)'\)/items\((?<id>\d+)\)/AttachmentFiles(?:/add\(FileName='(?<add>(?:[^']|'')*)'\)|\('(?<name>(?:[^']|'')*)'\))$", RegexOptions.IgnoreCase);
            // Every _api request is answered without checking authentication or an X-RequestDigest
            // header, whereas SharePoint refuses a POST through the REST API that carries no valid
            // form digest.
            lock (sync)
            {
                string assignments = request.HttpMethod == "GET" ? RoleAssignmentsJson(api) : null;
                if (assignments != null)
                {
                    Write(context.Response, 200, assignments);
                }
                else if (api == "" || api == "/" || api.Equals("/web/", StringComparison.OrdinalIgnoreCase) || api.Equals("/web", StringComparison.OrdinalIgnoreCase))
                {
                    Write(context.Response, 200, "{\"d\":{\"Title\":" + new JavaScriptSerializer().Serialize(Title) + ",\"Url\":" + new JavaScriptSerializer().Serialize(Url) + "}}");
                }
                else if (SetRows(api.Split('?')[0]) != null && request.HttpMethod == "GET")
                {
                    WriteXml(context.Response, SetFeed(api.Split('?')[0], request));
                }
                else if (items.Success && request.HttpMethod == "GET")
                {
                    WriteXml(context.Response, ItemFeed(items.Groups["guid"].Value, request));
                }
                else if (items.Success && request.HttpMethod == "POST")
                {
                    Dictionary<string, string> values = ItemValues(items.Groups["guid"].Value, body);
                    string[] list = lists.Find(l => l[3] == items.Groups["guid"].Value);
                    int id = AddItemLocked(list[0], values);
                    values["ID"] = id.ToString();
                    Write(context.Response, 201, "{\"d\":" + new JavaScriptSerializer().Serialize(values) + "}");
                }
                else if (item.Success && request.HttpMethod == "POST")
                {
                    string[] list = lists.Find(l => l[3] == item.Groups["guid"].Value);
                    Dictionary<string, string> stored = list == null || !listItems.ContainsKey(list[0]) ? null : listItems[list[0]].Find(i => i["ID"] == item.Groups["id"].Value);
                    string method = request.Headers["X-HTTP-Method"];
                    if (stored == null)
                    {
                        Write(context.Response, 404, "{\"error\":{\"message\":{\"value\":\"Item does not exist.\"}}}");
                    }
                    else if (method == "MERGE")
                    {
                        // The merge is applied without checking an If-Match header, and Modified
                        // is left as it was; SharePoint checks the item's ETag and stamps Modified
                        // on every update.
                        foreach (KeyValuePair<string, string> value in ItemValues(item.Groups["guid"].Value, body))
                        {
                            stored[value.Key] = value.Value;
                        }
                        Write(context.Response, 204, "");
                    }
                    else if (method == "DELETE")
                    {
                        listItems[list[0]].Remove(stored);
                        Write(context.Response, 200, "");
                    }
                    else
                    {
                        Write(context.Response, 405, "{}");
                    }
                }
                else if (api.Equals("/$metadata", StringComparison.OrdinalIgnoreCase) && request.HttpMethod == "GET")
                {
                    WriteXml(context.Response, Metadata());
                }
                else if (api.Equals("/web/currentuser", StringComparison.OrdinalIgnoreCase) && request.HttpMethod == "GET")
                {
                    Write(context.Response, 200, "{\"d\":" + new JavaScriptSerializer().Serialize(currentUser) + "}");
                }
                else if (file.Success)
                {
                    AnswerFile(context.Response, request.HttpMethod, Normalize(file.Groups["path"].Value.Replace("''", "'")), file.Groups["action"].Value);
                }
                else if (upload.Success && request.HttpMethod == "POST")
                {
                    string target = Normalize(upload.Groups["folder"].Value.Replace("''", "'").TrimEnd('/') + "/" + upload.Groups["name"].Value.Replace("''", "'"));
                    if (files.ContainsKey(target) && upload.Groups["overwrite"].Value.Equals("false", StringComparison.OrdinalIgnoreCase))
                    {
                        Write(context.Response, 400, "{\"error\":{\"message\":{\"value\":\"A file with the name " + target + " already exists.\"}}}");
                    }
                    else
                    {
                        // The body is kept as UTF-8 text and encoded again, so an upload keeps its
                        // bytes only when they are valid UTF-8. SharePoint stores the bytes
                        // exactly as sent.
                        files[target] = new StoredFile { Content = Encoding.UTF8.GetBytes(body) };
                        Write(context.Response, 200, "{\"d\":{\"UniqueId\":\"" + Guid.NewGuid() + "\",\"Name\":" + new JavaScriptSerializer().Serialize(upload.Groups["name"].Value.Replace("''", "'")) + ",\"ServerRelativeUrl\":" + new JavaScriptSerializer().Serialize(target) + "}}");
                    }
                }
                else if (api.Equals("/web/folders", StringComparison.OrdinalIgnoreCase) && request.HttpMethod == "POST")
                {
                    Dictionary<string, object> json = (Dictionary<string, object>)new JavaScriptSerializer().DeserializeObject(body);
                    string folder = Normalize((string)json["ServerRelativeUrl"]);
                    folders.Add(folder);
                    Write(context.Response, 201, "{\"d\":{\"UniqueId\":\"" + Guid.NewGuid() + "\",\"ServerRelativeUrl\":" + new JavaScriptSerializer().Serialize(folder) + "}}");
                }
                else if (attachment.Success)
                {
                    string list = attachment.Groups["list"].Value.Replace("''", "'");
                    string id = attachment.Groups["id"].Value;
                    if (attachment.Groups["add"].Success && request.HttpMethod == "POST")
                    {
                        string name = attachment.Groups["add"].Value.Replace("''", "'");
                        attachments[list + "|" + id + "|" + name] = Encoding.UTF8.GetBytes(body);
                        Write(context.Response, 200, "{\"d\":{\"FileName\":" + new JavaScriptSerializer().Serialize(name) + ",\"ServerRelativeUrl\":" + new JavaScriptSerializer().Serialize("/Lists/" + list + "/Attachments/" + id + "/" + name) + "}}");
                    }
                    else if (attachment.Groups["name"].Success && request.HttpMethod == "DELETE")
                    {
                        string key = list + "|" + id + "|" + attachment.Groups["name"].Value.Replace("''", "'");
                        Write(context.Response, attachments.Remove(key) ? 200 : 404, "{}");
                    }
                    else
                    {
                        Write(context.Response, 405, "{}");
                    }
                }
                else
                {
                    Write(context.Response, 404, "{}");
                }
            }
        }

        private void AnswerFile(HttpListenerResponse response, string method, string path, string action)
        {
            StoredFile stored;
            if (!files.TryGetValue(path, out stored))
            {
                Write(response, 404, "{\"error\":{\"message\":{\"value\":\"File Not Found.\"}}}");
                return;
            }
            if (action == "" && method == "DELETE")
            {
                files.Remove(path);
                Write(response, 200, "{}");
                return;
            }
            Match checkIn = Regex.Match(action, @"^/CheckIn\(comment='(?<comment>(?:[^']|'')*)',checkintype=(?<type>\d)\)$", RegexOptions.IgnoreCase);
            Match copy = Regex.Match(action, @"^/copyTo\('(?<target>(?:[^']|'')*)'\)$", RegexOptions.IgnoreCase);
            if (method != "POST")
            {
                Write(response, 405, "{}");
            }
            else if (checkIn.Success)
            {
                if (!stored.CheckedOut)
                {
                    Write(response, 400, "{\"error\":{\"message\":{\"value\":\"The file is not checked out.\"}}}");
                    return;
                }
                stored.CheckedOut = false;
                stored.CheckInComment = checkIn.Groups["comment"].Value.Replace("''", "'");
                // The checkintype is ignored, and every check-in adds one to Version. SharePoint
                // makes a minor, a major or an overwrite check-in depending on that type.
                stored.Version++;
                stored.Made.Add(new KeyValuePair<DateTime, string>(DateTime.UtcNow, CurrentUserTitle()));
                Write(response, 200, "{}");
            }
            else if (action.Equals("/CheckOut()", StringComparison.OrdinalIgnoreCase))
            {
                if (stored.CheckedOut)
                {
                    Write(response, 400, "{\"error\":{\"message\":{\"value\":\"The file is checked out.\"}}}");
                    return;
                }
                stored.CheckedOut = true;
                Write(response, 200, "{}");
            }
            else if (action.Equals("/UndoCheckOut()", StringComparison.OrdinalIgnoreCase))
            {
                if (!stored.CheckedOut)
                {
                    Write(response, 400, "{\"error\":{\"message\":{\"value\":\"The file is not checked out.\"}}}");
                    return;
                }
                stored.CheckedOut = false;
                Write(response, 200, "{}");
            }
            else if (copy.Success)
            {
                files[Normalize(copy.Groups["target"].Value.Replace("''", "'"))] = new StoredFile { Content = (byte[])stored.Content.Clone() };
                Write(response, 200, "{}");
            }
            else
            {
                Write(response, 404, "{}");
            }
        }

        /// <summary>
        /// The entity sets of the site beside the list items, as $metadata describes them: the
        /// set's name, its type (in the SP namespace) and the type's properties as "name:Edm type",
        /// the first the key.
        /// </summary>
        private static readonly string[][] EntitySets =
        {
            new[] { "Lists", "List", "Id:Edm.Guid", "Title:Edm.String", "EntityTypeName:Edm.String", "ListItemEntityTypeFullName:Edm.String", "ItemCount:Edm.Int32" },
            new[] { "Users1", "User", "Id:Edm.Int32", "LoginName:Edm.String", "Title:Edm.String", "Email:Edm.String" },
            new[] { "Groups1", "Group", "Id:Edm.Int32", "Title:Edm.String" },
            new[] { "RoleDefinitions", "RoleDefinition", "Id:Edm.Int32", "Name:Edm.String", "Description:Edm.String" },
            new[] { "Files", "File", "ServerRelativeUrl:Edm.String", "Name:Edm.String", "Length:Edm.Int64", "TimeLastModified:Edm.DateTime" },
        };

        /// <summary>
        /// The rows of the set an _api path reads: web/lists (or lists), web/SiteUsers,
        /// web/SiteGroups, a group's users (web/SiteGroups/GetById(id)/Users, the ids as
        /// web/SiteGroups gives them), web/RoleDefinitions, files, or a list item's
        /// AttachmentFiles; null for another path.
        /// </summary>
        private List<Dictionary<string, string>> SetRows(string api)
        {
            List<Dictionary<string, string>> rows = new List<Dictionary<string, string>>();
            Match attachmentFiles = Regex.Match(api, @"^/web/lists/GetByTitle\('(?<list>(?:[^']|'')*)'\)/items\((?<id>\d+)\)/AttachmentFiles$", RegexOptions.IgnoreCase);
            Match groupUsers = Regex.Match(api, @"^/web/SiteGroups/GetById\((?<id>\d+)\)/Users$", RegexOptions.IgnoreCase);
            if (api.Equals("/lists", StringComparison.OrdinalIgnoreCase) || api.Equals("/web/lists", StringComparison.OrdinalIgnoreCase))
            {
                foreach (string[] list in lists)
                {
                    List<Dictionary<string, string>> held;
                    rows.Add(Row("Id", list[3], "Title", list[0], "EntityTypeName", list[1], "ListItemEntityTypeFullName", "SP.Data." + list[1] + "ListItem", "ItemCount", (listItems.TryGetValue(list[0], out held) ? held.Count : 0).ToString()));
                }
            }
            else if (api.Equals("/web/SiteUsers", StringComparison.OrdinalIgnoreCase) || (groupUsers.Success && int.Parse(groupUsers.Groups["id"].Value) >= 1 && int.Parse(groupUsers.Groups["id"].Value) <= groups.Count))
            {
                // A group's id is its position in groups, counting from 1, and a user's id is its
                // position in users. These ids change whenever an entry is added ahead of them,
                // unlike SharePoint's ids, which stay fixed.
                List<string> members = groupUsers.Success ? new List<List<string>>(groups.Values)[int.Parse(groupUsers.Groups["id"].Value) - 1] : null;
                for (int i = 0; i < users.Count; i++)
                {
                    if (members == null || members.Contains(users[i][0]))
                    {
                        rows.Add(Row("Id", (i + 1).ToString(), "LoginName", users[i][0], "Title", users[i][1], "Email", users[i][2]));
                    }
                }
            }
            else if (api.Equals("/web/SiteGroups", StringComparison.OrdinalIgnoreCase))
            {
                foreach (string group in groups.Keys)
                {
                    rows.Add(Row("Id", (rows.Count + 1).ToString(), "Title", group));
                }
            }
            else if (api.Equals("/web/RoleDefinitions", StringComparison.OrdinalIgnoreCase))
            {
                foreach (string role in roles.Keys)
                {
                    string description;
                    rows.Add(Row("Id", (1073741825 + rows.Count).ToString(), "Name", role, "Description", roleDescriptions.TryGetValue(role, out description) ? description : ""));
                }
            }
            else if (api.Equals("/files", StringComparison.OrdinalIgnoreCase))
            {
                foreach (KeyValuePair<string, StoredFile> file in files)
                {
                    rows.Add(Row("ServerRelativeUrl", file.Key, "Name", file.Key.Substring(file.Key.LastIndexOf('/') + 1), "Length", file.Value.Content.Length.ToString(), "TimeLastModified", file.Value.Made[file.Value.Made.Count - 1].Key.ToString("yyyy-MM-ddTHH:mm:ssZ", System.Globalization.CultureInfo.InvariantCulture)));
                }
            }
            else if (attachmentFiles.Success)
            {
                string prefix = attachmentFiles.Groups["list"].Value.Replace("''", "'") + "|" + attachmentFiles.Groups["id"].Value + "|";
                foreach (string key in attachments.Keys)
                {
                    if (key.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                    {
                        string name = key.Substring(prefix.Length);
                        rows.Add(Row("FileName", name, "ServerRelativeUrl", "/Lists/" + prefix.Split('|')[0] + "/Attachments/" + attachmentFiles.Groups["id"].Value + "/" + name));
                    }
                }
            }
            else
            {
                return null;
            }
            return rows;
        }

        private static Dictionary<string, string> Row(params string[] values)
        {
            Dictionary<string, string> row = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i < values.Length; i += 2)
            {
                row[values[i]] = values[i + 1];
            }
            return row;
        }

        /// <summary>
        /// The rows of a set as an Atom feed, with the $filter, $orderby and $top of the request; a
        /// list's entry carries its id and edit link.
        /// </summary>
        private string SetFeed(string api, HttpListenerRequest request)
        {
            List<Dictionary<string, string>> selected = Select(SetRows(api), request);
            int top = request.QueryString["$top"] == null ? int.MaxValue : int.Parse(request.QueryString["$top"]);
            StringBuilder feed = new StringBuilder();
            feed.Append("<?xml version=\"1.0\" encoding=\"utf-8\"?><feed xmlns=\"http://www.w3.org/2005/Atom\" xmlns:d=\"http://schemas.microsoft.com/ado/2007/08/dataservices\" xmlns:m=\"http://schemas.microsoft.com/ado/2007/08/dataservices/metadata\">");
            for (int i = 0; i < Math.Min(selected.Count, top); i++)
            {
                feed.Append("<entry>");
                if (selected[i].ContainsKey("ListItemEntityTypeFullName"))
                {
                    feed.Append("<id>" + Url + "/_api/Web/Lists(guid'" + selected[i]["Id"] + "')</id><link rel=\"edit\" href=\"Web/Lists(guid'" + selected[i]["Id"] + "')\" />");
                }
                AppendProperties(feed, selected[i]);
                feed.Append("</entry>");
            }
            feed.Append("</feed>");
            return feed.ToString();
        }

        /// <summary>The service metadata: one entity type a list (ID, Title, Modified and the
        /// list's own fields), and the types and entity sets of EntitySets.</summary>
        private string Metadata()
        {
            StringBuilder edmx = new StringBuilder();
            edmx.Append("<?xml version=\"1.0\" encoding=\"utf-8\"?><edmx:Edmx Version=\"1.0\" xmlns:edmx=\"http://schemas.microsoft.com/ado/2007/06/edmx\"><edmx:DataServices><Schema Namespace=\"SP.Data\" xmlns=\"http://schemas.microsoft.com/ado/2009/11/edm\">");
            foreach (string[] list in lists)
            {
                edmx.Append("<EntityType Name=\"" + list[1] + "ListItem\"><Key><PropertyRef Name=\"ID\" /></Key>");
                edmx.Append("<Property Name=\"ID\" Type=\"Edm.Int32\" Nullable=\"false\" /><Property Name=\"Title\" Type=\"Edm.String\" /><Property Name=\"Modified\" Type=\"Edm.DateTime\" />");
                foreach (string field in FieldsOf(list[0]))
                {
                    edmx.Append("<Property Name=\"" + System.Xml.XmlConvert.EncodeName(field) + "\" Type=\"Edm.String\" />");
                }
                edmx.Append("</EntityType>");
            }
            edmx.Append("</Schema><Schema Namespace=\"SP\" xmlns=\"http://schemas.microsoft.com/ado/2009/11/edm\">");
            foreach (string[] set in EntitySets)
            {
                edmx.Append("<EntityType Name=\"" + set[1] + "\"><Key><PropertyRef Name=\"" + set[2].Split(':')[0] + "\" /></Key>");
                for (int i = 2; i < set.Length; i++)
                {
                    edmx.Append("<Property Name=\"" + set[i].Split(':')[0] + "\" Type=\"" + set[i].Split(':')[1] + "\" />");
                }
                edmx.Append("</EntityType>");
            }
            edmx.Append("<EntityContainer Name=\"ApiData\" m:IsDefaultEntityContainer=\"true\" xmlns:m=\"http://schemas.microsoft.com/ado/2007/08/dataservices/metadata\">");
            foreach (string[] set in EntitySets)
            {
                edmx.Append("<EntitySet Name=\"" + set[0] + "\" EntityType=\"SP." + set[1] + "\" />");
            }
            edmx.Append("</EntityContainer></Schema></edmx:DataServices></edmx:Edmx>");
            return edmx.ToString();
        }

        private readonly Dictionary<string, List<Dictionary<string, string>>> listItems = new Dictionary<string, List<Dictionary<string, string>>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>The number of items a page of the item feed holds; more come through its next link.</summary>
        public int PageSize = 2;

        private int nextId = 1;

        /// <summary>Adds an item to a list: its field values by name; IDs are given in order.</summary>
        public int AddItem(string list, Dictionary<string, string> values)
        {
            lock (sync)
            {
                return AddItemLocked(list, values);
            }
        }

        private int AddItemLocked(string list, Dictionary<string, string> values)
        {
            if (!listItems.ContainsKey(list))
            {
                listItems[list] = new List<Dictionary<string, string>>();
            }
            Dictionary<string, string> item = new Dictionary<string, string>(values, StringComparer.OrdinalIgnoreCase);
            // One counter numbers the items of every list. SharePoint numbers each list's items
            // separately, starting from 1, so here the first item of a second list does not get ID
            // 1.
            int id = nextId++;
            item["ID"] = id.ToString();
            listItems[list].Add(item);
            return id;
        }

        /// <summary>The items of a list, as their field values.</summary>
        public List<Dictionary<string, string>> Items(string list)
        {
            lock (sync)
            {
                List<Dictionary<string, string>> all;
                return listItems.TryGetValue(list, out all) ? all.ConvertAll(i => new Dictionary<string, string>(i, StringComparer.OrdinalIgnoreCase)) : new List<Dictionary<string, string>>();
            }
        }

        /// <summary>The field values of a JSON item body, whose __metadata type must be the list's item type.</summary>
        private Dictionary<string, string> ItemValues(string guid, string body)
        {
            string[] list = lists.Find(l => l[3] == guid);
            Dictionary<string, object> json = (Dictionary<string, object>)new JavaScriptSerializer().DeserializeObject(body);
            Dictionary<string, object> metadata = json.ContainsKey("__metadata") ? json["__metadata"] as Dictionary<string, object> : null;
            if (list == null || metadata == null || !("SP.Data." + list[1] + "ListItem").Equals(metadata["type"]))
            {
                throw new InvalidOperationException("The type of the item does not match the list.");
            }
            Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (KeyValuePair<string, object> field in json)
            {
                if (field.Key != "__metadata")
                {
                    values[field.Key] = field.Value == null ? null : Convert.ToString(field.Value, System.Globalization.CultureInfo.InvariantCulture);
                }
            }
            return values;
        }

        /// <summary>
        /// The items of a list as an Atom feed, with the $filter (eq, ne, gt, ge, lt, le, and, or,
        /// startswith, substringof, null), $orderby, $top and $skip of the request; a page holds
        /// PageSize items and links to the next.
        /// </summary>
        private string ItemFeed(string guid, HttpListenerRequest request)
        {
            string[] list = lists.Find(l => l[3] == guid);
            if (list == null)
            {
                throw new InvalidOperationException("List does not exist.");
            }
            List<Dictionary<string, string>> all;
            if (!listItems.TryGetValue(list[0], out all))
            {
                all = new List<Dictionary<string, string>>();
            }
            List<Dictionary<string, string>> selected = Select(all, request);
            int top = request.QueryString["$top"] == null ? int.MaxValue : int.Parse(request.QueryString["$top"]);
            int skip = request.QueryString["$skip"] == null ? 0 : int.Parse(request.QueryString["$skip"]);
            int end = Math.Min(Math.Min(selected.Count, top), skip + PageSize);
            StringBuilder feed = new StringBuilder();
            feed.Append("<?xml version=\"1.0\" encoding=\"utf-8\"?><feed xmlns=\"http://www.w3.org/2005/Atom\" xmlns:d=\"http://schemas.microsoft.com/ado/2007/08/dataservices\" xmlns:m=\"http://schemas.microsoft.com/ado/2007/08/dataservices/metadata\">");
            for (int i = skip; i < end; i++)
            {
                feed.Append("<entry>");
                AppendProperties(feed, selected[i]);
                feed.Append("</entry>");
            }
            if (end < Math.Min(selected.Count, top))
            {
                string next = Url + "/_api/Web/Lists(guid'" + guid + "')/Items?$skip=" + end;
                foreach (string key in new[] { "$filter", "$orderby", "$top" })
                {
                    if (request.QueryString[key] != null)
                    {
                        next += "&" + key + "=" + Uri.EscapeDataString(request.QueryString[key]);
                    }
                }
                feed.Append("<link rel=\"next\" href=\"" + System.Security.SecurityElement.Escape(next) + "\" />");
            }
            feed.Append("</feed>");
            return feed.ToString();
        }

        /// <summary>The rows the request asks for: those its $filter meets, in its $orderby order.</summary>
        private static List<Dictionary<string, string>> Select(List<Dictionary<string, string>> all, HttpListenerRequest request)
        {
            string filter = request.QueryString["$filter"];
            List<Dictionary<string, string>> selected = all.FindAll(item => filter == null || new FilterReader(filter).Matches(item));
            string orderBy = request.QueryString["$orderby"];
            if (orderBy != null)
            {
                // Only the first field of $orderby is read, and $select is not read at all, so
                // every field of a row is always returned. SharePoint sorts by each field in a
                // comma-separated $orderby and returns only the fields named in $select.
                string[] parts = orderBy.Split(' ');
                bool descending = parts.Length > 1 && parts[1] == "desc";
                selected.Sort((a, b) => (descending ? -1 : 1) * Compare(Get(a, parts[0]), Get(b, parts[0])));
            }
            return selected;
        }

        /// <summary>Appends an entry's updated time (the time of the answer, as SharePoint gives it) and its content: the row's values as its properties.</summary>
        private static void AppendProperties(StringBuilder feed, Dictionary<string, string> row)
        {
            feed.Append("<updated>" + DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ", System.Globalization.CultureInfo.InvariantCulture) + "</updated>");
            feed.Append("<content type=\"application/xml\"><m:properties>");
            foreach (KeyValuePair<string, string> field in row)
            {
                string name = System.Xml.XmlConvert.EncodeName(field.Key);
                feed.Append(field.Value == null ? "<d:" + name + " m:null=\"true\" />" : "<d:" + name + ">" + System.Security.SecurityElement.Escape(field.Value) + "</d:" + name + ">");
            }
            feed.Append("</m:properties></content>");
        }

        private static string Get(Dictionary<string, string> item, string field)
        {
            string value;
            return item.TryGetValue(field, out value) ? value : null;
        }

        private static int Compare(string a, string b)
        {
            double x, y;
            if (a != null && b != null && double.TryParse(a, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out x) && double.TryParse(b, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out y))
            {
                return x.CompareTo(y);
            }
            return string.Compare(a, b, StringComparison.Ordinal);
        }

        /// <summary>Reads an OData $filter and tells whether an item meets it.</summary>
        private sealed class FilterReader
        {
            private readonly List<string> tokens = new List<string>();
            private int position;
            private Dictionary<string, string> item;

            public FilterReader(string filter)
            {
                foreach (Match token in Regex.Matches(filter, @"'(?:[^']|'')*'|datetime'[^']*'|\(|\)|,|[^\s(),]+"))
                {
                    tokens.Add(token.Value);
                }
            }

            public bool Matches(Dictionary<string, string> value)
            {
                item = value;
                position = 0;
                return Or();
            }

            private string Peek() { return position < tokens.Count ? tokens[position] : null; }
            private string Take() { return tokens[position++]; }

            private bool Or()
            {
                bool result = And();
                while (Peek() == "or") { Take(); bool right = And(); result = result || right; }
                return result;
            }

            private bool And()
            {
                bool result = Term();
                while (Peek() == "and") { Take(); bool right = Term(); result = result && right; }
                return result;
            }

            private bool Term()
            {
                string token = Take();
                if (token == "(")
                {
                    bool inner = Or();
                    Take();
                    return inner;
                }
                if (token == "startswith" || token == "substringof")
                {
                    Take();
                    string first = Take();
                    Take();
                    string second = Take();
                    Take();
                    if (token == "startswith")
                    {
                        string text = Get(item, first);
                        return text != null && text.StartsWith(Literal(second), StringComparison.Ordinal);
                    }
                    string whole = Get(item, second);
                    return whole != null && whole.Contains(Literal(first));
                }
                string op = Take();
                string literal = Take();
                string actual = Get(item, token);
                if (literal == "null")
                {
                    return op == "eq" ? actual == null : actual != null;
                }
                if (actual == null)
                {
                    return false;
                }
                int compared = Compare(actual, Literal(literal));
                switch (op)
                {
                    case "eq": return compared == 0;
                    case "ne": return compared != 0;
                    case "gt": return compared > 0;
                    case "ge": return compared >= 0;
                    case "lt": return compared < 0;
                    case "le": return compared <= 0;
                }
                throw new InvalidOperationException("Unknown operator " + op);
            }

            private static string Literal(string token)
            {
                if (token.StartsWith("datetime'"))
                {
                    return token.Substring(9, token.Length - 10);
                }
                return token.StartsWith("'") ? token.Substring(1, token.Length - 2).Replace("''", "'") : token;
            }
        }

        private readonly Dictionary<string, List<string>> fields = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Adds a text field to a list.</summary>
        public void AddField(string list, string field)
        {
            lock (sync)
            {
                if (!fields.ContainsKey(list))
                {
                    fields[list] = new List<string>();
                }
                fields[list].Add(field);
            }
        }

        private List<string> FieldsOf(string list)
        {
            List<string> names;
            return fields.TryGetValue(list, out names) ? names : new List<string>();
        }

        private static void WriteXml(HttpListenerResponse response, string xml)
        {
            byte[] data = Encoding.UTF8.GetBytes(xml);
            response.StatusCode = 200;
            response.ContentType = "application/atom+xml;type=feed;charset=utf-8";
            response.ContentLength64 = data.Length;
            response.OutputStream.Write(data, 0, data.Length);
            response.OutputStream.Close();
        }

        private static void Write(HttpListenerResponse response, int status, string json)
        {
            byte[] data = Encoding.UTF8.GetBytes(json);
            response.StatusCode = status;
            response.ContentType = "application/json;odata=verbose";
            response.ContentLength64 = data.Length;
            response.OutputStream.Write(data, 0, data.Length);
            response.OutputStream.Close();
        }

        public void Dispose()
        {
            listener.Stop();
            listener.Close();
        }
    }
}
