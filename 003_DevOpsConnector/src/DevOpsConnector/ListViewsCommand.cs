/*
 * Lists the work item query views and backlog views of one project. Execute runs Prepare, then
 * LoadTeams, LoadQueries and LoadBacklogs in that order. Each loader sets the isTeamList and
 * isBacklogList flags and a URL, FetchPage sends the request, and Dispatch reads the flags to
 * decide what each returned row becomes. LoadBacklogs walks the team rows collected during
 * LoadTeams, so the call order matters. Every view goes through AddView, which stores its column
 * URL, type and result paths under the keys that ListColumnsCommand and SelectCommand read.
 */
using EvdeFen.Sql;
using System;

namespace DevOpsConnector
{
    internal class ListViewsCommand : ViewListHandler
    {
        /// <summary>
        /// Default host; a url setting replaces it in Execute with a slash appended, so the value
        /// always ends in /.
        /// </summary>
        private string baseUrl = "https://dev.azure.com/";

        /// <summary>
        /// Mode flags that Dispatch reads: teams use (true, false), queries use (false, false), and
        /// backlogs use (true, true).
        /// </summary>
        private bool isTeamList = false;

        private bool isBacklogList = false;

        private string organization;

        /// <summary>
        /// Name and id of the team whose backlogs are being fetched; LoadBacklogs sets them and
        /// Dispatch uses them for view names and URLs.
        /// </summary>
        private string teamName;

        private string teamId;

        private string projectId;

        /// <summary>
        /// Team rows gathered in team mode; LoadBacklogs sends one request per entry.
        /// </summary>
        private ItemList<DataRow2> teams = new ItemList<DataRow2>();

        public override void Execute()
        {
            if (!StringUtil.QL(Settings.Dz("url")))
            {
                this.baseUrl = Settings.Dz("url") + "/";
            }
            Prepare();
            LoadTeams();
            LoadQueries();
            LoadBacklogs();
        }

        public override void Prepare()
        {
            this.organization = ((ServiceQuery)QueryBuilder).GetProjectIdFilter();
            if (StringUtil.QL(((ServiceQuery)QueryBuilder).GetProjectIdValue()))
            {
                base.d();
            }
            this.projectId = ((ServiceQuery)QueryBuilder).GetProjectIdValue();
            // Result path for the team and query requests; backlog requests use it too, because
            // LoadBacklogs leaves it unchanged.
            ResultPath = "/json/value";
        }

        public override void Dispatch(DataRow2 row)
        {
            // In team mode, rows without a url are dropped rather than collected. LoadBacklogs
            // keeps isTeamList true, so this check also requires isBacklogList to be false, letting
            // backlog rows that carry a url become backlog views.
            if (this.isTeamList && !this.isBacklogList && !StringUtil.QL(row.Dz("url")))
            {
                this.teams.Add(row);
            }
            else if (isBacklogList)
            {
                // For team T and a backlog named Stories, the view is Backlog_T_Stories. Its get
                // list holds four semicolon-separated URL templates, and the last one is this
                // backlog's workItems endpoint.
                string viewName = "Backlog\u005f" + teamName + "\u005f" + row.Dz("name");
                string url = projectId + "/" + teamId + "/_apis/work/backlogs/" + row.Dz("id");
                string type = "backlog";
                string columnFormatUrls = "_apis/wit/workitems?ids={ids};_apis/wit/workitems/{id};{projectId}/_apis/wit/workitems/{id};" + projectId + "/" + teamId + "/_apis/work/backlogs/" + row.Dz("id") + "/workItems";
                this.AddView(viewName, url, type, columnFormatUrls);
            }
            else
            {
                // Query mode: a folder row without children adds nothing. The request asks for
                // $depth=2, so children and their children are walked. A child that has children
                // adds views only for those children, not for itself.
                if (!StringUtil.yc(row.Dz("haschildren"), false))
                {
                    return;
                }
                for (int i = 0; StringUtil.QL(row.Dz("children\u005f" + i + "\u005fid")) == false; i++)
                {
                    int childIndex = 0;
                    string prefix = "children\u005f" + i;
                    if (StringUtil.yc(row.Dz(prefix + "\u005fhaschildren"), false))
                    {
                        while (!StringUtil.QL(row.Dz(prefix + "\u005fchildren\u005f" + childIndex + "\u005fid")))
                        {
                            string childPrefix = prefix + "\u005fchildren\u005f" + childIndex;
                            if (!StringUtil.QL(row.Dz(childPrefix + "\u005f\u005flinks\u005fwiql_href")))
                            {
                                string childViewName = "Query\u005f" + row.Dz(childPrefix + "\u005fname");
                                // The wiql href is passed to StringUtil.ye together with baseUrl +
                                // organization + /. Element 1 of the result becomes both the
                                // view's columnUrl and the last get template, and the view name is
                                // Query_ plus the query name.
                                string childColumns = StringUtil.ye(row.Dz(childPrefix + "\u005f\u005flinks\u005fwiql_href"), baseUrl + organization + "/")[1];
                                string childColumnFormatUrls = "_apis/wit/workitems?ids={ids};_apis/wit/workitems/{id};{projectId}/_apis/wit/workitems/{id};" + childColumns;
                                AddView(childViewName, childColumns, "queries", childColumnFormatUrls);
                            }
                            childIndex++;
                        }
                    }
                    else if (!StringUtil.QL(row.Dz(prefix + "\u005f\u005flinks\u005fwiql_href")))
                    {
                        string queryViewName = "Query\u005f" + row.Dz(prefix + "\u005fname");
                        string queryColumns = StringUtil.ye(row.Dz(prefix + "\u005f\u005flinks\u005fwiql_href"), baseUrl + organization + "/")[1];
                        string queryColumnFormatUrls = "_apis/wit/workitems?ids={ids};_apis/wit/workitems/{id};{projectId}/_apis/wit/workitems/{id};" + queryColumns;
                        AddView(queryViewName, queryColumns, "queries", queryColumnFormatUrls);
                    }
                }
            }
        }

        /// <summary>
        /// Every view gets the same result paths: workItems for lists, value for sub-results, and
        /// value for a single item too (one id is read through the ids batch, which gives a list).
        /// </summary>
        private void AddView(string name, string url, string type, string columnFormatUrls)
        {
            FieldDescriptor view = new FieldDescriptor(StringUtil.Qs(name));
            view.AddMapping("columnUrl", url);
            view.AddMapping("other:viewType", type);
            view.AddMapping("other:get", columnFormatUrls);
            view.AddMapping("other:baseUrl", baseUrl);
            view.AddMapping("other:relativexPath", "/json/workItems");
            view.AddMapping("other:subrelativexPath", "/json/value");
            view.AddMapping("other:singlerelativexPath", "/json/value");
            Views.Add(view);
        }

        private void LoadTeams()
        {
            isTeamList = true;
            isBacklogList = false;
            // The teams request is sent only when StringUtil.QL returns false for projectId;
            // otherwise no teams are collected and LoadBacklogs sends nothing.
            Url = baseUrl + organization + "/_apis/projects/" + projectId + "/teams";
            if (!StringUtil.QL(projectId))
            {
                FetchPage();
            }
        }

        private void LoadQueries()
        {
            isTeamList = false;
            isBacklogList = false;
            // Because of $depth=2, Dispatch walks two levels of children; the api-version comes
            // from L().
            Url = baseUrl + organization + "/" + projectId + "/_apis/wit/queries?api-version=" + L() + "&$depth=2";
            if (!StringUtil.QL(projectId))
            {
                FetchPage();
            }
        }

        private void LoadBacklogs()
        {
            ItemEnumerator<DataRow2> enumerator = this.teams.GetIterator();
            try
            {
                while (enumerator.MoveNext())
                {
                    DataRow2 current = enumerator.Current;
                    // The flags and team fields are set before each team's request so Dispatch
                    // builds that team's backlog views. The finally block disposes the enumerator
                    // even if a request throws.
                    isTeamList = true;
                    isBacklogList = true;
                    teamName = current.Dz("name");
                    teamId = current.Dz("id");
                    Url = baseUrl + organization + "/" + projectId + "/" + teamId + "/_apis/work/backlogs";
                    FetchPage();
                }
            }
            finally
            {
                if (enumerator != null)
                {
                    ((System.IDisposable)enumerator).Dispose();
                }
            }
        }

        /// <summary>
        /// Passes Url, ResultPath and Operation to OpSettings before ApplyOpSettings runs the
        /// request; all three loaders share this path.
        /// </summary>
        private void FetchPage()
        {
            OpSettings.Gh(Url);
            OpSettings.w(ResultPath);
            OpSettings.P(Operation);
            try
            {
                ApplyOpSettings(TypeRegistry, Settings, this, OpSettings);
            }
            catch (DataAccessException ex)
            {
                // A DataAccessException whose message StringUtil.oS matches with the invalid
                // backlog iteration path text is dropped, so that team yields no backlog views and
                // listing continues. Any other exception is rethrown.
                if (!StringUtil.oS(StringUtil.LD(ex), "The backlog iteration path that you specified is no longer valid. ", true))
                {
                    throw ex;
                }
            }
        }
    }
}
