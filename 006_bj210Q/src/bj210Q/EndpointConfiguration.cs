/*
 * Builds an in-memory table that maps each logical table name to, for each SQL statement type, an
 * ordered list of relative REST path templates. Some templates carry query strings, and some carry
 * brace-delimited placeholders such as {id}, {key} or {jql}. Initialize is the only method and
 * must run before Endpoints is read, because the field stays null until then. Two flags choose
 * between variant paths for a few tables: isCloud swaps the project listing path, adds a changelog
 * path and drops user updates, and useUserSearch picks the user search path on cloud. Each call
 * builds a fresh map and replaces the previous one.
 */
using System.Linq;
using EvdeFen.Sql;

namespace bj210Q {
  /// <summary>
  /// Holds the path templates as plain data; nothing here sends requests or fills in placeholders.
  /// </summary>
  class EndpointConfiguration {
    /// <summary>
    /// The outer key is the lowercase table name and the inner key is the statement type. A
    /// statement type with no entry for a table has no path stored for that table.
    /// </summary>
    public LookupMap<string, LookupMap<EvdeFen.Sql.StatementType, string[]>> Endpoints;
    /// <summary>
    /// Fills the map in one pass with 54 table entries, each key used once. Every table gets a
    /// Select list, while Insert, Update and Delete appear only where they are put below. The flags
    /// only change what is stored, so calling again with different flags yields a different map.
    /// </summary>
    public void Initialize(bool isCloud, bool useUserSearch) {
      // Assigning a new map rather than clearing the old one means a caller still holding the
      // earlier map keeps it unchanged.
      Endpoints = new LookupMap<string, LookupMap<StatementType, string[]>>();
      {
        // Every table is built inside its own brace block so the local name p can be reused. Each
        // block creates a new inner map, so no two tables share one.
        var p = new LookupMap<StatementType, string[]>();
        // The first two templates read comments through the search path, once without and once
        // with a {jql} filter. The rest address one issue by {issueid} or {issuekey}; only the
        // {issueid} form has a single-comment variant narrowed by {id} in this list.
        p.Put(StatementType.Select, new string[]{"search?expand=comment&fields=comment,updated,created", "search?jql={jql}&expand=comment&fields=comment,updated,created", "issue/{issueid}/comment", "issue/{issuekey}/comment", "issue/{issueid}/comment/{id}"});
        // Insert and the write operations below each offer an id-based and a key-based form of the
        // issue in the path.
        p.Put(StatementType.Insert, new string[]{"issue/{issueid}/comment", "issue/{issuekey}/comment"});
        p.Put(StatementType.Update, new string[]{"issue/{issueid}/comment/{id}", "issue/{issuekey}/comment/{id}"});
        p.Put(StatementType.Delete, new string[]{"issue/{issueid}/comment/{id}", "issue/{issuekey}/comment/{id}"});
        Endpoints.Put("comments", p);
      }
      {
        var p = new LookupMap<StatementType, string[]>();
        // Issue reads use the bare search path with no query string, unlike the search-based child
        // tables below, which add expand and fields parameters.
        p.Put(StatementType.Select, new string[]{"search"});
        p.Put(StatementType.Insert, new string[]{"issue"});
        // Updates and deletes identify an issue either by {id} or by {key}.
        p.Put(StatementType.Update, new string[]{"issue/{id}", "issue/{key}"});
        p.Put(StatementType.Delete, new string[]{"issue/{id}", "issue/{key}"});
        Endpoints.Put("issues", p);
      }
      {
        var p = new LookupMap<StatementType, string[]>();
        // Dashboards, like groups right after, only get a Select list here.
        p.Put(StatementType.Select, new string[]{"dashboard", "dashboard/{id}"});
        Endpoints.Put("dashboards", p);
      }
      {
        var p = new LookupMap<StatementType, string[]>();
        p.Put(StatementType.Select, new string[]{"groups/picker"});
        Endpoints.Put("groups", p);
      }
      {
        var p = new LookupMap<StatementType, string[]>();
        p.Put(StatementType.Select, new string[]{"issuetype", "issuetype/{id}"});
        p.Put(StatementType.Insert, new string[]{"issuetype"});
        p.Put(StatementType.Update, new string[]{"issuetype/{id}"});
        p.Put(StatementType.Delete, new string[]{"issuetype/{id}"});
        Endpoints.Put("issuetypes", p);
      }
      {
        var p = new LookupMap<StatementType, string[]>();
        // Roles have Select, Update and Delete entries but no Insert entry.
        p.Put(StatementType.Select, new string[]{"role", "role/{id}"});
        p.Put(StatementType.Update, new string[]{"role/{id}"});
        p.Put(StatementType.Delete, new string[]{"role/{id}"});
        Endpoints.Put("roles", p);
      }
      {
        var p = new LookupMap<StatementType, string[]>();
        // The placeholders here are {projectid} and {projectkey}, all lowercase, while
        // projectversions and projectcomponents use {projectId} and {projectKey}; each spelling is
        // stored as written.
        p.Put(StatementType.Select, new string[]{"project/{projectid}/role", "project/{projectkey}/role"});
        Endpoints.Put("projectroles", p);
      }
      {
        var p = new LookupMap<StatementType, string[]>();
        // On cloud the project listing goes through project/search; otherwise it uses the plain
        // project path. The id and key forms and their expand list are the same in both branches.
        // For example, Initialize(true, false) stores project/search?expand=... as the first
        // template, while Initialize(false, false) stores project?expand=....
        if(isCloud) {
          p.Put(StatementType.Select, new string[]{"project/search?expand=description,lead,url,projectKeys,issueTypes", "project/{id}?expand=description,lead,url,projectKeys,issueTypes", "project/{key}?expand=description,lead,url,projectKeys,issueTypes"});
        }
        else {
          p.Put(StatementType.Select, new string[]{"project?expand=description,lead,url,projectKeys,issueTypes", "project/{id}?expand=description,lead,url,projectKeys,issueTypes", "project/{key}?expand=description,lead,url,projectKeys,issueTypes"});
        }
        // The write entries for projects do not depend on isCloud.
        p.Put(StatementType.Insert, new string[]{"project"});
        p.Put(StatementType.Update, new string[]{"project/{id}", "project/{key}"});
        p.Put(StatementType.Delete, new string[]{"project/{id}", "project/{key}"});
        Endpoints.Put("projects", p);
      }
      {
        var p = new LookupMap<StatementType, string[]>();
        if(isCloud) {
          // Only the listing path is stored here, chosen by the same isCloud rule as projects
          // above, with no single-project forms and no write entries.
          p.Put(StatementType.Select, new string[]{"project/search?expand=description,lead,url,projectKeys,issueTypes"});
        }
        else {
          p.Put(StatementType.Select, new string[]{"project?expand=description,lead,url,projectKeys,issueTypes"});
        }
        Endpoints.Put("projectsissuetypes", p);
      }
      {
        var p = new LookupMap<StatementType, string[]>();
        // Versions and components can be listed per project by {projectId} or {projectKey}, or
        // read singly by {id}. Writes use the top-level version path, which carries no project
        // placeholder.
        p.Put(StatementType.Select, new string[]{"project/{projectId}/version", "project/{projectKey}/version", "version/{id}"});
        p.Put(StatementType.Insert, new string[]{"version"});
        p.Put(StatementType.Update, new string[]{"version/{id}"});
        p.Put(StatementType.Delete, new string[]{"version/{id}"});
        Endpoints.Put("projectversions", p);
      }
      {
        var p = new LookupMap<StatementType, string[]>();
        p.Put(StatementType.Select, new string[]{"project/{projectId}/components", "project/{projectKey}/components", "component/{id}"});
        p.Put(StatementType.Insert, new string[]{"component"});
        p.Put(StatementType.Update, new string[]{"component/{id}"});
        p.Put(StatementType.Delete, new string[]{"component/{id}"});
        Endpoints.Put("projectcomponents", p);
      }
      {
        var p = new LookupMap<StatementType, string[]>();
        // Boards have Select, Insert and Delete entries but no Update entry.
        p.Put(StatementType.Select, new string[]{"board", "board/{id}"});
        p.Put(StatementType.Insert, new string[]{"board"});
        p.Put(StatementType.Delete, new string[]{"board/{id}"});
        Endpoints.Put("boards", p);
      }
      {
        var p = new LookupMap<StatementType, string[]>();
        // Sprints have no listing path of their own; lists come from boardsprints below via
        // {boardId}.
        p.Put(StatementType.Select, new string[]{"sprint/{id}"});
        p.Put(StatementType.Insert, new string[]{"sprint"});
        p.Put(StatementType.Update, new string[]{"sprint/{id}"});
        p.Put(StatementType.Delete, new string[]{"sprint/{id}"});
        Endpoints.Put("sprints", p);
      }
      {
        var p = new LookupMap<StatementType, string[]>();
        p.Put(StatementType.Select, new string[]{"board/{boardId}/sprint"});
        Endpoints.Put("boardsprints", p);
      }
      {
        var p = new LookupMap<StatementType, string[]>();
        // The second template differs from the first only by the jql query parameter.
        p.Put(StatementType.Select, new string[]{"sprint/{sprintid}/issue", "sprint/{sprintid}/issue?jql={jql}"});
        Endpoints.Put("sprintissues", p);
      }
      {
        var p = new LookupMap<StatementType, string[]>();
        // This template uses {boardid} in lowercase, while boardsprints and epics use {boardId}.
        p.Put(StatementType.Select, new string[]{"board/{boardid}/issue", "board/{boardid}/issue?jql={jql}"});
        Endpoints.Put("boardissues", p);
      }
      {
        var p = new LookupMap<StatementType, string[]>();
        p.Put(StatementType.Select, new string[]{"board/{boardid}/configuration"});
        Endpoints.Put("boardconfiguration", p);
      }
      {
        var p = new LookupMap<StatementType, string[]>();
        // Votes, like watchers further down, use the same paths for Select, Insert and Delete, so
        // the statement type is the only thing that tells the operations apart. There is no Update
        // entry.
        p.Put(StatementType.Select, new string[]{"issue/{issueid}/votes", "issue/{issuekey}/votes"});
        p.Put(StatementType.Insert, new string[]{"issue/{issueid}/votes", "issue/{issuekey}/votes"});
        p.Put(StatementType.Delete, new string[]{"issue/{issueid}/votes", "issue/{issuekey}/votes"});
        Endpoints.Put("votes", p);
      }
      {
        var p = new LookupMap<StatementType, string[]>();
        // The user search path depends on both flags. It is user/search whenever useUserSearch is
        // true or isCloud is false, and users/search only when isCloud is true and useUserSearch
        // is false. For example, (isCloud true, useUserSearch false) gives users/search, while
        // (true, true) and (false, either value) give user/search. The group member path is the
        // same in every case.
        if(useUserSearch || !isCloud) {
          p.Put(StatementType.Select, new string[]{"user/search", "group/member?groupname={groupname}"});
        }
        else {
          p.Put(StatementType.Select, new string[]{"users/search", "group/member?groupname={groupname}"});
        }
        p.Put(StatementType.Insert, new string[]{"user"});
        // An Update entry for users exists only when isCloud is false; on cloud the users table
        // has no Update list at all.
        if(!isCloud) {
          p.Put(StatementType.Update, new string[]{"user"});
        }
        p.Put(StatementType.Delete, new string[]{"user"});
        Endpoints.Put("users", p);
      }
      {
        var p = new LookupMap<StatementType, string[]>();
        p.Put(StatementType.Select, new string[]{"mypermissions"});
        Endpoints.Put("mypermissions", p);
      }
      {
        var p = new LookupMap<StatementType, string[]>();
        p.Put(StatementType.Select, new string[]{"permissions"});
        Endpoints.Put("permissions", p);
      }
      {
        var p = new LookupMap<StatementType, string[]>();
        // The same three templates are stored again under workflowstatuses. Each Put gets its own
        // array, so changing one does not change the other.
        p.Put(StatementType.Select, new string[]{"status", "status/{id}", "status/{name}"});
        Endpoints.Put("statuses", p);
      }
      {
        var p = new LookupMap<StatementType, string[]>();
        p.Put(StatementType.Select, new string[]{"issue/{issueid}/watchers", "issue/{issuekey}/watchers"});
        p.Put(StatementType.Insert, new string[]{"issue/{issueid}/watchers", "issue/{issuekey}/watchers"});
        p.Put(StatementType.Delete, new string[]{"issue/{issueid}/watchers", "issue/{issuekey}/watchers"});
        Endpoints.Put("watchers", p);
      }
      {
        var p = new LookupMap<StatementType, string[]>();
        p.Put(StatementType.Select, new string[]{"workflow"});
        Endpoints.Put("workflows", p);
      }
      {
        var p = new LookupMap<StatementType, string[]>();
        p.Put(StatementType.Select, new string[]{"field"});
        p.Put(StatementType.Insert, new string[]{"field"});
        Endpoints.Put("fields", p);
      }
      {
        var p = new LookupMap<StatementType, string[]>();
        // fields and issuecustomfields read the same field path; only fields has an Insert entry.
        p.Put(StatementType.Select, new string[]{"field"});
        Endpoints.Put("issuecustomfields", p);
      }
      {
        var p = new LookupMap<StatementType, string[]>();
        p.Put(StatementType.Select, new string[]{"configuration"});
        Endpoints.Put("configuration", p);
      }
      {
        var p = new LookupMap<StatementType, string[]>();
        // The listing and single-filter paths ask for different expand lists: jql appears only in
        // the listing, and sharedUsers only in the single read.
        p.Put(StatementType.Select, new string[]{"filter/search?expand=jql,subscriptions,sharePermissions", "filter/{id}?expand=sharedUsers,subscriptions,sharePermissions"});
        Endpoints.Put("filters", p);
      }
      {
        var p = new LookupMap<StatementType, string[]>();
        p.Put(StatementType.Select, new string[]{"filter/favourite"});
        Endpoints.Put("favouritefilters", p);
      }
      {
        var p = new LookupMap<StatementType, string[]>();
        // Attachment reads go through search rather than an attachment path. The first template
        // has no filter and the second adds {jql}.
        p.Put(StatementType.Select, new string[]{"search?expand=attachment&fields=attachment,created,updated", "search?jql={jql}&expand=attachment&fields=attachment,created,updated"});
        // These insert paths end with a slash, unlike every other path in the map; the slash is
        // part of the stored string.
        p.Put(StatementType.Insert, new string[]{"issue/{issueid}/attachments/", "issue/{issuekey}/attachments/"});
        // Delete addresses an attachment by {id} alone, with no issue placeholder.
        p.Put(StatementType.Delete, new string[]{"attachment/{id}"});
        Endpoints.Put("attachments", p);
      }
      {
        var p = new LookupMap<StatementType, string[]>();
        // Worklogs have the longest Select list: two search forms, then per-issue lists and single
        // entries, each by {issueid} or {issuekey}. Their fields list also includes project, which
        // no other search-based table here requests.
        p.Put(StatementType.Select, new string[]{"search?expand=worklog&fields=worklog,updated,created,project", "search?jql={jql}&expand=worklog&fields=worklog,updated,created,project", "issue/{issueid}/worklog", "issue/{issuekey}/worklog", "issue/{issueid}/worklog/{id}", "issue/{issuekey}/worklog/{id}"});
        p.Put(StatementType.Insert, new string[]{"issue/{issueid}/worklog", "issue/{issuekey}/worklog"});
        p.Put(StatementType.Update, new string[]{"issue/{issueid}/worklog/{id}", "issue/{issuekey}/worklog/{id}"});
        p.Put(StatementType.Delete, new string[]{"issue/{issueid}/worklog/{id}", "issue/{issuekey}/worklog/{id}"});
        Endpoints.Put("worklogs", p);
      }
      {
        var p = new LookupMap<StatementType, string[]>();
        // Only on cloud does the changelog table get a third, per-issue path by {issueid};
        // otherwise it has just the two search forms.
        if(isCloud) {
          p.Put(StatementType.Select, new string[]{"search?expand=changelog&fields=changelog,created,updated", "search?jql={jql}&expand=changelog&fields=changelog,created,updated", "issue/{issueid}/changelog"});
        }
        else {
          p.Put(StatementType.Select, new string[]{"search?expand=changelog&fields=changelog,created,updated", "search?jql={jql}&expand=changelog&fields=changelog,created,updated"});
        }
        Endpoints.Put("issuechangelogs", p);
      }
      {
        var p = new LookupMap<StatementType, string[]>();
        // This and the following issue child tables share one pattern: the search path with expand
        // and fields set to the child name plus created and updated, once without and once with
        // {jql}.
        p.Put(StatementType.Select, new string[]{"search?expand=transitions&fields=transitions,created,updated", "search?jql={jql}&expand=transitions&fields=transitions,created,updated"});
        Endpoints.Put("issuetransitions", p);
      }
      {
        var p = new LookupMap<StatementType, string[]>();
        p.Put(StatementType.Select, new string[]{"search?expand=fixVersions&fields=fixVersions,created,updated", "search?jql={jql}&expand=fixVersions&fields=fixVersions,created,updated"});
        Endpoints.Put("issuefixversions", p);
      }
      {
        var p = new LookupMap<StatementType, string[]>();
        p.Put(StatementType.Select, new string[]{"search?expand=versions&fields=versions,created,updated", "search?jql={jql}&expand=versions&fields=versions,created,updated"});
        Endpoints.Put("issueaffectedversions", p);
      }
      {
        var p = new LookupMap<StatementType, string[]>();
        p.Put(StatementType.Select, new string[]{"search?expand=issuelinks&fields=issuelinks,created,updated", "search?jql={jql}&expand=issuelinks&fields=issuelinks,created,updated"});
        Endpoints.Put("issuelinks", p);
      }
      {
        var p = new LookupMap<StatementType, string[]>();
        p.Put(StatementType.Select, new string[]{"issueLinkType", "issueLinkType/{id}"});
        Endpoints.Put("issuelinktypes", p);
      }
      {
        var p = new LookupMap<StatementType, string[]>();
        p.Put(StatementType.Select, new string[]{"search?expand=components&fields=components,created,updated", "search?jql={jql}&expand=components&fields=components,created,updated"});
        Endpoints.Put("issuecomponents", p);
      }
      {
        var p = new LookupMap<StatementType, string[]>();
        p.Put(StatementType.Select, new string[]{"search?expand=subtasks&fields=subtasks,created,updated", "search?jql={jql}&expand=subtasks&fields=subtasks,created,updated"});
        Endpoints.Put("issuesubtasks", p);
      }
      {
        var p = new LookupMap<StatementType, string[]>();
        // Security levels are read through a scheme path that needs {securityschemeid}.
        // securityschemes below uses the same base path without a placeholder to list schemes.
        p.Put(StatementType.Select, new string[]{"issuesecurityschemes/{securityschemeid}"});
        Endpoints.Put("securitylevels", p);
      }
      {
        var p = new LookupMap<StatementType, string[]>();
        p.Put(StatementType.Select, new string[]{"issuesecurityschemes", "issuesecurityschemes/{id}"});
        Endpoints.Put("securityschemes", p);
      }
      {
        var p = new LookupMap<StatementType, string[]>();
        // Epics can be read singly by {id} or {key}, or listed per board by {boardId}.
        p.Put(StatementType.Select, new string[]{"epic/{id}", "epic/{key}", "board/{boardId}/epic"});
        Endpoints.Put("epics", p);
      }
      {
        var p = new LookupMap<StatementType, string[]>();
        p.Put(StatementType.Select, new string[]{"projectCategory", "projectCategory/{id}"});
        Endpoints.Put("projectcategories", p);
      }
      {
        var p = new LookupMap<StatementType, string[]>();
        p.Put(StatementType.Select, new string[]{"auditing/record"});
        Endpoints.Put("audit", p);
      }
      {
        var p = new LookupMap<StatementType, string[]>();
        p.Put(StatementType.Select, new string[]{"priority", "priority/{id}"});
        Endpoints.Put("issuepriorities", p);
      }
      {
        var p = new LookupMap<StatementType, string[]>();
        p.Put(StatementType.Select, new string[]{"settings/columns"});
        Endpoints.Put("issuenavigatordefaultcolumns", p);
      }
      {
        var p = new LookupMap<StatementType, string[]>();
        p.Put(StatementType.Select, new string[]{"resolution", "resolution/{id}"});
        Endpoints.Put("issueresolutions", p);
      }
      {
        var p = new LookupMap<StatementType, string[]>();
        p.Put(StatementType.Select, new string[]{"application-properties/advanced-settings"});
        Endpoints.Put("advancedsettings", p);
      }
      {
        var p = new LookupMap<StatementType, string[]>();
        // This list is identical in content to the statuses list above but is held in a separate
        // array.
        p.Put(StatementType.Select, new string[]{"status", "status/{id}", "status/{name}"});
        Endpoints.Put("workflowstatuses", p);
      }
      {
        var p = new LookupMap<StatementType, string[]>();
        p.Put(StatementType.Select, new string[]{"statuscategory", "statuscategory/{id}", "statuscategory/{key}"});
        Endpoints.Put("workflowstatuscategories", p);
      }
      {
        var p = new LookupMap<StatementType, string[]>();
        p.Put(StatementType.Select, new string[]{"configuration/timetracking/list"});
        Endpoints.Put("timetrackingproviders", p);
      }
      {
        var p = new LookupMap<StatementType, string[]>();
        p.Put(StatementType.Select, new string[]{"project/type", "project/type/{key}"});
        Endpoints.Put("projecttypes", p);
      }
      {
        var p = new LookupMap<StatementType, string[]>();
        p.Put(StatementType.Select, new string[]{"applicationrole", "applicationrole/{key}"});
        Endpoints.Put("applicationroles", p);
      }
      {
        var p = new LookupMap<StatementType, string[]>();
        // The two templates use different casing, customFieldOption and customField, and a
        // mixed-case {CustomFieldId} placeholder; the strings are stored exactly as written.
        p.Put(StatementType.Select, new string[]{"customFieldOption/{id}", "customField/{CustomFieldId}/option"});
        Endpoints.Put("issuecustomfieldoptions", p);
      }
    }
  }
}
