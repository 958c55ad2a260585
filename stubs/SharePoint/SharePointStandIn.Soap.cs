// Stand-in for a SharePoint site's SOAP web services (<site>/_vti_bin/<Service>.asmx), the other half
// of SharePointStandIn (used by the tests of 012_SharePointDataProvider and of 010's SharePoint list
// operations). It replaces the services the parts' SOAP operations post to, on the lists, items, files
// and attachments the REST half keeps:
//  Lists: GetListCollection, GetList (ID, Title, Modified and the list's own fields), GetListItems (the
//   CAML Where of the query: Eq, Neq, Gt, Geq, Lt, Leq, Contains, BeginsWith, IsNull, IsNotNull, In,
//   And, Or; OrderBy; rowLimit and ListItemCollectionPositionNext paging), UpdateListItems (New,
//   Update, Delete; in a document library each file is an item with FileRef and FileLeafRef, and
//   deleting it deletes the file), AddList, DeleteList, UpdateList (list properties; new, updated and deleted fields),
//   GetAttachmentCollection, AddAttachment, DeleteAttachment, CheckInFile, CheckOutFile, UndoCheckOut.
//  Copy: CopyIntoItems (upload), CopyIntoItemsLocal (copy), GetItem (download). Versions: GetVersions.
//  UserGroup: users, groups and roles of the site (Get*Collection*, AddGroup, RemoveGroup,
//   AddUserToGroup, RemoveUserFromGroup, AddRole, UpdateRoleDefInfo, RemoveRole, AddUserToRole, RemoveUserFromRole).
//  Views: GetViewCollection, AddView (its fields, query and row limit, which GetListItems applies when
//   its viewName names the view and its own query, viewFields or rowLimit is empty), DeleteView. Webs: GetWebCollection (the sub sites).
//  Permissions: GetPermissionCollection (the members of the site's roles, on a list).
//  And, for the role-assignment reads of _api (SharePointStandIn.cs calls RoleAssignmentsJson): a
//   list's roleassignments, an assignment's Member and RoleDefinitionBindings.
//  TaxonomyClientService: GetChildTermsInTermSet (the terms of a managed-metadata field's term set).
// A method it does not hold answers a SOAP fault.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Security;
using System.Text;
using System.Xml;

namespace Stubs.SharePoint
{
    public sealed partial class SharePointStandIn
    {
        private readonly Dictionary<string, string> templates = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly List<string[]> users = new List<string[]>();
        private readonly Dictionary<string, List<string>> groups = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, List<string>> roles = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, string> roleMasks = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, List<string[]>> views = new Dictionary<string, List<string[]>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Adds a document library (server template 101) under the title.</summary>
        public void AddLibrary(string title)
        {
            AddList(title, title.Replace(" ", "_x0020_"), 0);
            lock (sync)
            {
                templates[title] = "101";
            }
        }

        private readonly Dictionary<string, string> listProperties = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>A property of a list that UpdateList set (Description, EnableVersioning...); null when none was set.</summary>
        public string ListProperty(string list, string name)
        {
            lock (sync)
            {
                string value;
                return listProperties.TryGetValue(list + "|" + name, out value) ? value : null;
            }
        }

        /// <summary>Adds an attachment to a list item.</summary>
        public void AddAttachment(string list, string itemId, string fileName, string content)
        {
            lock (sync)
            {
                attachments[list + "|" + itemId + "|" + fileName] = Encoding.UTF8.GetBytes(content);
            }
        }

        private readonly Dictionary<string, string[]> termFields = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, List<string[]>> termSets = new Dictionary<string, List<string[]>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Adds a managed-metadata field to a list, bound to a term set of a term store, and the
        /// terms of that set (their labels; ids are made here).
        /// </summary>
        public void AddTermField(string list, string field, string termStoreId, string termSetId, params string[] labels)
        {
            lock (sync)
            {
                termFields[list + "|" + field] = new[] { termStoreId, termSetId };
                List<string[]> terms = new List<string[]>();
                foreach (string label in labels)
                {
                    terms.Add(new[] { Guid.NewGuid().ToString(), label });
                }
                termSets[termSetId] = terms;
            }
            AddField(list, field);
        }

        private readonly List<string> subSites = new List<string>();

        /// <summary>Adds a sub site under the site.</summary>
        public void AddSubSite(string name)
        {
            lock (sync)
            {
                subSites.Add(name);
            }
        }

        /// <summary>Adds a user of the site: its login name, name and e-mail.</summary>
        public void AddUser(string loginName, string name, string email)
        {
            lock (sync)
            {
                users.Add(new[] { loginName, name, email });
            }
        }

        /// <summary>Adds a group of the site, with the members of the login names given (none when none is given).</summary>
        public void AddGroup(string name, params string[] memberLogins)
        {
            lock (sync)
            {
                groups[name] = new List<string>(memberLogins);
            }
        }

        /// <summary>Adds a role of the site: its name and description.</summary>
        public void AddRole(string name, string description)
        {
            lock (sync)
            {
                roles[name] = new List<string>();
                roleDescriptions[name] = description;
            }
        }

        /// <summary>The login names of a group's members, or null when there is no such group.</summary>
        public List<string> GroupMembers(string group)
        {
            lock (sync)
            {
                List<string> members;
                return groups.TryGetValue(group, out members) ? new List<string>(members) : null;
            }
        }

        private readonly List<string> soapBodies = new List<string>();

        /// <summary>The SOAP requests answered, their envelopes as sent.</summary>
        public List<string> SoapBodies
        {
            get { lock (sync) { return new List<string>(soapBodies); } }
        }

        private const string SoapNs = "http://schemas.microsoft.com/sharepoint/soap/";

        private void AnswerSoap(HttpListenerResponse response, string service, string body)
        {
            soapBodies.Add(body);
            XmlDocument request = new XmlDocument();
            request.LoadXml(body);
            XmlNode bodyNode = request.SelectSingleNode("//*[local-name()='Body']");
            XmlElement call = bodyNode == null ? null : bodyNode.FirstChild as XmlElement;
            if (call == null)
            {
                Fault(response, "No method.");
                return;
            }
            service = service.Replace(".asmx", "");
            string method = call.LocalName;
            Func<string, string> arg = name =>
            {
                XmlNode node = call.SelectSingleNode("*[local-name()='" + name + "']");
                return node == null ? null : node.InnerText;
            };
            Func<string, XmlNode> xmlArg = name => call.SelectSingleNode("*[local-name()='" + name + "']");
            string result;
            try
            {
                result = Soap(service, method, arg, xmlArg);
            }
            catch (InvalidOperationException ex)
            {
                Fault(response, ex.Message);
                return;
            }
            if (result == null)
            {
                Fault(response, "The method " + service + "." + method + " is not served.");
                return;
            }
            string ns = service == "UserGroup" ? SoapNs + "directory/" : SoapNs;
            WriteSoap(response, 200, "<" + method + "Response xmlns=\"" + ns + "\">" + result + "</" + method + "Response>");
        }

        private string Soap(string service, string method, Func<string, string> arg, Func<string, XmlNode> xmlArg)
        {
            string key = service + "." + method;
            switch (key)
            {
                case "Lists.GetListCollection":
                    {
                        StringBuilder result = new StringBuilder("<GetListCollectionResult><Lists>");
                        foreach (string[] list in lists)
                        {
                            List<Dictionary<string, string>> stored;
                            string count = listItems.TryGetValue(list[0], out stored) ? stored.Count.ToString() : list[2];
                            result.Append("<List ID=\"{" + list[3] + "}\" Title=\"" + Esc(list[0]) + "\" ItemCount=\"" + count + "\" ServerTemplate=\"" + Template(list[0]) + "\" DefaultViewUrl=\"" + Esc(new Uri(Url).AbsolutePath + (Template(list[0]) == "101" ? "/" + list[0] + "/Forms/AllItems.aspx" : "/Lists/" + list[0] + "/AllItems.aspx")) + "\" />");
                        }
                        return result.Append("</Lists></GetListCollectionResult>").ToString();
                    }
                case "Lists.GetList":
                    {
                        string[] list = FindList(arg("listName"));
                        StringBuilder result = new StringBuilder("<GetListResult><List ID=\"{" + list[3] + "}\" Title=\"" + Esc(list[0]) + "\"><Fields>");
                        result.Append("<Field Name=\"ID\" DisplayName=\"ID\" Type=\"Counter\" ReadOnly=\"TRUE\" FromBaseType=\"TRUE\" />");
                        result.Append("<Field Name=\"Title\" DisplayName=\"Title\" Type=\"Text\" FromBaseType=\"TRUE\" />");
                        result.Append("<Field Name=\"Modified\" DisplayName=\"Modified\" Type=\"DateTime\" ReadOnly=\"TRUE\" FromBaseType=\"TRUE\" />");
                        foreach (string field in FieldsOf(list[0]))
                        {
                            string[] termField;
                            if (termFields.TryGetValue(list[0] + "|" + field, out termField))
                            {
                                result.Append("<Field Name=\"" + Esc(XmlConvert.EncodeName(field)) + "\" DisplayName=\"" + Esc(field) + "\" Type=\"TaxonomyFieldType\"><Customization><ArrayOfProperty>");
                                result.Append("<Property><Name>SspId</Name><Value>" + termField[0] + "</Value></Property><Property><Name>TermSetId</Name><Value>" + termField[1] + "</Value></Property><Property><Name>AnchorId</Name><Value>00000000-0000-0000-0000-000000000000</Value></Property>");
                                result.Append("</ArrayOfProperty></Customization></Field>");
                                continue;
                            }
                            // Every other field is reported as Text, whatever it holds, where
                            // SharePoint gives each field its own type.
                            result.Append("<Field Name=\"" + Esc(XmlConvert.EncodeName(field)) + "\" DisplayName=\"" + Esc(field) + "\" Type=\"Text\" />");
                        }
                        return result.Append("</Fields></List></GetListResult>").ToString();
                    }
                case "Lists.GetListItems":
                    return ListItemsSoap(FindList(arg("listName")), arg("viewName"), xmlArg("query"), xmlArg("viewFields"), arg("rowLimit"), xmlArg("queryOptions"));
                case "Lists.UpdateListItems":
                    return UpdateItemsSoap(FindList(arg("listName")), xmlArg("updates"));
                case "Lists.AddList":
                    {
                        string title = arg("listName");
                        AddItemList(title, arg("templateID"));
                        return "<AddListResult><List Title=\"" + Esc(title) + "\" ID=\"{" + FindList(title)[3] + "}\" /></AddListResult>";
                    }
                case "Lists.DeleteList":
                    {
                        string[] list = FindList(arg("listName"));
                        lists.Remove(list);
                        listItems.Remove(list[0]);
                        return "<DeleteListResult />";
                    }
                case "Lists.UpdateList":
                    {
                        string[] list = FindList(arg("listName"));
                        if (!fields.ContainsKey(list[0]))
                        {
                            fields[list[0]] = new List<string>();
                        }
                        foreach (XmlNode field in SelectFields(xmlArg("newFields")))
                        {
                            fields[list[0]].Add(field.Attributes["DisplayName"] != null ? field.Attributes["DisplayName"].Value : field.Attributes["Name"].Value);
                        }
                        XmlNode properties = xmlArg("listProperties");
                        XmlNode listNode = properties == null ? null : properties.SelectSingleNode("*[local-name()='List']");
                        if (listNode != null)
                        {
                            foreach (XmlAttribute property in listNode.Attributes)
                            {
                                listProperties[list[0] + "|" + property.Name] = property.Value;
                            }
                        }
                        // The updateFields argument is not read here, so a field update changes
                        // nothing, unlike SharePoint.
                        foreach (XmlNode field in SelectFields(xmlArg("deleteFields")))
                        {
                            string name = field.Attributes["Name"].Value;
                            fields[list[0]].RemoveAll(f => XmlConvert.EncodeName(f) == name || f == name);
                        }
                        // Results is always empty here, where SharePoint's UpdateList answers with
                        // the list's properties and the fields it changed.
                        return "<UpdateListResult><Results /></UpdateListResult>";
                    }
                case "Lists.GetAttachmentCollection":
                    {
                        string prefix = FindList(arg("listName"))[0] + "|" + arg("listItemID") + "|";
                        StringBuilder result = new StringBuilder("<GetAttachmentCollectionResult><Attachments>");
                        foreach (string name in attachments.Keys)
                        {
                            if (name.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                            {
                                result.Append("<Attachment>" + Esc(Url + "/Lists/" + prefix.Split('|')[0] + "/Attachments/" + arg("listItemID") + "/" + name.Substring(prefix.Length)) + "</Attachment>");
                            }
                        }
                        return result.Append("</Attachments></GetAttachmentCollectionResult>").ToString();
                    }
                case "Lists.AddAttachment":
                    {
                        string[] list = FindList(arg("listName"));
                        string itemId = arg("listItemID");
                        List<Dictionary<string, string>> all;
                        if (!listItems.TryGetValue(list[0], out all) || all.Find(i => i["ID"] == itemId) == null)
                        {
                            throw new InvalidOperationException("Item does not exist. It may have been deleted by another user.");
                        }
                        attachments[list[0] + "|" + itemId + "|" + arg("fileName")] = Convert.FromBase64String(arg("attachment") ?? "");
                        return "<AddAttachmentResult>" + Esc("Lists/" + list[0] + "/Attachments/" + itemId + "/" + arg("fileName")) + "</AddAttachmentResult>";
                    }
                case "Lists.DeleteAttachment":
                    {
                        string url = arg("url");
                        string name = url.Substring(url.LastIndexOf('/') + 1);
                        if (!attachments.Remove(FindList(arg("listName"))[0] + "|" + arg("listItemID") + "|" + Uri.UnescapeDataString(name)))
                        {
                            throw new InvalidOperationException("The attachment does not exist.");
                        }
                        return "<DeleteAttachmentResult />";
                    }
                case "Lists.CheckOutFile":
                case "Lists.CheckInFile":
                case "Lists.UndoCheckOut":
                    {
                        StoredFile stored = FindFile(arg("pageUrl"));
                        bool done = method == "CheckOutFile" ? !stored.CheckedOut : stored.CheckedOut;
                        if (done)
                        {
                            stored.CheckedOut = method == "CheckOutFile";
                            if (method == "CheckInFile")
                            {
                                stored.CheckInComment = arg("comment");
                                // The checkinType argument is not read, so each check-in adds one
                                // whole version, where SharePoint can also make a minor version or
                                // overwrite the current one.
                                stored.Version++;
                                stored.Made.Add(new KeyValuePair<DateTime, string>(DateTime.UtcNow, CurrentUserTitle()));
                            }
                        }
                        return "<" + method + "Result>" + (done ? "true" : "false") + "</" + method + "Result>";
                    }
                case "Copy.CopyIntoItems":
                    {
                        // The Fields argument is not read, so the new file gets no field values,
                        // unlike SharePoint, which sets them on the new item.
                        byte[] content = Convert.FromBase64String(arg("Stream") ?? "");
                        StringBuilder result = new StringBuilder("<CopyIntoItemsResult>0</CopyIntoItemsResult><Results>");
                        foreach (XmlNode destination in xmlArg("DestinationUrls").SelectNodes("*"))
                        {
                            files[Normalize(new Uri(destination.InnerText).AbsolutePath)] = new StoredFile { Content = content };
                            result.Append("<CopyResult ErrorCode=\"Success\" DestinationUrl=\"" + Esc(destination.InnerText) + "\" />");
                        }
                        return result.Append("</Results>").ToString();
                    }
                case "Copy.CopyIntoItemsLocal":
                    {
                        StoredFile source = FindFile(arg("SourceUrl"));
                        StringBuilder result = new StringBuilder("<CopyIntoItemsLocalResult>0</CopyIntoItemsLocalResult><Results>");
                        foreach (XmlNode destination in xmlArg("DestinationUrls").SelectNodes("*"))
                        {
                            files[Normalize(new Uri(destination.InnerText).AbsolutePath)] = new StoredFile { Content = (byte[])source.Content.Clone() };
                            result.Append("<CopyResult ErrorCode=\"Success\" DestinationUrl=\"" + Esc(destination.InnerText) + "\" />");
                        }
                        return result.Append("</Results>").ToString();
                    }
                case "Copy.GetItem":
                    {
                        StoredFile stored = FindFile(arg("Url"));
                        // Fields is always empty here, where SharePoint's GetItem returns the
                        // item's field values with the stream.
                        return "<GetItemResult>0</GetItemResult><Fields /><Stream>" + Convert.ToBase64String(stored.Content) + "</Stream>";
                    }
                case "Versions.GetVersions":
                    {
                        string path = Path(arg("fileName"));
                        StoredFile stored = FindFile(arg("fileName"));
                        StringBuilder result = new StringBuilder("<GetVersionsResult><results>");
                        for (int version = stored.Version; version >= 1; version--)
                        {
                            result.Append("<result version=\"" + (version == stored.Version ? "@" : "") + version + ".0\" url=\"" + Esc(new Uri(new Uri(Url), Normalize(path)).ToString()) + "\" created=\"" + stored.Made[version - 1].Key.ToString("yyyy-MM-ddTHH:mm:ssZ", System.Globalization.CultureInfo.InvariantCulture) + "\" createdBy=\"" + Esc(stored.Made[version - 1].Value) + "\" size=\"" + stored.Content.Length + "\" comments=\"" + Esc(version == stored.Version ? stored.CheckInComment ?? "" : "") + "\" />");
                        }
                        return result.Append("</results></GetVersionsResult>").ToString();
                    }
                case "UserGroup.GetUserCollectionFromSite":
                    return "<GetUserCollectionFromSiteResult><GetUserCollectionFromSite><Users>" + UsersXml(users.ConvertAll(u => u[0])) + "</Users></GetUserCollectionFromSite></GetUserCollectionFromSiteResult>";
                case "UserGroup.GetUserCollectionFromGroup":
                    return "<GetUserCollectionFromGroupResult><GetUserCollectionFromGroup><Users>" + UsersXml(Members(groups, arg("groupName"))) + "</Users></GetUserCollectionFromGroup></GetUserCollectionFromGroupResult>";
                case "UserGroup.GetUserCollectionFromRole":
                    return "<GetUserCollectionFromRoleResult><GetUserCollectionFromRole><Users>" + UsersXml(Members(roles, arg("roleName"))) + "</Users></GetUserCollectionFromRole></GetUserCollectionFromRoleResult>";
                case "UserGroup.GetGroupCollectionFromSite":
                case "UserGroup.GetGroupCollectionFromUser":
                    {
                        StringBuilder result = new StringBuilder("<" + method + "Result><" + method + "><Groups>");
                        // Group IDs are positions in the dictionary's order, so removing a group
                        // can change the IDs of others, where SharePoint keeps a group's ID.
                        int id = 1;
                        foreach (KeyValuePair<string, List<string>> group in groups)
                        {
                            if (method == "GetGroupCollectionFromSite" || group.Value.Contains(arg("userLoginName")))
                            {
                                result.Append("<Group ID=\"" + id + "\" Name=\"" + Esc(group.Key) + "\" />");
                            }
                            id++;
                        }
                        return result.Append("</Groups></" + method + "></" + method + "Result>").ToString();
                    }
                case "UserGroup.GetRoleCollectionFromWeb":
                    {
                        StringBuilder result = new StringBuilder("<GetRoleCollectionFromWebResult><GetRoleCollectionFromWeb><Roles>");
                        int id = 1073741825;
                        foreach (string role in roles.Keys)
                        {
                            result.Append("<Role ID=\"" + id++ + "\" Name=\"" + Esc(role) + "\" />");
                        }
                        return result.Append("</Roles></GetRoleCollectionFromWeb></GetRoleCollectionFromWebResult>").ToString();
                    }
                case "UserGroup.AddGroup":
                    if (groups.ContainsKey(arg("groupName")))
                    {
                        throw new InvalidOperationException("The specified name is already in use.");
                    }
                    groups[arg("groupName")] = new List<string>();
                    return "";
                case "UserGroup.RemoveGroup":
                    if (!groups.Remove(arg("groupName")))
                    {
                        throw new InvalidOperationException("Group cannot be found.");
                    }
                    return "";
                case "UserGroup.AddRole":
                    roles[arg("roleName")] = new List<string>();
                    roleMasks[arg("roleName")] = string.IsNullOrEmpty(arg("permissionMask")) ? "0" : arg("permissionMask");
                    return "";
                case "UserGroup.UpdateRoleDefInfo":
                    {
                        List<string> members;
                        string old = arg("oldRoleName");
                        if (!roles.TryGetValue(old, out members))
                        {
                            throw new InvalidOperationException("Role cannot be found.");
                        }
                        string name = string.IsNullOrEmpty(arg("roleName")) ? old : arg("roleName");
                        string mask = string.IsNullOrEmpty(arg("permissionMask")) ? RoleMask(old) : arg("permissionMask");
                        roles.Remove(old);
                        roleMasks.Remove(old);
                        roles[name] = members;
                        roleMasks[name] = mask;
                        roleDescriptions[name] = arg("description") ?? "";
                        return "";
                    }
                case "UserGroup.RemoveRole":
                    if (!roles.Remove(arg("roleName")))
                    {
                        throw new InvalidOperationException("Role cannot be found.");
                    }
                    return "";
                case "UserGroup.AddUserToGroup":
                case "UserGroup.AddUserToRole":
                    {
                        Dictionary<string, List<string>> set = method == "AddUserToGroup" ? groups : roles;
                        string name = arg(method == "AddUserToGroup" ? "groupName" : "roleName");
                        if (!set.ContainsKey(name))
                        {
                            throw new InvalidOperationException((method == "AddUserToGroup" ? "Group" : "Role") + " cannot be found.");
                        }
                        set[name].Add(arg("userLoginName"));
                        if (!users.Exists(u => u[0] == arg("userLoginName")))
                        {
                            users.Add(new[] { arg("userLoginName"), arg("userName"), arg("userEmail") });
                        }
                        return "";
                    }
                case "UserGroup.RemoveUserFromGroup":
                case "UserGroup.RemoveUserFromRole":
                    {
                        List<string> members = Members(method == "RemoveUserFromGroup" ? groups : roles, arg(method == "RemoveUserFromGroup" ? "groupName" : "roleName"));
                        members.Remove(arg("userLoginName"));
                        return "";
                    }
                case "TaxonomyClientService.GetChildTermsInTermSet":
                    {
                        List<string[]> terms;
                        if (!termSets.TryGetValue(arg("termSetId"), out terms) || !Array.Exists(new List<string[]>(termFields.Values).ToArray(), f => f[0] == arg("sspId") && f[1] == arg("termSetId")))
                        {
                            throw new InvalidOperationException("The term set does not exist.");
                        }
                        StringBuilder store = new StringBuilder("<TermStore>");
                        foreach (string[] term in terms)
                        {
                            store.Append("<T a9=\"" + term[0] + "\"><LS><TL a32=\"" + Esc(term[1]) + "\" a31=\"true\" /></LS></T>");
                        }
                        store.Append("</TermStore>");
                        return "<GetChildTermsInTermSetResult>" + Esc(store.ToString()) + "</GetChildTermsInTermSetResult>";
                    }
                case "Permissions.GetPermissionCollection":
                    {
                        FindList(arg("objectName"));
                        StringBuilder result = new StringBuilder("<GetPermissionCollectionResult><GetPermissionCollection><Permissions>");
                        foreach (KeyValuePair<string, List<string>> role in roles)
                        {
                            foreach (string login in role.Value)
                            {
                                result.Append("<Permission MemberID=\"" + (users.FindIndex(u => u[0] == login) + 1) + "\" Mask=\"" + RoleMask(role.Key) + "\" MemberIsUser=\"True\" MemberGlobal=\"False\" RoleName=\"" + Esc(role.Key) + "\" UserLogin=\"" + Esc(login) + "\" />");
                            }
                        }
                        return result.Append("</Permissions></GetPermissionCollection></GetPermissionCollectionResult>").ToString();
                    }
                case "Webs.GetWebCollection":
                    {
                        StringBuilder result = new StringBuilder("<GetWebCollectionResult><Webs>");
                        foreach (string web in subSites)
                        {
                            result.Append("<Web Title=\"" + Esc(web) + "\" Url=\"" + Esc(Url + "/" + web) + "\" />");
                        }
                        return result.Append("</Webs></GetWebCollectionResult>").ToString();
                    }
                case "Views.GetViewCollection":
                    {
                        StringBuilder result = new StringBuilder("<GetViewCollectionResult><Views>");
                        foreach (string[] view in ViewsOf(FindList(arg("listName"))[0]))
                        {
                            result.Append("<View Name=\"" + view[0] + "\" DisplayName=\"" + Esc(view[1]) + "\" DefaultView=\"" + view[2] + "\" />");
                        }
                        return result.Append("</Views></GetViewCollectionResult>").ToString();
                    }
                case "Views.AddView":
                    {
                        string id = "{" + Guid.NewGuid().ToString().ToUpperInvariant() + "}";
                        XmlNode viewFields = xmlArg("viewFields"), viewQuery = xmlArg("query"), viewLimit = xmlArg("rowLimit");
                        // A view added as default leaves the list's other views marked as default
                        // too, where SharePoint keeps one default view per list.
                        ViewsOf(FindList(arg("listName"))[0]).Add(new[] { id, arg("viewName"), arg("makeViewDefault") == "true" ? "TRUE" : "FALSE",
                            string.Join(",", FieldRefs(viewFields)), viewQuery == null ? "" : viewQuery.InnerXml, viewLimit == null ? "" : viewLimit.InnerText.Trim(),
                            viewLimit != null && viewLimit.SelectSingleNode(".//@Paged") != null && viewLimit.SelectSingleNode(".//@Paged").Value.Equals("TRUE", StringComparison.OrdinalIgnoreCase) ? "TRUE" : "FALSE" });
                        return "<AddViewResult><View Name=\"" + id + "\" DisplayName=\"" + Esc(arg("viewName")) + "\" /></AddViewResult>";
                    }
                case "Views.DeleteView":
                    {
                        List<string[]> all = ViewsOf(FindList(arg("listName"))[0]);
                        if (all.RemoveAll(v => string.Equals(v[0], arg("viewName"), StringComparison.OrdinalIgnoreCase)) == 0)
                        {
                            throw new InvalidOperationException("The view does not exist.");
                        }
                        return "<DeleteViewResult />";
                    }
            }
            return null;
        }

        private readonly Dictionary<string, string> roleDescriptions = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>A role of the site as "description|permission mask"; null when the site has no such role.</summary>
        public string RoleInfo(string role)
        {
            lock (sync)
            {
                string description;
                roleDescriptions.TryGetValue(role, out description);
                return roles.ContainsKey(role) ? description + "|" + RoleMask(role) : null;
            }
        }

        private string RoleMask(string role)
        {
            string mask;
            return roleMasks.TryGetValue(role, out mask) ? mask : "0";
        }

        /// <summary>
        /// The _api reads of a list's role assignments (JSON, odata=verbose): the assignments of
        /// the list (one a member of a role), an assignment's member and its role bindings.
        /// </summary>
        private string RoleAssignmentsJson(string api)
        {
            System.Text.RegularExpressions.Match list = System.Text.RegularExpressions.Regex.Match(api, @"^/web/lists/GetByTitle\('(?<list>(?:[^']|'')*)'\)/roleassignments(?:\((?<n>\d+)\)/(?<part>Member|RoleDefinitionBindings))?$", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            if (!list.Success)
            {
                return null;
            }
            string title = list.Groups["list"].Value.Replace("''", "'");
            FindList(title);
            List<string[]> assignments = new List<string[]>();
            foreach (KeyValuePair<string, List<string>> role in roles)
            {
                foreach (string login in role.Value)
                {
                    assignments.Add(new[] { login, role.Key });
                }
            }
            string baseUrl = Url + "/_api/web/lists/GetByTitle('" + title.Replace("'", "''") + "')/roleassignments";
            if (!list.Groups["n"].Success)
            {
                List<string> entries = new List<string>();
                for (int i = 0; i < assignments.Count; i++)
                {
                    // One assignment is made for each member and role pair, where SharePoint gives
                    // one per principal with all of its role bindings.
                    entries.Add("{\"PrincipalId\":" + (users.FindIndex(u => u[0] == assignments[i][0]) + 1) + ",\"Member\":{\"__deferred\":{\"uri\":" + Json(baseUrl + "(" + i + ")/Member") + "}},\"RoleDefinitionBindings\":{\"__deferred\":{\"uri\":" + Json(baseUrl + "(" + i + ")/RoleDefinitionBindings") + "}}}");
                }
                return "{\"d\":{\"results\":[" + string.Join(",", entries) + "]}}";
            }
            string[] assignment = assignments[int.Parse(list.Groups["n"].Value)];
            if (list.Groups["part"].Value.Equals("Member", StringComparison.OrdinalIgnoreCase))
            {
                return "{\"d\":{\"__metadata\":{\"type\":\"SP.User\"},\"Id\":" + (users.FindIndex(u => u[0] == assignment[0]) + 1) + ",\"LoginName\":" + Json(assignment[0]) + "}}";
            }
            return "{\"d\":{\"results\":[{\"Name\":" + Json(assignment[1]) + ",\"BasePermissions\":{\"High\":\"0\",\"Low\":" + Json(RoleMask(assignment[1])) + "}}]}}";
        }

        private static string Json(string value)
        {
            return new System.Web.Script.Serialization.JavaScriptSerializer().Serialize(value);
        }

        private void AddItemList(string title, string template)
        {
            lists.Add(new[] { title, XmlConvert.EncodeName(title), "0", Guid.NewGuid().ToString() });
            templates[title] = template ?? "100";
        }

        private string Template(string list)
        {
            string template;
            return templates.TryGetValue(list, out template) ? template : "100";
        }

        private string[] FindList(string name)
        {
            string[] list = lists.Find(l => string.Equals(l[0], name, StringComparison.OrdinalIgnoreCase) || string.Equals("{" + l[3] + "}", name, StringComparison.OrdinalIgnoreCase) || string.Equals(l[3], name, StringComparison.OrdinalIgnoreCase));
            if (list == null)
            {
                throw new InvalidOperationException("List does not exist.");
            }
            return list;
        }

        private List<string[]> ViewsOf(string list)
        {
            if (!views.ContainsKey(list))
            {
                views[list] = new List<string[]> { new[] { "{" + Guid.NewGuid().ToString().ToUpperInvariant() + "}", "All Items", "TRUE", "", "", "", "TRUE" } };
            }
            return views[list];
        }

        private static List<string> Members(Dictionary<string, List<string>> set, string name)
        {
            List<string> members;
            if (name == null || !set.TryGetValue(name, out members))
            {
                throw new InvalidOperationException("The group or role cannot be found.");
            }
            return members;
        }

        private string UsersXml(List<string> logins)
        {
            StringBuilder result = new StringBuilder();
            int id = 1;
            foreach (string[] user in users)
            {
                if (logins.Contains(user[0]))
                {
                    result.Append("<User ID=\"" + id + "\" LoginName=\"" + Esc(user[0]) + "\" Name=\"" + Esc(user[1] ?? "") + "\" Email=\"" + Esc(user[2] ?? "") + "\" />");
                }
                id++;
            }
            return result.ToString();
        }

        private static IEnumerable<XmlNode> SelectFields(XmlNode node)
        {
            List<XmlNode> found = new List<XmlNode>();
            if (node != null)
            {
                foreach (XmlNode field in node.SelectNodes(".//*[local-name()='Field']"))
                {
                    found.Add(field);
                }
            }
            return found;
        }

        private string Path(string url)
        {
            return url.Contains("://") ? new Uri(url).AbsolutePath : url;
        }

        private StoredFile FindFile(string url)
        {
            StoredFile stored;
            if (url == null || !files.TryGetValue(Normalize(Path(url)), out stored))
            {
                throw new InvalidOperationException("File Not Found.");
            }
            return stored;
        }

        /// <summary>
        /// Adds a view to a list: its fields (comma separated; empty for all), its CAML query (the
        /// Where and OrderBy elements) and its row limit (0 for none; paged or not). Returns its id.
        /// </summary>
        public string AddView(string list, string name, string fields, string query, int rowLimit, bool paged)
        {
            lock (sync)
            {
                string id = "{" + Guid.NewGuid().ToString().ToUpperInvariant() + "}";
                ViewsOf(FindList(list)[0]).Add(new[] { id, name, "FALSE", fields, query, rowLimit > 0 ? rowLimit.ToString(CultureInfo.InvariantCulture) : "", paged ? "TRUE" : "FALSE" });
                return id;
            }
        }

        private static List<string> FieldRefs(XmlNode viewFields)
        {
            List<string> names = new List<string>();
            if (viewFields != null)
            {
                foreach (XmlNode field in viewFields.SelectNodes(".//*[local-name()='FieldRef']"))
                {
                    names.Add(FieldName(field.Attributes["Name"].Value));
                }
            }
            return names;
        }

        /// <summary>
        /// GetListItems: the items the CAML Where keeps, in the OrderBy order, rowLimit a page; the
        /// next page's marker is "Paged=TRUE&amp;p_ID=&lt;position&gt;". A named view (by id or display
        /// name) gives the query, the fields (with ID) and the row limit that the call leaves empty,
        /// as SharePoint does; a view whose row limit is not paged gives no next-page marker.
        /// </summary>
        private string ListItemsSoap(string[] list, string viewName, XmlNode query, XmlNode viewFields, string rowLimit, XmlNode queryOptions)
        {
            FileItems(list);
            List<Dictionary<string, string>> all;
            if (!listItems.TryGetValue(list[0], out all))
            {
                all = new List<Dictionary<string, string>>();
            }
            List<string> fieldNames = new List<string>();
            bool paged = true;
            if (!string.IsNullOrEmpty(viewName))
            {
                string[] view = ViewsOf(list[0]).Find(v => string.Equals(v[0], viewName, StringComparison.OrdinalIgnoreCase) || string.Equals(v[1], viewName, StringComparison.OrdinalIgnoreCase));
                if (view == null)
                {
                    throw new InvalidOperationException("The view does not exist.");
                }
                if ((query == null || query.SelectSingleNode(".//*[local-name()='Where' or local-name()='OrderBy']") == null) && view[4].Length > 0)
                {
                    XmlDocument viewQuery = new XmlDocument();
                    viewQuery.LoadXml("<Query>" + view[4] + "</Query>");
                    query = viewQuery.DocumentElement;
                }
                if (FieldRefs(viewFields).Count == 0 && view[3].Length > 0)
                {
                    fieldNames.AddRange(view[3].Split(','));
                    fieldNames.Add("ID");
                }
                if (string.IsNullOrEmpty(rowLimit) && view[5].Length > 0)
                {
                    rowLimit = view[5];
                    paged = view[6] == "TRUE";
                }
            }
            XmlNode where = query == null ? null : query.SelectSingleNode(".//*[local-name()='Where']");
            List<Dictionary<string, string>> selected = all.FindAll(item => where == null || where.FirstChild == null || Caml(where.FirstChild as XmlElement, item));
            XmlNode order = query == null ? null : query.SelectSingleNode(".//*[local-name()='OrderBy']/*[local-name()='FieldRef']");
            if (order != null)
            {
                string field = FieldName(order.Attributes["Name"].Value);
                bool descending = order.Attributes["Ascending"] != null && order.Attributes["Ascending"].Value.Equals("FALSE", StringComparison.OrdinalIgnoreCase);
                selected.Sort((a, b) => (descending ? -1 : 1) * Compare(Get(a, field), Get(b, field)));
            }
            int start = 0;
            XmlNode paging = queryOptions == null ? null : queryOptions.SelectSingleNode(".//*[local-name()='Paging']");
            if (paging != null && paging.Attributes["ListItemCollectionPositionNext"] != null)
            {
                string marker = paging.Attributes["ListItemCollectionPositionNext"].Value;
                start = int.Parse(marker.Substring(marker.IndexOf("p_ID=") + 5), CultureInfo.InvariantCulture);
            }
            int limit = string.IsNullOrEmpty(rowLimit) ? 100 : int.Parse(rowLimit, CultureInfo.InvariantCulture);
            int end = Math.Min(selected.Count, start + limit);
            StringBuilder result = new StringBuilder("<GetListItemsResult><listitems xmlns:s=\"uuid:BDC6E3F0-6DA3-11d1-A2A3-00AA00C14882\" xmlns:rs=\"urn:schemas-microsoft-com:rowset\" xmlns:z=\"#RowsetSchema\"><rs:data ItemCount=\"" + (end - start) + "\"");
            if (end < selected.Count && paged)
            {
                // The marker holds the row position after this page, where SharePoint puts the ID
                // of the page's last item.
                result.Append(" ListItemCollectionPositionNext=\"" + Esc("Paged=TRUE&p_ID=" + end) + "\"");
            }
            result.Append(">");
            for (int i = start; i < end; i++)
            {
                Dictionary<string, string> shown = selected[i];
                if (fieldNames.Count > 0)
                {
                    shown = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    foreach (KeyValuePair<string, string> field in selected[i])
                    {
                        if (fieldNames.Exists(n => string.Equals(n.Trim(), field.Key, StringComparison.OrdinalIgnoreCase)))
                        {
                            shown[field.Key] = field.Value;
                        }
                    }
                }
                result.Append(RowXml(shown));
            }
            return result.Append("</rs:data></listitems></GetListItemsResult>").ToString();
        }

        private static string RowXml(Dictionary<string, string> item)
        {
            StringBuilder row = new StringBuilder("<z:row");
            foreach (KeyValuePair<string, string> field in item)
            {
                if (field.Value != null)
                {
                    row.Append(" ows_" + XmlConvert.EncodeName(field.Key) + "=\"" + Esc(field.Value) + "\"");
                }
            }
            return row.Append(" />").ToString();
        }

        /// <summary>A field's name as stored: its internal name decoded (Due_x0020_Date is "Due Date").</summary>
        private static string FieldName(string internalName)
        {
            return XmlConvert.DecodeName(internalName);
        }

        private static bool Caml(XmlElement node, Dictionary<string, string> item)
        {
            if (node == null)
            {
                return true;
            }
            List<XmlElement> children = new List<XmlElement>();
            foreach (XmlNode child in node.ChildNodes)
            {
                if (child is XmlElement)
                {
                    children.Add((XmlElement)child);
                }
            }
            switch (node.LocalName)
            {
                case "And":
                    return Caml(children[0], item) && Caml(children[1], item);
                case "Or":
                    return Caml(children[0], item) || Caml(children[1], item);
            }
            XmlElement fieldRef = children.Find(c => c.LocalName == "FieldRef");
            string actual = Get(item, FieldName(fieldRef.GetAttribute("Name")));
            switch (node.LocalName)
            {
                case "IsNull":
                    return string.IsNullOrEmpty(actual);
                case "IsNotNull":
                    return !string.IsNullOrEmpty(actual);
                case "In":
                    foreach (XmlNode value in node.SelectNodes(".//*[local-name()='Value']"))
                    {
                        if (actual != null && Compare(actual, value.InnerText) == 0)
                        {
                            return true;
                        }
                    }
                    return false;
            }
            XmlElement literal = children.Find(c => c.LocalName == "Value");
            string expected = literal == null ? null : literal.InnerText;
            if (actual == null)
            {
                return node.LocalName == "Neq";
            }
            int compared = Compare(actual, expected);
            switch (node.LocalName)
            {
                case "Eq": return compared == 0;
                case "Neq": return compared != 0;
                case "Gt": return compared > 0;
                case "Geq": return compared >= 0;
                case "Lt": return compared < 0;
                case "Leq": return compared <= 0;
                case "Contains": return actual.Contains(expected);
                case "BeginsWith": return actual.StartsWith(expected, StringComparison.Ordinal);
            }
            throw new InvalidOperationException("Unknown CAML element " + node.LocalName + ".");
        }

        /// <summary>
        /// A document library's files are its items, as on a SharePoint site: a file under the
        /// library's folder has an item (ID, FileRef its server-relative URL, FileLeafRef its name),
        /// given when the library's items are next read or updated, and the item goes with the file.
        /// </summary>
        private void FileItems(string[] list)
        {
            if (Template(list[0]) != "101")
            {
                return;
            }
            List<Dictionary<string, string>> all;
            if (listItems.TryGetValue(list[0], out all))
            {
                all.RemoveAll(i => i.ContainsKey("FileRef") && !files.ContainsKey(i["FileRef"]));
            }
            string folder = Normalize(new Uri(Url).AbsolutePath + "/" + list[0]) + "/";
            foreach (string path in files.Keys)
            {
                if (path.StartsWith(folder, StringComparison.OrdinalIgnoreCase) && (all == null || !all.Exists(i => string.Equals(Get(i, "FileRef"), path, StringComparison.OrdinalIgnoreCase))))
                {
                    AddItemLocked(list[0], new Dictionary<string, string> { { "FileRef", path }, { "FileLeafRef", path.Substring(path.LastIndexOf('/') + 1) } });
                }
            }
        }

        /// <summary>UpdateListItems: each Method of the batch (New, Update, Delete) in turn; deleting a library's file item deletes the file.</summary>
        private string UpdateItemsSoap(string[] list, XmlNode updates)
        {
            FileItems(list);
            if (!listItems.ContainsKey(list[0]))
            {
                listItems[list[0]] = new List<Dictionary<string, string>>();
            }
            List<Dictionary<string, string>> all = listItems[list[0]];
            StringBuilder result = new StringBuilder("<UpdateListItemsResult><Results>");
            foreach (XmlNode method in updates.SelectNodes(".//*[local-name()='Method']"))
            {
                string command = method.Attributes["Cmd"].Value;
                Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                foreach (XmlNode field in method.SelectNodes("*[local-name()='Field']"))
                {
                    values[FieldName(field.Attributes["Name"].Value)] = field.InnerText;
                }
                string id;
                values.TryGetValue("ID", out id);
                Dictionary<string, string> stored = command == "New" ? null : all.Find(i => i["ID"] == id);
                string code = "0x00000000";
                string text = null;
                if (command == "New")
                {
                    values.Remove("ID");
                    values["Modified"] = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                    AddItemLocked(list[0], values);
                    stored = all[all.Count - 1];
                }
                else if (stored == null)
                {
                    code = "0x81020016";
                    text = "Item does not exist. It may have been deleted by another user.";
                }
                else if (command == "Update")
                {
                    // Modified is set only by New, so an Update leaves it unchanged, where
                    // SharePoint stamps the time of every change.
                    foreach (KeyValuePair<string, string> value in values)
                    {
                        stored[value.Key] = value.Value;
                    }
                }
                else if (command == "Delete")
                {
                    all.Remove(stored);
                    if (stored.ContainsKey("FileRef"))
                    {
                        files.Remove(stored["FileRef"]);
                    }
                }
                result.Append("<Result ID=\"" + method.Attributes["ID"].Value + "," + command + "\"><ErrorCode>" + code + "</ErrorCode>");
                if (text != null)
                {
                    result.Append("<ErrorText>" + Esc(text) + "</ErrorText>");
                }
                if (stored != null && command != "Delete")
                {
                    result.Append(RowXml(stored).Replace("<z:row", "<z:row xmlns:z=\"#RowsetSchema\""));
                }
                result.Append("</Result>");
            }
            return result.Append("</Results></UpdateListItemsResult>").ToString();
        }

        private static string Esc(string value)
        {
            return SecurityElement.Escape(value ?? "");
        }

        private static void Fault(HttpListenerResponse response, string message)
        {
            WriteSoap(response, 500, "<soap:Fault><faultcode>soap:Server</faultcode><faultstring>Exception of type 'Microsoft.SharePoint.SoapServer.SoapServerException' was thrown.</faultstring><detail><errorstring xmlns=\"" + SoapNs + "\">" + Esc(message) + "</errorstring></detail></soap:Fault>");
        }

        private static void WriteSoap(HttpListenerResponse response, int status, string content)
        {
            byte[] data = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>" + content + "</soap:Body></soap:Envelope>");
            response.StatusCode = status;
            response.ContentType = "text/xml; charset=utf-8";
            response.ContentLength64 = data.Length;
            response.OutputStream.Write(data, 0, data.Length);
            response.OutputStream.Close();
        }
    }
}
